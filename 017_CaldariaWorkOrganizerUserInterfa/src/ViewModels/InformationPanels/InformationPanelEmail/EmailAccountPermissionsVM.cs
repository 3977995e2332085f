/*
 * A WPF view model that lists the permissions of one of the logged-in user's own email accounts
 * and lets the user add, edit and delete them. When the view loads it fills the user and
 * permission-type pick lists and builds the account list. It then selects an account, and that
 * selection rebuilds the permission rows. Add and Edit set flags that show the editing form. Save
 * writes a new permission or the edited copy to the database, updates the account's user list and
 * reloads the rows from the selected account. Several commands take the view's ListView as their
 * parameter and mark rows through AllowDrop, finding them by their Index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// The base constructor receives the application agent and the observable-object manager. This
    /// class supplies the view lifecycle hooks (Refresh, ViewLoaded, ViewUnloaded), the panel type
    /// and the view title through overrides.
    /// </summary>
    class EmailAccountPermissionsVM: BaseMvvmViewModel, IEmailAccountPermissionsVM
    {
        #region private fields

        /// <summary>
        /// Backing store for the rows. Every read of EmailAccountPermissionModels replaces this
        /// field with a newly sorted collection, so the Add, Remove and Clear calls below act on
        /// whatever collection the last read produced.
        /// </summary>
        private ObservableCollection<EmailAccountPermissionModel> _emailAccountPermissionModels = null;
        private double _widthFirstColumn;
        private double _widthColumnSecond;
        /// <summary>
        /// The model the form is bound to. During Add it is a fresh instance that becomes the new
        /// row on Save. During Edit it is the same instance as the cache copy.
        /// </summary>
        private EmailAccountPermissionModel _emailAccountPermissionModel;
        private bool _isAddButtonSelected = false;
        private bool _isEditButtonSelected = false;
        /// <summary>
        /// The row currently selected in the list. Edit never changes it directly; Save copies the
        /// edits into the matching row by ID.
        /// </summary>
        private EmailAccountPermissionModel _selectedEmailAccountPermissionModel;
        /// <summary>
        /// The detached copy that Edit fills from the selected row and that the form edits.
        /// </summary>
        private EmailAccountPermissionModel _selectedEmailAccountPermissionModelCache;
        private ObservableCollection<EmailAccountPermissionModel> _teamModels = null;
        private EmailAccountPermission _selectedTeamModel = null;
        private User _currentLoggedUser = null;
        /// <summary>
        /// Selected entry of the account pick list; its Value holds the EmailAccount.
        /// </summary>
        private EnumEnumerationMember _selectedUserEmailPermissionAccount = null;
        private List<EnumEnumerationMember> _userEmailAccountsPermissionList = null;
        private ObservableCollection<EnumEnumerationMember> _systemUsers = null;

        private readonly IManageDatabase _manageDatabase = null;
        private readonly IApplicationAgent _applicationAgent = null;
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;
        private readonly ILog _log;
        private readonly IComponentContext _container;

        /// <summary>
        /// Active users are loaded once in the constructor.
        /// InitializeResponsibleUsersForPermissions reads this cached list, so it reflects the
        /// users as they were when this instance was built.
        /// </summary>
        private List<User> _usersFromDatabase = null;
        private ObservableCollection<EnumEnumerationMember> _emailPermissionTypes = null;

        #endregion

        #region public constructors 

        public EmailAccountPermissionsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log, IDialogService dialogService, IComponentContext container) : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            _container = container;
            // CurrentUserID must have a value here, and .Result blocks the constructor until the
            // user is loaded. ViewLoaded fetches the user again.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            _emailAccountPermissionModels = new ObservableCollection<EmailAccountPermissionModel>();  
            _emailAccountPermissionModel = new EmailAccountPermissionModel();
            _selectedEmailAccountPermissionModelCache = new EmailAccountPermissionModel();

            // Both flags start false, so the setters return early here and raise no change
            // notifications.
            ResetAllActiveButtons();
            // Each Lazy builds its command on the first read of its property. Every can-execute
            // delegate returns true, so the buttons are never disabled; any guards live in the
            // Execute methods.
            _addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCommandExecute, () => true));
            _cancelCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));
            // Inactive users are filtered out here, before the pick list is built from this list.
            _usersFromDatabase = _manageDatabase.GetUsers().Where(x => !x.IsInactive).ToList();
        }

        #endregion     

        #region public properties 

        /// <summary>
        /// the user in the db, which is logged currently in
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
        /// The equality check skips notifications when the width is recomputed to the same value on
        /// a resize.
        /// </summary>
        public double WidthColumnSecond
        {
            get => _widthColumnSecond;
            set
            {
                if (value == _widthColumnSecond)
                {
                    return;
                }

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
                {
                    return;
                }

                _widthFirstColumn = value;
                OnPropertyChanged();
            }
        }

        public EmailAccountPermissionModel EmailAccountPermissionModel
        {
            get => _emailAccountPermissionModel;
            set
            {
                _emailAccountPermissionModel = value;
                OnPropertyChanged();
            }
        }

        public ICommand AddCommand => _addCommand.Value;

        /// <summary>
        /// Derived from the two flags. Both flag setters raise a change for it, because nothing
        /// else would tell the view that it changed.
        /// </summary>
        public bool IsGroupBoxVisible =>  IsAddButtonSelected || IsEditButtonSelected;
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
                {
                    return;
                }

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
                {
                    return;
                }

                _isEditButtonSelected = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        /// <summary>
        /// Reference comparison: assigning the same row instance raises no notification.
        /// </summary>
        public EmailAccountPermissionModel SelectedEmailAccountPermissionModel
        {
            get => _selectedEmailAccountPermissionModel;
            set
            {
                if (value == _selectedEmailAccountPermissionModel)
                {
                    return;
                }

                _selectedEmailAccountPermissionModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Besides storing the copy, the setter calls InitializeTeamModels before raising the
        /// change.
        /// </summary>
        public EmailAccountPermissionModel SelectedEmailAccountPermissionModelCache
        {
            get => _selectedEmailAccountPermissionModelCache;
            set
            {
                if (value == _selectedEmailAccountPermissionModelCache)
                {
                    return;
                }

                _selectedEmailAccountPermissionModelCache = value;
                InitializeTeamModels();
                OnPropertyChanged();
            }
        }

        public List<EnumEnumerationMember> UserEmailAccountsPermissionList
        {
            get => _userEmailAccountsPermissionList;
            set
            {
                _userEmailAccountsPermissionList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// There is no equality check, so assigning the same entry again still rebuilds the
        /// permission rows.
        /// </summary>
        public EnumEnumerationMember SelectedUserEmailAccountPermissionList
        {
            get => _selectedUserEmailPermissionAccount;
            set
            {
                _selectedUserEmailPermissionAccount = value;
                OnPropertyChanged();
                InitializeEmailAccountPermissionModels();
            }
        }

        /// <summary>
        /// Thin wrapper over the pick list. The getter unwraps the selected entry's Value. The
        /// setter looks up the entry with the same ID, so assigning null or an account missing from
        /// the list clears the selection and empties the rows. The setter needs
        /// UserEmailAccountsPermissionList to have been built first.
        /// </summary>
        public EmailAccount SelectedUserEmailAccount
        {
            get => SelectedUserEmailAccountPermissionList != null ? (EmailAccount) SelectedUserEmailAccountPermissionList.Value : null;
            set
            {
                SelectedUserEmailAccountPermissionList = UserEmailAccountsPermissionList.FirstOrDefault(x => x.ID == value?.ID);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Builds the account pick list for the given user and then restores the selection. A null
        /// user leaves everything unchanged. If the user has no accounts they created, the list is
        /// only cleared in place; no change is raised and the current selection stays as it was.
        /// </summary>
        public void InitializeEmailAccounts(User currentUser)
        {
            if(currentUser == null)
            {
                return;
            }

            if(_userEmailAccountsPermissionList == null)
            {
                _userEmailAccountsPermissionList = new List<EnumEnumerationMember>();
            }
            UserEmailAccountsPermissionList.Clear();

            // Only accounts whose creator is this user are kept, ordered by SMTP address. For
            // example, accounts "b@x", "a@x" and one created by someone else give the list "a@x",
            // "b@x".
            List<EmailAccount> sortedEmailAccountsList = currentUser.EmailAccounts?.Where(x => x.CreatedBy?.ID == currentUser.ID).OrderBy(x=>x.EmailSmtp).ToList();
            if (sortedEmailAccountsList != null && sortedEmailAccountsList.Count>0) 
            {
                foreach (var emailAccount in sortedEmailAccountsList)
                {
                    var binder = new EnumEnumerationMember();
                    binder.Description = $"{emailAccount.EmailSmtp  ?? ""}";
                    binder.ID = emailAccount.ID;
                    binder.Value = emailAccount;
                    // Skips an account whose ID is already listed, so each account appears at most
                    // once.
                    if (_userEmailAccountsPermissionList.FirstOrDefault(x => x.ID == emailAccount.ID)== null) 
                    {
                        UserEmailAccountsPermissionList.Add(binder);
                    }                    
                }
                // ToList assigns a new list instance, so the binding sees a changed reference.
                // After this, the field and the property both point to that copy.
                UserEmailAccountsPermissionList = _userEmailAccountsPermissionList.ToList();
                OnPropertyChanged(nameof(UserEmailAccountsPermissionList));
                SelectLastActiveUserEmailAccount();
            }
        }

        /// <summary>
        /// Prefers the account the application last marked as active and falls back to the first
        /// listed account. For example, if the stored ID is 7 and no own account has ID 7, the
        /// selection becomes null and the rows stay empty.
        /// </summary>
        private void SelectLastActiveUserEmailAccount()
        {
            if (_applicationAgent.SelectLastActiveUserEmailAccountID != 0)
            {
                SelectedUserEmailAccount = (EmailAccount)_userEmailAccountsPermissionList.FirstOrDefault(x => x.ID == _applicationAgent.SelectLastActiveUserEmailAccountID)?.Value;
            }
            else
            {
                SelectedUserEmailAccount = (EmailAccount)_userEmailAccountsPermissionList.FirstOrDefault()?.Value;
            }
        }


        /// <summary>
        /// Each read sorts the rows by UserText, stores the sorted collection back into the field
        /// and renumbers Index from 0. For example, rows with UserText "M" and "A" get Index 1 and
        /// 0. The ListView helpers use Index as the row position, so this renumbering keeps Index
        /// in step with the displayed order.
        /// </summary>
        public ObservableCollection<EmailAccountPermissionModel> EmailAccountPermissionModels
        {
            get
            {
                int index = 0;
                _emailAccountPermissionModels = new ObservableCollection<EmailAccountPermissionModel>(_emailAccountPermissionModels.OrderBy(x => x.UserText));
                foreach (var emailAccount in _emailAccountPermissionModels)
                {
                    emailAccount.Index = index++;
                }
                return _emailAccountPermissionModels;    
            }
        }
        #endregion

        #region private functions 

        private void ResetAllActiveButtons()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
        }

        /// <summary>
        /// Only the form is discarded. During Edit the selected row is untouched, because the form
        /// was bound to a copy.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
            EmailAccountPermissionModel = new EmailAccountPermissionModel();
        }

        private void AddCommandExecute(object userListView)
        {
            // Clearing both flags first keeps Add and Edit from being shown together.
            ResetAllActiveButtons();
            EmailAccountPermissionModel = new EmailAccountPermissionModel();
            IsAddButtonSelected = true;
            // Removes the AllowDrop marks from all rows, since a new entry has no row yet.
            ClearFocusOnCurrentUserListView(userListView);
        }

        /// <summary>
        /// The selected row is copied into a fresh cache, and the form edits that copy. The listed
        /// row changes only when Save maps the copy back, and Cancel just drops it. Without a
        /// selected row nothing happens.
        /// </summary>
        private void EditCommandExecute(object userListView)
        {
            if (SelectedEmailAccountPermissionModel == null)
            {
                return;
            }
            ResetAllActiveButtons();
            IsEditButtonSelected = true;
            SelectedEmailAccountPermissionModelCache = new EmailAccountPermissionModel();
            // The copy takes the row's ID and Index. Save later uses the ID to find both the
            // stored permission and the listed row.
            MapData(SelectedEmailAccountPermissionModelCache,SelectedEmailAccountPermissionModel);
            EmailAccountPermissionModel = SelectedEmailAccountPermissionModelCache;
            // Marks only the selected row and scrolls to it. The parameter must be the ListView.
            SetFocusOnCurrentUserListViewItem(userListView);
            InitializeTeamModels();
        }

        /// <summary>
        /// Copies these four members only. User is the same object in both models afterward; it is
        /// not cloned.
        /// </summary>
        private void MapData(EmailAccountPermissionModel target, EmailAccountPermissionModel source)
        {
            target.ID = source.ID;
            target.Index = source.Index;
            target.User = source.User;
            target.EmailPermissionType = source.EmailPermissionType;
        }

        /// <summary>
        /// ContainerFromIndex returns null for rows whose containers are not generated, for example
        /// rows scrolled out of view, so those rows are skipped. The selected row ends with
        /// AllowDrop true and every other generated row with false.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            var listView = (ListView)userListView;
            if (SelectedEmailAccountPermissionModel == null)
                return;
            foreach (EmailAccountPermissionModel permissionModel in listView.Items)
            {
                if (permissionModel.Index == SelectedEmailAccountPermissionModel.Index) continue;
                var container = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(permissionModel.Index);
                if (container != null)
                    container.AllowDrop = false;
            }
            var item = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(SelectedEmailAccountPermissionModel.Index);
            if (item != null)
                item.AllowDrop = true;
            listView.ScrollIntoView(SelectedEmailAccountPermissionModel);
        }

        /// <summary>
        /// Order of steps: the user is removed from the account's BelongsToUsers, the account is
        /// updated, the permission is deleted by ID, and then the row is dropped from the list.
        /// With no selected row, reading its ID throws; the catch logs the error and nothing else
        /// is changed.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                ResetAllActiveButtons();
                var forDeletionID = SelectedEmailAccountPermissionModel.ID;
                SelectedUserEmailAccount.BelongsToUsers.Remove(SelectedEmailAccountPermissionModel.User);
                _manageDatabase.UpdateEmailAccountAsync(SelectedUserEmailAccount);
                _manageDatabase.DeleteEmailAccountPermissionAsync(SelectedEmailAccountPermissionModel.ID);
                _log.Info($"The email acount  permissionwith id /{SelectedEmailAccountPermissionModel.ID}/ was deleted", true);
                _emailAccountPermissionModels.Remove(SelectedEmailAccountPermissionModel);
                OnPropertyChanged(nameof(EmailAccountPermissionModels));
            }
            catch (Exception e)
            {
                _log.Error(e.Message, true);
            }

         
        }

        /// <summary>
        /// Handles both modes, chosen by the flags. Unless the edited permission is not found in
        /// the database, the rows are rebuilt afterward from SelectedUserEmailAccount.Permissions,
        /// so the list ends in step with the account object rather than with the rows added or
        /// changed here.
        /// </summary>
        private void SaveCommandExecute(object userListView)
        {
            if (IsAddButtonSelected)
            {
                // A user may hold only one permission per account. For example, if rows exist for
                // users 3 and 5 and the form's user is 5, an error is logged and the method
                // returns with the form still open.
                var obj = _emailAccountPermissionModels.FirstOrDefault(x => x.User.ID.CompareTo(EmailAccountPermissionModel.User.ID)==0);
                if(obj != null) 
                {
                    _log.Error($"The email account with the user {EmailAccountPermissionModel.User.ID} exist yet ", true);
                    return;
                }
                var newObj = new EmailAccountPermission()
                {
                    User = EmailAccountPermissionModel.User,
                    EmailPermissionType = EmailAccountPermissionModel.EmailPermissionType,
                    EmailAccount = SelectedUserEmailAccount,
                    EmailAccountId = SelectedUserEmailAccount.ID,
                    GUID = Guid.NewGuid(),
                }; 
                // The account's user list is updated before the permission is stored.
                SelectedUserEmailAccount.BelongsToUsers.Add(EmailAccountPermissionModel.User);
                _manageDatabase.UpdateEmailAccountAsync(SelectedUserEmailAccount);
                // .Result waits for the new database ID. The ID is put on the model so that a
                // later Edit or Delete addresses the stored record.
                var id = _manageDatabase.AddEmailAccountPermissionAsync(newObj).Result;
                EmailAccountPermissionModel.ID = id;
                // The form model instance itself becomes the new row.
                _emailAccountPermissionModels.Add(EmailAccountPermissionModel);
                _log.Info($"The email account with the id:/{EmailAccountPermissionModel.ID}/ was added", true);
                OnPropertyChanged(nameof(EmailAccountPermissionModels));
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, id);
            } 
            // verändert wurde
            else if (IsEditButtonSelected)
            {
                // The stored permission is looked up by the cached ID. If it is not found, the
                // method returns with the form still open and the rows are not reloaded.
                var editObj = _manageDatabase.GetEmailAccountPermissionAsync(SelectedEmailAccountPermissionModelCache.ID, false).Result;
                if (editObj == null)
                {
                    return;
                }
                editObj.EmailPermissionType = SelectedEmailAccountPermissionModelCache.EmailPermissionType;
                // Only when the user changed: the old user from the selected row is swapped for
                // the new one in the account's BelongsToUsers. The selected row still holds the
                // old user, because the edits went to the copy.
                if(editObj.User.ID != SelectedEmailAccountPermissionModelCache.User.ID)
                {
                    SelectedUserEmailAccount.BelongsToUsers.Remove(SelectedEmailAccountPermissionModel.User);
                    SelectedUserEmailAccount.BelongsToUsers.Add(SelectedEmailAccountPermissionModelCache.User);
                    _manageDatabase.UpdateEmailAccountAsync(SelectedUserEmailAccount);
                }
                editObj.User = SelectedEmailAccountPermissionModelCache.User;
                _manageDatabase.UpdateEmailAccountPermissionAsync(editObj);
                // During Edit, EmailAccountPermissionModel is the cache copy, so this finds the
                // listed row with the same ID and copies the edited values back into it.
                var sourceObj = _emailAccountPermissionModels.Where(x => x.ID == EmailAccountPermissionModel.ID).FirstOrDefault();
                MapData(sourceObj, EmailAccountPermissionModel);
                _log.Info($"The email account permission  with id :/{EmailAccountPermissionModel.ID}/ was updated", true);
                OnPropertyChanged(nameof(EmailAccountPermissionModels));
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, EmailAccountPermissionModel.ID);
            }

            // list zurücksetzten
            InitializeEmailAccountPermissionModels();
        }

        /// <summary>
        /// Makes sure the main email-accounts directory and this account's subdirectory exist; both
        /// branches end by creating the subdirectory if it is missing. Only IOException is caught
        /// and logged. Exceptions of other types, such as UnauthorizedAccessException, reach the
        /// caller.
        /// </summary>
        private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
        {
            var pathToEmailAccountMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");

            try
            {
                if (!System.IO.Directory.Exists(pathToEmailAccountMainDirectoryName))
                {
                    var dirInfo = System.IO.Directory.CreateDirectory(pathToEmailAccountMainDirectoryName);
                    var dirInfoForAccountEmail = GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                }
                else
                {
                    var dirInfoForAccountEmail = GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                }
            }
            catch (System.IO.IOException e)
            {
                _log.Error(e.Message, true);
            }
        }

        /// <summary>
        /// Returns the combined account directory path and creates the directory when it is
        /// missing, or returns null after logging an IOException.
        /// </summary>
        private string GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long emailAccountID)
        {
            string pathToEmailAccount = null;
            try {
                var accountName = _applicationAgent.EmailAccountFolderName(emailAccountID);
                pathToEmailAccount = System.IO.Path.Combine(pathToEmailAccountMainDirectoryName, accountName);
                if (!System.IO.Directory.Exists(pathToEmailAccount))
                {
                    var dirInfoForMessageInfoXml = System.IO.Directory.CreateDirectory(pathToEmailAccount);
                }
            }
            catch(System.IO.IOException e)
            {
                _log.Error(e.Message, true);
                return null;
            }

            return pathToEmailAccount;
        }

        /// <summary>
        /// permissionID is matched against the permission model IDs. The row is selected only long
        /// enough to scroll to it and get its container. It ends unselected, with AllowDrop marking
        /// it.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long permissionID)
        {
            //neuer Eintrag soll markiert und im Focus liegen
            foreach (EmailAccountPermissionModel permissionModel in listView.Items)
            {
                // permissionModel.Index is used as the item position, which holds when the view
                // shows the collection as last sorted and renumbered by the
                // EmailAccountPermissionModels getter.
                if (permissionModel.ID == permissionID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(permissionModel.Index);
                    listView.ScrollIntoView(listView.Items[permissionModel.Index]);
                    // The container can be null if it has not been generated yet; AllowDrop is
                    // then not set.
                    var item = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (item != null)
                        item.AllowDrop = true;
                    listView.SelectedItem = null;
                    listView.ScrollIntoView(item);
                }
            }
        }

        /// <summary>
        /// Unmarks every generated row container; rows without a generated container are skipped.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            var listView = (ListView)userListView;
            foreach (EmailAccountPermissionModel permissionModel in listView.Items)
            {
                var item = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(permissionModel.Index);
                if (item != null)
                    item.AllowDrop = false;
            }
        }

        #endregion private functions

        #region Override functions

        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Column widths are recalculated only when the view size changes.
            if (refreshType == RefreshType.RefreshViewSize)
            {
                // The two column widths share the space left of the command panel, as computed by
                // the two width helpers below.
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }
        }

        /// <summary>
        /// Order matters: the user and permission-type lists come first, then the account list,
        /// which selects an account and so rebuilds the rows through the selection setter. The rows
        /// are then rebuilt once more explicitly. An exception at any step stops the remaining
        /// steps and is logged.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                // Clears any application-wide cursor override so the normal cursor shows again.
                System.Windows.Input.Mouse.OverrideCursor = null;
                InitializeResponsibleUsersForPermissions();
                InitializeEmailPermissionType();
                InitializeEmailAccounts(CurrentLoggedUser);
                InitializeEmailAccountPermissionModels();
            }
            catch (Exception ex)
            {
                _log.Error("EmailAccountPermissionsVM.ViewLoaded 100520232212 " + ex.Message, true);
            }
        }

        /// <summary>
        /// 51 percent of the space left of the command panel. For example, a width of 1200 and a
        /// command panel of 200 give (1200 - 200) * 51 / 100 = 510.
        /// </summary>
        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 51 / 100;
        }

        /// <summary>
        /// 44 percent of the same space. With 1200 and 200 this gives 440; together the two columns
        /// take 95 percent, 950 of the 1000.
        /// </summary>
        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 44 / 100;
        }

        /// <summary>
        /// Rebuilds the rows from the selected account's Permissions, copying ID, permission type
        /// and user. Index is assigned on the next read of EmailAccountPermissionModels. With no
        /// account, or no permissions, the rows end empty.
        /// </summary>
        private void InitializeEmailAccountPermissionModels()
        {
            _emailAccountPermissionModels.Clear();
            if (SelectedUserEmailAccount != null && SelectedUserEmailAccount?.Permissions != null)
            {
                foreach(var p in SelectedUserEmailAccount?.Permissions)
                {
                    _emailAccountPermissionModels.Add(
                        new EmailAccountPermissionModel() {
                            ID = p.ID,
                            EmailPermissionType = p.EmailPermissionType,
                            User = p.User
                        }
                        ) ;
                }
            }
            // This notification makes the view read the getter, which sorts and renumbers the
            // rows.
            OnPropertyChanged(nameof(EmailAccountPermissionModels));
        }


        protected override void ViewUnloaded(object obj)
        {
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMaintainCosttragers"];
        }

        /// <summary>
        /// Created empty on first read. InitializeEmailPermissionType later replaces the field with
        /// the filled list.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> EmailPermissionTypes { 
            get { 
                if(_emailPermissionTypes == null)
                {
                    _emailPermissionTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _emailPermissionTypes;
            } 
        }

        private void InitializeEmailPermissionType()
        {
            // The old collection is emptied before being replaced, so a binding still holding it
            // sees no entries until it reads the property again after the change notification.
            _emailPermissionTypes?.Clear();
            var sourceList = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(EmailPermissionType), false));
            _emailPermissionTypes =  sourceList;
            // A new entry defaults to None. If GetEnumValues does not list that
            // member, .Value on null throws, and ViewLoaded logs the error.
            EmailAccountPermissionModel.EmailPermissionType = (EmailPermissionType)_emailPermissionTypes.FirstOrDefault(x=> (EmailPermissionType)x.Value == EmailPermissionType.None).Value;
            OnPropertyChanged(nameof(EmailPermissionTypes));
        }

  

        /// <summary>
        /// Each read returns a new collection sorted by Description and stores it back into the
        /// field. The Clear in InitializeResponsibleUsersForPermissions therefore empties the same
        /// collection that the field then holds.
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
        /// Builds one pick-list entry per active cached user. The description is last name, first
        /// name and a marker for external employees; for LastName "A" and FirstName "B" it reads "A
        /// B (o.)", or "A B " for an internal user.
        /// </summary>
        private void InitializeResponsibleUsersForPermissions()
        {
            SystemUsers.Clear();
            if (_usersFromDatabase != null)
            {
                foreach (var user in _usersFromDatabase)
                {
                    if (!user.IsInactive)
                    {
                        var member = new EnumEnumerationMember();
                        var isExternalText = user.IsExternalEmployee ? "(o.)" : "";
                        if (_usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID) != null)
                        {
                            member.Description = user.LastName + " " + user.FirstName + " " + isExternalText;
                            member.ID = user.ID;
                            member.Value = _usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID);
                            // A user ID that occurs more than once is added only once, with the
                            // first matching user as its Value.
                            if (_systemUsers.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _systemUsers.Add(member);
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

        #endregion Override functions
    }

}
