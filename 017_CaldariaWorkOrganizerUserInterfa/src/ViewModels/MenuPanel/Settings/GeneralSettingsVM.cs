using Newtonsoft.Json;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Models.Menu;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.MessageBox;
using Mouse = System.Windows.Input.Mouse;
using TextBox = System.Windows.Controls.TextBox;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings
{
    internal class GeneralSettingsVM : BaseMvvmViewModel, IGeneralSettingsVM
    {
        private readonly IApplicationAgent _applicationAgent;
        private readonly ILog _log;
        private readonly IManageObservableObject _manageObservableObject;

        private ColorType _colorType;
        private string _selectedDatabaseNameLabel;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly IManageDatabase _manageDatabase;
        private readonly IManageConfiguration _manageConfiguration;
        private DatabasePath _selectedScriptNameWithScript;
        private bool _applicationAutostartIsOn;
        private User _currentLoggedUser;
        private MenuApp _currentEmailFilter;
        private readonly Lazy<ICommand> _deleteTaskFilterCommand;
        private readonly Lazy<ICommand> _addSaveTaskFilterCommand;
        private readonly Lazy<ICommand> _selectDatabasePathCommand;
        private MenuApp _currentWorkSpaceFilter;
        private ObservableCollection<EnumEnumerationMember> _scriptNameWithScripts = new ObservableCollection<EnumEnumerationMember>();
        private ObservableCollection<EnumEnumerationMember> _emailFilters;
        private bool _isSaveFilterButtonEnabled;

        public GeneralSettingsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,IManageDatabase manageDatabase,  ILog log, IManageConfiguration manageConfiguration) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageObservableObject = manageObservableObject;
            _manageConfiguration = manageConfiguration;
            _saveCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SaveCommandExecute, () => true));
            _log = log;
            // This blocks on the async call so the user is loaded before any property is read. It
            // requires CurrentUserID to have a value, because reading .Value on an empty nullable
            // throws.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            _addSaveTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSaveTaskFilterCommandExecute, () => true));

            InitialiseScriptNameWithScriptValue();
            CurrentEmailFilter = new MenuApp();
            _deleteTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTaskFilterCommandExecute, () => true));
            _selectDatabasePathCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SelectDatabasePathCommandExecute, () => true));
        } 

        public ICommand AddSaveTaskFilterCommand
        {
            get { return _addSaveTaskFilterCommand?.Value; }
        } 
        public ICommand DeleteTaskFilterCommand
        {
            get { return _deleteTaskFilterCommand?.Value; }
        }
        public ICommand SelectDatabasePathCommand
        {
            get { return _selectDatabasePathCommand.Value; }
        } 
        public ObservableCollection<EnumEnumerationMember> ScriptNameWithScripts
        {
            get
            {
                if (_scriptNameWithScripts == null)
                    _scriptNameWithScripts = new ObservableCollection<EnumEnumerationMember>();

                // Each read builds a new collection sorted by Description. A binding therefore
                // gets a fresh instance, and items added to an instance returned earlier are not
                // kept in order.
                _scriptNameWithScripts = new ObservableCollection<EnumEnumerationMember>(_scriptNameWithScripts.OrderBy(x => x.Description));
                return _scriptNameWithScripts;
            }
           
        }

        public DatabasePath SelectedScriptNameWithScript
        {
            get { return _selectedScriptNameWithScript; }
            set
            {
                _selectedScriptNameWithScript = value;
                OnPropertyChanged(nameof(SelectedScriptNameWithScript));
            }

        }
         
        private void SaveNewDatabasePathToApplicationConfiguration(DatabasePath databasePath)
        {
        }

        private void InitialiseScriptNameWithScriptValue()
        {
        }

        private void SaveCommandExecute()
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // The user is reread before comparing, so the check runs against the stored
                // settings rather than a copy loaded earlier. The database and the startup entry
                // are touched only when the stored flag differs from the panel's value.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
                var userSettings = CurrentLoggedUser.GetUserSettings();
                if (userSettings.ApplicationAutostartIsOn != ApplicationAutostartIsOn)
                {

                    userSettings.ApplicationAutostartIsOn = ApplicationAutostartIsOn;
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    _manageDatabase.UpdateUser(CurrentLoggedUser);

                    if (ApplicationAutostartIsOn)
                    {
                        // The entry is added only when it is absent, so saving "on" repeatedly
                        // never creates a duplicate.
                        if (!HelperAutostart.IsInStartup()) HelperAutostart.AddToStartup();
                    }
                    else
                    {
                        HelperAutostart.RemoveFromStartup();
                    }

                    _log.Info(LanguageTranslator.Instance["Menu.Settings.TheApplicationAutostartSettingWasChanged"],true);
                }
               
            }
            catch (Exception)
            {
              _log.Error(LanguageTranslator.Instance["Menu.Settings.TheApplicationAutostartSettingWasNotChanged"],true);
                
            }
            
            finally
            {
               Mouse.OverrideCursor = null;
            }
        }

        public bool ShowDefaultDatabase
        {
            get
            {
                // Reading this getter also sets the label. A binding that only evaluates the
                // visibility still raises a change for SelectedDatabaseNameLabel the first time.
                SelectedDatabaseNameLabel = "DEFAULT DATABASE";
                return ScriptNameWithScripts == null || ScriptNameWithScripts.Count == 0;
            }
        }

        public bool ShowSelectDatabaseActive
        {
            get { return ScriptNameWithScripts != null && ScriptNameWithScripts.Count > 0; }
        }

        private bool OldPasswordIsEqualToPasswordInDatabase()
        {
            var user = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            return true;
        }

        public User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set { _currentLoggedUser = value;

                OnPropertyChanged(nameof(CurrentLoggedUser));
            } 
        }

        public ICommand SaveCommand => _saveCommand.Value;

        public ColorType ColorType
        {
            get => _colorType;
            set
            {
                if (value == _colorType) return;
                _colorType = value;
                OnPropertyChanged(nameof(ColorType));
            }
        }
 
        public string SelectedDatabaseNameLabel
        {
            get => _selectedDatabaseNameLabel;
            set
            {
                if (value == _selectedDatabaseNameLabel) return;
                _selectedDatabaseNameLabel = value;
                OnPropertyChanged(nameof(SelectedDatabaseNameLabel));
            }
        }
        public bool ApplicationAutostartIsOn
        {
            get => _applicationAutostartIsOn;
            set
            {
                _applicationAutostartIsOn = value;
                OnPropertyChanged(nameof(ApplicationAutostartIsOn));
                // Every assignment, including the ones made in ViewLoaded, runs
                // SaveCommandExecute. That rereads the user, and when the stored flag differs it
                // writes the database and edits the Windows startup entry. Assigning this property
                // is therefore never a pure UI update.
                SaveCommandExecute();
               
            }
        }
 
        protected override void Refresh(RefreshType? refreshType = null)
        { 
        }

        protected override void ViewLoaded(object obj)
        {
            bool isAutoStartingOn = false;
            int answerTitleWithholdInMinutes = 15;
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            var userSettings = CurrentLoggedUser.GetUserSettings();
            isAutoStartingOn = userSettings.ApplicationAutostartIsOn;
            answerTitleWithholdInMinutes = userSettings.ApplicationEyeSaverDealInMinutes;
            // The stored flag is shown as on only when the startup entry really exists. If the
            // entry is missing, the property is set to false, and because the setter saves, a
            // stored true is written back as false.
            if (HelperAutostart.IsInStartup())
            {
                ApplicationAutostartIsOn = isAutoStartingOn;
            }
            else
            {
                ApplicationAutostartIsOn = false;
            }

            CurrentEmailFilter = new MenuApp();
            Mouse.OverrideCursor = null;
        }
        protected override void ViewUnloaded(object obj)
        {
            // SaveCommandExecute runs first so the startup entry is synchronised. The block below
            // then writes the flag again unconditionally, so the database holds the panel's value
            // even when SaveCommandExecute found no difference or failed.
            SaveCommandExecute();
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            var userSettings = CurrentLoggedUser.GetUserSettings();
            userSettings.ApplicationAutostartIsOn = ApplicationAutostartIsOn;
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }


        public MenuApp CurrentEmailFilter
        {
            get => _currentEmailFilter;
            set
            {
                if (value == _currentEmailFilter) return;
                _currentEmailFilter = value;
                OnPropertyChanged(nameof(CurrentEmailFilter));
            }
        }

        private void AddSaveTaskFilterCommandExecute(object obj)
        {
            // Both a name and a path are required before anything is stored. When either is
            // missing, the settings are left untouched.
            if (string.IsNullOrEmpty(CurrentEmailFilter.Name) || string.IsNullOrEmpty(CurrentEmailFilter.Path))
            {
                _log.Error("The program name or path can not be empty", true);
                return;
            }

            var userSettings = CurrentLoggedUser.GetUserSettings();
            List<MenuApp> currentEmailFilter = null;
            currentEmailFilter = userSettings.GetMenuAppsSettings<MenuApp>();
            if (currentEmailFilter == null) currentEmailFilter = new List<MenuApp>();

            // Entries are matched by Name only. Saving an existing name replaces that entry, and
            // its old path is lost. Name comparison is ordinal and case-sensitive, so "Notepad"
            // and "notepad" are separate entries.
            var existingMenuApp = currentEmailFilter.FirstOrDefault(x => x?.Name == CurrentEmailFilter?.Name);

            if (existingMenuApp != null)
            {
                currentEmailFilter.Remove(existingMenuApp); 
                // The replaced entry is appended at the end rather than put back in its old
                // position. Display order is unaffected because EmailFilters sorts by Name.
                currentEmailFilter.Add(CurrentEmailFilter);
                _log.Info("Existing menu application " + existingMenuApp.Name + " was adjusted.Old path " + existingMenuApp.Path + " was removed", true);
                _log.Warning("Restart the application to see the result", true);
            }
            else
            {
                currentEmailFilter.Add(CurrentEmailFilter);
                _log.Info("New menu application " + CurrentEmailFilter.Name + " was added.", true);
                _log.Warning("Restart the application to see the result", true);
            }

            // The whole list is written back and the user is saved. EmailFilters is then raised so
            // the view rebuilds the list from these settings.
            userSettings.SetMenuAppsSettings<MenuApp>(currentEmailFilter);
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
            OnPropertyChanged(nameof(EmailFilters));

            // A fresh entry clears the input fields for the next addition.
            CurrentEmailFilter = new MenuApp();

            Mouse.OverrideCursor = null;

        }

        public ObservableCollection<EnumEnumerationMember> EmailFilters
        {
            get
            {
                // The same collection instance is cleared and refilled on every read. Bound views
                // keep their reference and receive reset and add notifications instead of a new
                // object.
                if (_emailFilters == null) _emailFilters = new ObservableCollection<EnumEnumerationMember>();
                _emailFilters.Clear();
                // The first item has a null Value and an empty description, so the selector can
                // show "nothing selected".
                _emailFilters.Add(new EnumEnumerationMember() { Value = null, Description = ""});
                var userSettings = CurrentLoggedUser.GetUserSettings();
                 
                List<MenuApp> currentEmailFilter = null;
                currentEmailFilter = userSettings.GetMenuAppsSettings<MenuApp>();
                if (currentEmailFilter == null) currentEmailFilter = new List<MenuApp>();

                if (currentEmailFilter != null && currentEmailFilter.Count > 0)
                {
                    // The list is sorted by Name for display; for example, ["Word", "Excel"] is
                    // shown as "", "Excel", "Word". A null entry is kept and gets a null
                    // description.
                    var test = new List<MenuApp>(currentEmailFilter.OrderBy(x => x?.Name));
                    foreach (var taskFilter in test)
                    {
                        _emailFilters.Add(new EnumEnumerationMember() { Value = taskFilter, Description = taskFilter?.Name});
                    }
                }

                return _emailFilters;

            }

        }

        public void GotFocusFilterName(object sender, RoutedEventArgs routedEventArgs)
        {
            var taskFilterr = sender as TextBox;
            if (taskFilterr != null)
            {
                var userSettings = CurrentLoggedUser.GetUserSettings();
                List<MenuApp> currentEmailFilter = null;
                currentEmailFilter = userSettings.GetMenuAppsSettings<MenuApp>(); 

                // Saving is disabled when the focused text already names a stored entry, and
                // enabled for a new name. If no list is stored yet, the result is null and saving
                // stays enabled.
                var existingMenuApp = currentEmailFilter?.FirstOrDefault(x => x?.Name == taskFilterr?.Text);

                if (existingMenuApp != null)
                {
                  IsSaveFilterButtonEnabled = false;
                }
                else
                {
                   IsSaveFilterButtonEnabled = true;
                }
            }
        }

        public bool IsSaveFilterButtonEnabled
        {
            get => _isSaveFilterButtonEnabled;
            set
            {
                _isSaveFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsSaveFilterButtonEnabled));
            }
        }
        public MenuApp CurrentEmaillFilter
        {
            get => _currentWorkSpaceFilter;
            set
            {
                // A selected entry becomes the edited entry, so a later save under the same name
                // replaces it and a delete removes it. A null selection, for example when the list
                // is cleared, is turned into a new empty entry through a recursive set.
                if (value != null)
                {
                    _currentWorkSpaceFilter = value;
                    CurrentEmailFilter = _currentWorkSpaceFilter;
                    InitializeTaskFilter(_currentWorkSpaceFilter);
                }
                else
                {
                    CurrentEmaillFilter = new MenuApp();
                    OnPropertyChanged(nameof(CurrentEmaillFilter));
                }
            }
        }

        private void InitializeTaskFilter(MenuApp emailFilter)
        {
            if (emailFilter == null) return;
        }
         

        private void DeleteTaskFilterCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(CurrentEmailFilter?.Name))
            {
                _log.Error("The Application name can not be empty", true);
                return;
            }

            var userSettings = CurrentLoggedUser.GetUserSettings();
            List<MenuApp> currentEmailFilter = null;
            currentEmailFilter = userSettings.GetMenuAppsSettings<MenuApp>();
            if (currentEmailFilter == null) currentEmailFilter = new List<MenuApp>();

            // Unlike the add path, this lambda reads x.Name directly, so a null element in the
            // stored list throws here.
            var existingMenuApp = currentEmailFilter.FirstOrDefault(x => x.Name == CurrentEmailFilter?.Name);

            // When no entry has that name, nothing is removed, but the unchanged list is still
            // written back and the user saved.
            if (existingMenuApp != null)
            {
                _log.Info("Appliaction name " + existingMenuApp.Name + " was deleted.", true);
                currentEmailFilter.Remove(existingMenuApp);
            }

            userSettings.SetMenuAppsSettings<MenuApp>(currentEmailFilter);
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
            OnPropertyChanged(nameof(EmailFilters));
            Mouse.OverrideCursor = null;
        }

        private void SelectDatabasePathCommandExecute()
        {

            // The kind chosen on the entry decides the dialog. "Program" opens a file picker
            // defaulting to .exe files, and any other kind opens a folder picker.
            if (CurrentEmailFilter.ProgramFolderType == ProgramFolderType.Program)
            {
                var value = new Microsoft.Win32.OpenFileDialog();
                value.DefaultExt = ".exe";
                value.Filter = "Programs (.exe)|*.exe|All files (*.*)|*.*";
                // The dialog starts in the executing directory when it is known, and otherwise in
                // the dialog's own default.
                value.InitialDirectory = _applicationAgent.CurrentExecutingDirectory == null ? "" : _applicationAgent.CurrentExecutingDirectory;
                var dialogResult = value.ShowDialog();

                // Path changes only when the user confirms, so a cancelled dialog keeps the
                // previous path.
                if (dialogResult == true)
                {
                    CurrentEmailFilter.Path = value.FileName;
                }
            }
            else
            {
                var value = new FolderBrowserDialog();
                value.ShowNewFolderButton = true;
                DialogResult result = value.ShowDialog();
                if (result == DialogResult.OK)
                {
                    CurrentEmailFilter.Path = value.SelectedPath;
                }
            }

        }

        /// <summary>
        /// A new collection is built on each read, so every binding gets its own copy of the enum
        /// members.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> ProgramOrFolderTypes => new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(ProgramFolderType), false));
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.PatternB;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["ChangeDatabase.ViewTitle.MenuSetingsChangeDatabase"];
        }
    }
}
