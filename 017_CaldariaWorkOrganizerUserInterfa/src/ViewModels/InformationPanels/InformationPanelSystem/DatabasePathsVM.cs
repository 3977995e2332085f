/*
 * Manages the stored database path records shown in an information panel. It loads each record,
 * decrypts it into a DatabasePathModel row, and lets the user add, edit or delete rows through
 * commands bound to the view. The form is bound to DatabasePathModel: Add gives it a new empty
 * model, and Edit gives it a copy of the selected row, held in SelectedDatabasePathModelCache.
 * Save encrypts the paths and the connection string, writes them through IManageDatabase, and then
 * reloads the whole list. Row Index values and ListView item containers are linked, because the
 * DatabasePathModels getter renumbers Index by position and the focus and scroll helpers look
 * containers up by that Index. ViewLoaded loads the current user, sizes the columns and fills the
 * list, and Refresh resizes the columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.Models.DatabaseSettings;
using Autofac;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
   internal class DatabasePathsVM : BaseMvvmViewModel, IDatabasePathsVM
   {
      #region Fields

      /// <summary>
      /// The same array is passed to every EncryptPathToDatabase call in SaveCommandExecute and
      /// every DecryptPathToDatabase call in InitializeDatabasePathModels, so both directions must
      /// keep using this one array.
      /// </summary>
      private static readonly int[] PathEncryptionKey = { 135748, 1748, 28448, 138578, 1444874, 955785 };
      /// <summary>
      /// Backing list for the rows. The DatabasePathModels getter replaces this field with a sorted
      /// copy on each read, so Add and Remove act on whichever copy that getter last produced.
      /// </summary>
      private ObservableCollection<DatabasePathModel> _databasePathModels;
      private double _widthFirstColumn;
      private double _widthColumnSecond;
      /// <summary>
      /// The model the edit form is bound to. During an edit it is the same object as
      /// _selectedDatabasePathModelCache.
      /// </summary>
      private DatabasePathModel _databasePathModel;
      private bool _isAddButtonSelected;
      private bool _isEditButtonSelected;
      private DatabasePathModel _selectedDatabasePathModel;
      /// <summary>
      /// Holds a copy of the selected row while it is being edited, so the list row changes only
      /// when a save succeeds.
      /// </summary>
      private DatabasePathModel _selectedDatabasePathModelCache;
      private User _currentLoggedUser;
      private EnumEnumerationMember _selectedUserEmailPermissionAccount;
      private ObservableCollection<EnumEnumerationMember> _systemUsers;
      private readonly IManageDatabase _manageDatabase;
      private readonly IApplicationAgent _applicationAgent;
      private readonly Lazy<ICommand> _addCommand;
      private readonly Lazy<ICommand> _cancelCommand;
      private readonly Lazy<ICommand> _saveCommand;
      private readonly Lazy<ICommand> _deleteCommand;
      private readonly Lazy<ICommand> _editCommand;
      private readonly ILog _log;
      private readonly Lazy<ICommand> _selectDatabasePathCommand;
      private readonly Lazy<ICommand> _selectChatDatabasePathCommand;
      private readonly Lazy<ICommand> _selectPathToEmailFolderCommand;
      private readonly Lazy<ICommand> _selectPathToBinderFolderCommand;
      private readonly Lazy<ICommand> _selectPathToProjectFolderCommand;
      private readonly Lazy<ICommand> _selectPathToCalendarFolderCommand;
      private readonly Lazy<ICommand> _selectPathToApplicationFolderCommand;
      private readonly IComponentContext _container;
      /// <summary>
      /// Loaded once in the constructor with inactive users filtered out. ViewLoaded does not
      /// refresh it.
      /// </summary>
      private List<User> _usersFromDatabase;
      private ObservableCollection<EnumEnumerationMember> _emailPermissionTypes;
      private DatabaseConnectionType _selecteDatabaseConnectionType;
      private readonly Lazy<ICommand> _setDefaultPathCommand;

      #endregion Fields

      #region Constructors

      /// <summary>
      /// Requires _applicationAgent.CurrentUserID to have a value, because .Value on an empty
      /// nullable throws InvalidOperationException. The user lookup blocks on .Result until the
      /// database call finishes.
      /// </summary>
      public DatabasePathsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log, IDialogService dialogService, IComponentContext container) : base(applicationAgent, manageObservableObject)
      {
         _applicationAgent = applicationAgent;
         _manageDatabase = manageDatabase;
         _log = log;
         _container = container;
         CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID!.Value).Result;

         _databasePathModels = new ObservableCollection<DatabasePathModel>();
         _databasePathModel = new DatabasePathModel();
         _selectedDatabasePathModelCache = new DatabasePathModel();
         // Both mode flags start false, so IsGroupBoxVisible is false and the form stays hidden
         // until Add or Edit is run.
         ResetAllActiveButtons();

         // Each command is created on first access through Lazy. Every CanExecute returns true, so
         // these commands never disable their buttons. Add, Save, Delete and Edit receive the
         // ListView as their command parameter.
         _addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCommandExecute, () => true));
         _cancelCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
         _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
         _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
         _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));
         _usersFromDatabase = _manageDatabase.GetUsers().Where(x => !x.IsInactive).ToList();
         _selectDatabasePathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectDatabasePathCommandExecute, () => true));
         _selectChatDatabasePathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectChatDatabasePathCommandExecute, () => true));
         _selectPathToEmailFolderCommand = new Lazy<ICommand>(() => new RelayCommand(OnSelectPathToEmailFolderCommandExecute, () => true));
         _selectPathToBinderFolderCommand = new Lazy<ICommand>(() => new RelayCommand(OnSelectPathToBinderFolderCommandExecute, () => true));
         _selectPathToProjectFolderCommand = new Lazy<ICommand>(() => new RelayCommand(OnSelectPathToProjectFolderCommandExecute, () => true));
         _selectPathToCalendarFolderCommand = new Lazy<ICommand>(() => new RelayCommand(OnSelectPathToCalendarFolderCommandExecute, () => true));
         _selectPathToApplicationFolderCommand = new Lazy<ICommand>(() => new RelayCommand(OnSelectPathToApplicationFolderCommandExecute, () => true));
         _setDefaultPathCommand = new Lazy<ICommand>(() => new RelayCommand(SetDefaultPathCommandExecute, () => true));
      }

      /// <summary>
      /// Resets only PathToDatabase and PathToChatDatabase to the values of a fresh
      /// DatabaseConfiguration. The connection string and the five folder paths keep whatever the
      /// form holds.
      /// </summary>
      private void SetDefaultPathCommandExecute()
      {
         // These are relative paths, and only the form model is changed. Nothing is stored until
         // Save. They are the program's default paths.
         var defaultPaths = new CommonLayout.Models.DatabaseConfiguration();
         DatabasePathModel.PathToDatabase = defaultPaths.PathToDatabase;
         DatabasePathModel.PathToChatDatabase = defaultPaths.PathToChatDatabase;
      }

      #endregion Constructors

      #region Properties

      public ICommand SetDefaultPathCommand => _setDefaultPathCommand.Value;
      /// <summary>
      /// Builds a new collection from the DatabaseConnectionType enum on every read, so each
      /// binding that reads it gets its own instance.
      /// </summary>
      public ObservableCollection<EnumEnumerationMember> DatabaseConnectionTypes => new(Helper.GetEnumValues(typeof(DatabaseConnectionType)));

      /// <summary>
      /// Opens a folder picker that starts in the user's Personal (Documents) folder. On Ok, the
      /// chosen folder is written to PathToApplicationFolder on the form model. Cancelling leaves
      /// the field unchanged, and any exception is logged and swallowed. The four folder pickers
      /// below follow the same steps and differ only in the field they set.
      /// </summary>
      private void OnSelectPathToApplicationFolderCommandExecute()
      {
         try
         {
            var dlg = new CommonOpenFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            dlg.IsFolderPicker = true;
            var result = dlg.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
               DatabasePathModel.PathToApplicationFolder = dlg.FileName;
            }
         }
         catch (Exception e)
         {
            _log.Error("Can not select the path " + e.Message);
         }
      }

      /// <summary>
      /// Same folder-picker steps as the application folder, but the result is written to
      /// PathToCalendarFolder.
      /// </summary>
      private void OnSelectPathToCalendarFolderCommandExecute()
      {
         try
         {
            var dlg = new CommonOpenFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            dlg.IsFolderPicker = true;
            var result = dlg.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
               DatabasePathModel.PathToCalendarFolder = dlg.FileName;
            }
         }
         catch (Exception e)
         {
            _log.Error("Can not select the path " + e.Message);
         }
      }

      /// <summary>
      /// Same folder-picker steps, but the result is written to PathToProjectFolder.
      /// </summary>
      private void OnSelectPathToProjectFolderCommandExecute()
      {
         try
         {
            var dlg = new CommonOpenFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            dlg.IsFolderPicker = true;
            var result = dlg.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
               DatabasePathModel.PathToProjectFolder = dlg.FileName;
            }
         }
         catch (Exception e)
         {
            _log.Error("Can not select the path " + e.Message);
         }
      }

      /// <summary>
      /// Same folder-picker steps, but the result is written to PathToBinderFolder.
      /// </summary>
      private void OnSelectPathToBinderFolderCommandExecute()
      {
         try
         {
            var dlg = new CommonOpenFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            dlg.IsFolderPicker = true;
            var result = dlg.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
               DatabasePathModel.PathToBinderFolder = dlg.FileName;
            }
         }
         catch (Exception e)
         {
            _log.Error("Can not select the path " + e.Message);
         }
      }

      /// <summary>
      /// Same folder-picker steps, but the result is written to PathToEmailFolder.
      /// </summary>
      private void OnSelectPathToEmailFolderCommandExecute()
      {
         try
         {
            var dlg = new CommonOpenFileDialog();
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            dlg.IsFolderPicker = true;
            var result = dlg.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
               DatabasePathModel.PathToEmailFolder = dlg.FileName;
            }
         }
         catch (Exception e)
         {
            _log.Error("Can not select the path " + e.Message);
         }
      }

      /// <summary>
      /// Opens a file picker filtered to .db files that starts in the executable's directory, or in
      /// the dialog's default when that directory is null. ShowDialog returns a nullable bool, and
      /// only true stores the full file name. This picker has no try block, so exceptions propagate
      /// to the command.
      /// </summary>
      private void SelectChatDatabasePathCommandExecute()
      {
         OpenFileDialog openFileDialog = new OpenFileDialog();
         openFileDialog.DefaultExt = ".db";
         openFileDialog.Filter = "Database (.db)|*.db";
         openFileDialog.InitialDirectory = _applicationAgent.CurrentExecutingDirectory ?? "";
         bool? result = openFileDialog.ShowDialog();
         if (result == true)
         {
            DatabasePathModel.PathToChatDatabase = openFileDialog.FileName;
         }
      }

      /// <summary>
      /// Same .db file picker as the chat database, but the result is written to PathToDatabase.
      /// </summary>
      private void SelectDatabasePathCommandExecute()
      {
         OpenFileDialog openFileDialog = new OpenFileDialog();
         openFileDialog.DefaultExt = ".db";
         openFileDialog.Filter = "Database (.db)|*.db";
         openFileDialog.InitialDirectory = _applicationAgent.CurrentExecutingDirectory ?? "";
         bool? result = openFileDialog.ShowDialog();
         if (result == true)
         {
            DatabasePathModel.PathToDatabase = openFileDialog.FileName;
         }
      }

      /// <summary>
      /// Raises PropertyChanged on every set, even when the value is the same. Its ID becomes
      /// CreatorUserID for new records, and that user is left out of SystemUsers.
      /// </summary>
      public User CurrentLoggedUser
      {
         get => _currentLoggedUser;
         set
         {
            _currentLoggedUser = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// The equality check skips the notification when a resize produces the same width.
      /// </summary>
      public double WidthColumnSecond
      {
         get => _widthColumnSecond;
         set
         {
            if (value == _widthColumnSecond)
               return;
            _widthColumnSecond = value;
            OnPropertyChanged();
         }
      }

      public double WidthFirstColumn
      {
         get => _widthFirstColumn;
         set
         {
            if (value == _widthFirstColumn)
               return;
            _widthFirstColumn = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Has no equality check, so replacing the model always raises the notification and rebinds
      /// the form. Cancel and Add rely on this to drop the previous form contents.
      /// </summary>
      public DatabasePathModel DatabasePathModel
      {
         get => _databasePathModel;
         set
         {
            _databasePathModel = value;
            OnPropertyChanged();
         }
      }

      public ICommand SelectDatabasePathCommand => _selectDatabasePathCommand.Value;
      public ICommand SelectChatDatabasePathCommand => _selectChatDatabasePathCommand.Value;
      public ICommand SelectPathToEmailFolderCommand => _selectPathToEmailFolderCommand.Value;
      public ICommand SelectPathToApplicationFolderCommand => _selectPathToApplicationFolderCommand.Value;
      public ICommand SelectPathToCalendarFolderCommand => _selectPathToCalendarFolderCommand.Value;
      public ICommand SelectPathToProjectFolderCommand => _selectPathToProjectFolderCommand.Value;
      public ICommand SelectPathToBinderFolderCommand => _selectPathToBinderFolderCommand.Value;
      public ICommand AddCommand => _addCommand.Value;

      /// <summary>
      /// Computed from the two mode flags. Both flag setters raise a change for this property,
      /// because it has no setter of its own.
      /// </summary>
      public bool IsGroupBoxVisible => IsAddButtonSelected || IsEditButtonSelected;

      public ICommand CancelCommand => _cancelCommand.Value;

      public ICommand SaveCommand => _saveCommand.Value;

      public ICommand DeleteCommand => _deleteCommand.Value;

      public ICommand EditCommand => _editCommand.Value;

      public bool IsAddButtonSelected
      {
         get => _isAddButtonSelected;
         set
         {
            if (value == _isAddButtonSelected)
               return;

            _isAddButtonSelected = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(IsGroupBoxVisible));
         }
      }

      public bool IsEditButtonSelected
      {
         get => _isEditButtonSelected;
         set
         {
            if (value == _isEditButtonSelected)
               return;

            _isEditButtonSelected = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(IsGroupBoxVisible));
         }
      }

      /// <summary>
      /// The row currently selected in the list. Edit, Delete and the focus helper all read it, and
      /// Edit returns early when it is null.
      /// </summary>
      public DatabasePathModel SelectedDatabasePathModel
      {
         get => _selectedDatabasePathModel;
         set
         {
            if (value == _selectedDatabasePathModel)
               return;

            _selectedDatabasePathModel = value;
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Setting a different model also calls InitializeTeamModels before the change notification
      /// is raised.
      /// </summary>
      public DatabasePathModel SelectedDatabasePathModelCache
      {
         get => _selectedDatabasePathModelCache;
         set
         {
            if (value == _selectedDatabasePathModelCache)
               return;

            _selectedDatabasePathModelCache = value;
            InitializeTeamModels();
            OnPropertyChanged();
         }
      }

      /// <summary>
      /// Each set reloads every row from the database through InitializeDatabasePathModels, even
      /// when the same member is set again.
      /// </summary>
      public EnumEnumerationMember SelectedUserEmailAccountPermissionList
      {
         get => _selectedUserEmailPermissionAccount;
         set
         {
            _selectedUserEmailPermissionAccount = value;
            OnPropertyChanged();
            InitializeDatabasePathModels();
         }
      }

      /// <summary>
      /// Every read sorts the rows by UpdatedDate, rebuilds the collection, and renumbers Index
      /// from 0. For example, rows whose UpdatedDate order is B, C, A end up as B=0, C=1, A=2.
      /// OrderBy is stable, so rows with equal dates keep their current order. The helpers that
      /// call ContainerFromIndex(item.Index) depend on this renumbering.
      /// </summary>
      public ObservableCollection<DatabasePathModel> DatabasePathModels
      {
         get
         {
            var index = 0;
            _databasePathModels = new ObservableCollection<DatabasePathModel>(_databasePathModels.OrderBy(x => x.UpdatedDate));
            foreach (var databasePathModel in _databasePathModels)
            {
               databasePathModel.Index = index++;
            }

            return _databasePathModels;
         }
      }

      #endregion Properties

      #region Command methods

      /// <summary>
      /// Leaving both modes hides the form through IsGroupBoxVisible.
      /// </summary>
      private void ResetAllActiveButtons()
      {
         IsAddButtonSelected = false;
         IsEditButtonSelected = false;
      }

      /// <summary>
      /// Replacing DatabasePathModel also detaches the form from the edit cache. The list row was
      /// never bound to the form, so it keeps its saved values.
      /// </summary>
      private void CancelCommandExecute()
      {
         IsAddButtonSelected = false;
         IsEditButtonSelected = false;
         DatabasePathModel = new DatabasePathModel();
      }

      /// <summary>
      /// Starts add mode with an empty form. It also clears AllowDrop on every generated row
      /// container, so no row stays marked from an earlier edit.
      /// </summary>
      private void AddCommandExecute(object userListView)
      {
         ResetAllActiveButtons();
         DatabasePathModel = new DatabasePathModel();
         IsAddButtonSelected = true;
         ClearFocusOnCurrentUserListView(userListView);
      }

      private void EditCommandExecute(object userListView)
      {
         if (SelectedDatabasePathModel == null) return;
         ResetAllActiveButtons();
         IsEditButtonSelected = true;

         // Editing works on a copy. The cache receives the selected row's values and the form is
         // bound to that same cache object. Changes therefore never touch the list item, and
         // Cancel discards them by replacing DatabasePathModel.
         SelectedDatabasePathModelCache = new DatabasePathModel();
         // This needs a selected row. With none, the method returns above before editing starts.
         MapData(SelectedDatabasePathModelCache, SelectedDatabasePathModel);
         DatabasePathModel = SelectedDatabasePathModelCache;

         // Marks the selected row's container, clears the mark on the others, and scrolls the row
         // into view.
         SetFocusOnCurrentUserListViewItem(userListView);
         InitializeTeamModels();
      }

      /// <summary>
      /// Copies every field, including ID and Index, from source to target, and turns a null
      /// CreatedUser into an empty string. It fills the edit cache from the selected row and copies
      /// saved edits back into the list row. Target must be non-null.
      /// </summary>
      private void MapData(DatabasePathModel target, DatabasePathModel source)
      {
         target.ID = source.ID;
         target.Index = source.Index;
         target.Name = source.Name;
         target.IsInactive = source.IsInactive;
         target.SelecteDatabaseConnectionType = source.SelecteDatabaseConnectionType;
         target.ConnectionStringEntityFramework = source.ConnectionStringEntityFramework;
         target.PathToDatabase = source.PathToDatabase;
         target.PathToChatDatabase = source.PathToChatDatabase;
         target.PathToEmailFolder = source.PathToEmailFolder;
         target.PathToBinderFolder = source.PathToBinderFolder;
         target.PathToProjectFolder = source.PathToProjectFolder;
         target.PathToCalendarFolder = source.PathToCalendarFolder;
         target.PathToApplicationFolder = source.PathToApplicationFolder;
         target.IsPublic = source.IsPublic;
         target.UpdatedDate = source.UpdatedDate;
         target.CreatedUser = source.CreatedUser ?? "";
      }

      /// <summary>
      /// Throws InvalidCastException when the parameter is not a ListView. ContainerFromIndex
      /// returns null for rows whose containers are not generated, such as rows scrolled out of a
      /// virtualized list, and those rows are skipped. The lookups assume each row's Index equals
      /// its position, which the DatabasePathModels getter sets.
      /// </summary>
      private void SetFocusOnCurrentUserListViewItem(object userListView)
      {
         var _userListView = (ListView)userListView;
         if (SelectedDatabasePathModel == null) return;
         foreach (DatabasePathModel item in _userListView.Items)
         {
            if (item.Index != SelectedDatabasePathModel.Index)
            {
               var container = (ListViewItem)_userListView.ItemContainerGenerator.ContainerFromIndex(item.Index);
               if (container != null) container.AllowDrop = false;
            }
         }

         var _containerUserListView = (ListViewItem)_userListView.ItemContainerGenerator.ContainerFromIndex(SelectedDatabasePathModel.Index);
         if (_containerUserListView != null) _containerUserListView.AllowDrop = true;

         _userListView.ScrollIntoView(SelectedDatabasePathModel);
      }

      /// <summary>
      /// Deletes the selected record synchronously, then removes the row from the local list
      /// instead of reloading it. Any exception, including one thrown while reading the selection,
      /// is logged, and the list is left as it was before the failing step.
      /// </summary>
      private void DeleteCommandExecute(object obj)
      {
         try
         {
            ResetAllActiveButtons();
            long previousID = SelectedDatabasePathModel.ID;
            _manageDatabase.DeleteDatabasePathAsync(SelectedDatabasePathModel.ID).GetAwaiter().GetResult();
            _log.Info($"The database path with id /{SelectedDatabasePathModel.ID}/ was deleted");
            _databasePathModels.Remove(SelectedDatabasePathModel);
            OnPropertyChanged(nameof(DatabasePathModels));
         }
         catch (Exception ex)
         {
            _log.Error(ex.Message);
         }
      }

      /// <summary>
      /// Runs the add branch or the edit branch depending on the mode flag that is set. With
      /// neither flag set, it only reloads the list at the end. Validation failures are logged and
      /// return early, so the form stays open with the user's input.
      /// </summary>
      private void SaveCommandExecute(object userListView)
      {
         var operationConfirmed = true;
         if (IsAddButtonSelected)
         {
            // Loads every stored record synchronously. The result is used for both the count limit
            // and the name check below.
            var databasePaths = _manageDatabase.GetDatabasePathsAsync().Result.ToList();
            // The record is rejected only when more than 111 records already exist before this one
            // is added.
            if (databasePaths != null && databasePaths.Count > 111)
            {
               _log.Error("You can have maximal 111 database paths. Edit database paths ");
               return;
            }

            // Names are compared with string ==, which is exact and case-sensitive, so a name
            // differing only in case passes. Only add mode checks names.
            var existingName = databasePaths.FirstOrDefault(x => x.Name == DatabasePathModel.Name);
            if (existingName != null)
            {
               _log.Error("The database with the name exists yet");
               return;
            }

            // Paths go through EncryptPathToDatabase with PathEncryptionKey, while the connection
            // string goes through EncryptString. InitializeDatabasePathModels uses the
            // matching Decrypt calls, so any change here must be mirrored there.
            var databasePath = new DatabasePath
            {
               DatabaseConnectionType = DatabasePathModel.SelecteDatabaseConnectionType,
               ConnectionStringEntityFramework = StringOperationHelper.EncryptString(DatabasePathModel.ConnectionStringEntityFramework),
               Name = DatabasePathModel.Name,
               Inactive = DatabasePathModel.IsInactive,
               PathToDatabase = StringOperationHelper.EncryptPathToDatabase(DatabasePathModel.PathToDatabase, PathEncryptionKey),
               PathToChatDatabase = StringOperationHelper.EncryptPathToDatabase(DatabasePathModel.PathToChatDatabase, PathEncryptionKey),
               PathToEmailFolder = StringOperationHelper.EncryptPathToDatabase(DatabasePathModel.PathToEmailFolder, PathEncryptionKey),
               PathToBinderFolder = StringOperationHelper.EncryptPathToDatabase(DatabasePathModel.PathToBinderFolder, PathEncryptionKey),
               PathToProjectFolder = StringOperationHelper.EncryptPathToDatabase(DatabasePathModel.PathToProjectFolder, PathEncryptionKey),
               PathToCalendarFolder = StringOperationHelper.EncryptPathToDatabase(DatabasePathModel.PathToCalendarFolder, PathEncryptionKey),
               PathToApplicationFolder = StringOperationHelper.EncryptPathToDatabase(DatabasePathModel.PathToApplicationFolder, PathEncryptionKey),
               CreatedDate = DateTime.Now,
               CreatorUserID = CurrentLoggedUser.ID,
               GUID = Guid.NewGuid()
            };

            // Blocks until the database returns the new ID. That ID is given to the form model,
            // and the same object is added to the list.
            var newlyCreatedDatabasePathID = _manageDatabase.AddDatabasePathAsync(databasePath).Result;

            DatabasePathModel.ID = newlyCreatedDatabasePathID;
            _databasePathModels.Add(DatabasePathModel);

            _log.Info($"The chat room with the id:/{DatabasePathModel.ID}/ was added");

            OnPropertyChanged(nameof(DatabasePathModels));
            ResetAllActiveButtons();

            // Runs before the reload at the end of this method, so it searches the ListView items
            // as they are at this point.
            ScrollToListViewIndex((ListView)userListView, newlyCreatedDatabasePathID);
         }
         else if (IsEditButtonSelected)
         {
            // The cache and DatabasePathModel are the same object during an edit, so the
            // cache ID and DatabasePathModel.ID below refer to the same row.
            var databasePath = _manageDatabase.GetDatabasePathAsync(SelectedDatabasePathModelCache.ID).Result;

            // When the record no longer exists, the method returns with edit mode still on and the
            // list not reloaded.
            if (databasePath == null) return;

            databasePath.DatabaseConnectionType = SelectedDatabasePathModelCache.SelecteDatabaseConnectionType;
            databasePath.ConnectionStringEntityFramework = StringOperationHelper.EncryptString(SelectedDatabasePathModelCache.ConnectionStringEntityFramework);
            databasePath.Name = SelectedDatabasePathModelCache.Name;
            databasePath.Inactive = SelectedDatabasePathModelCache.IsInactive;
            databasePath.PathToDatabase = StringOperationHelper.EncryptPathToDatabase(SelectedDatabasePathModelCache.PathToDatabase, PathEncryptionKey);
            databasePath.PathToChatDatabase = StringOperationHelper.EncryptPathToDatabase(SelectedDatabasePathModelCache.PathToChatDatabase, PathEncryptionKey);
            databasePath.PathToEmailFolder = StringOperationHelper.EncryptPathToDatabase(SelectedDatabasePathModelCache.PathToEmailFolder, PathEncryptionKey);
            databasePath.PathToBinderFolder = StringOperationHelper.EncryptPathToDatabase(SelectedDatabasePathModelCache.PathToBinderFolder, PathEncryptionKey);
            databasePath.PathToProjectFolder = StringOperationHelper.EncryptPathToDatabase(SelectedDatabasePathModelCache.PathToProjectFolder, PathEncryptionKey);
            databasePath.PathToCalendarFolder = StringOperationHelper.EncryptPathToDatabase(SelectedDatabasePathModelCache.PathToCalendarFolder, PathEncryptionKey);
            databasePath.PathToApplicationFolder = StringOperationHelper.EncryptPathToDatabase(SelectedDatabasePathModelCache.PathToApplicationFolder, PathEncryptionKey);
            try
            {
               // If the update fails, the error is logged and the method returns before the list
               // row is changed or edit mode ends.
               _manageDatabase.UpdateDatabasePathAsync(databasePath).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
               _log.Error(ex.Message);
               return;
            }

            // Finds the list row with the edited ID and copies the saved values from the form into
            // it.
            var existingDatabasePathModel = _databasePathModels.Where(x => x.ID == DatabasePathModel.ID).FirstOrDefault();
            MapData(existingDatabasePathModel, DatabasePathModel);
            _log.Info($"The chat room with id :/{DatabasePathModel.ID}/ was updated");
            OnPropertyChanged(nameof(DatabasePathModels));
            ResetAllActiveButtons();

            ScrollToListViewIndex((ListView)userListView, DatabasePathModel.ID);
         }

         // Reloads and decrypts every record from the database after either branch, so the rows
         // are replaced by new objects built from the stored state.
         InitializeDatabasePathModels();
      }

      /// <summary>
      /// Creates the email accounts main directory when it is missing, then makes sure the
      /// account's own subfolder exists. The returned path is discarded. Only IOException is caught
      /// and logged here, so other exceptions propagate to the caller.
      /// </summary>
      private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
      {
         var mailAccountsFolderPath = _applicationAgent.PathToEmailAccountsMainDirectoryName();

         try
         {
            // Determine whether the directory exists.
            if (!Directory.Exists(mailAccountsFolderPath))
            {
               var di = Directory.CreateDirectory(mailAccountsFolderPath);
               GetPathToEmailAccountDirectory(mailAccountsFolderPath, emailAccount.ID);
            }
            else
            {
               GetPathToEmailAccountDirectory(mailAccountsFolderPath, emailAccount.ID);
            }
         }
         catch (IOException ex)
         {
            _log.Error(ex.Message);
         }
      }

      /// <summary>
      /// Combines the main directory with the folder name the application agent gives for this
      /// account ID, and creates that folder when it is missing. Returns the combined path, or null
      /// after logging an IOException.
      /// </summary>
      private string? GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long emailAccountID)
      {
         string? mailFolderPath = null;
         try
         {
            var emailAccountFolderName = _applicationAgent.EmailAccountFolderName(emailAccountID);
            mailFolderPath = Path.Combine(pathToEmailAccountMainDirectoryName, emailAccountFolderName);
            if (!Directory.Exists(mailFolderPath))
            {
               var di = Directory.CreateDirectory(mailFolderPath);
            }
         }
         catch (IOException ex)
         {
            _log.Error(ex.Message);
            return null;
         }

         return mailFolderPath;
      }

      /// <summary>
      /// databasePathID is compared with DatabasePathModel.ID. Every row with that ID is handled.
      /// </summary>
      public void ScrollToListViewIndex(ListView listView, long databasePathID)
      {
         foreach (DatabasePathModel selector in listView.Items)
         {
            if (selector.ID == databasePathID)
            {
               // This relies on Index equalling the item's position, which the
               // DatabasePathModels getter guarantees. Selection is cleared again below,
               // so the row is scrolled to and its container gets AllowDrop = true without staying
               // selected.
               listView.SelectedItem = listView.Items.GetItemAt(selector.Index);
               listView.ScrollIntoView(listView.Items[selector.Index]);
               // ContainerFromItem returns null when the row's container is not yet generated, and
               // then the AllowDrop mark is skipped.
               var container = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
               if (container != null)
               {
                  container.AllowDrop = true;
               }

               listView.SelectedItem = null;
               listView.ScrollIntoView(container);
            }
         }
      }

      /// <summary>
      /// Throws InvalidCastException for a non-ListView parameter. Otherwise it clears AllowDrop on
      /// every generated row container and skips rows that have none.
      /// </summary>
      private void ClearFocusOnCurrentUserListView(object userListView)
      {
         var _userListView = (ListView)userListView;
         foreach (DatabasePathModel item in _userListView.Items)
         {
            var container = (ListViewItem)_userListView.ItemContainerGenerator.ContainerFromIndex(item.Index);
            if (container != null) container.AllowDrop = false;
         }
      }

      #endregion Command methods

      #region Overriden methods

      /// <summary>
      /// Only RefreshViewSize recomputes the column widths. Any other refresh type, or null, does
      /// nothing.
      /// </summary>
      protected override void Refresh(RefreshType? refreshType = default)
      {
         if (refreshType == RefreshType.RefreshViewSize)
         {
            WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
         }
      }

      /// <summary>
      /// Runs each time the view loads. It reloads the current user, recomputes both column widths,
      /// and rebuilds the list from the database.
      /// </summary>
      protected override void ViewLoaded(object obj)
      {
         CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID!.Value).Result;
         WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
         WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
         // Setting OverrideCursor to null returns the cursor to whatever each element specifies.
         System.Windows.Input.Mouse.OverrideCursor = null;
         InitializeDatabasePathModels();
      }

      /// <summary>
      /// Gives 51% of the width left beside the command panel. For example, a 1200 wide navigation
      /// panel with a 200 wide command panel gives (1200 - 200) * 51 / 100 = 510. A command panel
      /// wider than the navigation panel gives a negative width.
      /// </summary>
      private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
      {
         return (actualWidth - currentCommandPanelWidth) * 51.0 / 100.0;
      }

      /// <summary>
      /// Gives 44% of the same remaining width, so the example above gives 440. Together with the
      /// first column, 95% of the remaining width is used.
      /// </summary>
      private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
      {
         return (actualWidth - currentCommandPanelWidth) * 44.0 / 100.0;
      }

      /// <summary>
      /// Clears the rows, loads every stored record synchronously, and adds one decrypted model per
      /// record. With no records, the list stays empty and the change is still raised.
      /// </summary>
      private void InitializeDatabasePathModels()
      {
         _databasePathModels.Clear();
         var databasePaths = _manageDatabase.GetDatabasePathsAsync().Result.ToList();
         if (databasePaths != null && databasePaths.Count > 0)
         {
            foreach (var databasePath in databasePaths)
            {
               // PathToDatabase is decrypted from the stored path only for SQLite records. For
               // every other connection type it shows the decrypted connection string instead, so
               // this field holds different data depending on SelecteDatabaseConnectionType.
               _databasePathModels.Add(new DatabasePathModel
               {
                  ID = databasePath.ID,
                  SelecteDatabaseConnectionType = databasePath.DatabaseConnectionType,
                  ConnectionStringEntityFramework = StringOperationHelper.DecryptString(databasePath.ConnectionStringEntityFramework),
                  Name = databasePath.Name,
                  IsInactive = databasePath.Inactive,
                  PathToDatabase = databasePath.DatabaseConnectionType == DatabaseConnectionType.SQLite ? StringOperationHelper.DecryptPathToDatabase(databasePath.PathToDatabase, PathEncryptionKey) : StringOperationHelper.DecryptString(databasePath.ConnectionStringEntityFramework),
                  PathToChatDatabase = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToChatDatabase, PathEncryptionKey),
                  PathToEmailFolder = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToEmailFolder, PathEncryptionKey),
                  PathToBinderFolder = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToBinderFolder, PathEncryptionKey),
                  PathToProjectFolder = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToProjectFolder, PathEncryptionKey),
                  PathToCalendarFolder = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToCalendarFolder, PathEncryptionKey),
                  PathToApplicationFolder = StringOperationHelper.DecryptPathToDatabase(databasePath.PathToApplicationFolder, PathEncryptionKey)
               });
            }
         }

         OnPropertyChanged(nameof(DatabasePathModels));
      }

      /// <summary>
      /// Nothing is released here. The rows stay in memory until the next ViewLoaded clears and
      /// reloads them.
      /// </summary>
      protected override void ViewUnloaded(object obj)
      {
      }

      internal override PanelType ReturnPatternPanelType()
      {
         return PanelType.InformationPanel;
      }

      internal override string ReturnViewTitle()
      {
         // The title comes from the translator's current language, looked up by this key.
         return LanguageTranslator.Instance["System.Database.DatabasePaths"];
      }

      #endregion Overriden methods

      #region Supporting methodss

      /// <summary>
      /// Creates an empty collection on first read. Items appear only after
      /// InitializeEmailPermissionType replaces the collection.
      /// </summary>
      public ObservableCollection<EnumEnumerationMember> EmailPermissionTypes
      {
         get
         {
            if (_emailPermissionTypes == null)
            {
               _emailPermissionTypes = new ObservableCollection<EnumEnumerationMember>();
            }

            return _emailPermissionTypes;
         }
      }

      private void InitializeEmailPermissionType()
      {
         _emailPermissionTypes?.Clear();
         // Fills the list from the CalendarPermissionType enum values. The old collection is
         // cleared before it is replaced, so a view still bound to it sees it empty until the
         // notification below rebinds to the new one.
         _emailPermissionTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(CalendarPermissionType)));
         OnPropertyChanged(nameof(EmailPermissionTypes));
      }

      /// <summary>
      /// Every read replaces _systemUsers with a copy sorted by Description and returns that copy.
      /// </summary>
      public ObservableCollection<EnumEnumerationMember> SystemUsers
      {
         get
         {
            if (_systemUsers == null)
            {
               _systemUsers = new ObservableCollection<EnumEnumerationMember>();
            }

            _systemUsers = new ObservableCollection<EnumEnumerationMember>(_systemUsers.OrderBy(x => x.Description));
            return _systemUsers;
         }
      }

      private void InitializeResponsibleUsersForPermissions()
      {
         // The getter has just stored a sorted copy in _systemUsers, so clearing what it returns
         // empties the field that the Add calls below fill.
         SystemUsers.Clear();
         if (_usersFromDatabase != null)
         {
            foreach (var user in _usersFromDatabase)
            {
               // The current user and inactive users are skipped, so a user cannot be chosen for
               // themselves.
               if (user.ID == CurrentLoggedUser.ID)
               {
                  continue;
               }

               if (user.IsInactive)
               {
                  continue;
               }

               var item = new EnumEnumerationMember();
               // External employees get the suffix "(o.)", so the description reads last name,
               // first name, then the suffix, each separated by a space.
               var externalEmployee = user.IsExternalEmployee ? "(o.)" : "";
               // The user always comes from _usersFromDatabase, so this lookup always finds it and
               // the block always runs. The ID check below stops a duplicate ID from being added
               // twice.
               if (_usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID) is { } first)
               {
                  item.Description = user.LastName + " " + user.FirstName + " " + externalEmployee;
                  item.ID = user.ID;
                  item.Value = _usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID);
                  if (_systemUsers.FirstOrDefault(x => x.ID == user.ID) == null)
                  {
                     _systemUsers.Add(item);
                  }
               }
            }
         }

         OnPropertyChanged(nameof(SystemUsers));
      }

      private void InitializeTeamModels()
      {
      }

      #endregion Supporting methodss
   }
}
