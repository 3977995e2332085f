/*
 * Keeps a list of users mapped from the database into Models.User, together with edit fields that
 * are filled either by selecting a user or by AddUserCommand, which clears them and switches on
 * add mode. SaveCommand reads IsAddUserButtonSelected to decide between writing a new user and
 * updating the selected one, and it reloads the list afterwards, as do Delete and Refresh. Each
 * reload replaces the Users collection instead of changing it, so the view rebinds through a
 * property change. Validation errors, the licence limit and database exceptions during Save are
 * reported through ILog rather than thrown.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings
{
    /// <summary>
    /// View model for managing the users of the database: it lists them, adds a user, edits the
    /// selected one (names and role) and deletes it. Add mode is on while IsAddUserButtonSelected
    /// is true; otherwise Save writes the selected user.
    /// </summary>
    internal class ManageUsersVM : BaseMvvmViewModel, IManageUsersVM
    {
        /// <summary>
        /// The key the password of a new user is encrypted with, the same as ChangePasswordVM uses.
        /// </summary>
        private static readonly int[] PasswordEncryptionKey = { 135748, 1748, 28448, 138578, 1444874, 955785 };

        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        /// <summary>
        /// Each of the four command fields builds its RelayCommand on first use; all of them can
        /// always execute.
        /// </summary>
        private readonly Lazy<ICommand> _addUserCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        /// <summary>
        /// Fixed to four roles in the order they appear in the role picker; each Description is the
        /// enum member name, not a translated text.
        /// </summary>
        private readonly ObservableCollection<EnumerationMember> _userRoles;
        /// <summary>
        /// Replaced, not cleared, by InitializeUsers, so code that kept the old instance will not
        /// see later reloads.
        /// </summary>
        private ObservableCollection<Models.User> _users = new ObservableCollection<Models.User>();
        private Models.User _selectedUser;
        private bool _isAddUserButtonSelected;
        private string _login;
        private string _firstName;
        private string _lastName;
        private string _password;
        private UserRole _selectedUserRole;

        public ManageUsersVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _log = log;
            _addUserCommand = new Lazy<ICommand>(() => new RelayCommand(AddUserCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayCommand(DeleteCommandExecute, () => true));
            _cancelCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            // Filled before SelectedUserRole is set, so the picker already has its items when the
            // first role is chosen.
            _userRoles = new ObservableCollection<EnumerationMember>(
                new[] { UserRole.Simple, UserRole.Advanced, UserRole.Proffesional, UserRole.Administrator }
                    .Select(role => new EnumerationMember { Value = role, Description = role.ToString() }));
            SelectedUserRole = UserRole.Simple;
            // Runs last because the list query needs _manageDatabase to be assigned.
            InitializeUsers();
        }

        #region Properties

        public ObservableCollection<Models.User> Users => _users;

        public ObservableCollection<EnumerationMember> UserRoles => _userRoles;

        /// <summary>
        /// Selecting a user fills the edit fields with its data and leaves add mode.
        /// </summary>
        public Models.User SelectedUser
        {
            get => _selectedUser;
            set
            {
                _selectedUser = value;
                OnPropertyChanged(nameof(SelectedUser));
                // Setting null clears the selection only; the edit fields and the add mode keep
                // their current values.
                if (value != null)
                {
                    // Leaving add mode first means a later Save updates this user instead of
                    // adding a new one.
                    IsAddUserButtonSelected = false;
                    Login = value.Login;
                    FirstName = value.FirstName;
                    LastName = value.LastName;
                    SelectedUserRole = value.UserRole;
                }
            }
        }

        public bool IsAddUserButtonSelected
        {
            get => _isAddUserButtonSelected;
            set
            {
                // An unchanged value returns early, so no change event is raised when the mode
                // stays as it was.
                if (value == _isAddUserButtonSelected)
                    return;
                _isAddUserButtonSelected = value;
                OnPropertyChanged(nameof(IsAddUserButtonSelected));
            }
        }

        public string Login
        {
            get => _login;
            set
            {
                _login = value;
                OnPropertyChanged(nameof(Login));
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public UserRole SelectedUserRole
        {
            get => _selectedUserRole;
            set
            {
                _selectedUserRole = value;
                OnPropertyChanged(nameof(SelectedUserRole));
            }
        }

        public ICommand AddUserCommand => _addUserCommand.Value;
        public ICommand SaveCommand => _saveCommand.Value;
        public ICommand DeleteCommand => _deleteCommand.Value;
        public ICommand CancelCommand => _cancelCommand.Value;

        #endregion

        #region Commands

        private void AddUserCommandExecute()
        {
            // Passing null skips the branch that fills the fields, so the fields are cleared one
            // by one below.
            SelectedUser = null;
            IsAddUserButtonSelected = true;
            Login = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            Password = string.Empty;
            SelectedUserRole = UserRole.Simple;
        }

        /// <summary>
        /// In add mode a new user is written, as long as the licence allows one more user; else
        /// the selected user gets the edited names and role.
        /// </summary>
        private void SaveCommandExecute()
        {
            try
            {
                if (IsAddUserButtonSelected)
                {
                    // Whitespace-only input counts as empty; first and last names may stay empty.
                    if (string.IsNullOrWhiteSpace(Login) || string.IsNullOrWhiteSpace(Password))
                    {
                        _log.Error(LanguageTranslator.Instance["ManageUsers.LoginOrPassworIsEmpty"], true);
                        return;
                    }
                    // Counts every stored user against the licence limit: with a limit of 5 and 5
                    // users already stored, 5 >= 5 rejects the sixth user.
                    if (_manageDatabase.GetUsers().Count >= _manageDatabase.MaxCountOfAllowesLicenceUsers)
                    {
                        _log.Error($"Your licence allows to add maximal {_manageDatabase.MaxCountOfAllowesLicenceUsers} users.", true);
                        return;
                    }
                    // The login is trimmed both for storage and for the encryption input, so "
                    // admin " is stored as "admin" and its password is encrypted with "admin" plus
                    // the private key; the password itself is not trimmed.
                    var user = new CommonLayout.Database.Models.User
                    {
                        Login = Login.Trim(),
                        FirstName = FirstName,
                        LastName = LastName,
                        Role = SelectedUserRole,
                        Password = StringOperationHelper.Encrypt(Password, Login.Trim() + StringOperationHelper.PRIVATE_KEY_FOR_PASSWORD, PasswordEncryptionKey)
                    };
                    _manageDatabase.AddUser(user);
                    // Reached only if AddUser returns; if it throws, the catch logs the error and
                    // add mode stays on with the fields kept for another try.
                    IsAddUserButtonSelected = false;
                }
                else if (SelectedUser != null)
                {
                    // The user is read again by ID, so login, password and the inactive flag keep
                    // their stored values, and an edited login is ignored.
                    var user = _manageDatabase.GetUser(SelectedUser.ID);
                    user.FirstName = FirstName;
                    user.LastName = LastName;
                    user.Role = SelectedUserRole;
                    _manageDatabase.UpdateUser(user);
                }
                // Also runs when neither branch applies (no add mode and no selection), in which
                // case it only reloads the list.
                InitializeUsers();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the edit fields and the mode keep their
                // current state.
                _log.Error(ex.Message, true);
            }
        }

        private void DeleteCommandExecute()
        {
            // With nothing selected the command does nothing.
            if (SelectedUser == null)
            {
                return;
            }
            // Unlike Save, no try block surrounds these calls, so an exception from DeleteUser
            // leaves the command handler.
            _manageDatabase.DeleteUser(SelectedUser.ID);
            SelectedUser = null;
            InitializeUsers();
        }

        private void CancelCommandExecute()
        {
            // The edit fields keep whatever they hold; only the mode and the selection are
            // cleared.
            IsAddUserButtonSelected = false;
            SelectedUser = null;
        }

        #endregion

        #region Methods

        private void InitializeUsers()
        {
            // Result waits synchronously for the task. Users are ordered by last name, and OrderBy
            // keeps the database order for equal names.
            _users = new ObservableCollection<Models.User>(_manageDatabase.GetUsersAsync(true).Result
                .OrderBy(user => user.LastName)
                .Select(user => new Models.User
                {
                    ID = user.ID,
                    Login = user.Login,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    UserRole = user.Role,
                    IsInactive = user.IsInactive
                }));
            // Required because a new collection instance replaces the old one; without this line
            // the view would keep showing the old list.
            OnPropertyChanged(nameof(Users));
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Reloads no matter which refreshType is passed, including null.
            InitializeUsers();
        }

        /// <summary>
        /// Nothing is reloaded here, so the list stays as of construction or the last save, delete
        /// or refresh.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        internal override PanelType ReturnPatternPanelType()
        {
            // Marks this view as an Edit panel, unlike the system settings views, which return
            // NavigationPanel.
            return PanelType.Edit;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["ManageUsers.ViewTitle.MenuSettingsManageUsers"];
        }

        #endregion
    }
}
