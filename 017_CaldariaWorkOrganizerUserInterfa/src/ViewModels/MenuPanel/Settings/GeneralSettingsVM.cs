/*
 * Backs a settings panel that keeps two per-user settings in the database: whether the application
 * starts with the operating system, and a named list of programs or folders for the menu.
 * Autostart changes reread the current user through IManageDatabase, edit the object from
 * GetUserSettings, write it back with SetUserSettings and save with UpdateUser. HelperAutostart
 * then mirrors the flag into the system startup entry. Menu list changes edit the settings of the
 * user already held and save the same way. CurrentMenuApp is the entry being edited: list
 * selection fills it and the add command clears it. MenuApps is rebuilt from the saved settings
 * each time it is read.
 */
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
    /// <summary>
    /// Overrides hooks of BaseMvvmViewModel for view load and unload, refresh, the panel pattern
    /// and the view title.
    /// </summary>
    internal class GeneralSettingsVM : BaseMvvmViewModel, IGeneralSettingsVM
    {
        private readonly IApplicationAgent _applicationAgent;
        private readonly ILog _log;
        private readonly IManageObservableObject _manageObservableObject;

        private ColorType _colorType;
        private string _selectedDatabaseNameLabel;
        /// <summary>
        /// Each command is wrapped in Lazy, so its RelayCommand is created on the first read of its
        /// property and then reused.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;
        private readonly IManageDatabase _manageDatabase;
        private readonly IManageConfiguration _manageConfiguration;
        private DatabasePath _selectedDatabasePath;
        private bool _applicationAutostartIsOn;
        private User _currentLoggedUser;
        private MenuApp _currentMenuApp;
        private readonly Lazy<ICommand> _deleteTaskFilterCommand;
        private readonly Lazy<ICommand> _addSaveTaskFilterCommand;
        private readonly Lazy<ICommand> _selectDatabasePathCommand;
        private MenuApp _selectedMenuApp;
        /// <summary>
        /// Starts empty; the DatabasePaths getter replaces this field with a sorted copy on each
        /// read.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _databasePaths = new ObservableCollection<EnumEnumerationMember>();
        private ObservableCollection<EnumEnumerationMember> _menuApps;
        private bool _isSaveFilterButtonEnabled;

        public GeneralSettingsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,IManageDatabase manageDatabase,  ILog log, IManageConfiguration manageConfiguration) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageObservableObject = manageObservableObject;
            _manageConfiguration = manageConfiguration;
            _saveCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SaveCommandExecute, () => true));
            _log = log;
            // Blocks on the task to load the user synchronously; CurrentUserID must have a value,
            // or reading Value throws InvalidOperationException and the view model is not created.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            _addSaveTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSaveTaskFilterCommandExecute, () => true));

            InitialiseDatabasePaths();
            CurrentMenuApp = new MenuApp();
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
        public ObservableCollection<EnumEnumerationMember> DatabasePaths
        {
            get
            {
                if (_databasePaths == null)
                    _databasePaths = new ObservableCollection<EnumEnumerationMember>();

                // Each read builds a new collection ordered by Description and stores it back, so
                // the field then holds that sorted copy. Descriptions B, A come back as A, B.
                _databasePaths = new ObservableCollection<EnumEnumerationMember>(_databasePaths.OrderBy(x => x.Description));
                return _databasePaths;
            }
           
        }

        public DatabasePath SelectedDatabasePath
        {
            get { return _selectedDatabasePath; }
            set
            {
                _selectedDatabasePath = value;
                OnPropertyChanged(nameof(SelectedDatabasePath));
            }

        }
         
        private void SaveNewDatabasePathToApplicationConfiguration(DatabasePath databasePath)
        {
        }

        private void InitialiseDatabasePaths()
        {
        }

        /// <summary>
        /// Persists only the autostart flag. The user is reread so the comparison is made against
        /// the stored value, and nothing happens when the two match. On a difference it saves the
        /// user, then adds the startup entry if it is missing or removes it. Any exception, from
        /// the database or the startup helper, is logged with a translated message and not
        /// rethrown, and the wait cursor is cleared in finally.
        /// </summary>
        private void SaveCommandExecute()
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
                var userSettings = CurrentLoggedUser.GetUserSettings();
                if (userSettings.ApplicationAutostartIsOn != ApplicationAutostartIsOn)
                {

                    userSettings.ApplicationAutostartIsOn = ApplicationAutostartIsOn;
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    _manageDatabase.UpdateUser(CurrentLoggedUser);

                    if (ApplicationAutostartIsOn)
                    {
                        // Adding is guarded so an existing startup entry is not added twice;
                        // removal is called without a check.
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
                // Reading this property also sets the label. Because that setter ignores equal
                // values, only the first read raises SelectedDatabaseNameLabel.
                SelectedDatabaseNameLabel = "DEFAULT DATABASE";
                return DatabasePaths == null || DatabasePaths.Count == 0;
            }
        }

        public bool ShowSelectDatabaseActive
        {
            // The inverse of ShowDefaultDatabase; both read the sorted copy returned by
            // DatabasePaths.
            get { return DatabasePaths != null && DatabasePaths.Count > 0; }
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
            // Unlike the other setters, this one has no equality check. Every assignment,
            // including those from ViewLoaded, raises the change and runs SaveCommandExecute,
            // which writes only when the value differs from the stored one.
            set
            {
                _applicationAutostartIsOn = value;
                OnPropertyChanged(nameof(ApplicationAutostartIsOn));
                SaveCommandExecute();
               
            }
        }
 
        protected override void Refresh(RefreshType? refreshType = null)
        { 
        }

        /// <summary>
        /// On load, the toggle shows the stored flag only when the startup entry exists. Example:
        /// stored true but no startup entry gives false; the setter's save then compares true
        /// against false, stores false and calls RemoveFromStartup. The edit form is cleared with a
        /// new MenuApp, and any override cursor is reset.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            bool isAutoStartingOn = false;
            int answerTitleWithholdInMinutes = 15;
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            var userSettings = CurrentLoggedUser.GetUserSettings();
            isAutoStartingOn = userSettings.ApplicationAutostartIsOn;
            answerTitleWithholdInMinutes = userSettings.ApplicationEyeSaverDealInMinutes;
            if (HelperAutostart.IsInStartup())
            {
                ApplicationAutostartIsOn = isAutoStartingOn;
            }
            else
            {
                ApplicationAutostartIsOn = false;
            }

            CurrentMenuApp = new MenuApp();
            Mouse.OverrideCursor = null;
        }
        protected override void ViewUnloaded(object obj)
        {
            // First saves through the usual compare path, then rereads the user and writes the
            // current flag again without comparing. This second write does not touch the startup
            // entry.
            SaveCommandExecute();
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            var userSettings = CurrentLoggedUser.GetUserSettings();
            userSettings.ApplicationAutostartIsOn = ApplicationAutostartIsOn;
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }


        public MenuApp CurrentMenuApp
        {
            get => _currentMenuApp;
            set
            {
                if (value == _currentMenuApp) return;
                _currentMenuApp = value;
                OnPropertyChanged(nameof(CurrentMenuApp));
            }
        }

        /// <summary>
        /// Adds CurrentMenuApp to the saved list, or replaces the entry with the same Name. Both
        /// name and path must be non-empty; otherwise an error is logged and nothing is saved.
        /// </summary>
        private void AddSaveTaskFilterCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(CurrentMenuApp.Name) || string.IsNullOrEmpty(CurrentMenuApp.Path))
            {
                _log.Error("The program name or path can not be empty", true);
                return;
            }

            var userSettings = CurrentLoggedUser.GetUserSettings();
            List<MenuApp> menuApps = null;
            menuApps = userSettings.GetMenuAppsSettings<MenuApp>();
            if (menuApps == null) menuApps = new List<MenuApp>();

            // Matching uses plain string equality on Name, so Notes and notes are separate
            // entries, and a new path under an existing name counts as an update. Only the first
            // match is replaced.
            var existingMenuApp = menuApps.FirstOrDefault(x => x?.Name == CurrentMenuApp?.Name);

            if (existingMenuApp != null)
            {
                menuApps.Remove(existingMenuApp); 
                // The replaced entry is appended at the end rather than put back in its old
                // position. Display order is unaffected because MenuApps sorts by Name.
                menuApps.Add(CurrentMenuApp);
                _log.Info("Existing menu application " + existingMenuApp.Name + " was adjusted.Old path " + existingMenuApp.Path + " was removed", true);
                _log.Warning("Restart the application to see the result", true);
            }
            else
            {
                menuApps.Add(CurrentMenuApp);
                _log.Info("New menu application " + CurrentMenuApp.Name + " was added.", true);
                _log.Warning("Restart the application to see the result", true);
            }

            // The whole list is written back and the user is saved. MenuApps is then raised so
            // the view rebuilds the list from these settings.
            userSettings.SetMenuAppsSettings<MenuApp>(menuApps);
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
            OnPropertyChanged(nameof(MenuApps));

            // The form gets a fresh object. The instance just added stays in the list and is no
            // longer edited by the bound fields.
            CurrentMenuApp = new MenuApp();

            Mouse.OverrideCursor = null;

        }

        /// <summary>
        /// Rebuilds the same collection instance on each read from the saved settings. A
        /// placeholder with a null Value and an empty Description comes first, then the entries
        /// sorted by Name. Example: saved Zed and Alpha give an empty item, Alpha, Zed. A null
        /// Value that reaches SelectedMenuApp is turned into a blank entry there.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> MenuApps
        {
            get
            {
                if (_menuApps == null) _menuApps = new ObservableCollection<EnumEnumerationMember>();
                _menuApps.Clear();
                _menuApps.Add(new EnumEnumerationMember() { Value = null, Description = ""});
                var userSettings = CurrentLoggedUser.GetUserSettings();
                 
                List<MenuApp> menuApps = null;
                menuApps = userSettings.GetMenuAppsSettings<MenuApp>();
                if (menuApps == null) menuApps = new List<MenuApp>();

                if (menuApps != null && menuApps.Count > 0)
                {
                    var sortedMenuApps = new List<MenuApp>(menuApps.OrderBy(x => x?.Name));
                    foreach (var menuApp in sortedMenuApps)
                    {
                        _menuApps.Add(new EnumEnumerationMember() { Value = menuApp, Description = menuApp?.Name});
                    }
                }

                return _menuApps;

            }

        }

        /// <summary>
        /// Focus handler for the name box. The save button is disabled when the text exactly equals
        /// a saved name and enabled otherwise. It is also enabled when no list is stored, since
        /// menuApps?. then yields null.
        /// </summary>
        public void GotFocusFilterName(object sender, RoutedEventArgs routedEventArgs)
        {
            var filterNameTextBox = sender as TextBox;
            if (filterNameTextBox != null)
            {
                var userSettings = CurrentLoggedUser.GetUserSettings();
                List<MenuApp> menuApps = null;
                menuApps = userSettings.GetMenuAppsSettings<MenuApp>(); 

                var existingMenuApp = menuApps?.FirstOrDefault(x => x?.Name == filterNameTextBox?.Text);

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
        public MenuApp SelectedMenuApp
        {
            get => _selectedMenuApp;
            set
            {
                // A non-null choice becomes the object the form edits. CurrentMenuApp gets the
                // same reference, not a copy, so edits in the form change that entry object
                // directly.
                if (value != null)
                {
                    _selectedMenuApp = value;
                    CurrentMenuApp = _selectedMenuApp;
                    InitializeTaskFilter(_selectedMenuApp);
                }
                else
                {
                    // Null is replaced by a blank MenuApp through a second call to this setter.
                    // That call takes the non-null branch, so the form is cleared; the explicit
                    // raise follows.
                    SelectedMenuApp = new MenuApp();
                    OnPropertyChanged(nameof(SelectedMenuApp));
                }
            }
        }

        private void InitializeTaskFilter(MenuApp menuApp)
        {
            if (menuApp == null) return;
        }
         

        /// <summary>
        /// Removes the first saved entry whose Name equals CurrentMenuApp.Name. The list is written
        /// back and MenuApps is raised even when nothing matched. Unlike the add command, the form
        /// keeps its current values afterwards.
        /// </summary>
        private void DeleteTaskFilterCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(CurrentMenuApp?.Name))
            {
                _log.Error("The Application name can not be empty", true);
                return;
            }

            var userSettings = CurrentLoggedUser.GetUserSettings();
            List<MenuApp> menuApps = null;
            menuApps = userSettings.GetMenuAppsSettings<MenuApp>();
            if (menuApps == null) menuApps = new List<MenuApp>();

            var existingMenuApp = menuApps.FirstOrDefault(x => x.Name == CurrentMenuApp?.Name);

            if (existingMenuApp != null)
            {
                _log.Info("Appliaction name " + existingMenuApp.Name + " was deleted.", true);
                menuApps.Remove(existingMenuApp);
            }

            userSettings.SetMenuAppsSettings<MenuApp>(menuApps);
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
            OnPropertyChanged(nameof(MenuApps));
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Picks a path for CurrentMenuApp. The Program type opens a file dialog filtered to .exe,
        /// starting in the executing directory, or an empty path when that is null. Any other type
        /// opens a folder browser. Path changes only when the dialog is confirmed; cancelling
        /// leaves it unchanged.
        /// </summary>
        private void SelectDatabasePathCommandExecute()
        {

            if (CurrentMenuApp.ProgramFolderType == ProgramFolderType.Program)
            {
                var value = new Microsoft.Win32.OpenFileDialog();
                value.DefaultExt = ".exe";
                value.Filter = "Programs (.exe)|*.exe|All files (*.*)|*.*";
                value.InitialDirectory = _applicationAgent.CurrentExecutingDirectory == null ? "" : _applicationAgent.CurrentExecutingDirectory;
                var dialogResult = value.ShowDialog();

                if (dialogResult == true)
                {
                    CurrentMenuApp.Path = value.FileName;
                }
            }
            else
            {
                var value = new FolderBrowserDialog();
                value.ShowNewFolderButton = true;
                DialogResult result = value.ShowDialog();
                if (result == DialogResult.OK)
                {
                    CurrentMenuApp.Path = value.SelectedPath;
                }
            }

        }

        /// <summary>
        /// Each read returns a new collection of the ProgramFolderType values from
        /// Helper.GetEnumValues.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> ProgramOrFolderTypes => new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(ProgramFolderType), false));
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.PatternB;
        }

        internal override string ReturnViewTitle()
        {
            // The title is looked up by key in LanguageTranslator on every call.
            return LanguageTranslator.Instance["ChangeDatabase.ViewTitle.MenuSetingsChangeDatabase"];
        }
    }
}
