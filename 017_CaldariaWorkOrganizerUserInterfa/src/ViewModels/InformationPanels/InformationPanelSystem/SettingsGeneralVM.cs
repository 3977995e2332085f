/*
 * Loads four binder settings (company website, intranet, fire-escape folder, first-aid folder)
 * from the first database Setting record into bindable properties, and writes them back on save
 * through a BackgroundWorker. ViewLoaded fills the properties and wires the worker's DoWork,
 * ProgressChanged and RunWorkerCompleted handlers, and ViewUnloaded unwires them, so a save only
 * does work after the view has loaded. SaveCommandExecute shows the progress bar at 35 with a wait
 * cursor. DoWork updates the record and steps the bar up to 95 on timed sleeps, and completion
 * hides the bar and restores the cursor. The two folder commands fill their paths from a
 * folder-picker dialog.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    internal class SettingsGeneralVM : BaseMvvmViewModel, ISettingsGeneralVM
    {
        #region declaration

        private string _companyWebsiteTextBox;
        private string _companyIntranetTextBox;
        private double _progressBarValue;
        private bool _isProgressBarVisible;
        private readonly IManageDatabase _manageDatabase;
        /// <summary>
        /// One worker is reused for every save; its IsBusy flag is what keeps a second save from
        /// starting while one is still running.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        private string _fireEscapeFolderPAthTextBox;
        private string _firstAidFolderPAthTextBox;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _selectFireEscapeFolderPathCommand;
        private readonly Lazy<ICommand> _selectFirstAidFolderPathCommand;

        #endregion

        #region constructor

        /// <summary>
        /// Each command is wrapped in Lazy, so its RelayCommand is built on the first read of the
        /// command property and the same instance is returned afterwards.
        /// </summary>
        public SettingsGeneralVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageConfiguration manageConfiguration, IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _backgroundWorker = new BackgroundWorker();
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, _backgroundWorker.IsBusy == false));
            _selectFireEscapeFolderPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectFireEscapePathCommandExecute, () => true, false));
            _selectFirstAidFolderPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectFirstAidPathCommandExecute, () => true, false));

        }
        #endregion

        #region Properties

        public string FirstAidFolderPAthTextBox
        {
            get
            {
                return _firstAidFolderPAthTextBox;
            }
            set
            {
                if (_firstAidFolderPAthTextBox == value)
                    return;

                _firstAidFolderPAthTextBox = value;
                this.OnPropertyChanged(nameof(FirstAidFolderPAthTextBox));
            }
        }

        public string FireEscapeFolderPAthTextBox
        {
            get { return _fireEscapeFolderPAthTextBox; }
            set
            {
                if (_fireEscapeFolderPAthTextBox == value)
                    return;

                _fireEscapeFolderPAthTextBox = value;
                this.OnPropertyChanged(nameof(FireEscapeFolderPAthTextBox));
            }
        }

        public string CompanyWebsiteTextBox
        {
            get { return _companyWebsiteTextBox; }
            set
            {
                if (_companyWebsiteTextBox == value)
                    return;

                _companyWebsiteTextBox = value;
                OnPropertyChanged(nameof(CompanyWebsiteTextBox));
            }
        }
        public string CompanyIntranetTextBox
        {
            get { return _companyIntranetTextBox; }
            set
            {
                if (_companyIntranetTextBox == value)
                    return;
                _companyIntranetTextBox = value;
                OnPropertyChanged(nameof(CompanyIntranetTextBox));
            }
        }

        public double ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                if (_progressBarValue == value)
                    return;
                _progressBarValue = value;
                OnPropertyChanged(nameof(ProgressBarValue));
            }
        }

        public bool IsProgressBarVisible
        {
            get { return _isProgressBarVisible; }
            set
            {
                if (_isProgressBarVisible == value)
                    return;
                _isProgressBarVisible = value;
                OnPropertyChanged(nameof(IsProgressBarVisible));
            }
        }

        #endregion

        #region Commands
        public ICommand SelectFirstAidFolderPathCommand => _selectFirstAidFolderPathCommand?.Value;

        public ICommand SelectFireEscapeFolderPathCommand => _selectFireEscapeFolderPathCommand?.Value;
        public ICommand SaveCommand => _saveCommand?.Value;
        /// <summary>
        /// Opens a folder picker that starts at the current fire-escape path; only an OK result
        /// replaces the path, so cancelling or closing the dialog leaves it unchanged.
        /// </summary>
        private void SelectFireEscapePathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = FireEscapeFolderPAthTextBox;
            dialog.IsFolderPicker = true;
            var dialogResult = dialog.ShowDialog();
            if (dialogResult == CommonFileDialogResult.Ok)
            {
                FireEscapeFolderPAthTextBox = dialog.FileName;
            }
        }
        /// <summary>
        /// Same flow as the fire-escape picker, applied to the first-aid path.
        /// </summary>
        private void SelectFirstAidPathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = FirstAidFolderPAthTextBox;
            dialog.IsFolderPicker = true;
            var dialogResult = dialog.ShowDialog();
            if (dialogResult == CommonFileDialogResult.Ok)
            {
                FirstAidFolderPAthTextBox = dialog.FileName;
            }
        }
        /// <summary>
        /// Returns at once while a save is still running. The bar starts at 35 so that DoWork's
        /// reports of 45 to 95 continue from there; the wait cursor set here is cleared by the
        /// RunWorkerCompleted handler, or by ViewUnloaded if the view goes away first.
        /// </summary>
        private void SaveCommandExecute()
        {
            if (_backgroundWorker.IsBusy)
                return;

            ProgressBarValue = 35;
            IsProgressBarVisible = true;


            Mouse.OverrideCursor = Cursors.Wait;
            _backgroundWorker.RunWorkerAsync();
        }

        #endregion


        /// <summary>
        /// Empty: a refresh request leaves the loaded values as they are.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        /// <summary>
        /// Runs on a worker thread. It reads the first Setting record, overwrites the four binder
        /// entries with the current property values and saves the whole dictionary under that
        /// record's ID. With no record, FirstOrDefault returns null, the GetSettings call throws,
        /// and the catch logs the exception message instead.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Setting setting = _manageDatabase.GetSettings().FirstOrDefault();
                var settings = setting.GetSettings();
                settings[SettingType.BinderCompanyWebsite] = CompanyWebsiteTextBox;
                settings[SettingType.BinderIntranetWebsite] = CompanyIntranetTextBox;
                settings[SettingType.BinderFireEscapePath] = FireEscapeFolderPAthTextBox;
                settings[SettingType.BinderFirstAidPath] = FirstAidFolderPAthTextBox;

                _manageDatabase.UpdateSetting(setting.ID, settings);
                // After the update, the bar advances through 45, 55, 65, 75, 85 and 95. Seven
                // pauses (one of 400 ms and six of 300 ms) add about 2.2 s in total before the bar
                // is hidden.
                Thread.Sleep(400);
                (sender as BackgroundWorker).ReportProgress(45);
                Thread.Sleep(300);
                (sender as BackgroundWorker).ReportProgress(55);
                Thread.Sleep(300);
                (sender as BackgroundWorker).ReportProgress(65);
                Thread.Sleep(300);
                (sender as BackgroundWorker).ReportProgress(75);
                Thread.Sleep(300);
                (sender as BackgroundWorker).ReportProgress(85);
                Thread.Sleep(300);
                (sender as BackgroundWorker).ReportProgress(95);
                Thread.Sleep(300);


                // The log call is queued on the application dispatcher at Background priority so
                // it runs on the UI thread; when Application.Current is null nothing is logged.
                if (Application.Current != null)
                    Application.Current?.Dispatcher.BeginInvoke((Action)(() => { _log.Info("Settings were updated", true); }), DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                if (Application.Current != null)
                    Application.Current?.Dispatcher.BeginInvoke((Action)(() => { _log.Error(ex.Message, true); }), DispatcherPriority.Background);
            }
            finally
            {
                // The bar is hidden after both success and failure, queued on the dispatcher like
                // the log calls.
                if (Application.Current != null)
                    Application.Current?.Dispatcher.BeginInvoke((Action)(() => { IsProgressBarVisible = false; }), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Copies the four settings, trimmed, into the properties; a null entry stays null because
        /// of the ?. operator. Any exception while reading, such as a missing Setting record, sets
        /// all four to empty strings instead.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                Setting setting = _manageDatabase.GetSettings().FirstOrDefault();
                var settings = setting.GetSettings();
                CompanyWebsiteTextBox = settings[SettingType.BinderCompanyWebsite]?.Trim();
                CompanyIntranetTextBox = settings[SettingType.BinderIntranetWebsite]?.Trim();
                FireEscapeFolderPAthTextBox = settings[SettingType.BinderFireEscapePath]?.Trim();
                FirstAidFolderPAthTextBox = settings[SettingType.BinderFirstAidPath]?.Trim();

            }
            catch
            {
                CompanyWebsiteTextBox = string.Empty;
                CompanyIntranetTextBox = string.Empty;
                FireEscapeFolderPAthTextBox = string.Empty;
                FirstAidFolderPAthTextBox = string.Empty;
            }

            // ReportProgress throws unless WorkerReportsProgress is true. Each load adds one
            // subscription per event and each unload removes one.
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.DoWork += BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;

        }



        /// <summary>
        /// Once the handlers are detached, RunWorkerCompleted no longer reaches this view model, so
        /// a running save's wait cursor is reset here; the worker itself keeps running.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
            _backgroundWorker.DoWork -= BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted -= _backgroundWorker_RunWorkerCompleted;
            if (_backgroundWorker.IsBusy)
                Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Raised after DoWork ends, whether it succeeded or failed, and clears the wait cursor set
        /// by SaveCommandExecute.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// ProgressChanged is raised on the synchronization context that started the worker, so the
        /// bar value is set on the UI thread.
        /// </summary>
        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressBarValue = e.ProgressPercentage;

        }

        /// <summary>
        /// Places this view in the navigation panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationPanel;
        }

        /// <summary>
        /// The title is looked up by key in the localization table.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["SettingsGeneral.ViewTitle.NaviagtionPanelSystemSettingsGeneral"];
        }



    }
}
