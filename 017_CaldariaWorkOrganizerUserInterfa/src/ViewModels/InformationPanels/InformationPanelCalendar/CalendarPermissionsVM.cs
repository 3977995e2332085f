/*
 * Backs a WPF panel where the logged-in user grants other active users a typed calendar permission
 * and sees the grants they created. ViewLoaded loads the user, sizes two columns from the
 * navigation panel width, and fills the user picker, the permission-type list and the grant list.
 * Add and Edit open a form bound to CalendarPermissionModel, Save inserts or updates through
 * IManageDatabase and reloads the list, and Delete removes one grant. The two flags
 * IsAddButtonSelected and IsEditButtonSelected are shared by every command: they drive
 * IsGroupBoxVisible and decide whether Save inserts or updates. Rows are marked by setting
 * ListViewItem.AllowDrop on containers found by each model's Index, so the list must be re-sorted
 * and re-indexed through CalendarPermissionModels before those lookups.
 */
using Autofac;
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.Common.Plugins;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal class CalendarPermissionsVM: BaseMvvmViewModel, ICalendarPermissionsVM
    {
        /// <summary>
        /// Backing list of grants; its order and the Index values of its models are only rewritten
        /// when CalendarPermissionModels is read.
        /// </summary>
        private ObservableCollection<CalendarPermissionModel> _calendarPermissionModels;
        private double _widthFirstColumn;
        private double _widthColumnSecond;
        /// <summary>
        /// The form's working model: a fresh instance on Add and Cancel, or during Edit the very
        /// same object as _selectedCalendarPermissionModelCache.
        /// </summary>
        private CalendarPermissionModel _calendarPermissionModel;
        private bool _isAddButtonSelected;
        private bool _isEditButtonSelected;
        private CalendarPermissionModel _selectedCalendarPermissionModel;
        /// <summary>
        /// Holds a copy of the selected row during Edit, so form changes don't reach the listed row
        /// until Save maps them back.
        /// </summary>
        private CalendarPermissionModel _selectedCalendarPermissionModelCache;
        private ObservableCollection<CalendarPermissionModel> _teamModels;
        private EmailAccountPermission _selectedTeamModel;
        private User _currentLoggedUser;
        private EnumEnumerationMember _selectedUserEmailPermissionAccount;
        private List<EnumEnumerationMember> _userEmailAccountsPermissionList;
        private ObservableCollection<EnumEnumerationMember> _systemUsers;
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;
        private readonly ILog _log;
        private readonly IComponentContext _container;
        /// <summary>
        /// Active users read once in the constructor; users added to the database later don't
        /// appear in the picker until a new instance is built.
        /// </summary>
        private List<User> _usersFromDatabase;
        /// <summary>
        /// Created on first read by CalendarPermissionTypes and replaced as a whole by
        /// InitializeCalendarPermissionTypes.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _calendarPermissionTypes;

        /// <summary>
        /// The commands are wrapped in Lazy, so each is built on its first read from the binding
        /// and then reused. Every CanExecute returns true, so each guard sits inside its Execute
        /// method.
        /// </summary>
        public CalendarPermissionsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
                                    IManageDatabase manageDatabase, 
                                    ILog log,
                                    IDialogService dialogService,
                                    IComponentContext container) : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            _container = container;
            // The user is loaded here and again in ViewLoaded, so each showing of the view works
            // with a freshly read user record.
            CurrentLoggedUser = _manageDatabase.GetUser((long)_applicationAgent.CurrentUserID);


            _calendarPermissionModels = new ObservableCollection<CalendarPermissionModel>();
            _calendarPermissionModel = new CalendarPermissionModel();
            _selectedCalendarPermissionModelCache = new CalendarPermissionModel();


            ResetAllActiveButtons();


            _addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCommandExecute, () => true));
            _cancelCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));
            // Because inactive users are filtered here, the IsInactive check in
            // InitializeResponsibleUsersForPermissions never rejects anyone.
            _usersFromDatabase = _manageDatabase.GetUsers().Where(x => x.IsInactive == false).ToList();
        }

        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }

            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        /// <summary>
        /// The setter skips equal values, so a Refresh that computes the same width raises no
        /// change.
        /// </summary>
        public double WidthColumnSecond
        {
            get => _widthColumnSecond;

            set
            {
                if (value == _widthColumnSecond) return;
                _widthColumnSecond = value;
                OnPropertyChanged(nameof(WidthColumnSecond));
            }
        }

        public double WidthFirstColumn
        {
            get => _widthFirstColumn;

            set
            {
                if (value == _widthFirstColumn) return;

                _widthFirstColumn = value;
                OnPropertyChanged(nameof(WidthFirstColumn));
            }
        }

        public CalendarPermissionModel CalendarPermissionModel
        {
            get => _calendarPermissionModel;

            set
            {
                _calendarPermissionModel = value;
                OnPropertyChanged(nameof(CalendarPermissionModel));
            }
        }

        public ICommand AddCommand => _addCommand.Value;

        /// <summary>
        /// Has no setter of its own; both flag setters raise its change so the form shows while
        /// either mode is on.
        /// </summary>
        public bool IsGroupBoxVisible => IsAddButtonSelected || IsEditButtonSelected; 

        public ICommand CancelCommand => _cancelCommand.Value;

        public ICommand SaveCommand => _saveCommand.Value;

        public ICommand DeleteCommand => _deleteCommand.Value;

        public ICommand EditCommand => _editCommand.Value;

        /// <summary>
        /// Save reads this flag to choose the insert branch; clearing both flags hides the form.
        /// </summary>
        public bool IsAddButtonSelected
        {
            get => _isAddButtonSelected;
            
            set
            {
                if (value == _isAddButtonSelected) return;
                _isAddButtonSelected = value;
                OnPropertyChanged(nameof(IsAddButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        public bool IsEditButtonSelected
        {
            get => _isEditButtonSelected;
            
            set
            {
                if (value == _isEditButtonSelected) return;
                _isEditButtonSelected = value;
                OnPropertyChanged(nameof(IsEditButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        /// <summary>
        /// The check compares references, so choosing the same row again raises nothing.
        /// </summary>
        public CalendarPermissionModel SelectedCalendarPermissionModel
        {
            get => _selectedCalendarPermissionModel;
            
            set
            {
                if (value == _selectedCalendarPermissionModel) return;
                _selectedCalendarPermissionModel = value;
                OnPropertyChanged(nameof(SelectedCalendarPermissionModel));
            }
        }

        /// <summary>
        /// Replacing the cache calls InitializeTeamModels before the change is raised.
        /// </summary>
        public CalendarPermissionModel SelectedCalendarPermissionModelCache
        {
            get => _selectedCalendarPermissionModelCache;
            
            set
            {
                if (value == _selectedCalendarPermissionModelCache) return;
                _selectedCalendarPermissionModelCache = value;
                InitializeTeamModels();
                OnPropertyChanged(nameof(SelectedCalendarPermissionModelCache));
            }
        }

        /// <summary>
        /// Every assignment, even of the same value, clears and reloads the grant list through
        /// InitializeCalendarPermissionModels.
        /// </summary>
        public EnumEnumerationMember SelectedUserEmailAccountPermissionList
        {
            get
            {
                return _selectedUserEmailPermissionAccount;
            }

            set
            {
                _selectedUserEmailPermissionAccount = value;
                OnPropertyChanged(nameof(SelectedUserEmailAccountPermissionList));

                InitializeCalendarPermissionModels();
            }
        }

        private void SelectLastActiveUserEmailAccount()
        {
        }

        /// <summary>
        /// Each read replaces the backing field with a new collection sorted by UserText and
        /// renumbers Index from 0. For example, rows "B" then "A" come back as "A" at 0 and "B" at
        /// 1. Handlers change _calendarPermissionModels directly and then raise a change, so the
        /// binding reads this property again and gets the sorted copy.
        /// </summary>
        public ObservableCollection<CalendarPermissionModel> CalendarPermissionModels
        {
            get
            {
                var curIndex = 0;
                _calendarPermissionModels = new ObservableCollection<CalendarPermissionModel>(_calendarPermissionModels
                                                                                                  .OrderBy(x => x.UserText));


                foreach (var permissionModel in _calendarPermissionModels)
                {
                    permissionModel.Index = curIndex++;
                }

                return _calendarPermissionModels;
            }
        }

        /// <summary>
        /// Add, Edit, Save and Delete call this first, so at most one of the two modes is on at a
        /// time.
        /// </summary>
        private void ResetAllActiveButtons()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
        }

        /// <summary>
        /// Cancel only replaces the form model; the listed row was never edited because Edit binds
        /// the form to a copy.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
            

            CalendarPermissionModel = new CalendarPermissionModel();
        }

        /// <summary>
        /// The parameter is cast to ListView without a check, so any other type throws
        /// InvalidCastException.
        /// </summary>
        private void AddCommandExecute(object userListView)
        {
            ResetAllActiveButtons();

            // A new model is bound so the add form doesn't carry values from a previous add or
            // edit.
            CalendarPermissionModel = new CalendarPermissionModel();

            IsAddButtonSelected = true;
            ClearFocusOnCurrentUserListView(userListView);
        }


        /// <summary>
        /// Returns at once without a selection. Otherwise it copies the selected row into a new
        /// cache, binds the form to that copy and marks the row.
        /// </summary>
        private void EditCommandExecute(object userListView)
        {
            if (SelectedCalendarPermissionModel is null) return;
            ResetAllActiveButtons();
            IsEditButtonSelected = true;

            // A new instance always differs by reference, so the cache setter runs.
            SelectedCalendarPermissionModelCache = new CalendarPermissionModel();
            MapData(SelectedCalendarPermissionModelCache, SelectedCalendarPermissionModel);
            CalendarPermissionModel = SelectedCalendarPermissionModelCache;
            SetFocusOnCurrentUserListViewItem(userListView);
            InitializeTeamModels();
        }

        /// <summary>
        /// Copies four members only; User is assigned by reference, so source and target share the
        /// same User object.
        /// </summary>
        private void MapData(CalendarPermissionModel target, CalendarPermissionModel source)
        {
            target.ID = source.ID;
            target.Index = source.Index;
            target.User = source.User;
            target.CalendarPermissionType = source.CalendarPermissionType;
        }

        /// <summary>
        /// Clears AllowDrop on every other row's container and sets it on the selected one.
        /// ContainerFromIndex returns null for rows that have no generated container, hence the
        /// null checks. Index must equal the row's position, which holds after
        /// CalendarPermissionModels has been read.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            var userListViewControl = (ListView)userListView;
            if (SelectedCalendarPermissionModel is null) return;

            foreach (CalendarPermissionModel item in userListViewControl.Items)
            {
                if (item.Index != SelectedCalendarPermissionModel.Index)
                {
                    var currentListViewItemPrior = (ListViewItem)userListViewControl.ItemContainerGenerator.ContainerFromIndex(item.Index);
                    if (!(currentListViewItemPrior is null)) { currentListViewItemPrior.AllowDrop = false; }
                }
            }

            var currentListViewItem = (ListViewItem)userListViewControl.ItemContainerGenerator.ContainerFromIndex(SelectedCalendarPermissionModel.Index);
            if (!(currentListViewItem is null)){ currentListViewItem.AllowDrop = true;}
             
            // Scrolls to the selected item even when its container was not yet generated.
            userListViewControl.ScrollIntoView(SelectedCalendarPermissionModel);
        }

        /// <summary>
        /// Waits synchronously for the delete. A null selection throws at the ID read, and that
        /// exception is caught and logged like any other, leaving the list as it was.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                ResetAllActiveButtons();

                var id = SelectedCalendarPermissionModel.ID;

                _manageDatabase.DeleteCalendarPermissionAsync(SelectedCalendarPermissionModel.ID).GetAwaiter().GetResult();
                _log.Info(String.Format("The calendar permissionwith id /{0}/ was deleted", SelectedCalendarPermissionModel.ID), true);

                // The row leaves the list only after the database call returned without throwing,
                // so a failed delete keeps it shown.
                _calendarPermissionModels.Remove(SelectedCalendarPermissionModel);
                OnPropertyChanged(nameof(CalendarPermissionModels));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
            }
        }


        /// <summary>
        /// Chooses insert or update from the mode flags; when neither is set, only the reload at
        /// the end runs.
        /// </summary>
        private void SaveCommandExecute(object userListView)
        {
            if (IsAddButtonSelected)
            {
                // A new GUID is made on every insert, and the logged-in user is recorded as
                // creator.
                var permission = new CalendarPermission
                {
                    User = CalendarPermissionModel.User,
                    CalendarPermissionType = CalendarPermissionModel.CalendarPermissionType,
                    Creator = CurrentLoggedUser,
                    GUID = Guid.NewGuid()
                };
                // Both the creator and the grantee are linked to the permission.
                permission.BelongsToUsers.Add(CurrentLoggedUser);
                permission.BelongsToUsers.Add(CalendarPermissionModel.User);


                // Blocks until the insert returns the new ID. The ID is written back so the listed
                // row and later edits or deletes refer to the stored record.
                var id = _manageDatabase.AddCalendarPermissionAsync(permission).Result;


                CalendarPermissionModel.ID = id;

                _calendarPermissionModels.Add(CalendarPermissionModel);

                _log.Info(String.Format("The calender permission with the id:/{0}/ was added", CalendarPermissionModel.ID), true);

                OnPropertyChanged(nameof(CalendarPermissionModels));

                ResetAllActiveButtons();
                // Looks the new row up by ID, because its Index is only assigned when the list is
                // read again.
                ScrollToListViewIndex((ListView)userListView, id);
            }
            else if (IsEditButtonSelected)
            {
                // SelectedCalendarPermissionModelCache and CalendarPermissionModel are the
                // same object after EditCommandExecute, so the form's values are read through
                // either name.
                var dbCalendarPermission = _manageDatabase.GetCalendarPermissionAsync(SelectedCalendarPermissionModelCache.ID, false).Result;
                // If the stored record is not found, Save returns with the form still open and
                // without reloading the list.
                if (dbCalendarPermission is null) return;
                dbCalendarPermission.CalendarPermissionType = SelectedCalendarPermissionModelCache.CalendarPermissionType;
                dbCalendarPermission.User = SelectedCalendarPermissionModelCache.User;

                _manageDatabase.UpdateCalendarPermissionAsync(dbCalendarPermission).GetAwaiter().GetResult();

                // The listed row was never bound to the form, so the edited values are copied into
                // it here.
                var calendarPermissionModel = _calendarPermissionModels.Where(x => x.ID == CalendarPermissionModel.ID).FirstOrDefault();
                MapData(calendarPermissionModel, CalendarPermissionModel);

                _log.Info(String.Format("The calender permission  with id :/{0}/ was updated", CalendarPermissionModel.ID), true);

                OnPropertyChanged(nameof(CalendarPermissionModels));

                ResetAllActiveButtons();
                // Scrolls to the edited row by its ID, the same lookup as after an insert.
                ScrollToListViewIndex((ListView)userListView, CalendarPermissionModel.ID);
            }

            // Rebuilds the list from CurrentLoggedUser.CalendarPermissions after either branch,
            // replacing the models added or mapped above.
            InitializeCalendarPermissionModels();
        }

        /// <summary>
        /// Creates the main email-accounts directory when it is absent, then has
        /// GetPathToEmailAccountDirectory create the per-account folder. Both branches make the
        /// same call, and the returned path is not used. An IOException is logged.
        /// </summary>
        private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
        {
            var pathToEmailAccountMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName();

            try
            {
                if (!Directory.Exists(pathToEmailAccountMainDirectoryName))
                {
                    var directory = Directory.CreateDirectory(pathToEmailAccountMainDirectoryName);

                    var pathToEmailAccountDirectory = GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                    if (pathToEmailAccountDirectory is null) return;
                }
                else
                {
                    var pathToEmailAccountDirectory = GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                    if (pathToEmailAccountDirectory is null) return;
                }
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message, true);
            }
        }


        /// <summary>
        /// Combines the main path with the folder name from the application agent and creates that
        /// folder when absent. An IOException is logged and null is returned; other exception types
        /// propagate to the caller.
        /// </summary>
        private string GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long binderID)
        {
            string pathToEmailAccountDirectory = null;

            try
            {
                var directoryName = _applicationAgent.EmailAccountFolderName(binderID);

                pathToEmailAccountDirectory = System.IO.Path.Combine(pathToEmailAccountMainDirectoryName,
                                                                           directoryName);
                if (!Directory.Exists(pathToEmailAccountDirectory))
                {
                    var directory = Directory.CreateDirectory(pathToEmailAccountDirectory);
                }
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message, true);
                return null;
            }

            return pathToEmailAccountDirectory;
        }

        /// <summary>
        /// Finds the row whose ID matches, selects it briefly so ContainerFromItem can locate its
        /// container, flags that container, and then clears the selection again. The lookup by
        /// Index assumes the list was re-sorted and re-indexed through CalendarPermissionModels
        /// first.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long freeDayID)
        {
            // Compares each row's ID with freeDayID and handles every match, not just the first.
            foreach (CalendarPermissionModel item in listView.Items)
            {
                if (item.ID == freeDayID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);
                    var currentListViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (!(currentListViewItem is null)) { currentListViewItem.AllowDrop = true; }
                    // The selection is cleared again after the flag is set, so the row stays
                    // marked through AllowDrop and not through the selection.
                    listView.SelectedItem = null;
                    listView.ScrollIntoView(currentListViewItem);
                }
            }
        }

        /// <summary>
        /// Clears AllowDrop on every generated row container, so no row stays marked while the add
        /// form is open.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            var userListViewControl = (ListView)userListView;
            foreach (CalendarPermissionModel item in userListViewControl.Items)
            {
                var currentListViewItemPrior = (ListViewItem)userListViewControl.ItemContainerGenerator.ContainerFromIndex(item.Index);

                if (!(currentListViewItemPrior is null))
                {
                    currentListViewItemPrior.AllowDrop = false;
                }
            }
        }

        /// <summary>
        /// Only RefreshViewSize recomputes the columns; any other refresh type, or null, changes
        /// nothing.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            if (refreshType is RefreshType.RefreshViewSize)
            {
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }

        }

        /// <summary>
        /// The order matters: the user must be loaded before the picker skips that user, and types
        /// are loaded before models so the form gets its default type. Errors are logged, and the
        /// cursor is reset whether or not the load succeeds.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                CurrentLoggedUser = _manageDatabase.GetUser((long)_applicationAgent.CurrentUserID);

                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                Mouse.OverrideCursor = null;
                InitializeResponsibleUsersForPermissions();
                InitializeCalendarPermissionTypes();
                InitializeCalendarPermissionModels();

            }
            catch (Exception e)
            {
                _log.Error("CalendarPermissionsVM.ViewLoaded 100520232987985 " + e.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// For example, a navigation panel 1200 wide with a command panel 200 wide gives (1200 −
        /// 200) × 51 / 100 = 510.
        /// </summary>
        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 51 / 100;
        }
        /// <summary>
        /// With the same example numbers, (1200 − 200) × 44 / 100 = 440; together the two columns
        /// take 95 of every 100 units of the space left over.
        /// </summary>
        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 44 / 100;
        }

        /// <summary>
        /// Keeps only the grants whose creator is the logged-in user. With no user, the list stays
        /// empty but the change is still raised.
        /// </summary>
        private void InitializeCalendarPermissionModels()
        {
            _calendarPermissionModels.Clear();
            var calendarPermission = CurrentLoggedUser?.CalendarPermissions.Where(x => x.Creator.ID == CurrentLoggedUser.ID).ToList();

            if (calendarPermission != null && calendarPermission.Count > 0)
            {
                foreach (var item in calendarPermission)
                {
                    // Index is left at its default here; it is assigned on the next read of
                    // CalendarPermissionModels.
                    _calendarPermissionModels.Add(new CalendarPermissionModel()
                    {
                        ID = item.ID,
                        CalendarPermissionType = item.CalendarPermissionType,
                        User = item.User
                    });
                }
            }


            OnPropertyChanged(nameof(CalendarPermissionModels));
        }

        protected override void ViewUnloaded(object obj)
        { }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.Pattern;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMaintainCosttragers"];
        }

        /// <summary>
        /// The getter creates an empty collection on its first read, so the binding never sees
        /// null.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> CalendarPermissionTypes
        {
            get
            {
                if (_calendarPermissionTypes == null)
                {
                    _calendarPermissionTypes = new ObservableCollection<EnumEnumerationMember>();
                }

                return _calendarPermissionTypes;
            }
        }

        /// <summary>
        /// The old collection is cleared before it is replaced, so anything still holding it sees
        /// it empty.
        /// </summary>
        private void InitializeCalendarPermissionTypes()
        {
            _calendarPermissionTypes?.Clear();



            // Replaces the collection instead of filling it, which is why a change is raised for
            // CalendarPermissionTypes.
            ObservableCollection<EnumEnumerationMember> _typeInstance =
                new(Helper.GetEnumValues(typeof(CalendarPermissionType), false));


            _calendarPermissionTypes = _typeInstance;

            // Sets the form's type to ReadTitleNoContent by finding that member in the newly built
            // list.
            CalendarPermissionModel.CalendarPermissionType = (CalendarPermissionType)CalendarPermissionTypes.FirstOrDefault(x => (CalendarPermissionType)x.Value == CalendarPermissionType.ReadTitleNoContent).Value;
            OnPropertyChanged(nameof(CalendarPermissionTypes));
        }

        /// <summary>
        /// Like CalendarPermissionModels, every read returns a new collection sorted by
        /// Description and stores it as the backing field.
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

        /// <summary>
        /// Fills the user picker with every loaded user except the logged-in one. Each entry's
        /// Description is last name, first name and "(o.)" for external employees, and its Value is
        /// the User itself.
        /// </summary>
        private void InitializeResponsibleUsersForPermissions()
        {
            // Reading SystemUsers replaces the field with a sorted copy, so Clear empties that
            // copy, and the loop below adds to the same field; the binding sorts again on its next
            // read.
            SystemUsers.Clear();
            if (_usersFromDatabase != null)
            {
                foreach (var user in _usersFromDatabase)
                {
                    // Skips the logged-in user, so no one can grant a permission to themselves.
                    if (user.ID == _currentLoggedUser.ID) continue;

                    if (user.IsInactive == false)
                    {
                        var tempEnumMember = new EnumEnumerationMember();

                        var isExternalString = user.IsExternalEmployee == true ? "(o.)" : "";

                        // The user always matches here, since the loop walks the same list it
                        // searches.
                        if (_usersFromDatabase.FirstOrDefault(x => x.ID == user.ID) is { } enumerationValue)
                        {
                            tempEnumMember.Description = user.LastName + " " + user.FirstName + " " + isExternalString;
                            tempEnumMember.ID = user.ID;
                            tempEnumMember.Value = _usersFromDatabase.FirstOrDefault(x => x.ID == user.ID);

                            // Entries are added only when no entry with the same ID is present, so
                            // duplicate IDs appear once.
                            if (_systemUsers.FirstOrDefault(x => x.ID == user.ID) is null)
                            {
                                _systemUsers.Add(tempEnumMember);
                            }
                        }
                    }
                }
            }

            OnPropertyChanged(nameof(SystemUsers));
        }

        private void InitializeTeamModels()
        {
        }
    }
}
