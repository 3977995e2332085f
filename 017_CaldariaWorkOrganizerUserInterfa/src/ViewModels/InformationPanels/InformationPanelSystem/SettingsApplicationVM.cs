/*
 * Lets the user view, pick and save one folder path stored under the PersonalUrl key of the first
 * settings record the database returns. ViewLoaded fills ApplicationPathTextBox from that value,
 * or from the current executing directory when none is stored. The folder dialog and the
 * set-default command change only the in-memory text; nothing reaches the database until
 * SaveCommand runs. After saving, a change notice for IsDefaultPathOn is raised, because that
 * property re-reads the database on every get.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;

// ReSharper disable once CheckNamespace
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem

{
    internal class SettingsApplicationVM : BaseMvvmViewModel, ISettingsApplicationVM
    {
        private readonly Lazy<ICommand> _saveCommand;
        private string _applicationPathTextBox;
        private readonly Lazy<ICommand> _selectApplicationPathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;

        public SettingsApplicationVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageConfiguration manageConfiguration, IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            _selectApplicationPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectApplicationPathCommandExecute, () => true));
            // In MvvmLight's RelayCommand the true argument is keepTargetAlive, not a can-execute
            // predicate, so Save is always enabled.
            _saveCommand = new Lazy<ICommand>(()=>new RelayCommand(SaveCommandExecute, true));
            var tempLocalConfigValue = _manageConfiguration.GetConfiguration();
            this._setDefaultPathCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSetDefaultPathCommandExecute, () => true));
        }

        /// <summary>
        /// An empty string is how the default is chosen: once saved, IsDefaultPathOn becomes true
        /// and the next ViewLoaded shows the executing directory. Until Save runs, the database is
        /// unchanged.
        /// </summary>
        private void OnSetDefaultPathCommandExecute(object obj)
        {
            this.ApplicationPathTextBox = "";
        }
        private readonly Lazy<ICommand> _setDefaultPathCommand;
        public ICommand SetDefaultPathCommand
        {
            get { return _setDefaultPathCommand?.Value; }
        }
        /// <summary>
        /// Read from the database on each get, not from the text box. A missing PersonalUrl key, a
        /// null value or an empty string all give true, and any other text gives false. It expects
        /// at least one settings record.
        /// </summary>
        public bool IsDefaultPathOn
        {
            get
            {
                var tempSetting = _manageDatabase.GetSettings().FirstOrDefault();
                string tempDefaultPath = null;
                System.Collections.Generic.Dictionary<SettingType, string> tempSettings = tempSetting.GetSettings();
                if (tempSettings.ContainsKey(SettingType.PersonalUrl))
                {
                    tempDefaultPath = tempSettings[SettingType.PersonalUrl];
                }
                if (!string.IsNullOrEmpty(tempDefaultPath))
                {
                    return false;
                }
                return true;
            }
        }
        public string ApplicationPathTextBox
        {
            get => _applicationPathTextBox;
            set
            {
                // Skipping equal values stops repeated assignments, such as reloading the same
                // stored path, from raising PropertyChanged.
                if (_applicationPathTextBox == value)
                {
                    return;
                }

                _applicationPathTextBox = value;
                OnPropertyChanged(nameof(ApplicationPathTextBox));
            }
        }
        public ICommand SaveCommand => _saveCommand.Value;

        public ICommand SelectApplicationPathCommand => _selectApplicationPathCommand.Value;

        /// <summary>
        /// The folder picker starts at the current text. On Ok the chosen folder replaces the text,
        /// and Cancel leaves it as it was.
        /// </summary>
        private void SelectApplicationPathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = ApplicationPathTextBox;

            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                ApplicationPathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// Read-modify-write of the first settings record. The whole dictionary is fetched, only
        /// the PersonalUrl entry is replaced, and the full dictionary goes back with the record ID.
        /// </summary>
        private void SaveCommandExecute()
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                var tempSetting = _manageDatabase.GetSettings().FirstOrDefault();
                var tempPersonalUrl = tempSetting.GetSettings();
                // The indexer adds the key if it is absent and overwrites it otherwise. For
                // example, saving "" stores an empty entry, which IsDefaultPathOn then reports as
                // true.
                tempPersonalUrl[SettingType.PersonalUrl] = this.ApplicationPathTextBox;
                _manageDatabase.UpdateSetting(tempSetting.ID, tempPersonalUrl);
                _log.Info(LanguageTranslator.Instance["SettingsBinder.TheMainFolderOfTheApplicationsWasChanged"], true);
                // This is raised only after a successful update, so bindings re-query the now
                // changed database value.
                OnPropertyChanged(nameof(IsDefaultPathOn));
            }
            catch (Exception)
            {
                // Any exception from reading or updating the settings lands here as a localized
                // error, and the text box keeps the unsaved text.
                _log.Error(LanguageTranslator.Instance["SettingsBinder.TheMainFolderOfTheApplicationsMeetingWasNotChanged"], true);
            }
            finally
            {
                // The wait cursor is cleared whether the save succeeded or failed.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }
        protected override void Refresh(Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {

        }

        protected override void ViewLoaded(object obj)
        {
            var tempSetting = _manageDatabase.GetSettings().FirstOrDefault();
            string tempDefaultPath = null;
            System.Collections.Generic.Dictionary<SettingType, string> tempSettings = tempSetting.GetSettings();
            if (tempSettings.ContainsKey(SettingType.PersonalUrl))
            {
                tempDefaultPath = tempSettings[SettingType.PersonalUrl];
            }
            if (!string.IsNullOrEmpty(tempDefaultPath))
            {
                ApplicationPathTextBox = tempDefaultPath;
            }
            else
            {
                // A null, empty or missing stored value shows the executing directory as the
                // effective default instead of an empty box.
                ApplicationPathTextBox = _applicationAgent.CurrentExecutingDirectory;
            }
        }

        protected override void ViewUnloaded(object obj)
        {

        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.PatternWithHeaderText_S_M;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["SettingsGeneral.ViewTitle.NaviagtionPanelSystemSettingsApplications"];
        }
    }
}
