/*
 * Keeps named SQL scripts in the current user's stored settings, lists them for selection, and
 * runs the edited script text as an export to a CSV file. Selecting a script loads its text into
 * Description and its name into ScriptName, and Save and Delete act on that name before writing
 * the settings back through IManageDatabase and rebuilding the list. A run first writes
 * Description to a temporary .sql file in PathToUserDokuments, then takes the branch for the
 * configured database type: SQLite goes through sqlite3.exe under cmd.exe, while MySQL and MsSQL
 * execute the text directly and write each row themselves. The temporary script is then deleted,
 * and any CSV that now exists is handed to IManageProcess.ProcessStart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using MySql.Data.MySqlClient;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Microsoft.Win32;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// View model for the database export panel; the text, name and folder properties below are
    /// shared by all four commands.
    /// </summary>
    internal class DatabaseExportVM : BaseMvvmViewModel, IDatabaseExportVM
    {
        #region Fields

        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Backing list for the script picker, filled by InitialiseScriptNameWithScriptValue and
        /// replaced by a sorted copy on every read of ScriptNameWithScripts.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _scriptNameWithScripts = new ObservableCollection<EnumEnumerationMember>();
        private double _progressBarValue;
        private string _description;
        private string _scriptName;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;
        /// <summary>
        /// Loaded once in the constructor; each command reads its settings from this object and
        /// passes them to SetUserSettings after changing them.
        /// </summary>
        private readonly User _currentUserFromDatabase;
        /// <summary>
        /// Lazy holders, so each RelayCommand is built on the first read of its property; every
        /// CanExecute returns true, so the buttons are never disabled.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _resultPathCommand;
        private readonly Lazy<ICommand> _runScriptCommand;
        private readonly IDialogService _dialogService;
        private readonly IManageProcess _manageProcess;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly ILog _log;
        /// <summary>
        /// Starts empty so the first selection made in the constructor matches the blank first list
        /// entry.
        /// </summary>
        private string _selectedScriptNameWithScript = string.Empty;
        private string _pathToUserDokuments = string.Empty;

        #endregion

        #region Construcotr

        public DatabaseExportVM(
            IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject,
            IManageConfiguration manageConfiguration,
            IManageDatabase manageDatabase,
            ILog log,
            IDialogService dialogService,
            IManageProcess manageProcess)
            : base(applicationAgent, manageObservableObject)
        {
            // Any exception during construction is logged and swallowed, so every field assigned
            // after the failing step keeps its default null value.
            try
            {
                _backgroundWorker = new BackgroundWorker();

                _applicationAgent = applicationAgent;

                _manageDatabase = manageDatabase;

                _log = log;

                _dialogService = dialogService;

                _manageProcess = manageProcess;

                _manageConfiguration = manageConfiguration;

                // The Personal special folder is the default location for both the temporary
                // script and the CSV result until ResultPathCommand replaces it.
                PathToUserDokuments =
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString() ?? "";

                // Blocks on the async call through .Result; CurrentUserID must have a value,
                // otherwise the InvalidOperationException lands in the catch below.
                _currentUserFromDatabase = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID!.Value, false).Result;
                _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, () => true));
                _deleteCommand = new Lazy<ICommand>(() => new RelayCommand(DeleteCommandExecute, () => true));
                _resultPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectResultPathCommandExecute, () => true));
                _runScriptCommand = new Lazy<ICommand>(() => new RelayCommand(RunScriptCommandExecute, () => true));
                // Builds the list with an empty selection, which also sets Description and
                // ScriptName to empty through the SelectedScriptNameWithScript setter.
                InitialiseScriptNameWithScriptValue();
            }
            catch (Exception e)
            {
                _log!.Error(e.Message ?? "");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the wait cursor for the whole run; because the outer catch takes every exception,
        /// the cursor reset at the end runs after both success and failure.
        /// </summary>
        private void RunScriptCommandExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The checksums that StringOperationHelper accepts
                var connectionStringMySQLite =
                    StringOperationHelper.DecryptPathToDatabase(
                        _manageConfiguration.PathToDatabase!,
                        new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }) ?? "";

                // Only the SQLite branch passes this configuration to _manageProcess; the other
                // branches talk to their database directly.
                IProcessConfiguration processCOnfiguration = new ProcessConfiguration();
                processCOnfiguration.FileName = "cmd.exe";
                // Date parts are not zero-padded, so month 3 and day 5 appear as "35" and the
                // stamp has no fixed width; the trailing GUID is what keeps each name unique.
                string exportResultName =
                    $"ExportResult_{DateTime.Now.Year}{DateTime.Now.Month}{DateTime.Now.Day}{DateTime.Now.Hour}{DateTime.Now.Minute}{DateTime.Now.Second}{DateTime.Now.Millisecond}_{Guid.NewGuid()}.csv";
                // Joined with a backslash, so the result is a Windows path inside whatever folder
                // PathToUserDokuments currently holds.
                var outputFilename =
                    $"{PathToUserDokuments}\\{exportResultName}";
                var processExportAppFolder = _applicationAgent.PathToExternalPrograms ?? "";
                // sqlite3.exe is expected in PathToExternalPrograms resolved against the folder of
                // the running assembly; if that setting is an absolute path, Path.Combine returns
                // it unchanged.
                var processExportPath =
                    Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _applicationAgent.PathToExternalPrograms) ?? "";

                // A GUID in the name keeps the temporary script from colliding with any existing
                // file in the output folder.
                string sqlQueryName = $"sqlquery_{Guid.NewGuid()}.sql";
                var pathToSQLQueryName = $"{PathToUserDokuments}\\{sqlQueryName}";
                // If the script cannot be written, nothing runs and nothing is opened, and
                // WriteToScriptAndSave logs nothing about the failure.
                if (WriteToScriptAndSave(pathToSQLQueryName, Description))
                {
                    // The three type checks are independent, and at most one can match; for any
                    // other type the run only creates and deletes the temporary script.
                    if (_manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.SQLite)
                    {
                        // cmd /c strips the first and last quote when the command line starts with
                        // one, so the outer pair protects the quoted exe, database, script and
                        // output paths. sqlite3 reads the script from standard input through "<"
                        // and writes a header row plus comma-separated rows into the CSV through
                        // ">".
                        processCOnfiguration.Arguments = $"/c \"\"{processExportPath}" +
                                                         $"\\sqlite3.exe\" -header -csv \"{connectionStringMySQLite}\" < \"{pathToSQLQueryName}\" > \"{outputFilename}\"\"";
                        processCOnfiguration.RedirectStandardOutput = true;
                        processCOnfiguration.WindowStyle = ProcessWindowStyle.Hidden;
                        processCOnfiguration.CreateNoWindow = false;
                        processCOnfiguration.UseShellExecute = false;
                        processCOnfiguration.RunAsAdministrator = true;
                        _manageProcess.SetConfiguration(processCOnfiguration);

                        string? result = _manageProcess.Start();
                    }

                    if (_manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.MySQL)
                    {
                        // The MySQL connection string is recovered by decrypting the stored Entity
                        // Framework connection string.
                        var mySQLConnection =
                            StringOperationHelper.DecryptString(_manageConfiguration.DatabaseConnectionStringEntityFramework!) ?? "";

                        using (MySqlConnection connection = new MySqlConnection(mySQLConnection))
                        {
                            // The inner try logs query errors and still lets the connection be
                            // closed, after which the using block disposes it.
                            try
                            {
                                connection.Open();

                                // The SQL comes straight from the editor text in Description, not
                                // from the temporary .sql file written above.
                                string statement = Description;
                                MySqlCommand command = new MySqlCommand(statement, connection);

                                // create data reader
                                MySqlDataReader dataReader = command.ExecuteReader();

                                // Read all rows and output every column of each row
                                string result = "";
                                // Each value is followed by ";" and each row by a newline, so a
                                // row with 1, "a" and "b" becomes "1;a;b;". Column names are not
                                // written, unlike the SQLite output, which has a header row and
                                // comma separators.
                                while (dataReader.Read())
                                {
                                    string row = "";
                                    for (int i = 0; i < dataReader.VisibleFieldCount; i++)
                                    {
                                        row = $"{row}{dataReader[i]}" + ";";
                                    }
                                    row = row + Environment.NewLine;
                                    result = $"{result}{row}";
                                }
                                // A query that returns no rows still creates an empty file, so the
                                // open step below still runs.
                                File.WriteAllText(outputFilename ?? "", result);
                                // close Data Reader
                                dataReader.Close();
                            }
                            catch (System.Exception e)
                            {
                                // Because the output name holds a fresh GUID, a failed query
                                // leaves no CSV and the open step is skipped.
                                _log.Error(e.Message);
                            }

                            //close Connection
                            connection.Close();
                        }
                    }

                    // This branch also catches errors from decrypting the connection string, since
                    // that step is inside its try.
                    if (_manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.MsSQL)
                    {
                        try
                        {
                            var eFConnection =
                                StringOperationHelper.DecryptString(_manageConfiguration.DatabaseConnectionStringEntityFramework!) ?? "";
                            using (SqlConnection cnn = new SqlConnection(eFConnection))
                            {
                                string statement = Description;
                                SqlCommand cmdSelect = new SqlCommand(statement, cnn);

                                // The connection is opened through the command that owns it; the
                                // using block closes it when the block ends.
                                cmdSelect.Connection.Open();
                                // create data reader
                                SqlDataReader dataReader = cmdSelect.ExecuteReader();

                                // Read all rows and output every column of each row
                                string result = "";
                                // Uses the same semicolon layout as the MySQL branch, so both
                                // produce identical files for the same rows.
                                while (dataReader.Read())
                                {
                                    string row = "";
                                    for (int i = 0; i < dataReader.VisibleFieldCount; i++)
                                    {
                                        row = $"{row}{dataReader[i]}" + ";";
                                    }
                                    row = row + Environment.NewLine;
                                    result = $"{result}{row}";
                                }
                                File.WriteAllText(outputFilename ?? "", result);
                                // close Data Reader
                                dataReader.Close();
                            }
                        }
                        catch (System.Exception e)
                        {
                            _log.Error(e.Message);
                        }
                    }

                    // The temporary script is removed whatever happened in the branches, because
                    // each branch catches its own errors.
                    if (File.Exists(pathToSQLQueryName))
                    {
                        File.Delete(pathToSQLQueryName);
                    }

                    if (File.Exists(outputFilename))
                    {
                        // The CSV is handed to the process manager only when a branch actually
                        // produced it.
                        _manageProcess.ProcessStart(outputFilename ?? "");
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Returns true when the script text was written and false on any exception, without
        /// rethrowing it. An existing file is deleted first so that
        /// CreateFileIfNotExistAndAddContent takes its create path instead of finding the file
        /// already there.
        /// </summary>
        private bool WriteToScriptAndSave(string pathToSqlQueryName, string description)
        {
            try
            {
                var filename = pathToSqlQueryName ?? "";
                // refesh
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                _manageProcess.CreateFileIfNotExistAndAddContent(filename, description);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The getter stores the sorted copy in the field before returning it, so Clear and Add
        /// calls on the result change the field, each in turn. Every read returns a new instance,
        /// so the view only sees changes after the OnPropertyChanged call for this property. The
        /// blank entry sorts first because its Description is empty.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> ScriptNameWithScripts
        {
            get
            {
                if (_scriptNameWithScripts == null)
                {
                    _scriptNameWithScripts = new ObservableCollection<EnumEnumerationMember>();
                }
                _scriptNameWithScripts =
                    new ObservableCollection<EnumEnumerationMember>(
                        _scriptNameWithScripts.OrderBy(x => x.Description));


                return _scriptNameWithScripts;
            }
        }

        public string PathToUserDokuments
        {
            get => _pathToUserDokuments;
            set
            {
                _pathToUserDokuments = value;
                OnPropertyChanged("PathToUserDokuments");
            }
        }

        /// <summary>
        /// The setter loads the matching script text and name before raising the change, so
        /// bindings read the new Description and ScriptName together with the selection.
        /// </summary>
        public string SelectedScriptNameWithScript
        {
            get => _selectedScriptNameWithScript;
            set
            {
                _selectedScriptNameWithScript = value;
                InitialiseDescription();
                OnPropertyChanged("SelectedScriptNameWithScript");
            }
        }

        public string ScriptName
        {
            get => _scriptName;
            set
            {
                _scriptName = value;
                OnPropertyChanged("ScriptName");
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                // The equality check skips the change notification when the same text is set
                // again.
                if (value == _description)
                {
                    return;
                }

                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public ICommand SaveCommand => _saveCommand.Value;

        public ICommand DeleteCommand => _deleteCommand.Value;

        public ICommand ResultPathCommand => _resultPathCommand.Value;

        public ICommand RunScriptCommand => _runScriptCommand.Value;

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the picker from the saved dictionary keys behind a blank entry whose Value is
        /// null. For a key "Report", Description becomes "Report " and Value becomes "Report";
        /// every entry gets ID 111. The final assignment reselects scripName, so after Save the
        /// saved script stays selected, and after Delete the empty name clears the editor.
        /// </summary>
        private void InitialiseScriptNameWithScriptValue(string scripName = "")
        {
            ScriptNameWithScripts.Clear();
            var userSetting = _currentUserFromDatabase.GetUserSettings()!;

            var firsEntry = new EnumEnumerationMember();
            firsEntry.Description = "";
            firsEntry.ID = 111L;
            firsEntry.Value = null;
            ScriptNameWithScripts.Add(firsEntry);
            if (userSetting.ScriptNameWithScriptValue != null)
            {
                foreach (string scriptNameValue in userSetting.ScriptNameWithScriptValue?.Keys)
                {
                    var enumerationMember = new EnumEnumerationMember();
                    enumerationMember.Description = scriptNameValue + " ";
                    enumerationMember.ID = 111L;
                    enumerationMember.Value = scriptNameValue;
                    if (ScriptNameWithScripts.Contains(enumerationMember) == false)
                    {
                        ScriptNameWithScripts.Add(enumerationMember);
                    }
                }
            }

            OnPropertyChanged("ScriptNameWithScripts");
            SelectedScriptNameWithScript = scripName;
        }

        /// <summary>
        /// Description is reset first, so a name that is not a saved key leaves the editor empty.
        /// ScriptName always follows the selection, so Save then targets the selected script unless
        /// the user types another name.
        /// </summary>
        private void InitialiseDescription()
        {
            var userSetting = _currentUserFromDatabase.GetUserSettings()!;
            Description = string.Empty;
            if (SelectedScriptNameWithScript != null && userSetting != null && userSetting.ScriptNameWithScriptValue != null &&
                userSetting.ScriptNameWithScriptValue.ContainsKey(SelectedScriptNameWithScript))
            {
                Description = userSetting?.ScriptNameWithScriptValue?[SelectedScriptNameWithScript];
            }

            ScriptName = SelectedScriptNameWithScript;
        }

        /// <summary>
        /// An empty ScriptName is only logged. An existing name needs confirmation before it is
        /// overwritten, and a new name is added. If the settings dictionary is null, nothing is
        /// added, but the settings are still saved and the list is rebuilt.
        /// </summary>
        private void SaveCommandExecute()
        {
            if (string.IsNullOrEmpty(ScriptName) == false)
            {
                var userSetting = _currentUserFromDatabase.GetUserSettings()!;
                Dictionary<string, string?>? scriptNameWithScriptValue = _currentUserFromDatabase.GetUserSettings()?.ScriptNameWithScriptValue;
                if (scriptNameWithScriptValue != null)
                {
                    if (scriptNameWithScriptValue.ContainsKey(ScriptName))
                    {
                        var userDialog = new QuestionDialogViewModel(
                            LanguageTranslator.Instance["Database.Export.Export"],
                            string.Format(LanguageTranslator.Instance["Database.Export.DoYouWatnToOverwriteTheCurrentScript"], ScriptName));

                        // ShowCustomDialog returns a nullable bool, and only an explicit true goes
                        // on to overwrite; false or a closed dialog cancels with nothing saved.
                        if (!(_dialogService.ShowCustomDialog<QuestionDialog>(this, userDialog)==true))
                        {
                            return;
                        }

                        scriptNameWithScriptValue[ScriptName] = Description;
                        userSetting!.ScriptNameWithScriptValueProxy.Clear();
                        userSetting!.ScriptNameWithScriptValue = scriptNameWithScriptValue;
                    }
                    else
                    {
                        scriptNameWithScriptValue.Add(ScriptName, Description);
                        userSetting!.ScriptNameWithScriptValueProxy.Clear();
                        userSetting!.ScriptNameWithScriptValue = scriptNameWithScriptValue;
                    }
                }

                // Writes the changed settings for the current user, whose ID must have a value
                // here.
                _manageDatabase.SetUserSettings(_applicationAgent.CurrentUserID!.Value, userSetting);
                InitialiseScriptNameWithScriptValue(ScriptName);
            }
            else
            {
                _log.Error("The ScriptName is empty");
            }
        }

        private void SelectResultPathCommandExecute()
        {
            try
            {
                // The dialog requires an existing file to be chosen; only that file's folder is
                // kept, and cancelling leaves the path as it was.
                var dlg = new OpenFileDialog();
                dlg.InitialDirectory = PathToUserDokuments ?? "";
                if (dlg.ShowDialog() == true)
                {
                    // The folder of the selected file replaces the documents folder path that later
                    // exports and temporary scripts are built on.
                    PathToUserDokuments = Path.GetDirectoryName(dlg.FileName) ?? PathToUserDokuments;
                }
            }
            catch (Exception e)
            {
                _log!.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// When the name is not a saved key, nothing is removed, but the settings are still saved
        /// and the picker is reset to the blank entry.
        /// </summary>
        private void DeleteCommandExecute()
        {
            if (string.IsNullOrEmpty(ScriptName) == false)
            {
                var userSetting = _currentUserFromDatabase.GetUserSettings()!;
                Dictionary<string, string?>? scriptNameWithScriptValue = _currentUserFromDatabase.GetUserSettings()?.ScriptNameWithScriptValue;
                if (scriptNameWithScriptValue != null)
                {
                    if (scriptNameWithScriptValue.ContainsKey(ScriptName))
                    {
                        scriptNameWithScriptValue.Remove(ScriptName);
                        userSetting!.ScriptNameWithScriptValueProxy.Clear();
                        userSetting!.ScriptNameWithScriptValue = scriptNameWithScriptValue;
                    }
                }

                _manageDatabase.SetUserSettings(_applicationAgent.CurrentUserID!.Value, userSetting);
                InitialiseScriptNameWithScriptValue("");
            }
            else
            {
                _log.Error("The ScriptName is empty");
            }
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// Clears the wait cursor once the worker reports completion.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        /// <summary>
        /// Handlers are attached on load and removed in ViewUnloaded, so repeated loads of the view
        /// do not stack duplicate subscriptions.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.DoWork += BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
        }

        protected override void ViewUnloaded(object obj)
        {
            _backgroundWorker.DoWork -= BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted -= _backgroundWorker_RunWorkerCompleted;
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NaviagtionPanelSystemDatabseExport;
        }

        /// <summary>
        /// The title is looked up by key in LanguageTranslator, so it follows the active language.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Database.ViewTitle.NaviagtionPanelSystemDatabseExport"];
        }

        #endregion
    }
}
