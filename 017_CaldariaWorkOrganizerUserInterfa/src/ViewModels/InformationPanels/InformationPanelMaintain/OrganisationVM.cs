/*
 * Maintains the organisation's team tree and who fills each role in a team. On load, the view
 * model takes the tree view from the OrganisationUC, builds TeamItem nodes from the first team
 * returned by the database, and caches the active users. Selecting a node makes it the current
 * team, which rebuilds the user list from that cache, marking users who hold a role in the chosen
 * mode. Each command handler clears the shared mode flags and then sets its own, and those flags
 * decide which team collections the add and remove user commands change. Adding or deleting a team
 * also switches its parent between department and plain team, moving the leader and deputy into or
 * out of the director and vice director roles.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using MvvmDialogs;
using MvvmDialogs.Behaviors;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMaintain;
using Team = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Team;
using User = Caldaria.WorkOrganizer.UserInterface.Models.User;

#endregion

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMaintain
{
    /// <summary>
    /// The mode flags are stored raw in fields, and most of their getters also require
    /// IsEditButtonEnabled. Handlers that need the plain mode read the fields; the user list logic
    /// reads the gated properties.
    /// </summary>
    internal class OrganisationVM : BaseMvvmViewModel, IOrganisationVM
    {
        /// <summary>
        /// Written with the full namespace because System.Windows.Forms is also imported and has
        /// its own TreeView. Set only in ViewLoaded, and only when the view is an OrganisationUC.
        /// </summary>
        private System.Windows.Controls.TreeView _treeViewTeams;
        /// <summary>
        /// Holds the selected tree node's name, not the node itself.
        /// </summary>
        private string _selectedTeamItem;
        /// <summary>
        /// Derived from the navigation panel width in Refresh and ViewLoaded, through
        /// GetWidthColumnManageTeams.
        /// </summary>
        private double _widthColumnManageTeams;
        private double _widthColumnEditTeam;
        /// <summary>
        /// Master gate: the add, edit and manage getters AND their own flag with this value.
        /// Clearing it therefore turns every mode button off without touching the individual flags.
        /// </summary>
        private bool _isEditButtonEnabled;
        /// <summary>
        /// Add-team mode. While it is set, a tree selection resets the form to blank defaults.
        /// </summary>
        private bool _isAddTeamButtonActive;
        /// <summary>
        /// Edit-team mode. While it is set, a tree selection copies the node's values into the
        /// form.
        /// </summary>
        private bool _isEditTeamButtonActive;
        private string _teamName;
        /// <summary>
        /// Search text. InitializeUsers trims it and matches it against first and last names.
        /// </summary>
        private string _findTextBox;
        private bool _isTeamVirtual;
        /// <summary>
        /// Set to false when a save rejects the team name.
        /// </summary>
        private bool _isProcessValid;
        private string _notification;
        private bool _isTeamEnabled;
        private string _description;
        private bool _isManageTeamButtonActive;

        /// <summary>
        /// Every command is wrapped in a Lazy, so the RelayParameterCommand is built the first time
        /// its public property is read.
        /// </summary>
        private readonly Lazy<ICommand> _addNewTeamCommand;
        private readonly Lazy<ICommand> _editTeamCommand;
        private readonly Lazy<ICommand> _deleteTeamCommand;
        /// <summary>
        /// Source of teams and users. Team data is read fresh for each operation rather than
        /// cached.
        /// </summary>
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IDialogService _dialogService;
        private readonly Lazy<ICommand> _saveTeamCommand;
        private readonly Lazy<ICommand> _saveEditTeamCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _manageTeamCommand;

        /// <summary>
        /// Backing list for Users. InitializeUsers refills it, and the Users getter replaces it
        /// with a sorted copy on every read.
        /// </summary>
        private ObservableCollection<User> _users;

        /// <summary>
        /// The constructor builds the commands, loads the active users and enables all five manage
        /// flags. No team is current yet, so the first InitializeUsers lists every active user with
        /// IsMember false and applies no role or leader filter.
        /// </summary>
        public OrganisationVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageDatabase manageDatabase, ILog log, IDialogService dialogService) : base(applicationAgent,
            manageObservableObject)
        {
            _log = log;
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _dialogService = dialogService;
            // The can-execute delegates always return true, so these commands never disable
            // themselves. Whether a mode applies is decided by the IsXxxButtonActive properties.
            _addNewTeamCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddNewTeamCommandExecute, () => true));
            _editTeamCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditTeamCommandExecute, () => true));
            _deleteTeamCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTeamCommandExecute, () => true));
            _saveTeamCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(SaveAddTeamCommandExecute, () => true));
            _saveEditTeamCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(SaveEditTeamCommandExecute, () => true));
            _cancelCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CancelCommandExecute, () => true));
            _manageTeamCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageTeamCommandExecute, () => true));
            _manageVacationResponsibilityCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(ManageVacationResponsibilityCommandExecute, () => true));
            _manageSicknessResponsibilityCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(ManageSicknessResponsibilityCommandExecute, () => true));
            _manageAddTeamLeaderCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(ManageAddTeamLeaderCommandExecute, () => true));
            _manageAddTeamDeputyCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(ManageAddTeamDeputyCommandExecute, () => true));
            _selectDocumantationFolderPathCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(SelectDocumantationFolderPathCommandExecute, () => true));
            _addUserCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(AddUserToTeamCommandExecute, () => true));
            _removeUserCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(RemoveUserFromTeamCommandExecute, () => true));
            _findUsersCommand =
                new Lazy<ICommand>(() => new RelayParameterCommand(FindUsersInTeamCommandExecute, () => true));
            _users = new ObservableCollection<User>();
            // Waits synchronously on the async query through Result and keeps only users not
            // marked inactive. InitializeUsers reads this cache, not the database.
            _usersFromDatabase = _manageDatabase.GetUsersAsync(false).Result.Where(x => !x.IsInactive).ToList();
            TeamName = string.Empty;
            GroupBoxDescription = string.Empty;
            IsEditButtonEnabled = true;
            IsManageTeamButtonActive = true;
            IsManageVacationResponsibilityButtonActive = true;
            IsManageAddTeamLeaderTeamButtonActive = true;
            IsManageAddTeamDeputyButtonActive = true;
            IsManageSicknessResponsibilityButtonActive = true;
            // Called last, so that IsEditButtonEnabled and the manage flags are already set before
            // the getters that InitializeUsers reads are evaluated.
            InitializeUsers();
        }

        /// <summary>
        /// Opens a Windows Forms folder picker that lets the user create a new folder. Only an OK
        /// result replaces DocumantationFolderPath; cancelling keeps the previous path.
        /// </summary>
        private void SelectDocumantationFolderPathCommandExecute(object obj)
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.ShowNewFolderButton = true;
            DialogResult result = folderBrowserDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                DocumantationFolderPath = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Searching is only a rebuild: InitializeUsers applies the current FindTextBox value to
        /// the cached users.
        /// </summary>
        private void FindUsersInTeamCommandExecute(object obj)
        {
            InitializeUsers();
        }

        /// <summary>
        /// Removes the selected user from the current team in every mode whose raw flag is set,
        /// then saves the team and rebuilds the list. With no current team, nothing happens. The
        /// team is reloaded from the database first, so the change applies to stored data, not to
        /// the tree node.
        /// </summary>
        private void RemoveUserFromTeamCommandExecute(object obj)
        {
            Team? currentTeam = null;
            if (CurrentTeamItem != null)
            {
                currentTeam = _manageDatabase.GetTeam(CurrentTeamItem.ID);
                if (_isManageTeamButtonActive)
                {
                    currentTeam.Members.Remove(_manageDatabase.GetUser(SelectedUser.ID));
                }

                if (_isManageVacationResponsibilityButtonActive)
                {
                    currentTeam.VacationConfirmators.Remove(_manageDatabase.GetUser(SelectedUser.ID));
                }

                if (_isManageSicknessResponsibilityButtonActive)
                {
                    currentTeam.SicknessConfirmators.Remove(_manageDatabase.GetUser(SelectedUser.ID));
                }

                // In leader or deputy mode the slot is cleared whoever holds it; the selected user
                // is not compared with the current holder.
                if (_isManageAddTeamLeaderTeamButtonActive)
                {
                    currentTeam.TeamLeader = null;
                }

                if (_isManageAddTeamDeputyButtonActive)
                {
                    currentTeam.TeamDeputy = null;
                }

                // One UpdateTeam stores every collection changed above.
                _manageDatabase.UpdateTeam(currentTeam);
                _log.Info($"User: /{SelectedUser.Login}/ was removed from the team:/{CurrentTeamItem.Name}/", true);
                InitializeUsers();
            }
        }

        /// <summary>
        /// Adds the selected user to each role whose raw flag is set, using fresh team and user
        /// objects from the database, then saves and rebuilds the list. With no current team,
        /// nothing happens.
        /// </summary>
        private void AddUserToTeamCommandExecute(object obj)
        {
            Team? currentTeam = null;
            if (CurrentTeamItem != null)
            {
                currentTeam = _manageDatabase.GetTeam(CurrentTeamItem.ID);
                if (_isManageTeamButtonActive)
                {
                    currentTeam.Members.Add(_manageDatabase.GetUser(SelectedUser.ID));
                }

                if (_isManageVacationResponsibilityButtonActive)
                {
                    currentTeam.VacationConfirmators.Add(_manageDatabase.GetUser(SelectedUser.ID));
                }

                if (_isManageSicknessResponsibilityButtonActive)
                {
                    currentTeam.SicknessConfirmators.Add(_manageDatabase.GetUser(SelectedUser.ID));
                }

                // Leader mode also seeds the vacation confirmators when the list is empty. For
                // example, if the team has no confirmators and user U is chosen, U is added as
                // confirmator, the team is saved and reloaded, U is set as leader again on the
                // reloaded object, and the second save below stores that.
                if (_isManageAddTeamLeaderTeamButtonActive)
                {
                    currentTeam.TeamLeader = _manageDatabase.GetUser(SelectedUser.ID);
                    // A null VacationConfirmators list yields null here, which is not equal to 0,
                    // so nothing is seeded in that case.
                    if (currentTeam?.VacationConfirmators?.Count == 0)
                    {
                        if (currentTeam?.TeamLeader != null)
                        {
                            currentTeam?.VacationConfirmators.Add(currentTeam?.TeamLeader);
                            _manageDatabase.UpdateTeam(currentTeam);
                            // The team is replaced by a newly loaded instance, so the leader set
                            // before this block is lost, and the next statement sets it again.
                            currentTeam = _manageDatabase.GetTeam(CurrentTeamItem.ID);
                        }
                    }

                    currentTeam.TeamLeader = _manageDatabase.GetUser(SelectedUser.ID);
                }

                if (_isManageAddTeamDeputyButtonActive)
                {
                    currentTeam.TeamDeputy = _manageDatabase.GetUser(SelectedUser.ID);
                }

                // Stores the member, confirmator, leader and deputy changes made above.
                _manageDatabase.UpdateTeam(currentTeam);
                _log.Info($"User: /{SelectedUser.Login}/ was added into the team:/{CurrentTeamItem.Name}/", true);
                InitializeUsers();
            }
        }

        /// <summary>
        /// Rebuilds the user list from the cached users. A user is marked IsMember when they appear
        /// in any role whose gated property is true for the current team. The search text filters
        /// the result, and AddUserToList then narrows it. Finally PropertyChanged for Users is
        /// raised, which makes the getter sort members first.
        /// </summary>
        private void InitializeUsers()
        {
            Team? currentTeam = null;
            if (CurrentTeamItem != null)
            {
                // Reloads the current team, so membership reflects the latest saved state and not
                // the tree node.
                currentTeam = _manageDatabase.GetTeam(CurrentTeamItem.ID);
            }
            // Clears whichever collection instance the Users getter left in _users.
            _users.Clear();
            foreach (var databaseUser in _usersFromDatabase)
            {
                // Sets both Id, the ID as a string, and the numeric ID from the same database
                // value.
                var user = new User
                {
                    Id = databaseUser.ID.ToString(),
                    ID = databaseUser.ID,
                    Login = databaseUser.Login,
                    FirstName = databaseUser.FirstName,
                    LastName = databaseUser.LastName,
                    UserRole = databaseUser.Role,
                    IsMember = false,
                    Represent = databaseUser.Represent
                };
                // The gated getters return false for a virtual team or when editing is disabled,
                // so in those states no user is marked.
                if (currentTeam != null)
                {
                    if (IsManageTeamButtonActive)
                    {
                        foreach (var userFromTeamFromDatabase in currentTeam?.Members)
                        {
                            if (userFromTeamFromDatabase.ID == user.ID)
                            {
                                user.IsMember = true;
                            }
                        }
                    }
                    if (IsManageVacationResponsibilityButtonActive)
                    {
                        foreach (var userFromTeamFromDatabase in currentTeam?.VacationConfirmators)
                        {
                            if (userFromTeamFromDatabase.ID == user.ID)
                            {
                                user.IsMember = true;
                            }
                        }
                    }
                    if (IsManageSicknessResponsibilityButtonActive)
                    {
                        foreach (var userFromTeamFromDatabase in currentTeam?.SicknessConfirmators!)
                        {
                            if (userFromTeamFromDatabase.ID == user.ID)
                            {
                                user.IsMember = true;
                            }
                        }
                    }
                    if (IsManageAddTeamLeaderTeamButtonActive)
                    {
                        // Leader and deputy are single slots, so they are compared by ID instead
                        // of looping.
                        if (currentTeam?.TeamLeader != null && currentTeam?.TeamLeader.ID == user.ID)
                        {
                            user.IsMember = true;
                        }
                    }
                    if (IsManageAddTeamDeputyButtonActive)
                    {
                        if (currentTeam?.TeamDeputy != null && currentTeam?.TeamDeputy.ID == user.ID)
                        {
                            user.IsMember = true;
                        }
                    }
                }

                // Trimmed, case-insensitive substring match on first or last name only; login is
                // not searched. For example, "  ann " becomes "ann" and matches both "Joanna" and
                // "Hannes". An empty or blank search adds every user.
                var replacedFindValue = FindTextBox?.Trim();
                if (!string.IsNullOrEmpty(replacedFindValue))
                {
                    if (user.FirstName.ToLower().Contains(replacedFindValue.ToLower()) ||
                        user.LastName.ToLower().Contains(replacedFindValue.ToLower()))
                    {
                        AddUserToList(currentTeam, user);
                    }
                }
                else
                {
                    AddUserToList(currentTeam, user);
                }
            }
            // Needed because the list was changed in place; the notification makes the view read
            // Users again, which re-sorts and re-indexes.
            OnPropertyChanged(nameof(Users));
        }
        /// <summary>
        /// Active users cached from the database. Loaded in the constructor and again in
        /// ViewLoaded; not refreshed after add or remove.
        /// </summary>
        private IList<Caldaria.WorkOrganizer.CommonLayout.Database.Models.User> _usersFromDatabase;
        private User _selectedUser;
        private TeamItem _currentTeamItem;
        private string _groupBoxDescription;
        /// <summary>
        /// Raw manage-mode flags. The matching public properties AND each one with
        /// IsEditButtonEnabled and with the current team not being virtual.
        /// </summary>
        private bool _isManageVacationResponsibilityButtonActive;
        private bool _isManageAddTeamLeaderTeamButtonActive;
        private bool _isManageAddTeamDeputyButtonActive;
        private bool _isManageSicknessResponsibilityButtonActive;
        private string _documantationFolderPath;
        private readonly Lazy<ICommand> _addUserCommand;
        private readonly Lazy<ICommand> _removeUserCommand;
        private readonly Lazy<ICommand> _findUsersCommand;
        private readonly Lazy<ICommand> _manageVacationResponsibilityCommand;
        private readonly Lazy<ICommand> _manageAddTeamLeaderCommand;
        private readonly Lazy<ICommand> _manageAddTeamDeputyCommand;
        private readonly Lazy<ICommand> _manageSicknessResponsibilityCommand;
        private readonly Lazy<ICommand> _selectDocumantationFolderPathCommand;
        /// <summary>
        /// In leader or deputy mode with a current team, only that team's members are added, so
        /// those roles are chosen from members. Otherwise every user passed in is added. Because
        /// the gated getters are used, a virtual team or disabled editing falls through to the
        /// unfiltered branch.
        /// </summary>
        private void AddUserToList(Team currentTeamFromDatabase, User newUser)
        {
            if ((IsManageAddTeamLeaderTeamButtonActive || IsManageAddTeamDeputyButtonActive) &&
                currentTeamFromDatabase != null)
            {
                // The user is added once for each matching entry in Members.
                foreach (var userFromTeamFromDatabase in currentTeamFromDatabase?.Members)
                {
                    if (userFromTeamFromDatabase.ID == newUser.ID)
                    {
                        _users.Add(newUser);
                    }
                }
            }
            else
            {
                _users.Add(newUser);
            }
        }

        /// <summary>
        /// Switches to member management: every flag is cleared, editing is enabled and this mode
        /// is set. A virtual team gets a logged error and the caption and list stay as they were.
        /// Otherwise the caption takes the localized title and the list is rebuilt, marking current
        /// members. The other four manage commands follow the same steps with their own flag and
        /// caption.
        /// </summary>
        private void ManageTeamCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEditButtonEnabled = true;
            IsManageTeamButtonActive = true;
            // Reads CurrentTeamItem without a null check, so these handlers expect a team to be
            // selected.
            if (CurrentTeamItem.IsVirtual)
            {
                _log.Error($"The team /{CurrentTeamItem.Name}/ is virtual have got no members", true);
            }
            else
            {
                GroupBoxDescription = LanguageTranslator.Instance["Maintain.Organisation.teamMembers"];
                InitializeUsers();
            }
        }

        /// <summary>
        /// Deputy mode. Through AddUserToList, the candidates are limited to the team's members.
        /// </summary>
        private void ManageAddTeamDeputyCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEditButtonEnabled = true;
            IsManageAddTeamDeputyButtonActive = true;
            if (CurrentTeamItem.IsVirtual)
            {
                _log.Error($"The team /{CurrentTeamItem.Name}/ is virtual have got no members", true);
            }
            else
            {
                GroupBoxDescription = LanguageTranslator.Instance["Maintain.Organisation.teamDeputy"];
                InitializeUsers();
            }
        }

        /// <summary>
        /// Leader mode. Candidates are limited to members, and adding a leader to a team with no
        /// vacation confirmators also makes them one.
        /// </summary>
        private void ManageAddTeamLeaderCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEditButtonEnabled = true;
            IsManageAddTeamLeaderTeamButtonActive = true;
            if (CurrentTeamItem.IsVirtual)
            {
                _log.Error($"The team /{CurrentTeamItem.Name}/ is virtual have got no members", true);
            }
            else
            {
                GroupBoxDescription = LanguageTranslator.Instance["Maintain.Organisation.teamLeader"];
                InitializeUsers();
            }
        }

        /// <summary>
        /// Manages the team's VacationConfirmators collection under the "Supervisors" caption.
        /// </summary>
        private void ManageVacationResponsibilityCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEditButtonEnabled = true;
            IsManageVacationResponsibilityButtonActive = true;
            if (CurrentTeamItem.IsVirtual)
            {
                _log.Error($"The team /{CurrentTeamItem.Name}/ is virtual have got no members", true);
            }
            else
            {
                GroupBoxDescription = LanguageTranslator.Instance["Maintain.Organisation.Supervisors"];
                InitializeUsers();
            }
        }

        /// <summary>
        /// Manages the team's SicknessConfirmators collection.
        /// </summary>
        private void ManageSicknessResponsibilityCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEditButtonEnabled = true;
            IsManageSicknessResponsibilityButtonActive = true;
            if (CurrentTeamItem.IsVirtual)
            {
                _log.Error($"The team /{CurrentTeamItem.Name}/ is virtual have got no members", true);
            }
            else
            {
                GroupBoxDescription = LanguageTranslator.Instance["Maintain.Organisation.sicknessResponsibility"];
                InitializeUsers();
            }
        }

        /// <summary>
        /// Each read builds a new collection sorted with members first, then numbers the users in
        /// order. OrderByDescending on a bool puts true first and keeps the original order within
        /// each group. For example, [A non-member, B member, C non-member] becomes [B, A, C] with
        /// Index 0, 1, 2. The new instance also becomes _users, so later refills work on the sorted
        /// copy.
        /// </summary>
        public ObservableCollection<User> Users
        {
            get
            {
                var index = 0;
                _users = new ObservableCollection<User>(_users.OrderByDescending(x => x.IsMember));
                foreach (var user in _users)
                {
                    user.Index = index++;
                }

                return _users;
            }
        }

        /// <summary>
        /// Like the other simple properties below, the setter returns early on an equal value so no
        /// redundant PropertyChanged is raised.
        /// </summary>
        public double WidthColumnManageTeams
        {
            get => _widthColumnManageTeams;
            set
            {
                if (value == _widthColumnManageTeams)
                {
                    return;
                }

                _widthColumnManageTeams = value;
                OnPropertyChanged(nameof(WidthColumnManageTeams));
            }
        }

        public double WidthColumnEditTeam
        {
            get => _widthColumnEditTeam;
            set
            {
                if (value == _widthColumnEditTeam)
                {
                    return;
                }

                _widthColumnEditTeam = value;
                OnPropertyChanged(nameof(WidthColumnEditTeam));
            }
        }

        /// <summary>
        /// Validation text. The save handlers set it for a rejected name; edit, add and tree
        /// selection clear it.
        /// </summary>
        public string Notification {
            get => _notification;
            set
            {
                if (value == _notification)
                {
                    return;
                }
                _notification = value;
                OnPropertyChanged(nameof(Notification));
            }
        }

        /// <summary>
        /// Caption of the user-list group box. Set to the localized title of the active manage mode
        /// and cleared in edit and add modes.
        /// </summary>
        public string GroupBoxDescription {
            get => _groupBoxDescription;
            set
            {
                if (value == _groupBoxDescription)
                {
                    return;
                }
                _groupBoxDescription = value;
                OnPropertyChanged(nameof(GroupBoxDescription));
            }
        }

        /// <summary>
        /// The user that the add and remove user commands act on.
        /// </summary>
        public User SelectedUser {
            get => _selectedUser;
            set
            {
                if (value == _selectedUser)
                {
                    return;
                }
                _selectedUser = value;
                OnPropertyChanged(nameof(SelectedUser));
            } }

        public string TeamName
        {
            get => _teamName;
            set
            {
                if (value == _teamName)
                {
                    return;
                }
                _teamName = value;
                OnPropertyChanged(nameof(TeamName));
            }
        }

        public string FindTextBox
        {
            get => _findTextBox;
            set
            {
                if (value == _findTextBox)
                {
                    return;
                }
                _findTextBox = value;
                OnPropertyChanged(nameof(FindTextBox));
            }
        }

        /// <summary>
        /// Only ever set to false in this class, when a save rejects the name.
        /// </summary>
        public bool IsProcessValid
        {
            get => _isProcessValid;
            set
            {
                if (value == _isProcessValid)
                {
                    return;
                }
                _isProcessValid = value;
                OnPropertyChanged(nameof(IsProcessValid));
            }
        }

        public bool IsTeamVirtual
        {
            get => _isTeamVirtual;
            set
            {
                if (value == _isTeamVirtual)
                {
                    return;
                }
                _isTeamVirtual = value;
                OnPropertyChanged(nameof(IsTeamVirtual));
            }
        }

        public bool IsTeamEnabled
        {
            get => _isTeamEnabled;
            set
            {
                if (value == _isTeamEnabled)
                {
                    return;
                }
                _isTeamEnabled = value;
                OnPropertyChanged(nameof(IsTeamEnabled));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (value == _description)
                {
                    return;
                }
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string DocumantationFolderPath
        {
            get => _documantationFolderPath;
            set
            {
                if (value == _documantationFolderPath)
                {
                    return;
                }
                _documantationFolderPath = value;
                OnPropertyChanged(nameof(DocumantationFolderPath));
            }
        }

        /// <summary>
        /// Also raises change notifications for the add and edit properties, because their getters
        /// depend on this value. The manage properties are notified in SelectedItemChanged instead.
        /// </summary>
        public bool IsEditButtonEnabled {
            get => _isEditButtonEnabled;
            set
            {
                if (value == _isEditButtonEnabled)
                {
                    return;
                }
                _isEditButtonEnabled = value;
                OnPropertyChanged(nameof(IsEditButtonEnabled));
                OnPropertyChanged(nameof(IsAddTeamButtonActive));
                OnPropertyChanged(nameof(IsEditTeamButtonActive));
            }
        }

        /// <summary>
        /// True only when the mode field is set, editing is enabled and the current team is not
        /// virtual; with no current team, it counts as not virtual. The setter compares against the
        /// raw field, not this computed value. The other four manage properties follow the same
        /// rule.
        /// </summary>
        public bool IsManageTeamButtonActive {
            get
            {
                var isCurrentItemVirtual = CurrentTeamItem != null ? CurrentTeamItem.IsVirtual : false;
                return _isManageTeamButtonActive && IsEditButtonEnabled && !isCurrentItemVirtual;
            }
            set
            {
                if (value == _isManageTeamButtonActive)
                {
                    return;
                }
                _isManageTeamButtonActive = value;
                OnPropertyChanged(nameof(IsManageTeamButtonActive));
            } }

        public bool IsManageAddTeamDeputyButtonActive {
            get
            {
                var isCurrentItemVirtual = CurrentTeamItem != null ? CurrentTeamItem.IsVirtual : false;
                return _isManageAddTeamDeputyButtonActive && IsEditButtonEnabled && !isCurrentItemVirtual;
            }
            set
            {
                if (value == _isManageAddTeamDeputyButtonActive)
                {
                    return;
                }
                _isManageAddTeamDeputyButtonActive = value;
                OnPropertyChanged(nameof(IsManageAddTeamDeputyButtonActive));
            }
        }

        public bool IsManageAddTeamLeaderTeamButtonActive {
            get
            {
                var isCurrentItemVirtual = CurrentTeamItem != null ? CurrentTeamItem.IsVirtual : false;
                return _isManageAddTeamLeaderTeamButtonActive && IsEditButtonEnabled && !isCurrentItemVirtual;
            }
            set
            {
                if (value == _isManageAddTeamLeaderTeamButtonActive)
                {
                    return;
                }
                _isManageAddTeamLeaderTeamButtonActive = value;
                OnPropertyChanged(nameof(IsManageAddTeamLeaderTeamButtonActive));
            }
        }

        public bool IsManageVacationResponsibilityButtonActive {
            get
            {
                var isCurrentItemVirtual = CurrentTeamItem != null ? CurrentTeamItem.IsVirtual : false;
                return _isManageVacationResponsibilityButtonActive && IsEditButtonEnabled && !isCurrentItemVirtual;
            }
            set
            {
                if (value == _isManageVacationResponsibilityButtonActive)
                {
                    return;
                }
                _isManageVacationResponsibilityButtonActive = value;
                OnPropertyChanged(nameof(IsManageVacationResponsibilityButtonActive));
            }
        }

        public bool IsManageSicknessResponsibilityButtonActive {
            get
            {
                var isCurrentItemVirtual = CurrentTeamItem != null ? CurrentTeamItem.IsVirtual : false;
                return _isManageSicknessResponsibilityButtonActive && IsEditButtonEnabled && !isCurrentItemVirtual;
            }
            set
            {
                if (value == _isManageSicknessResponsibilityButtonActive)
                {
                    return;
                }
                _isManageSicknessResponsibilityButtonActive = value;
                OnPropertyChanged(nameof(IsManageSicknessResponsibilityButtonActive));
            }
        }

        /// <summary>
        /// Add mode counts as active only while editing is enabled, so CancelCommand turns it off
        /// by clearing IsEditButtonEnabled.
        /// </summary>
        public bool IsAddTeamButtonActive
        {
            get => _isAddTeamButtonActive && IsEditButtonEnabled;
            set
            {
                if (value == _isAddTeamButtonActive)
                {
                    return;
                }
                _isAddTeamButtonActive = value;
                OnPropertyChanged(nameof(IsAddTeamButtonActive));
            }
        }

        public bool IsEditTeamButtonActive
        {
            get => _isEditTeamButtonActive && IsEditButtonEnabled;
            set
            {
                if (value == _isEditTeamButtonActive)
                {
                    return;
                }
                _isEditTeamButtonActive = value;
                OnPropertyChanged(nameof(IsEditTeamButtonActive));
            }
        }

        /// <summary>
        /// The node under which SaveAddTeamCommandExecute places a new team. Set by
        /// AddNewTeamCommandExecute and by every tree selection.
        /// </summary>
        private TeamItem CurrentParentTeamItem { get; set; }

        /// <summary>
        /// Setting a different team rebuilds the user list at once; an equal value does nothing. It
        /// raises no PropertyChanged.
        /// </summary>
        private TeamItem CurrentTeamItem {
            get => _currentTeamItem;
            set
            {
                if (value == _currentTeamItem)
                {
                    return;
                }
                _currentTeamItem = value;
                InitializeUsers();
            }
        }

        /// <summary>
        /// Takes 44 percent of the width left after the command panel. For example, 1200 wide with
        /// a 200 panel gives (1200 - 200) * 44 / 100 = 440.
        /// </summary>
        private double GetWidthColumnManageTeams(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 44 / 100;
        }

        /// <summary>
        /// Takes 51 percent of the same remainder; with 1200 and 200 that is 510, so the two
        /// columns together use 95 percent.
        /// </summary>
        private double GetWidthColumnEditTeam(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 51 / 100;
        }

        /// <summary>
        /// Casts the command parameter to the team node and asks for confirmation through the
        /// MvvmDialogs QuestionDialog before deleting.
        /// </summary>
        private void DeleteTeamCommandExecute(object obj)
        {
            var team = obj as TeamItem;
            ShowModalDialog(viewModel => _dialogService.ShowCustomDialog<QuestionDialog>(this, (IModalDialogViewModel)viewModel), team);
        }

        /// <summary>
        /// Acts only when the dialog returns true; false or null does nothing. The root department
        /// is refused with a logged error. Otherwise the node is removed from its parent in the
        /// tree, and the database team and its parent are loaded before the delete, because the
        /// parent is reached through the team being deleted. The parent then goes through
        /// AdjustParentTeam.
        /// </summary>
        private void ShowModalDialog(Func<object, bool?> showDialog, TeamItem? currentTeamItem)
        {
            var dialog = new QuestionDialogViewModel(LanguageTranslator.Instance["Organisation.DELETING_TEAM"], string.Format(LanguageTranslator.Instance["Organisation.DoYouReallyWantToDeleteTheTeamWithSubteams"], currentTeamItem.Name));
            if (showDialog(dialog) == true)
            {
                currentTeamItem.IsItemSelected = true;
                if (currentTeamItem.IsRoot)
                {
                    _log.Error($"Deleting the main department /{currentTeamItem.Name}/ is not allowed", true);
                    return;
                }

                currentTeamItem.Parent?.TeamItems?.Remove(currentTeamItem);
                AdjustParentTeamItem(currentTeamItem.Parent);

                var currentTeam = _manageDatabase.GetTeam(currentTeamItem.ID);
                var parentTeam = _manageDatabase.GetTeam(currentTeam.Parent.ID);
                _manageDatabase.DeleteTeam(currentTeam.ID);
                AdjustParentTeam(parentTeam);
            }
        }

        private void AdjustParentTeamItem(TeamItem? parentItemTeam)
        {
            if (!parentItemTeam.IsVirtual)
            {
                if (parentItemTeam.TeamItems?.Count == 0)
                {
                }
            }
        }
        /// <summary>
        /// Reverses what AddNewTeamIntoDatabase does to a parent. A non-virtual team with no
        /// children left stops being a department: the director becomes team leader, the vice
        /// director becomes deputy, and the team is saved. Director and ViceDirector are cleared on
        /// the object only after UpdateTeam has run. A virtual parent is left unchanged.
        /// </summary>
        private void AdjustParentTeam(Team? parentTeam)
        {
            if (!parentTeam.IsVirtual)
            {
                if (parentTeam.Children?.Count == 0)
                {
                    parentTeam.IsDepartment = false;
                    parentTeam.TeamLeader = parentTeam.Director;
                    parentTeam.TeamDeputy = parentTeam.ViceDirector;
                    _manageDatabase.UpdateTeam(parentTeam);
                    parentTeam.Director = null;
                    parentTeam.ViceDirector = null;
                }
            }
        }

        /// <summary>
        /// Enters edit mode for the clicked node and copies its values into the form.
        /// CurrentTeamItem is set last, so the user list is rebuilt once the form already holds the
        /// node's values.
        /// </summary>
        private void EditTeamCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEditButtonEnabled = true;
            IsEditTeamButtonActive = true;
            var selectedItem = obj as TeamItem;
            selectedItem.IsItemSelected = true;
            TeamName = selectedItem.Name;
            IsTeamVirtual = selectedItem.IsVirtual;
            Notification = string.Empty;
            GroupBoxDescription = string.Empty;
            Description = selectedItem.Description;
            IsTeamEnabled = selectedItem.IsEnabled;
            DocumantationFolderPath = selectedItem.DocumantationFolderPath;
            CurrentTeamItem = selectedItem;
        }

        /// <summary>
        /// Clears all seven mode flags through their setters but leaves IsEditButtonEnabled as it
        /// is; the handlers set that separately.
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {
            IsAddTeamButtonActive = false;
            IsEditTeamButtonActive = false;
            IsManageTeamButtonActive = false;
            IsManageVacationResponsibilityButtonActive = false;
            IsManageAddTeamLeaderTeamButtonActive = false;
            IsManageAddTeamDeputyButtonActive = false;
            IsManageSicknessResponsibilityButtonActive = false;
        }

        /// <summary>
        /// Enters add mode and resets the form to defaults: empty name, not virtual, enabled, no
        /// folder. The clicked node becomes the parent for the new team.
        /// </summary>
        private void AddNewTeamCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEditButtonEnabled = true;
            IsAddTeamButtonActive = true;
            Notification = string.Empty;
            TeamName = string.Empty;
            IsTeamVirtual = false;
            Description = string.Empty;
            IsTeamEnabled = true;
            DocumantationFolderPath = string.Empty;
            var selectedItem = obj as TeamItem;
            selectedItem.IsItemSelected = true;
            CurrentParentTeamItem = selectedItem;
        }

        /// <summary>
        /// Disables editing before clearing the flags; since every gated getter depends on
        /// IsEditButtonEnabled, the add and edit buttons already read as inactive.
        /// </summary>
        private void CancelCommandExecute(object obj)
        {
            IsEditButtonEnabled = false;
            SetAllActiveButtonsOnInactive();
        }

        /// <summary>
        /// Accepts names of 1 to 333 characters. For example, an empty or a 334-character name only
        /// sets the notification and returns, while 333 characters pass. The team is stored first
        /// to get its database ID, then the node is added under the expanded parent. Success
        /// disables editing.
        /// </summary>
        private void SaveAddTeamCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(TeamName) || TeamName.Length > 333)
            {
                IsProcessValid = false;
                Notification = LanguageTranslator.Instance["Maintain.Organisation.TheTeamNameCanNotBeEmptyOrBiggerThan333Signs"];
                return;
            }

            try
            {
                var teamItem = new TeamItem();
                teamItem.Parent = CurrentParentTeamItem;
                teamItem.Name = TeamName;
                teamItem.IsVirtual = IsTeamVirtual;
                teamItem.Description = Description;
                teamItem.IsEnabled = IsTeamEnabled;
                teamItem.DocumantationFolderPath = DocumantationFolderPath;
                // The ID returned by the database is assigned to the node before it is added, so
                // later edits and deletes can find the team.
                var teamDatabaseId = AddNewTeamIntoDatabase(CurrentParentTeamItem, teamItem);
                teamItem.ID = teamDatabaseId;
                CurrentParentTeamItem.IsExpanded = true;
                CurrentParentTeamItem.TeamItems.Add(teamItem);

                _log.Info(string.Format(LanguageTranslator.Instance["Maintain.Organisation.TheNewTeamWasAdded"], teamItem.Name), true);
                IsEditButtonEnabled = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the same name rule as adding. Only a change from non-virtual to virtual asks for
        /// confirmation, because UpdateTeamInDatabase then strips the team's roles. Declining
        /// resets IsTeamVirtual to false and returns before anything is saved. The tree node is
        /// updated before the database.
        /// </summary>
        private void SaveEditTeamCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(TeamName) || TeamName.Length > 333)
            {
                IsProcessValid = false;
                Notification = LanguageTranslator.Instance["Maintain.Organisation.TheTeamNameCanNotBeEmptyOrBiggerThan333Signs"];
                return;
            }

            try
            {
                if (IsTeamVirtual && (CurrentTeamItem.IsVirtual != IsTeamVirtual))
                {
                    Func<object, bool?> showDialog = viewModel => _dialogService.ShowCustomDialog<QuestionDialog>(this, (IModalDialogViewModel)viewModel);
                    var dialog = new QuestionDialogViewModel(LanguageTranslator.Instance["Organisation.SETTING_TEAM_AS_VIRTUAL"], string.Format(LanguageTranslator.Instance["Organisation.IfYouSetTheTemAsVirtualAllMembersProjectsWillBeDeletedAllStructureDoYouWantToSetTheTeamOnVirtual"]));
                    if (showDialog(dialog) != true)
                    {
                        IsTeamVirtual = false;
                        return;
                    }
                }

                CurrentTeamItem.Name = TeamName;
                CurrentTeamItem.IsVirtual = IsTeamVirtual;
                CurrentTeamItem.Description = Description;
                CurrentTeamItem.IsEnabled = IsTeamEnabled;
                CurrentTeamItem.DocumantationFolderPath = DocumantationFolderPath;
                UpdateTeamInDatabase(CurrentTeamItem);

                _log.Info(string.Format(LanguageTranslator.Instance["Maintain.Organisation.TheTeamWasUpdated"], CurrentTeamItem.Name), true);
                IsEditButtonEnabled = false;
            }
            catch (Exception ex)
            {
                // Logs the exception message with the method name.
                _log.Error("OrganisationVM.SaveEditTeamCommandExecute " + ex.Message, true);
            }
        }

        /// <summary>
        /// Loads the stored team and copies the editable fields onto it. A virtual team also loses
        /// its department status, director, vice director, leader, deputy, members and vacation
        /// confirmators in the same save.
        /// </summary>
        private void UpdateTeamInDatabase(TeamItem currentTeamItem)
        {
            var team = _manageDatabase.GetTeam(currentTeamItem.ID);
            team.Name = currentTeamItem.Name;
            team.IsVirtual = currentTeamItem.IsVirtual;
            team.Description = currentTeamItem.Description;
            team.IsEnabled = currentTeamItem.IsEnabled;
            team.DocumantationFolderPath = currentTeamItem.DocumantationFolderPath;
            if (currentTeamItem.IsVirtual)
            {
                team.IsDepartment = false;
                team.Director = null;
                team.ViceDirector = null;
                team.TeamLeader = null;
                team.TeamDeputy = null;
                team.Members.Clear();
                team.VacationConfirmators.Clear();
            }

            _manageDatabase.UpdateTeam(team);
        }

        /// <summary>
        /// Creates the team under the parent with the current local time, stores it to get its ID
        /// and adds it to the parent's Children. The count then includes the new team, so a
        /// non-virtual parent becomes a department, with its leader and deputy moved to director
        /// and vice director. A virtual parent has all these roles cleared instead. Returns the ID
        /// from AddTeam.
        /// </summary>
        private long AddNewTeamIntoDatabase(TeamItem parentTeamItem, TeamItem newTeamItem)
        {
            var parentTeam = _manageDatabase.GetTeam(parentTeamItem.ID);
            var newTeam = new Team();
            newTeam.Parent = parentTeam;
            newTeam.CreatedDate = DateTime.Now;
            newTeam.IsVirtual = newTeamItem.IsVirtual;
            newTeam.Name = newTeamItem.Name;
            newTeam.Description = newTeamItem.Description;
            newTeam.IsEnabled = newTeamItem.IsEnabled;
            newTeam.DocumantationFolderPath = newTeamItem.DocumantationFolderPath;
            var teamDatabaseId = _manageDatabase.AddTeam(newTeam);
            parentTeam.Children.Add(newTeam);
            if (!parentTeam.IsVirtual)
            {
                if (parentTeam.Children?.Count > 0)
                {
                    parentTeam.IsDepartment = true;
                    parentTeam.Director = parentTeam.TeamLeader;
                    parentTeam.ViceDirector = parentTeam.TeamDeputy;
                    _manageDatabase.UpdateTeam(parentTeam);
                    // Leader and deputy are cleared on the object only after UpdateTeam has run.
                    parentTeam.TeamLeader = null;
                    parentTeam.TeamDeputy = null;
                }
            }
            else
            {
                parentTeam.IsDepartment = false;
                parentTeam.Director = null;
                parentTeam.ViceDirector = null;
                parentTeam.TeamLeader = null;
                parentTeam.TeamDeputy = null;
                _manageDatabase.UpdateTeam(parentTeam);
            }
            return teamDatabaseId;
        }

        public string SelectedTeamItem {
            get => _selectedTeamItem;
            set
            {
                if (value == _selectedTeamItem)
                {
                    return;
                }
                _selectedTeamItem = value;
                OnPropertyChanged(nameof(SelectedTeamItem));
            } }

        /// <summary>
        /// Only a RefreshViewSize request recomputes the two column widths; any other refresh type,
        /// or none, is ignored.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            if (refreshType == RefreshType.RefreshViewSize)
            {
                WidthColumnEditTeam = GetWidthColumnEditTeam(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthColumnManageTeams = GetWidthColumnManageTeams(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }
        }

        /// <summary>
        /// Sets the column widths, reloads the active-user cache and builds the tree when the view
        /// is an OrganisationUC. It then disables editing and every mode, so the form starts
        /// inactive. Errors are logged with their message.
        /// </summary>
        protected override void ViewLoaded(object organisationWindow)
        {
            try
            {
                WidthColumnEditTeam = GetWidthColumnEditTeam(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthColumnManageTeams = GetWidthColumnManageTeams(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                _usersFromDatabase = _manageDatabase.GetUsersAsync(false).Result.Where(x => !x.IsInactive).ToList();


                if (organisationWindow is OrganisationUC organisation)
                {
                    _treeViewTeams = organisation.TreeViewTeams;
                    InitialiseTreeViewTeams();
                }

                // Runs after the tree is built; building it sets CurrentTeamItem and so calls
                // InitializeUsers first.
                IsEditButtonEnabled = false;
                SetAllActiveButtonsOnInactive();
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                _log.Error("OrganisationVM.ViewLoaded 100520232303 " + ex.Message, true);
            }
            finally
            {
                // Clears the cursor override again in finally, so it is also reset when an
                // exception was logged.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Each command property returns the lazily created instance, so repeated reads share one
        /// command object.
        /// </summary>
        public ICommand AddNewTeamCommand => _addNewTeamCommand.Value;

        public ICommand SaveTeamCommand => _saveTeamCommand.Value;

        public ICommand SaveEditTeamCommand => _saveEditTeamCommand.Value;

        public ICommand EditTeamCommand => _editTeamCommand.Value;

        public ICommand DeleteTeamCommand => _deleteTeamCommand.Value;

        public ICommand CancelCommand => _cancelCommand.Value;
        public ICommand AddUserCommand => _addUserCommand.Value;
        public ICommand RemoveUserCommand => _removeUserCommand.Value;
        public ICommand FindUsersCommand => _findUsersCommand.Value;
        public ICommand ManageTeamCommand => _manageTeamCommand.Value;
        public ICommand ManageAddTeamDeputyCommand => _manageAddTeamDeputyCommand.Value;
        public ICommand SelectDocumantationFolderPathCommand => _selectDocumantationFolderPathCommand.Value;
        public ICommand ManageAddTeamLeaderCommand => _manageAddTeamLeaderCommand.Value;
        public ICommand ManageVacationResponsibilityCommand => _manageVacationResponsibilityCommand.Value;
        public ICommand ManageSicknessResponsibilityCommand => _manageSicknessResponsibilityCommand.Value;

        /// <summary>
        /// Uses only the first team from GetTeams as the root, builds the whole node tree below it
        /// and adds it to the tree view. The selected node's name then goes into SelectedTeamItem.
        /// </summary>
        private void InitialiseTreeViewTeams()
        {
            var rootTeams = new List<Team>();
            rootTeams.Add(_manageDatabase.GetTeams()?.FirstOrDefault());
            var rootTeam = GetTeamTree(null, null, rootTeams);
            _treeViewTeams.Items.Add(rootTeam);
            var treeViewItem = _treeViewTeams.SelectedItem as TeamItem;
            SelectedTeamItem = treeViewItem?.Name;
        }

        /// <summary>
        /// Depth-first recursion. A null _rootTeam marks the first team, which becomes the root:
        /// expanded, selected and made current. Later teams are added under teamParent. For
        /// example, A with children B and C, where B has child D, gives A as root, B under A, D
        /// under B, then C under A, and A is returned.
        /// </summary>
        private TeamItem GetTeamTree(TeamItem? _teamParent, TeamItem? _rootTeam, IList<Team?> _teams)
        {
            var teamParent = _teamParent;
            foreach (var team in _teams)
            {
                var teamItem = new TeamItem {
                    Name = team.Name,
                    Parent = teamParent,
                    ID = team.ID,
                    IsVirtual = team.IsVirtual,
                    Description = team.Description,
                    IsEnabled = team.IsEnabled,
                    DocumantationFolderPath = team.DocumantationFolderPath
                };
                if (_rootTeam == null)
                {
                    teamItem.IsExpanded = true;
                    teamItem.IsItemSelected = true;
                    teamItem.IsRoot = true;
                    // Setting the root as current rebuilds the user list for it while the tree is
                    // still being built.
                    CurrentTeamItem = teamItem;
                    _rootTeam = teamItem;
                }
                else
                {
                    teamParent.TeamItems.Add(teamItem);
                }

                if (team.Children?.Count > 0)
                {
                    // The recursion returns the same root, so this assignment keeps _rootTeam
                    // unchanged.
                    _rootTeam = GetTeamTree(teamItem, _rootTeam, team.Children.ToList());
                }
            }

            return _rootTeam;
        }

        protected override void ViewUnloaded(object obj)
        {
        }
        /// <summary>
        /// The new node becomes both the parent for new teams and the current team, which rebuilds
        /// the user list. Edit mode reloads the form from the node, add mode blanks it, and in any
        /// manage mode all five manage properties are re-announced, because their getters depend on
        /// whether the new team is virtual.
        /// </summary>
        public void SelectedItemChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            var treeViewItem = _treeViewTeams.SelectedItem as TeamItem;
            CurrentParentTeamItem = treeViewItem;
            CurrentTeamItem = treeViewItem;
            SelectedTeamItem = treeViewItem?.Name;
            Notification = string.Empty;
            if (_isEditTeamButtonActive)
            {
                TeamName = treeViewItem.Name;
                IsTeamVirtual = treeViewItem.IsVirtual;
                Description = treeViewItem.Description;
                IsTeamEnabled = treeViewItem.IsEnabled;
                GroupBoxDescription = string.Empty;
                DocumantationFolderPath = treeViewItem.DocumantationFolderPath;
            }

            if (_isAddTeamButtonActive)
            {
                TeamName = string.Empty;
                IsTeamVirtual = false;
                Description = string.Empty;
                IsTeamEnabled = true;
                GroupBoxDescription = string.Empty;
                DocumantationFolderPath = string.Empty;
            }

            if (_isManageTeamButtonActive || _isManageVacationResponsibilityButtonActive ||
                _isManageAddTeamLeaderTeamButtonActive || _isManageAddTeamDeputyButtonActive ||
                _isManageSicknessResponsibilityButtonActive)
            {
                // Logs an error for a virtual team only while editing is enabled, and the manage
                // properties then read false for that team.
                if (CurrentTeamItem != null && CurrentTeamItem.IsVirtual && IsEditButtonEnabled)
                {
                    var currentTeamName = CurrentTeamItem != null ? CurrentTeamItem.Name : string.Empty;
                    _log.Error($"The team /{currentTeamName}/ is virtual have got no members", true);
                }
              
                OnPropertyChanged(nameof(IsManageTeamButtonActive));
                OnPropertyChanged(nameof(IsManageVacationResponsibilityButtonActive));
                OnPropertyChanged(nameof(IsManageAddTeamLeaderTeamButtonActive));
                OnPropertyChanged(nameof(IsManageAddTeamDeputyButtonActive));
                OnPropertyChanged(nameof(IsManageSicknessResponsibilityButtonActive));
            }
        }

        /// <summary>
        /// Places this view among the NavigationMaintain panels.
        /// </summary>
        internal override PanelType ReturnPatternPanelType() => PanelType.NavigationMaintain;
        /// <summary>
        /// The view title comes from the localized resource key.
        /// </summary>
        internal override string ReturnViewTitle() => LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMaintainOrganisation"];
    }
}
