/*
 * Edits the Calendar folder path held under SettingType.Calendar in the first settings record from
 * the database. On each view load CalendarPathTextBox takes the stored path, falling back to the
 * current executing directory when the entry is missing or empty. The browse and set-default
 * commands alter only that text. SaveCommand persists it and then raises IsDefaultPathOn, which
 * re-reads the database on every access. An empty stored string represents the default path.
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
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

// ReSharper disable once CheckNamespace
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem

{
    internal class SettingsCalendarVM : BaseMvvmViewModel, ISettingsCalendarVM
    {
        private readonly Lazy<ICommand> _saveCommand;
        private string _calendarPathTextBox;
        private readonly Lazy<ICommand> _selectCalendarPathCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;

        public SettingsCalendarVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageConfiguration manageConfiguration, IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            _selectCalendarPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectCalendarPathCommandExecute, () => true));
            // This true is keepTargetAlive in MvvmLight's RelayCommand, not a can-execute check,
            // so Save is never disabled.
            _saveCommand = new Lazy<ICommand>(()=>new RelayCommand(SaveCommandExecute, true));
            var tempLocalConfigValue = _manageConfiguration.GetConfiguration();
            this._setDefaultPathCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSetDefaultPathCommandExecute, () => true));
        }

        /// <summary>
        /// Selecting the default clears the text. Once saved, the empty Calendar entry makes
        /// IsDefaultPathOn true, and later loads display the executing directory.
        /// </summary>
        private void OnSetDefaultPathCommandExecute(object obj)
        {
            this.CalendarPathTextBox = "";
        }
        private readonly Lazy<ICommand> _setDefaultPathCommand;
        public ICommand SetDefaultPathCommand
        {
            get { return _setDefaultPathCommand?.Value; }
        }
        /// <summary>
        /// Evaluated against the database on every get rather than against the text box. The result
        /// is true for an absent, null or empty Calendar value and false otherwise, and at least
        /// one settings record is expected.
        /// </summary>
        public bool IsDefaultPathOn
        {
            get
            {
                var tempSetting = _manageDatabase.GetSettings().FirstOrDefault();
                string tempDefaultPath = null;
                System.Collections.Generic.Dictionary<SettingType, string> tempSettings = tempSetting.GetSettings();
                if (tempSettings.ContainsKey(SettingType.Calendar))
                {
                    tempDefaultPath = tempSettings[SettingType.Calendar];
                }
                if (!string.IsNullOrEmpty(tempDefaultPath))
                {
                    return false;
                }
                return true;
            }
        }
        public string CalendarPathTextBox
        {
            get => _calendarPathTextBox;
            set
            {
                // Equal values return early, so reassigning the same path raises no
                // PropertyChanged.
                if (_calendarPathTextBox == value)
                {
                    return;
                }

                _calendarPathTextBox = value;
                OnPropertyChanged(nameof(CalendarPathTextBox));
            }
        }
        public ICommand SaveCommand => _saveCommand.Value;

        public ICommand SelectCalendarPathCommand => _selectCalendarPathCommand.Value;

        /// <summary>
        /// The dialog opens at the current text. An Ok result copies the chosen folder into
        /// CalendarPathTextBox, and Cancel changes nothing.
        /// </summary>
        private void SelectCalendarPathCommandExecute()
        {
            var dialog = new CommonOpenFileDialog();
            dialog.InitialDirectory = CalendarPathTextBox;

            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CalendarPathTextBox = dialog.FileName;
            }
        }

        /// <summary>
        /// Takes the first record's full settings dictionary, overwrites just the Calendar entry
        /// and sends the whole dictionary back under that record's ID.
        /// </summary>
        private void SaveCommandExecute()
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                var tempSetting = _manageDatabase.GetSettings().FirstOrDefault();
                var tempCalendar = tempSetting.GetSettings();
                // The indexer creates Calendar when absent or replaces it. For example, saving an
                // empty box stores "", after which IsDefaultPathOn reads true.
                tempCalendar[SettingType.Calendar] = this.CalendarPathTextBox;
                _manageDatabase.UpdateSetting(tempSetting.ID, tempCalendar);
                _log.Info(LanguageTranslator.Instance["SettingsBinder.TheMainFolderOfTheCalendarMeetingWasChanged"], true);
                // This is only reached after UpdateSetting returns, so the binding picks up the
                // newly stored value.
                OnPropertyChanged(nameof(IsDefaultPathOn));
            }
            catch (Exception)
            {
                // Any exception during the read or update, including a missing settings record,
                // produces this localized error, and the edited text is kept.
                _log.Error(LanguageTranslator.Instance["SettingsBinder.TheMainFolderOfTheCalndarMeetingWasNotChanged"], true);
            }
            finally
            {
                // The cursor reset runs after success or failure alike.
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
            if (tempSettings.ContainsKey(SettingType.Calendar))
            {
                tempDefaultPath = tempSettings[SettingType.Calendar];
            }
            if (!string.IsNullOrEmpty(tempDefaultPath))
            {
                CalendarPathTextBox = tempDefaultPath;
            }
            else
            {
                // When nothing usable is stored, the executing directory is shown as the effective
                // default rather than a blank path.
                CalendarPathTextBox = _applicationAgent.CurrentExecutingDirectory;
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
            return LanguageTranslator.Instance["SettingsGeneral.ViewTitle.NaviagtionPanelSystemSettingsProject"];
        }
    }
}
