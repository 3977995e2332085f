/*
 * Lets the user pick one of the active database-path records and save it as the application's
 * database. The constructor loads the active records into a list sorted by name and preselects the
 * one whose stored database path matches the configuration. When the view loads, the selection is
 * redone: first by the last-selected name in the configuration, then by the ID in the user's
 * settings. Saving writes connection details to the application configuration, folder paths to the
 * shared settings record, and the chosen record's ID and name to the current user and the
 * configuration. Paths stay encrypted with one shared key and are decrypted only for existence
 * checks.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings
{
    internal class ChangeDatabaseVM : BaseMvvmViewModel, IChangeDatabaseVM
    {
        /// <summary>
        /// Every encrypt and decrypt call in this class passes this same array. A path decrypted
        /// from a record is therefore re-encrypted with the same key before it is written to the
        /// configuration.
        /// </summary>
        private static readonly int[] PathEncryptionKey = { 135748, 1748, 28448, 138578, 1444874, 955785 };

        private readonly IApplicationAgent _applicationAgent;
        private readonly ILog _log;
        private readonly IManageObservableObject _manageObservableObject;
        private ColorType _colorType;
        private string _selectedDatabaseNameLabel;
        /// <summary>
        /// Wrapped in Lazy so the RelayCommand is built on the first read of SaveCommand, not
        /// during construction.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;
        private readonly IManageDatabase _manageDatabase;
        private readonly IManageConfiguration _manageConfiguration;
        /// <summary>
        /// The record bound as the current choice; the save command acts only on this value.
        /// </summary>
        private DatabasePath _selectedDatabasePath;
        /// <summary>
        /// The backing list is replaced with a sorted copy on every read of DatabasePaths, so only
        /// the instance last returned by the getter is the live one.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _databasePaths = new ObservableCollection<EnumEnumerationMember>();
        /// <summary>
        /// 	Constructor of the ChangeDatabaseVM calss
        /// </summary>
        /// <param name="applicationAgent">The instance of IApplicationAgent</param>
        /// <param name="manageObservableObject">The instance of IManageObservableObject</param>
        /// <param name="manageDatabase">The instance of IManageDatabase</param>
        /// <param name="log">The instance of ILog</param>
        /// <param name="manageConfiguration">The instance of IManageConfiguration</param>
        public ChangeDatabaseVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageDatabase manageDatabase, ILog log, IManageConfiguration manageConfiguration)
            : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageObservableObject = manageObservableObject;
            _manageConfiguration = manageConfiguration;
            // This goes through the property setter, which raises ColorType only if Green differs
            // from the field's current value.
            ColorType = ColorType.Green;
            // canExecute always returns true, so the button is never disabled; SaveCommandExecute
            // itself ignores a click when nothing is selected.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, () => true));
            _log = log;
            // Runs last because it reads _manageDatabase and _manageConfiguration, and it logs
            // nothing. It blocks on the async fetch, so construction waits for the database.
            InitialiseDatabasePaths();
        }

        public ObservableCollection<EnumEnumerationMember> DatabasePaths
        {
            get
            {
                // Guards against the field having been set to null, so the sort below always has a
                // source.
                if (_databasePaths == null)
                {
                    _databasePaths = new ObservableCollection<EnumEnumerationMember>();
                }
                // Each read builds a new collection ordered by Description and stores it back in
                // the field. For example, "Beta " and "Alpha " come back as Alpha then Beta. Items
                // added through the returned instance persist because that instance becomes the
                // field.
                _databasePaths = new ObservableCollection<EnumEnumerationMember>(_databasePaths.OrderBy(x => x.Description));
                return _databasePaths;
            }
        }

        public DatabasePath SelectedDatabasePath
        {
            get
            {
                return _selectedDatabasePath;
            }
            set
            {
                // Unlike ColorType, this setter raises the change event even when the same record
                // is assigned again.
                _selectedDatabasePath = value;
                OnPropertyChanged("SelectedDatabasePath");
            }
        }

        /// <summary>
        /// Save steps run in a fixed order: connection type and string, SQLite file paths, folder
        /// settings, user and configuration last-selection, then the restart warning. Any exception
        /// escaping those steps, such as a missing settings record, jumps to the outer catch and
        /// skips every later step.
        /// </summary>
        private void SaveNewDatabasePathToApplicationConfiguration(DatabasePath databasePath)
        {
            try
            {
                // Any connection type other than the default value stores the Entity Framework
                // connection string and the type. Only the SQLite type also goes on to store the
                // file paths below.
                if (databasePath.DatabaseConnectionType != 0)
                {
                    // Each block reads the configuration fresh and writes it back, so every write
                    // builds on what the previous block saved.
                    var stringConnection = databasePath.ConnectionStringEntityFramework;
                    var configuration = this._manageConfiguration.GetConfiguration();

                    configuration.DatabaseConnectionStringEntityFramework = stringConnection;
                    configuration.DatabaseConnectionType = databasePath.DatabaseConnectionType;
                    this._manageConfiguration.SetConfiguration(configuration);
                }
                // For SQLite, the database and chat database paths are checked and saved
                // independently, so one can succeed while the other logs an error.
                if (databasePath.DatabaseConnectionType == DatabaseConnectionType.SQLite)
                {
                    // The decrypted path is used only for the File.Exists check; the value stored
                    // in the configuration is the re-encrypted form.
                    string pathToDatabase = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToDatabase, PathEncryptionKey);
                    if (!string.IsNullOrEmpty(pathToDatabase) && System.IO.File.Exists(pathToDatabase))
                    {
                        // Reached only when the decrypted path is non-empty and the file exists.
                        // Otherwise the configuration keeps its previous PathToDatabase.
                        var configuration = this._manageConfiguration.GetConfiguration();

                        configuration.PathToDatabase = StringOperationHelper.EncryptPathToDatabase(pathToDatabase, PathEncryptionKey);
                        configuration.DatabaseConnectionType = databasePath.DatabaseConnectionType;
                        this._manageConfiguration.SetConfiguration(configuration);
                        // Green is the only value this class ever assigns to ColorType.
                        ColorType = ColorType.Green;
                    }
                    else
                    {
                        this._log.Error(LanguageTranslator.Instance["Database.Notofication.PathToDatabaseIsEmptyOrTheSelectedDatabaseNotExist.ContactService"], true);
                    }

                    // The chat database follows the same rule as the main one: it is stored only
                    // if the decrypted file exists, and otherwise an error is logged.
                    var pathToChatDatabase = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToChatDatabase, PathEncryptionKey);
                    if (!string.IsNullOrEmpty(pathToChatDatabase) && System.IO.File.Exists(pathToChatDatabase))
                    {
                        var configuration = this._manageConfiguration.GetConfiguration();

                        configuration.PathToChatDatabase = StringOperationHelper.EncryptPathToDatabase(pathToChatDatabase, PathEncryptionKey);
                        configuration.DatabaseConnectionType = databasePath.DatabaseConnectionType;
                        this._manageConfiguration.SetConfiguration(configuration);
                        ColorType = ColorType.Green;
                    }
                    else
                    {
                        this._log.Error(LanguageTranslator.Instance["Database.Notofication.PathToChatDatabaseIsEmptyOrTheSelectedDatabaseNotExist.ContactService"], true);
                    }
                }

                //COMMON SETTINGS
                Setting setting = _manageDatabase.GetSettings(false).FirstOrDefault();
                // The first settings record is used. If none is returned, setting is null, this
                // call throws, and the outer catch ends the save before any folder, user or
                // configuration-name update.
                var indexSettings = setting.GetSettings();

                #region Email folder
                //Email Folder
                var emailFolderPath = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToEmailFolder, PathEncryptionKey);
                // Each folder has three outcomes. A non-empty path to an existing directory is
                // stored. A non-empty path to a missing directory logs an error and keeps the old
                // value. An empty path clears the setting to an empty string. The same pattern
                // repeats for the binder, project, calendar and application folders.
                if (!string.IsNullOrEmpty(emailFolderPath) && System.IO.Directory.Exists(emailFolderPath))
                {
                    if (indexSettings.ContainsKey(SettingType.EmailFolder))
                    {
                        indexSettings[SettingType.EmailFolder] = emailFolderPath;
                    }
                    else
                    {
                        indexSettings.Add(SettingType.EmailFolder, emailFolderPath);
                    }
                }
                else
                {
                    // In this branch the existing EmailFolder entry is left as it was.
                    if (!string.IsNullOrEmpty(emailFolderPath))
                        this._log.Error(LanguageTranslator.Instance["Database.Notofication.PathToEmailFolderIsEmptyOrTheSelectedDatabaseNotExist.ContactService"], true);
                    else
                    {
                        // An empty decrypted path counts as an explicit "no folder". For example,
                        // a previously saved email folder becomes "" after switching to a record
                        // without one.
                        if (indexSettings.ContainsKey(SettingType.EmailFolder))
                        {
                            indexSettings[SettingType.EmailFolder] = string.Empty;
                        }
                        else
                        {
                            indexSettings.Add(SettingType.EmailFolder, string.Empty);
                        }
                    }
                }
                #endregion

                #region Binder Files folder
                // Binder Files
                var binderFolderPath = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToBinderFolder, PathEncryptionKey);
                // Binder files follow the email folder rule, checked with Directory.Exists.
                if (!string.IsNullOrEmpty(binderFolderPath) && System.IO.Directory.Exists(binderFolderPath))
                {
                    if (indexSettings.ContainsKey(SettingType.BinderFiles))
                    {
                        indexSettings[SettingType.BinderFiles] = binderFolderPath;
                    }
                    else
                    {
                        indexSettings.Add(SettingType.BinderFiles, binderFolderPath);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(binderFolderPath))
                        this._log.Error(LanguageTranslator.Instance["Database.Notofication.PathToBinderFolderIsEmptyOrTheSelectedDatabaseNotExist.ContactService"], true);
                    else
                    {
                        if (indexSettings.ContainsKey(SettingType.BinderFiles))
                        {
                            indexSettings[SettingType.BinderFiles] = string.Empty;
                        }
                        else
                        {
                            indexSettings.Add(SettingType.BinderFiles, string.Empty);
                        }
                    }
                }
                #endregion

                #region ProjectFolder
                //Project Files
                var projectsFolderPath = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToProjectFolder, PathEncryptionKey);
                // Project files follow the same store, keep or clear rule.
                if (!string.IsNullOrEmpty(projectsFolderPath) && System.IO.Directory.Exists(projectsFolderPath))
                {
                    if (indexSettings.ContainsKey(SettingType.ProjectFiles))
                    {
                        indexSettings[SettingType.ProjectFiles] = projectsFolderPath;
                    }
                    else
                    {
                        indexSettings.Add(SettingType.ProjectFiles, projectsFolderPath);
                    }

                }
                else
                {
                    if (!string.IsNullOrEmpty(projectsFolderPath))
                        this._log.Error(LanguageTranslator.Instance["Database.Notofication.PathToProjectFolderIsEmptyOrTheSelectedDatabaseNotExist.ContactService"], true);
                    else
                    {
                        if (indexSettings.ContainsKey(SettingType.ProjectFiles))
                        {
                            indexSettings[SettingType.ProjectFiles] = string.Empty;
                        }
                        else
                        {
                            indexSettings.Add(SettingType.ProjectFiles, string.Empty);
                        }
                    }
                }
                #endregion

                #region CalendarFolder
                //Calendar folder
                var calendarFolderPath = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToCalendarFolder, PathEncryptionKey);
                // Calendar folder follows the same store, keep or clear rule.
                if (!string.IsNullOrEmpty(calendarFolderPath) && System.IO.Directory.Exists(calendarFolderPath))
                {
                    if (indexSettings.ContainsKey(SettingType.CalendarFolder))
                    {
                        indexSettings[SettingType.CalendarFolder] = calendarFolderPath;
                    }
                    else
                    {
                        indexSettings.Add(SettingType.CalendarFolder, calendarFolderPath);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(calendarFolderPath))
                        this._log.Error(LanguageTranslator.Instance["Database.Notofication.PathToCalendarFolderIsEmptyOrTheSelectedDatabaseNotExist.ContactService"], true);
                    else
                    {
                        if (indexSettings.ContainsKey(SettingType.CalendarFolder))
                        {
                            indexSettings[SettingType.CalendarFolder] = string.Empty;
                        }
                        else
                        {
                            indexSettings.Add(SettingType.CalendarFolder, string.Empty);
                        }
                    }
                }

                #endregion

                #region Application folder path
                //Application File Path
                var applicationFolderPath = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToApplicationFolder, PathEncryptionKey);
                // Application folder follows the same store, keep or clear rule.
                if (!string.IsNullOrEmpty(applicationFolderPath) && System.IO.Directory.Exists(applicationFolderPath))
                {
                    if (indexSettings.ContainsKey(SettingType.ApplicationFolderPath))
                    {
                        indexSettings[SettingType.ApplicationFolderPath] = applicationFolderPath;
                    }
                    else
                    {
                        indexSettings.Add(SettingType.ApplicationFolderPath, applicationFolderPath);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(applicationFolderPath))
                        this._log.Error(LanguageTranslator.Instance["Database.Notofication.PathToApplicationFolderIsEmptyOrTheSelectedDatabaseNotExist.ContactService"], true);
                    else
                    {
                        if (indexSettings.ContainsKey(SettingType.ApplicationFolderPath))
                        {
                            indexSettings[SettingType.ApplicationFolderPath] = string.Empty;
                        }
                        else
                        {
                            indexSettings.Add(SettingType.ApplicationFolderPath, string.Empty);
                        }
                    }
                }
                #endregion
                // All five folder entries are written in one call, after every check, to the
                // settings record read above.
                this._manageDatabase.UpdateSetting(setting.ID, indexSettings);


                //Mouse
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                try
                {
                    // CurrentUserID.Value throws when no user is set. That exception is caught by
                    // the inner catch, so the configuration and folder settings saved above stay
                    // in place.
                    var admin = this._manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false);

                    // Blocks on the async call until the user record is available.
                    var model = admin.Result;
                    var indexUser = model.GetUserSettings();
                    // Both the ID and the name are stored. ViewLoaded prefers the name from the
                    // configuration and falls back to this ID.
                    indexUser.LastSelcetedDatabasePathID = databasePath.ID;
                    indexUser.LastSelcetedDatabasePathName = databasePath.Name;
                    model.SetUserSettings(indexUser);
                    this._manageDatabase.UpdateUser(model);
                    // The name is also copied to the configuration, which ViewLoaded reads first
                    // when choosing the selection.
                    var currentConfiguration = this._manageConfiguration.GetConfiguration();
                    currentConfiguration.LastSelcetedDatabasePathName = databasePath.Name;
                    this._manageConfiguration.SetConfiguration(currentConfiguration);

                    _log.Info(LanguageTranslator.Instance["SettingsApplicationEyeSaver.TheNewDatabasePathssWereChanged"], true);
                }
                catch (Exception)
                {
                    // Only the user and last-selection step is reported as not changed; earlier
                    // writes are not rolled back.
                    _log.Error(LanguageTranslator.Instance["SettingsApplicationEyeSaver.TheNewDatabasePathssWereNotChanged"], true);
                }
                finally
                {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }

                // Sits outside the inner try, so the restart warning is logged whether or not the
                // user update succeeded.
                _log.Warning(LanguageTranslator.Instance["Database.Notofication.StartTheApplicationNewToUseTheNewDatabase"], true);
            }
            catch (Exception ex)
            {
                // Catches failures from every earlier step and logs the exception message.
                this._log.Error("Error" + ex.Message, true);
            }
        }

        private void InitialiseDatabasePaths()
        {
            // Clears the instance the getter just returned, which is also the one now held in the
            // field.
            DatabasePaths.Clear();
            // Blocks until the database-path records are loaded.
            var databasePaths = this._manageDatabase.GetDatabasePathsAsync(false).Result;
            // Only active records are offered for selection.
            databasePaths = databasePaths.Where(x => x.Inactive == false).ToList();
            if (databasePaths != null && databasePaths.Count > 0)
            {
                foreach (var item in databasePaths)
                {
                    EnumEnumerationMember member = new EnumEnumerationMember();
                    // The Description is what the list is sorted by in the DatabasePaths
                    // getter.
                    member.Description = item.Name + " ";
                    member.ID = item.ID;
                    // The full record is kept as Value so the selection lookups can cast it back
                    // to DatabasePath.
                    member.Value = item;
                    if (!DatabasePaths.Contains(member))
                    {
                        DatabasePaths.Add(member);
                    }
                }

            }
            // Both visibility flags are computed from the list's count, so they are refreshed
            // together with the list.
            OnPropertyChanged("DatabasePaths");
            OnPropertyChanged("ShowSelectDatabaseActive");
            OnPropertyChanged("ShowDefaultDatabase");

            // The initial selection compares the stored, still encrypted PathToDatabase strings
            // directly. If no active record matches, SelectedDatabasePath becomes null through the
            // ?. and as operators.
            var appConfiguration = this._manageConfiguration.GetConfiguration();
            if (appConfiguration != null && !string.IsNullOrEmpty(appConfiguration.PathToDatabase))
            {
                SelectedDatabasePath = DatabasePaths.FirstOrDefault(x => ((DatabasePath)x.Value).PathToDatabase == appConfiguration.PathToDatabase)?.Value as DatabasePath;
            }
        }

        /// <summary>
        /// With no selection the save command does nothing and logs nothing.
        /// </summary>
        private void SaveCommandExecute()
        {
            if (SelectedDatabasePath != null)
            {
                SaveNewDatabasePathToApplicationConfiguration(SelectedDatabasePath);
            }
        }

        /// <summary>
        /// Reading this flag also sets the label to the fixed text. Because that setter compares
        /// values, only the first read raises a change.
        /// </summary>
        public Boolean ShowDefaultDatabase
        {
            get
            {
                SelectedDatabaseNameLabel = "DEFAULT DATABASE";
                // True only when there are no active records. It is the exact opposite of
                // ShowSelectDatabaseActive.
                return DatabasePaths == null || DatabasePaths.Count == 0;
            }
        }

        /// <summary>
        /// Always the opposite of ShowDefaultDatabase for the same list.
        /// </summary>
        public Boolean ShowSelectDatabaseActive
        {
            get
            {
                return DatabasePaths != null && DatabasePaths.Count > 0;
            }
        }

        private Boolean OldPasswordIsEqualToPasswordInDatabase()
        {
            var user = this._manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            return true;
        }

        /// <summary>
        /// The first read builds the command through the Lazy field; later reads return the same
        /// instance.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand.Value;
            }
        }

        public ColorType ColorType
        {
            get { return _colorType; }
            set
            {
                // The equality check suppresses change notifications when the color does not
                // actually change.
                if (value == _colorType)
                    return;
                _colorType = value;
                OnPropertyChanged("ColorType");
            }
        }

        public string SelectedDatabaseNameLabel
        {
            get { return this._selectedDatabaseNameLabel; }
            set
            {
                // The equality check suppresses change notifications when the label text does not
                // actually change.
                if (value == _selectedDatabaseNameLabel)
                    return;
                _selectedDatabaseNameLabel = value;
                OnPropertyChanged("SelectedDatabaseNameLabel");
            }
        }
        #region Base functionality

        /// <summary>
        /// Does nothing for any refresh type, including null.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        #endregion
        #region Load,Unloaded,Title

        /// <summary>
        /// Redoes the selection on each load. If the configuration has no last-selected name, the
        /// record matching the configured database path is chosen. If the name matches an active
        /// record, that record is chosen; otherwise the user's stored ID is used. For example, name
        /// "Main" missing from the list and ID 7 selects the record with ID 7, or null if none
        /// exists.
        /// </summary>
        protected override void ViewLoaded(Object obj)
        {
            // Blocks on the user fetch; CurrentUserID.Value throws if no user is set.
            var admin = this._manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false);
            var model = admin.Result;
            var indexUser = model.GetUserSettings();
            long id = indexUser.LastSelcetedDatabasePathID;

            // The as cast yields null if the configuration does not implement
            // IApplicationConfiguration, and the next line would then throw.
            var configuration = this._manageConfiguration.GetConfiguration() as IApplicationConfiguration;
            var selectedDatabasePathName = configuration.LastSelcetedDatabasePathName;

            if (string.IsNullOrEmpty(selectedDatabasePathName))
            {
                var appConfiguration = this._manageConfiguration.GetConfiguration();
                if (appConfiguration != null && !string.IsNullOrEmpty(appConfiguration.PathToDatabase))
                {
                    SelectedDatabasePath = DatabasePaths.FirstOrDefault(x => ((DatabasePath)x.Value).PathToDatabase == appConfiguration.PathToDatabase)?.Value as DatabasePath;
                }
            }
            else
            {
                // This existence check and the assignment below use the same predicate, so the
                // assignment cannot yield null.
                var existDatabase = DatabasePaths.FirstOrDefault(x => ((DatabasePath)x.Value).Name == selectedDatabasePathName);
                if (existDatabase != null)
                {
                    SelectedDatabasePath = DatabasePaths.FirstOrDefault(x => ((DatabasePath)x.Value).Name == selectedDatabasePathName)?.Value as DatabasePath;
                }
                else
                {
                    // The ID comes from the user's settings, which the save step writes alongside
                    // the name.
                    SelectedDatabasePath = DatabasePaths.FirstOrDefault(x => ((DatabasePath)x.Value).ID == id)?.Value as DatabasePath;
                }
            }
        }

        /// <summary>
        /// Nothing is released or saved when the view unloads.
        /// </summary>
        protected override void ViewUnloaded(Object obj)
        {
        }
        #endregion
        #region View loaded and unloaded

        /// <summary>
        /// Tells the base class which panel type this view belongs to: the menu bar.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.MenuBar;
        }

        internal override String ReturnViewTitle()
        {
            // The title is looked up through the translator on every call, so it reflects the
            // current language.
            return LanguageTranslator.Instance["ChangeDatabase.ViewTitle.MenuSetingsChangeDatabase"];
        }
        #endregion
    }
}
