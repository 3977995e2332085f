/*
 * Edits the binder path setting stored in the first database Setting record. ViewLoaded shows the
 * stored path, or the application's executing directory when none is stored. The user can pick a
 * folder, clear the box with SetDefaultPathCommand, and save synchronously. IsDefaultPathOn
 * reports whether the stored path is empty and is raised again after each successful save so that
 * bindings re-read it.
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
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    internal class SettingsProjectVM : BaseMvvmViewModel, ISettingsProjectVM
    {
        #region Declaration
        private readonly Lazy<ICommand> _saveCommand;
        private string _binderPathTextBox;
        private readonly Lazy<ICommand> _selectBinderPathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _setDefaultPathCommand; 
        #endregion

        #region constructor

        /// <summary>
        /// The commands are created lazily on first access of their properties and reused
        /// afterwards.
        /// </summary>
        public SettingsProjectVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageConfiguration manageConfiguration, IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            _selectBinderPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectBinderPathCommandExecute, () => true, false));
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, true));

            var applicationConfiguration = _manageConfiguration.GetConfiguration();
            _setDefaultPathCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSetDefaultPathCommandExecute, () => true));
        }

        /// <summary>
        /// Clearing the box and then saving stores an empty path, which IsDefaultPathOn treats as
        /// the default; the next load then shows the executing directory.
        /// </summary>
        private void OnSetDefaultPathCommandExecute(object obj)
        {
            BinderPathTextBox = "";
        }

        public ICommand SetDefaultPathCommand => _setDefaultPathCommand?.Value;

        /// <summary>
        /// Queries the database on every read rather than caching the result. It returns true when
        /// BinderPath is missing, null or empty, and false otherwise: a stored "Projects" gives
        /// false, a stored "" gives true. Only the saved value counts, not unsaved text in the box.
        /// </summary>
        public bool IsDefaultPathOn
        {
            get
            {
                Setting setting = _manageDatabase.GetSettings().FirstOrDefault();
                var settings = setting.GetSettings();
                string binderPath = null;
                if (settings.ContainsKey(SettingType.BinderPath))
                {
                    binderPath = settings[SettingType.BinderPath];
                }
                if (!string.IsNullOrEmpty(binderPath))
                {
                    return false;
                }
                return true;
            }
        }

        #endregion
        #region Properties
        /// <summary>
        /// Change notification is raised only when the value actually differs.
        /// </summary>
        public string BinderPathTextBox
        {
            get { return _binderPathTextBox; }
            set
            {
                if (_binderPathTextBox == value)
                    return;
                _binderPathTextBox = value;
                OnPropertyChanged(nameof(BinderPathTextBox));
            }
        }



        #endregion

        #region Commands

        public ICommand SaveCommand => _saveCommand?.Value;
        public ICommand SelectBinderPathCommand => _selectBinderPathCommand.Value;
        /// <summary>
        /// Opens a folder picker that starts at the current path; only an OK result replaces the
        /// box text, so cancelling keeps the old value.
        /// </summary>
        private void SelectBinderPathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = BinderPathTextBox;
            dialog.IsFolderPicker = true;



            var dialogResult = dialog.ShowDialog();
            if (dialogResult == CommonFileDialogResult.Ok)
            {
                BinderPathTextBox = dialog.FileName;
            }
        }
        #endregion

        /// <summary>
        /// Writes the box text to BinderPath in the first Setting record and saves the whole
        /// dictionary. Any failure, including a missing record, logs the localized not-changed
        /// message instead, and IsDefaultPathOn is raised again only on success. The finally block
        /// clears the wait cursor on both paths.
        /// </summary>
        private void SaveCommandExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                Setting setting = _manageDatabase.GetSettings().FirstOrDefault();
                var settings = setting.GetSettings();
                settings[SettingType.BinderPath] = BinderPathTextBox;
                _manageDatabase.UpdateSetting(setting.ID, settings);

                _log.Info(LanguageTranslator.Instance["SettingsBinder.TheMainFolderOfTheProjectWasChanged"], true);
                OnPropertyChanged(nameof(IsDefaultPathOn));
            }
            catch (Exception)
            {
                _log.Error(LanguageTranslator.Instance["SettingsBinder.TheMainFolderOfTheProjectWasNotChanged"], true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// Empty: a refresh request changes nothing here.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        /// <summary>
        /// Shows the stored path when it is non-empty and otherwise the executing directory. After
        /// a default save, the box therefore shows that directory while the stored value stays
        /// empty.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            Setting setting = _manageDatabase.GetSettings().FirstOrDefault();
            var settings = setting.GetSettings();
            string binderPath = null;
            if (settings.ContainsKey(SettingType.BinderPath))
            {
                binderPath = settings[SettingType.BinderPath];
            }
            if (!string.IsNullOrEmpty(binderPath))
            {
                BinderPathTextBox = binderPath;
            }
            else
            {
                BinderPathTextBox = _applicationAgent.CurrentExecutingDirectory;
            }
        }

        /// <summary>
        /// Nothing to release on unload.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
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
            return LanguageTranslator.Instance["SettingsGeneral.ViewTitle.NaviagtionPanelSystemSettingsProject"];
        }

    }
}
