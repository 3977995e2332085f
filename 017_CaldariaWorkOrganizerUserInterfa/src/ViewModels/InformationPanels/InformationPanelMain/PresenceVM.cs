/*
 * Drives a WPF presence panel that lists users, each with a row of day cells, in one of four modes
 * chosen by commands: the current user's own team, a team picked in a tree, all members filtered
 * by a search text, or a month calendar of one person's own presence. The mode flags, the day and
 * month offsets and the selected team feed InitializeUsers. It reloads active users from the
 * database, keeps those the mode allows, and has GetPresenceTimeBookingModels build each user's
 * cells from stored bookings, free-day lists and weekly work-time templates. The Present, Absent,
 * lock and unlock commands write bookings through IManageDatabase and then rebuild the list, while
 * the calendar arrows move the offsets and check leadership before showing past days. The
 * constructor ends in My Presence mode; ViewLoaded subscribes to synchronization, builds the team
 * tree and switches to My Team, and each empty synchronization packet triggers a background
 * rebuild outside My Presence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain;
using MessageBox = System.Windows.MessageBox;
using User = Caldaria.WorkOrganizer.UserInterface.Models.User;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using MvvmDialogs;
using System.IO;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using System.Drawing.Printing;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Takes its Refresh, ViewLoaded and ViewUnloaded hooks from BaseMvvmViewModel and registers
    /// itself as a synchronization observer in ViewLoaded, so its SynchronizeData overloads receive
    /// packets once that subscription has been made.
    /// </summary>
    internal class PresenceVM : BaseMvvmViewModel, IPresenceVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Static, so InitializeUsers and both calendar arrow handlers serialize across every
        /// PresenceVM instance; the arrow handlers call InitializeUsers while already holding it,
        /// which works because a C# lock is re-entrant on the same thread.
        /// </summary>
        private static readonly object _locker = new object();
        private readonly Lazy<ICommand> _myTeamCommand;
        private readonly Lazy<ICommand> _teamCommand;
        private readonly Lazy<ICommand> _membersCommand;
        private readonly Lazy<ICommand> _myPresenceCommand;
        private readonly Lazy<ICommand> _presentCommand;
        private readonly Lazy<ICommand> _absentCommand;
        private readonly Lazy<ICommand> _findUsersCommand;
        private readonly Lazy<ICommand> _nextCalendarArrowCommand;
        private readonly Lazy<ICommand> _previousCalendarArrowCommand;
        private bool _isMainButtonGroupBoxVisible;
        /// <summary>
        /// The four Is...ButtonActive flags select the mode: SetAllActiveButtonsOnInactive clears
        /// them, each mode command then sets one, and InitializeUsers, the arrow handlers and the
        /// day builder branch on them in the order My Team, Team, Members, My Presence.
        /// </summary>
        private bool _isMyTeamButtonActive;
        private string _groupBoxDescription;
        private int _countOfMembers;
        private bool _isTeamButtonActive;
        private bool _isMembersButtonActive;
        private string _findTextBox;
        /// <summary>
        /// Team picked from the current user's own teams for My Team mode; its setter rebuilds the
        /// list.
        /// </summary>
        private TeamItem _userCurrentTeam;
        /// <summary>
        /// The teams tree taken from the PresenceUC view in ViewLoaded; InitialiseTreeViewTeams and
        /// SelectedItemChanged read it, so both need ViewLoaded to have run first.
        /// </summary>
        private TreeView _treeViewTeams;
        private bool _userIsOnlyInOneTeam;
        private bool _userIsInMOreThanOneTeam;
        /// <summary>
        /// Backing list that rows are added to; the Users getter swaps it for a sorted copy on
        /// every read.
        /// </summary>
        private ObservableCollection<User> _users;
        private CommonLayout.Database.Models.User _currentUser;
        private double _widthColumnEdit;
        private double _widthColumnManage;
        /// <summary>
        /// Team picked in the tree for Team mode; set by GetTeamTree, InitialiseTreeViewTeams and
        /// SelectedItemChanged.
        /// </summary>
        private TeamItem _currentTeamItem;
        private double _currentHeight;
        private string _dateBetweenText;
        private DateTime _currentStartDate;
        private bool _isMyPresenceButtonActive;
        private ObservableCollection<EnumEnumerationMember> _userCurrentTeams = null;
        private bool _isMainButtonForMyPresenceGroupBoxVisible;
        private PresenceTimeBookingModel _selectedPresenceTimeBookingModel;
        private readonly IManageDatabase _manageDatabase;
        private readonly IManagePermissions _managePermissions;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageConfiguration _manageConfiguration;
        /// <summary>
        /// Snapshot of active users that IsHolyDay searches for per-user free days; it is taken in
        /// the constructor and again after each Present or Absent write, so free days changed
        /// elsewhere appear only after one of those.
        /// </summary>
        private IList<CommonLayout.Database.Models.User> _usersFromDatabase;
        private readonly IManageSynchronizationData _manageSynchronizationData;
        private readonly ILog _log;
        private readonly IDialogService _dialogService;
        private readonly INavigationManager _navigationManager;
        private QuestionDialogViewModel _questionDialogViewModel;
        /// <summary>
        /// Offset in days from today for the start of the 13-day strip; the arrows move it by 12
        /// and every mode command resets it to 0.
        /// </summary>
        private double _prefixInDays = 0;
        /// <summary>
        /// Offset in months from the current month for the My Presence calendar; the arrows move it
        /// by 1.
        /// </summary>
        private int _prefixInMonths = 0;
        private readonly Lazy<ICommand> _lockDayCommand;
        private readonly Lazy<ICommand> _unlockDayCommand;
        /// <summary>
        /// Month and year last looked up by IsCurrentMonthLocked; each read of that property
        /// overwrites both before using them.
        /// </summary>
        private int _monthCache = 0;
        private int _yearCache = 2222;
        /// <summary>
        /// Last user loaded by IsNoWorkTime; it is reloaded only when another user ID is asked for,
        /// so the cells of one person reuse one database read and one work-time template.
        /// </summary>
        private CommonLayout.Database.Models.User _userLocalCache;
        private bool _isMonthLocked = false;
        private bool _isUserTeamLeaderOrDeputy;
        /// <summary>
        /// Active members of the teams the current user leads, deputizes or confirms vacations for,
        /// each as an entry whose ID is the user ID and whose Value is the user; built by
        /// InitialUserCurrentChildrenIfLeader.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _userCurrentChildrenIfLeader = null;
        /// <summary>
        /// Person whose calendar My Presence shows to a leader and whose bookings the Present,
        /// Absent, lock and unlock commands write for a leader; it starts as the current user.
        /// </summary>
        private CommonLayout.Database.Models.User _selectedUserCurrentChildrenIfLeader;
        /// <summary>
        /// Free-day list used by the latest holiday check: either the checked person's own free
        /// days or the global list.
        /// </summary>
        private IList<FreeDay> _freeDays = new List<FreeDay>();
        /// <summary>
        /// Global free-day list, loaded from the database on first need and reused while it holds
        /// any entries.
        /// </summary>
        private IList<FreeDay> _freeDaysTemplate = new List<FreeDay>();
        /// <summary>
        /// Subtracted from the information panel's actual height to size the list; a panel 800 high
        /// gives CurrentHeight 685.
        /// </summary>
        private const double HEIGHT_OF_COMMANDPANEL = 115;

        /// <summary>
        /// Stores the services, prepares the lazily created commands, loads the current user and
        /// the active users, sizes the columns and enters My Presence mode. Every database call
        /// blocks on .Result or .Wait, and CurrentUserID.Value throws when the agent holds no user
        /// ID. Any exception is logged with its message only, and fields assigned after the failing
        /// step stay at their defaults.
        /// </summary>
        public PresenceVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, IManageConfiguration manageConfiguration, ILog log, IManageSynchronizationData manageSynchronizationData, IDialogService dialogService, INavigationManager navigationManager, IManagePermissions managePermissions) : base(applicationAgent, manageObservableObject)
        {
            try
            {
                _log = log;
                _dialogService = dialogService;
                _applicationAgent = applicationAgent;
                _manageDatabase = manageDatabase;
                _manageConfiguration = manageConfiguration;
                _manageSynchronizationData = manageSynchronizationData;
                _navigationManager = navigationManager;
                _managePermissions = managePermissions;

                // Each command object is created on the first read of its property; the CanExecute
                // delegate returns true in every case.
                _myTeamCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageMyTeamCommandExecute, () => true));
                _teamCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageTeamCommandExecute, () => true));
                _membersCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageMembersCommandExecute, () => true));
                _myPresenceCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageMyPresenceCommandExecute, () => true));
                _presentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(PresentCommandExecute, () => true));
                _absentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AbsentCommandExecute, () => true));
                _findUsersCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageFindUserCommandExecute, () => true));
                _nextCalendarArrowCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageNextCalendarArrowCommandExecute, () => true));
                _previousCalendarArrowCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManagePreviousCalendarArrowCommandExecute, () => true));
                _userCurrentTeams = new ObservableCollection<EnumEnumerationMember>();
                // _userCurrentTeams is later cleared and refilled in place, so UserCurrentTeams
                // keeps returning this instance, whereas the UserCurrentChildrenIfLeader getter
                // replaces its field with a sorted copy on each read.
                _userCurrentChildrenIfLeader = new ObservableCollection<EnumEnumerationMember>();

                // Must run before ManageMyPresenceCommandExecute, which reads CurrentUser for the
                // leader check and the list of people a leader can pick.
                CurrentUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
                _users = new ObservableCollection<User>();
                // Loaded before the first rebuild because IsHolyDay reads this snapshot for every
                // day cell.
                _usersFromDatabase = _manageDatabase.GetUsersAsync().Result.Where(x => !x.IsInactive).ToList();
                _manageSynchronizationData = manageSynchronizationData;
                CurrentHeight = _applicationAgent.InformationPanel.ActualHeight - HEIGHT_OF_COMMANDPANEL;
                // The navigation panel's width minus the command panel's width is split 65 to 35
                // between the two columns.
                WidthColumnEdit = GetWidthColumnEditTeam(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthColumnManage = GetWidthColumnManageTeams(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                SetAllActiveButtonsOnInactive();
                _lockDayCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageLockDayCommandExecute, () => true));
                _unlockDayCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageUnlockDayCommandExecute, () => true));
                // Builds the My Presence view for the current user, so a freshly constructed panel
                // starts as that user's month calendar.
                ManageMyPresenceCommandExecute(null);
            }
            catch (Exception e)
            {
                _log.Error("PresenceVM.Constructor 100520232042389 " + e.Message);
            }
        }

        /// <summary>
        /// Day cell that Present and Absent act on and that IsCurrentMonthLocked takes its month
        /// from; GetPresenceTimeBookingModels preselects it in My Presence.
        /// </summary>
        public PresenceTimeBookingModel SelectedPresenceTimeBookingModel
        {
            get
            {
                return _selectedPresenceTimeBookingModel;
            }
            set
            {
                if (value == _selectedPresenceTimeBookingModel)
                    return;

                _selectedPresenceTimeBookingModel = value;
                OnPropertyChanged();
            }
        }

        public double CurrentHeight
        {
            get
            {
                return _currentHeight;
            }
            set
            {
                if (value == _currentHeight)
                    return;

                _currentHeight = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Every read sorts by LastName into a new collection, stores it back in _users and
        /// renumbers Index from 0, so rows Weber and Adler come back as Adler 0 and Weber 1. Rows
        /// added afterwards go into the new copy, and a binding receives a new instance after each
        /// change notification for Users.
        /// </summary>
        public ObservableCollection<User> Users
        {
            get
            {
                int index = 0;
                _users = new ObservableCollection<User>(_users.OrderBy(x => x.LastName));

                foreach (var user in _users)
                {
                    user.Index = index++;
                }

                return _users;
            }
        }

        /// <summary>
        /// Shown in the three team-based modes and hidden in My Presence, where
        /// IsMainButtonForMyPresenceGroupBoxVisible takes its place.
        /// </summary>
        public bool IsMainButtonGroupBoxVisible
        {
            get
            {
                return _isMainButtonGroupBoxVisible;
            }
            set
            {
                if(value == _isMainButtonGroupBoxVisible)
                    return;

                _isMainButtonGroupBoxVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsMainButtonForMyPresenceGroupBoxVisible
        {
            get
            {
                return _isMainButtonForMyPresenceGroupBoxVisible;
            }
            set
            {
                if(value == _isMainButtonForMyPresenceGroupBoxVisible) 
                    return;

                _isMainButtonForMyPresenceGroupBoxVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsMyTeamButtonActive
        {
            get
            {
                return _isMyTeamButtonActive;
            }
            set
            {
                if (value == _isMyTeamButtonActive)
                    return;

                _isMyTeamButtonActive = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The getter appends the member count in brackets outside My Presence and only for two or
        /// more members: "Sales" with 5 members reads "Sales (5)", with 1 member just "Sales". The
        /// setter raises a change even for an equal value.
        /// </summary>
        public string GroupBoxDescription
        {
            get
            {
                string countAsString = string.Empty;
                if (!IsMyPresenceButtonActive)
                    countAsString = CountOfMembers > 1 ? string.Format(" ({0})", CountOfMembers) : string.Empty;

                return _groupBoxDescription + countAsString;
            }
            set
            {
                _groupBoxDescription = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Also raises GroupBoxDescription because that getter embeds this count.
        /// </summary>
        public int CountOfMembers
        {
            get
            {
                return _countOfMembers;
            }
            set
            {
                if(value== _countOfMembers)
                    return;

                _countOfMembers = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(GroupBoxDescription));
            }
        }

        public bool IsTeamButtonActive
        {
            get
            {
                return _isTeamButtonActive;
            }
            set
            {
                if (value == _isTeamButtonActive)
                    return;

                _isTeamButtonActive = value; 
                OnPropertyChanged();
            }
        }

        public bool IsMembersButtonActive
        {
            get
            {
                return _isMembersButtonActive;
            }
            set
            {
                if (value == _isMembersButtonActive)
                    return;

                _isMembersButtonActive = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// In My Presence the cells are laid out as a month, the arrows move by month, and
        /// synchronization rebuilds are skipped.
        /// </summary>
        public bool IsMyPresenceButtonActive
        {
            get
            {
                return _isMyPresenceButtonActive;
            }
            set
            {
                if (value == _isMyPresenceButtonActive)
                    return;

                _isMyPresenceButtonActive = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Decides whether My Presence and the Present, Absent and lock commands use
        /// SelectedUserCurrentChildrenIfLeader or the current user; SetAllActiveButtonsOnInactive
        /// clears it and ManageMyPresenceCommandExecute sets it again.
        /// </summary>
        public bool IsUserTeamLeaderOrDeputy
        {
            get 
            {
                return _isUserTeamLeaderOrDeputy; 
            }
            set
            {
                if(value == _isUserTeamLeaderOrDeputy)
                    return;

                _isUserTeamLeaderOrDeputy = value;
                OnPropertyChanged();
            }

        }

        /// <summary>
        /// Search text applied case-insensitively to first and last names in Members mode; it is
        /// trimmed when used and cleared on every mode switch.
        /// </summary>
        public string FindTextBox
        {
            get
            {
                return _findTextBox;
            }
            set
            {
                if (value == _findTextBox)
                    return;

                _findTextBox = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting a different team restarts the strip at today, shows the team name as the heading
        /// and rebuilds the list under a wait cursor. InitializeCurrentTeamsFromUser assigns it, so
        /// refreshing the team list also rebuilds the rows with whatever mode flags are set at that
        /// moment.
        /// </summary>
        public TeamItem UserCurrentTeam
        {
            get
            {
                return _userCurrentTeam;
            }

            set
            {
                if (value == _userCurrentTeam)
                    return;

                _userCurrentTeam = value;
                OnPropertyChanged();
                PrefixInDays = 0;
                GroupBoxDescription = UserCurrentTeam?.Name;
                
                Mouse.OverrideCursor = Cursors.Wait;
                InitializeUsers();
                Mouse.OverrideCursor = null;

                // Raises the heading again after the rebuild, because the count setter raises it
                // only when the count actually changed.
                OnPropertyChanged(nameof(GroupBoxDescription));
            }
        }

        public bool UserIsOnlyInOneTeam
        {
            get
            {
                return _userIsOnlyInOneTeam;
            }

            set
            {
                if (value == _userIsOnlyInOneTeam)
                    return;

                _userIsOnlyInOneTeam = value;
                OnPropertyChanged();
            }
        }

        public bool UserIsInMOreThanOneTeam
        {
            get
            {
                return _userIsInMOreThanOneTeam;
            }

            set
            {
                if (value == _userIsInMOreThanOneTeam)
                    return;

                _userIsInMOreThanOneTeam = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The current user's enabled, non-virtual teams; each entry's Value is a TeamItem, and the
        /// first one becomes UserCurrentTeam.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> UserCurrentTeams
        {
            get 
            { 
                return _userCurrentTeams;
            }
        }

        /// <summary>
        /// Each read returns a new copy sorted by Description, which is "LastName FirstName", and
        /// stores it back; GetPresenceTimeBookingModels reads it once per day cell for the
        /// visibility check.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> UserCurrentChildrenIfLeader
        {
            get
            {
                _userCurrentChildrenIfLeader = new ObservableCollection<EnumEnumerationMember>(_userCurrentChildrenIfLeader.OrderBy(x => x.Description)); 

                return _userCurrentChildrenIfLeader;
            }
        }

        /// <summary>
        /// Database record of the signed-in user; My Team and Refresh reload it when the agent's
        /// current user ID no longer matches its ID.
        /// </summary>
        public CommonLayout.Database.Models.User CurrentUser
        {
            get
            {
                return _currentUser;
            }

            set
            {
                if (value == _currentUser)
                    return;

                _currentUser = value;
                OnPropertyChanged();
            }
        }

        public double WidthColumnEdit
        {
            get
            {
                return _widthColumnEdit;
            }
            set
            {
                if (value == _widthColumnEdit)
                    return;

                _widthColumnEdit = value;
                OnPropertyChanged();
            }
        }

        public double WidthColumnManage
        {
            get
            {
                return _widthColumnManage;
            }
            set
            {
                if (value == _widthColumnManage)
                    return;

                _widthColumnManage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raises no change notification, so a new offset takes effect only when something calls
        /// InitializeUsers afterwards.
        /// </summary>
        public double PrefixInDays
        {
            get
            {
                return _prefixInDays;
            }
            set
            {
                if (value == _prefixInDays)
                    return;
                 _prefixInDays = value;
            }
        }

        /// <summary>
        /// Likewise silent; only the My Presence branches of GetPresenceTimeBookingModels read it.
        /// </summary>
        public int PrefixInMonths
        {
            get
            {
                return _prefixInMonths;
            }
            set
            {
                if (value == _prefixInMonths)
                    return;
                _prefixInMonths = value;
            }
        }

        /// <summary>
        /// Setting a different item restarts the strip at today and rebuilds the list. The heading
        /// is taken from UserCurrentTeam before the field changes, so callers that need the tree
        /// item's name, such as SelectedItemChanged, set GroupBoxDescription themselves afterwards.
        /// </summary>
        private TeamItem CurrentTeamItem
        {
            get
            {
                return _currentTeamItem;
            }

            set
            {
                if (value == _currentTeamItem)
                    return;

                PrefixInDays = 0;
                GroupBoxDescription = UserCurrentTeam?.Name;
                // Stored before InitializeUsers because the Team branch there reads
                // CurrentTeamItem's members.
                _currentTeamItem = value;
                
                Mouse.OverrideCursor = Cursors.Wait;
                InitializeUsers();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Setting a different person rebuilds the list for that person and raises
        /// IsCurrentMonthLocked, which reads this person's month reports.
        /// </summary>
        public CommonLayout.Database.Models.User SelectedUserCurrentChildrenIfLeader
        {
            get
            {
                return _selectedUserCurrentChildrenIfLeader;
            }

            set 
            { 
                if (value== _selectedUserCurrentChildrenIfLeader) 
                    return;

                _selectedUserCurrentChildrenIfLeader = value;
                InitializeUsers();
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsCurrentMonthLocked));
            }
        }

        /// <summary>
        /// Heading text for the shown range, rewritten by GetPresenceTimeBookingModels for every
        /// user row built, so it ends up holding the last row's range.
        /// </summary>
        public string DateBetweenText
        {
            get
            {
                return _dateBetweenText;
            }
            set
            {
                if (value == _dateBetweenText)
                    return;

                _dateBetweenText = value;
                OnPropertyChanged();
            }
        }

        public ICommand LockDayCommand
        {
            get
            {
                return _lockDayCommand.Value;
            }
        }

        public ICommand UnlockDayCommand
        {
            get
            {
                return _unlockDayCommand.Value;
            }
        }

        public ICommand MyTeamCommand
        {
            get
            {
                return _myTeamCommand.Value;
            }
        }

        public ICommand NextCalendarArrowCommand
        {
            get
            {
                return _nextCalendarArrowCommand.Value;
            }
        }

        public ICommand PreviousCalendarArrowCommand
        {
            get
            {
                return _previousCalendarArrowCommand.Value;
            }
        }

        public ICommand TeamCommand
        {
            get
            {
                return _teamCommand.Value;
            }
        }

        public ICommand MembersCommand
        {
            get
            {
                return _membersCommand.Value;
            }
        }

        public ICommand MyPresenceCommand
        {
            get
            {
                return _myPresenceCommand.Value;
            }
        }

        public ICommand PresentCommand
        {
            get
            {
                return _presentCommand.Value;
            }
        }

        public ICommand AbsentCommand
        {
            get
            {
                return _absentCommand.Value;
            }
        }

        public ICommand FindUsersCommand
        {
            get
            {
                return _findUsersCommand.Value;
            }
        }

        /// <summary>
        /// Locks the day of the given cell for the person in SelectedUserCurrentChildrenIfLeader,
        /// and only when the cell's presence type is NotSet. If no booking exists for that date,
        /// PresentCommandExecuteForLockDay creates one first; the booking then becomes
        /// ClosedLockedDay with WasPresent false, the cell is set to match and the list is rebuilt.
        /// Any other cell only logs a translated message naming its presence type.
        /// </summary>
        private void ManageLockDayCommandExecute(object parameter)
        {
            var model = parameter as PresenceTimeBookingModel;
            if (model != null && model.PresenceType == PresenceType.NotSet)
            {
                long userID = SelectedUserCurrentChildrenIfLeader.ID;             
                // The booking is found in a fresh read of the person by exact DateToday equality,
                // so the stored date must carry the same time part as the cell's midnight date.
                var relevantPresenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings.Where(ptb => ptb.DateToday == model.DateToday).FirstOrDefault();
                if (relevantPresenceTimeBooking == null)
                {
                    // This path selects this model and works on it.
                    PresentCommandExecuteForLockDay(model);
                    // Read again because the call above may have just created the booking; if it
                    // could not, the day stays unlocked.
                    relevantPresenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings.Where(ptb => ptb.DateToday == model.DateToday).FirstOrDefault();
                }
                if (relevantPresenceTimeBooking != null)
                {
                    // A locked day counts as not present, so WasPresent is cleared together with
                    // the type change.
                    relevantPresenceTimeBooking.PresenceType = PresenceType.ClosedLockedDay;
                    relevantPresenceTimeBooking.WasPresent = false;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(relevantPresenceTimeBooking, userID).Wait();
                    model.PresenceType = PresenceType.ClosedLockedDay;
                    model.WasPresent = false;
                    InitializeUsers();
                }
            }
            else
            {
                _log.Error(string.Format(LanguageTranslator.Instance["Presence.YouCanLockOnlyWorkDaysTheDayYouWantToLockIs: {0}"], Helper.GetDescriptionFromEnumValue(model.PresenceType, typeof(PresenceType))));
            }
        }

        /// <summary>
        /// Reverts a locked day of the selected person: a holiday or a day without scheduled work
        /// becomes FreeDay with IsFreeDay set, any other day NotSet; nothing happens when no
        /// booking exists for that date. The cell's own type changes only in the NotSet case, and
        /// the rebuild replaces every cell afterwards.
        /// </summary>
        private void ManageUnlockDayCommandExecute(object parameter)
        {
            if (parameter is PresenceTimeBookingModel model)
            {
                long userID = SelectedUserCurrentChildrenIfLeader.ID;
                var relevantPresenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings.Where(ptb => ptb.DateToday == model.DateToday).FirstOrDefault();
                if (relevantPresenceTimeBooking != null)
                {
                    // IsFreeDay also appends holiday or work-time lines to the cell's tooltip and
                    // may write IsFreeDay to the stored booking on its own.
                    if (IsFreeDay(model.DateToday, model, userID))
                    {
                        relevantPresenceTimeBooking.IsFreeDay = true;
                        relevantPresenceTimeBooking.PresenceType = PresenceType.FreeDay;                                           
                    }
                    else
                    {
                        model.PresenceType = PresenceType.NotSet;
                        relevantPresenceTimeBooking.PresenceType = PresenceType.NotSet;                       
                    }
                    _manageDatabase.UpdatePresenceTimeBookingAsync(relevantPresenceTimeBooking, userID).Wait();
                    InitializeUsers();
                }
            }
        }

        /// <summary>
        /// Switches to My Team: refreshes the current user's team list, sets the flags and builds
        /// rows for the active members of UserCurrentTeam. InitializeCurrentTeamsFromUser runs
        /// before the flags change and may already rebuild through the UserCurrentTeam setter; the
        /// explicit InitializeUsers after the flags builds the My Team list.
        /// </summary>
        private void ManageMyTeamCommandExecute(object obj)
        {
            PrefixInDays = 0;
            Mouse.OverrideCursor = Cursors.Wait;
            InitializeCurrentTeamsFromUser();
            SetAllActiveButtonsOnInactive();
            IsMyTeamButtonActive = true;
            IsMainButtonGroupBoxVisible = true;
            InitializeUsers();
            GroupBoxDescription = UserCurrentTeam?.Name;

            // Reloads the signed-in user and the leader flag when the agent's user has changed;
            // this happens after the rows are built, so they still come from the previous
            // CurrentUser's teams.
            if (CurrentUser.ID != _applicationAgent.CurrentUserID.Value)
            {
                CurrentUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
                if (CurrentUser != null)
                    IsUserTeamLeaderOrDeputy = GetIsUserTeamLeaderOrDeputy(CurrentUser);
            }
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Switches to Team: shows the active members of the tree's CurrentTeamItem and uses its
        /// name as the heading.
        /// </summary>
        private void ManageTeamCommandExecute(object obj)
        {
            PrefixInDays = 0;
            Mouse.OverrideCursor = Cursors.Wait;
            SetAllActiveButtonsOnInactive();
            IsTeamButtonActive = true;
            IsMainButtonGroupBoxVisible = true;
            InitializeUsers();
            GroupBoxDescription = CurrentTeamItem?.Name;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Switches to Members: all active users filtered by FindTextBox, which
        /// SetAllActiveButtonsOnInactive has just emptied, so the first build lists everyone.
        /// </summary>
        private void ManageMembersCommandExecute(object obj)
        {
            PrefixInDays = 0;
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            SetAllActiveButtonsOnInactive();
            IsMembersButtonActive = true;
            IsMainButtonGroupBoxVisible = true;
            GroupBoxDescription = LanguageTranslator.Instance["Main.Organisation.MembersGroupBox"];
            InitializeUsers();
            Mouse.OverrideCursor = null;

        }

        /// <summary>
        /// Switches to My Presence: resets both offsets so the current month shows, recomputes the
        /// leader flag after SetAllActiveButtonsOnInactive cleared it, refills the list of people a
        /// leader can pick, then builds the calendar. The leader flag must be set before
        /// InitializeUsers, because that branch uses SelectedUserCurrentChildrenIfLeader only for
        /// leaders.
        /// </summary>
        private void ManageMyPresenceCommandExecute(object obj)
        {
            PrefixInDays = 0;
            PrefixInMonths = 0;
            Mouse.OverrideCursor = Cursors.Wait;
            SetAllActiveButtonsOnInactive();
            IsUserTeamLeaderOrDeputy = GetIsUserTeamLeaderOrDeputy(CurrentUser);
            // Also selects the current user; when that changes the selection, the setter rebuilds
            // while no mode flag is set, which adds no rows, and the rebuild below produces the
            // calendar.
            InitialUserCurrentChildrenIfLeader(CurrentUser);
            IsMyPresenceButtonActive = true;
            IsMainButtonGroupBoxVisible = false;
            IsMainButtonForMyPresenceGroupBoxVisible = true;
            InitializeUsers();
            GroupBoxDescription = LanguageTranslator.Instance["Main.Presence.MyPresence"];
            Mouse.OverrideCursor = null;
         
        }

        /// <summary>
        /// Collects, without duplicates by user ID, the active members of every team in which the
        /// user is leader, deputy or vacation confirmator, in that order, and preselects the user
        /// themself. Example: leader of a team with X and Y and deputy of a team with Y and Z gives
        /// X, Y and Z once each; the user appears too when a member of such a team. A user with
        /// none of these roles leaves the list empty.
        /// </summary>
        private void InitialUserCurrentChildrenIfLeader(CommonLayout.Database.Models.User currentUser)
        {
            SelectedUserCurrentChildrenIfLeader = currentUser;
            // Cleared in place before refilling and announced once at the end.
            _userCurrentChildrenIfLeader.Clear();

            if (currentUser.TeamLeaderInTeams?.Count > 0)
            {      
                foreach (var team in currentUser.TeamLeaderInTeams)
                {                  
                    foreach (var user in team.Members)
                    {                                          
                        if (!user.IsInactive)
                        { 
                            EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();
                            enumEnumerationMember.Description = user.LastName + " " + user.FirstName;
                            enumEnumerationMember.ID = user.ID;
                            enumEnumerationMember.Value = user;
                            // The ID check makes the first team that lists a person win; later
                            // teams add nothing for them.
                            if (_userCurrentChildrenIfLeader.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _userCurrentChildrenIfLeader.Add(enumEnumerationMember);                                                               
                            }
                        }
                    }                 
                }
            }

            if (currentUser.TeamDeputyInTeams?.Count > 0)
            {
                foreach (var team in currentUser.TeamDeputyInTeams)
                {
                    foreach (var user in team.Members)
                    {
                        if (!user.IsInactive)
                        {
                            EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();
                            enumEnumerationMember.Description = user.LastName + " " + user.FirstName;
                            enumEnumerationMember.ID = user.ID;
                            enumEnumerationMember.Value = user;
                            if (_userCurrentChildrenIfLeader.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _userCurrentChildrenIfLeader.Add(enumEnumerationMember);
                            }
                        }
                    }
                }
            }

            if (currentUser.VacationConfirmatorInTeams?.Count > 0)
            {
                foreach (var team in currentUser.VacationConfirmatorInTeams)
                {
                    foreach (var user in team.Members)
                    {
                        if (!user.IsInactive)
                        {
                            EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();
                            enumEnumerationMember.Description = user.LastName + " " + user.FirstName;
                            enumEnumerationMember.ID = user.ID;
                            enumEnumerationMember.Value = user;
                            if (_userCurrentChildrenIfLeader.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _userCurrentChildrenIfLeader.Add(enumEnumerationMember);
                            }
                        }
                    }
                }
            }

            OnPropertyChanged(nameof(UserCurrentChildrenIfLeader));
        }

        /// <summary>
        /// True when the user leads or deputizes at least one team or confirms sicknesses in one.
        /// InitialUserCurrentChildrenIfLeader builds its list from vacation-confirmator teams
        /// rather than sickness-confirmator teams.
        /// </summary>
        private bool GetIsUserTeamLeaderOrDeputy(CommonLayout.Database.Models.User currentUser)
        {
            if (currentUser.TeamLeaderInTeams?.Count > 0 || currentUser.TeamDeputyInTeams?.Count>0 || currentUser.SicknessConfirmatorInTeams.Count>0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the view forward by 12 days for the strip and one month for My Presence. Because a
        /// strip holds 13 days, neighbouring strips share one day: at offset 0 it runs from today
        /// to today+12, after one click from today+12 to today+24.
        /// </summary>
        private void ManageNextCalendarArrowCommandExecute(object obj)
        {
            lock (_locker)
            { 
                PrefixInDays += 12;
                PrefixInMonths += 1;

                // Offsets of zero or more need no permission; a start in the past is shown only to
                // the leader, deputy or sickness confirmator of the team in view, or in My
                // Presence. Example: from −24 one click gives −12, which still lies in the past
                // and goes through the checks below.
                if (DateTime.Today.AddDays(PrefixInDays) >= DateTime.Today)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // This check compares the viewer with UserCurrentTeam's leader, deputy and
                // sickness confirmators.
                if (IsMyTeamButtonActive && UserIsLeaderOrDeputyOrVacationConfirmator(_applicationAgent.CurrentUserID))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                }
                else if (IsTeamButtonActive && UserIsLeaderOrDeputyOrVacationConfirmatorOfSelectedTeam(_applicationAgent.CurrentUserID))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                }
                else if (IsMyPresenceButtonActive)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    // Without permission both offsets are rolled back, so the view stays where it
                    // was and only an error is logged; Members mode always ends here for a past
                    // start.
                    PrefixInDays -= 12;
                    PrefixInMonths -= 1;
                    _log.Error(LanguageTranslator.Instance["Presence.NoPermissionToSeeNextItems"]);
                }
            }
        }

        /// <summary>
        /// Mirror of the forward handler: from offset 0 one click gives −12, a start in the past,
        /// so My Team and Team need the viewer's leadership of that team or the offsets return to
        /// 0, while My Presence is always allowed and its month offset moves with the day offset.
        /// </summary>
        private void ManagePreviousCalendarArrowCommandExecute(object obj)
        {
            lock (_locker)
            {
                PrefixInDays -= 12;
                PrefixInMonths -= 1;

                // Reached only when the strip still starts today or later, as when stepping back
                // from 24 to 12.
                if (DateTime.Today.AddDays(PrefixInDays) >= DateTime.Today)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                    return;
                }

                if (IsMyTeamButtonActive && UserIsLeaderOrDeputyOrVacationConfirmator(_applicationAgent.CurrentUserID))
                {                 
                   Mouse.OverrideCursor = Cursors.Wait;
                   InitializeUsers();
                   Mouse.OverrideCursor = null;
                }
                else if (IsTeamButtonActive && UserIsLeaderOrDeputyOrVacationConfirmatorOfSelectedTeam(_applicationAgent.CurrentUserID))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                }
                else if (IsMyPresenceButtonActive)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    InitializeUsers();
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    PrefixInDays += 12;
                    PrefixInMonths += 1;
                   _log.Error(LanguageTranslator.Instance["Presence.NoPermissionToSeePreviousItems"]);
                }
            }              
        }

        /// <summary>
        /// True when the given ID is the leader or deputy of the tree's CurrentTeamItem or one of
        /// its sickness confirmators.
        /// </summary>
        private bool UserIsLeaderOrDeputyOrVacationConfirmatorOfSelectedTeam(long? currentUserID)
        {
            if (currentUserID == CurrentTeamItem?.TeamDeputyId || currentUserID == CurrentTeamItem?.TeamLeaderId)
            {
                return true;
            }

            foreach (CommonLayout.Database.Models.User user in CurrentTeamItem.SicknessConfirmators)
            {
                if (user.ID == currentUserID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same test for UserCurrentTeam; with no team selected the confirmator loop is skipped and
        /// the result is false unless the ID comparisons already matched.
        /// </summary>
        private bool UserIsLeaderOrDeputyOrVacationConfirmator(long? currentUserID)
        {
            if (currentUserID == UserCurrentTeam?.TeamDeputyId || currentUserID == UserCurrentTeam?.TeamLeaderId)
            {
                return true;
            }

            if (UserCurrentTeam == null)
            {
                return false;
            }

            foreach (CommonLayout.Database.Models.User user in UserCurrentTeam.SicknessConfirmators)
            {
                if (user.ID == currentUserID)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Rebuilds the rows for the current mode under the shared lock. The candidates are all
        /// active users read fresh from the database, replaced in My Team and Team by the active
        /// members of UserCurrentTeam or CurrentTeamItem; Members then filters by search text and
        /// My Presence keeps the one person shown. With no mode flag set, no rows are added. Every
        /// row's day cells are built on the way, so one call reads the database many times.
        /// </summary>
        private void InitializeUsers()
        {
            lock (_locker)
            { 
                // A relative image folder is made absolute against the executable's directory, so
                // "images" becomes that directory plus "images"; a null path resolves to the
                // executable's directory itself.
                string pathToUserImages = _applicationAgent.PathToUserImages(_manageConfiguration.PathToDatabase) ?? "";

                if (!Path.IsPathRooted(pathToUserImages))
                {
                    pathToUserImages = Path.GetFullPath(Path.Combine(_applicationAgent.CurrentExecutingDirectory, pathToUserImages));
                }

                // Cleared before the candidates are fetched, so a failed database read leaves the
                // list empty.
                _users.Clear();

                // Members and My Presence use this full list; the two team modes replace it just
                // below with the selected team's members.
                ICollection<CommonLayout.Database.Models.User> users = _manageDatabase.GetUsersAsync(true).Result.Where(x => !x.IsInactive).ToList();


                if (IsMyTeamButtonActive)
                {
                    users = UserCurrentTeam != null ? UserCurrentTeam.Members.Where(x => !x.IsInactive).ToList() : new List<CommonLayout.Database.Models.User>();
                }
                else if (IsTeamButtonActive)
                {
                    users = CurrentTeamItem != null ? CurrentTeamItem.Members.Where(x => !x.IsInactive).ToList() : new List<CommonLayout.Database.Models.User>();
                }

                foreach (CommonLayout.Database.Models.User user in users)
                {
                    if (IsMyTeamButtonActive)
                    {
                        AddUserToSelectedList(pathToUserImages, user);
                    }
                    else if(IsTeamButtonActive)
                    {
                        AddUserToSelectedList(pathToUserImages, user);
                    }
                    else if (IsMembersButtonActive)
                    {
                        // Trimmed and compared in lower case, so " ann " matches both "Hanna" and
                        // "Annabel"; && binds tighter than ||, so each name is null-checked before
                        // its own test.
                        string findText = FindTextBox?.Trim();
                        if (!string.IsNullOrEmpty(findText) )
                        {
                            if (user.FirstName != null && user.FirstName.ToLower().Contains(findText.ToLower()) || user.LastName != null && user.LastName.ToLower().Contains(findText.ToLower()))
                            {
                                AddUserToSelectedList(pathToUserImages, user);
                            }
                        }
                        else
                        {
                            AddUserToSelectedList(pathToUserImages, user);
                        }
                    }
                    else if (IsMyPresenceButtonActive)
                    {
                        // A leader sees the person picked in the leader list, anyone else only
                        // themself.
                        if (IsUserTeamLeaderOrDeputy)
                        {
                            if (SelectedUserCurrentChildrenIfLeader == null)
                            {
                                // A leader with nobody picked falls back to themself; assigning
                                // through the setter also triggers a nested rebuild, which the
                                // re-entrant lock permits.
                                SelectedUserCurrentChildrenIfLeader = CurrentUser;
                            }
                            if (user.ID == SelectedUserCurrentChildrenIfLeader.ID)
                            {
                                AddUserToSelectedList(pathToUserImages, user);
                            }
                        }
                        else
                        {
                            if (user.ID == CurrentUser.ID)
                            {
                                AddUserToSelectedList(pathToUserImages, user);
                            }
                        }

                    }           
                }

                // A bound view reading Users after this notification gets a freshly sorted and
                // renumbered copy.
                OnPropertyChanged(nameof(Users));
                // Reading Users here sorts once more, and the count feeds the heading through
                // CountOfMembers.
                CountOfMembers = Users.Count();
                // Clears the wait cursor set by callers, also when this rebuild is nested inside
                // theirs.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Turns a database user into a display row with contact data, image path and day cells,
        /// and appends it to _users.
        /// </summary>
        private void AddUserToSelectedList(string pathToUserImages ,CommonLayout.Database.Models.User user)
        {           
            // The image is the user's file in the image folder, or default_user_image.png there
            // when none is set; the day cells come from GetPresenceTimeBookingModels, which reads
            // the current mode and offsets.
            var selectedUser = new User
            {
                Id = user.ID.ToString(),
                ID = user.ID,
                Login = user.Login,
                FirstName = user.FirstName,
                LastName = user.LastName,
                UserRole = user.Role,
                Role = user.RoleInTeam,
                Email = user.Email,
                IsOutsideCompany = user.IsOutsideCompany,
                PhoneNumberOffice = user.PhoneNumberOffice,
                PhoneNumberMobile = user.PhoneNumberMobile,
                PathToImage = !string.IsNullOrEmpty(user.PathToImage) ? Path.Combine(pathToUserImages, user.PathToImage ?? "") : Path.Combine(pathToUserImages, "default_user_image.png"),
                PresenceTimeBookingModels = GetPresenceTimeBookingModels(user),
            };

            // A file missing on disk is replaced by the default image packed as a resource in the
            // user-interface assembly.
            if (!File.Exists(selectedUser.PathToImage))
            {
                selectedUser.PathToImage = "pack://application:,,,/Caldaria.WorkOrganizer.UserInterface;;component/Common/Images/Modules/Main/default_user_image.png";
            }

            _users.Add(selectedUser);
        }

        /// <summary>
        /// Builds one user's day cells. Outside My Presence the strip starts at today plus
        /// PrefixInDays and holds 13 days; in My Presence it is the whole month at PrefixInMonths,
        /// preceded by hidden cells so day 1 sits under its weekday with Monday first. Each day
        /// takes its state from the stored booking with the same date, falls back to free day or
        /// unset when there is none, and gets a tooltip and a visibility flag; in My Presence a
        /// cell is also preselected.
        /// </summary>
        private ObservableCollection<PresenceTimeBookingModel> GetPresenceTimeBookingModels(CommonLayout.Database.Models.User user)
        {
            var presenceTimeBookingModels = new ObservableCollection<PresenceTimeBookingModel>();
            // Example: offset −12 starts the strip twelve days before today.
            DateTime currentStartDate = DateTime.Today.AddDays(PrefixInDays);
            if (IsMyPresenceButtonActive)
            {
                var currentDate = DateTime.Today;
                // My Presence ignores the day offset and starts at the first of the month moved by
                // PrefixInMonths, so offset −1 gives the first of the previous month.
                currentStartDate = new DateTime(currentDate.Year, currentDate.Month, 1);
                currentStartDate = currentStartDate.AddMonths(PrefixInMonths);
            }
            // Start of the range label in the current culture's month-and-day pattern; the end is
            // appended after the loop.
            DateBetweenText = currentStartDate.ToString("m");
            int firstDayMonth = 0;

            // When the strip starts today, today gets its own cell built from a fresh database
            // read, so its live presence state is current. firstDayMonth then becomes 1, and the
            // loop below steps one day ahead before its first cell and builds 12 more days.
            // Otherwise firstDayMonth stays 0 and the loop's first cell is the start date itself.
            // Either way a strip holds 13 days. The My Presence month gets no such cell.
            if (DateTime.Today == currentStartDate && !IsMyPresenceButtonActive)
            {
                firstDayMonth = 1;
                var presenceTimeBookingModel = new PresenceTimeBookingModel();
                presenceTimeBookingModel.PresenceModelType = PresenceModelType.NotSet;
                presenceTimeBookingModel.DayNumber = currentStartDate.Day;
                presenceTimeBookingModel.ToolTip = currentStartDate.ToLongDateString();

                presenceTimeBookingModel.DateToday = new DateTime(currentStartDate.Year, currentStartDate.Month, currentStartDate.Day);

                // Reads bookings with today passed as both dates, then picks the one dated exactly
                // at the start date.
                var presenceTimeBooking = _manageDatabase.GetPresenceTimeBookingsAsync(DateTime.Today, DateTime.Today, user.ID).Result
                    .FirstOrDefault(ptb => ptb.DateToday == currentStartDate);

                if (presenceTimeBooking != null)
                {
                    presenceTimeBookingModel.PresenceType = presenceTimeBooking.PresenceType;
                    presenceTimeBookingModel.PresenceModelType = GetPresenceModelType(presenceTimeBooking, presenceTimeBookingModel);
                    presenceTimeBookingModel.AbsenceIsConfirmed = presenceTimeBooking.AbsenceIsConfirmed;
                }
                else
                {
                    // Without a booking today counts as absent, and its type is FreeDay or NotSet
                    // depending on the free-day check.
                    presenceTimeBookingModel.PresenceType = GetPresenceModelType(currentStartDate, presenceTimeBookingModel, user.ID);
                    presenceTimeBookingModel.PresenceModelType = PresenceModelType.IsAbsent;
                }
                // Called for its side effects only: it sets the cell's IsFreeDay, adds holiday or
                // work-time lines to the tooltip and may store IsFreeDay on the booking.
                IsFreeDay(presenceTimeBookingModel.DateToday, presenceTimeBookingModel, user.ID);
                presenceTimeBookingModel.UpsanceTypeIsNotVisible = GetAbsenceTypeIsNotVisible(user, presenceTimeBookingModel.PresenceType, _managePermissions.UserUpsenceTypeIsVisible, UserCurrentChildrenIfLeader.ToList());
                // The tooltip gives the date plus the presence type and the live state, or just
                // "Absence" when the viewer may not see the type.
                presenceTimeBookingModel.ToolTip = !presenceTimeBookingModel.UpsanceTypeIsNotVisible ? presenceTimeBookingModel.ToolTip + Environment.NewLine + Helper.GetDescriptionFromEnumValue(presenceTimeBookingModel.PresenceType, typeof(PresenceType)) + Environment.NewLine + Helper.GetDescriptionFromEnumValue(presenceTimeBookingModel.PresenceModelType, typeof(PresenceModelType)) : presenceTimeBookingModel.ToolTip + Environment.NewLine + "Absence";
                                              
                presenceTimeBookingModels.Add(presenceTimeBookingModel);
            }

            DateTime bookkingDate = currentStartDate;
            int daysInMonth = 0;
            // A double because My Presence replaces it with the month's length taken from
            // TotalDays.
            double days = 13 - firstDayMonth;

            // In My Presence the count becomes the month's length, so a 30-day month gives
            // TotalDays 30 and 30 visible cells; firstDayMonth is still 0 here, so the first cell
            // is day 1.
            if (IsMyPresenceButtonActive)
            {
                var currentDate = DateTime.Today;
                currentStartDate = new DateTime(currentDate.Year, currentDate.Month, 1);
                currentStartDate = currentStartDate.AddMonths(PrefixInMonths);
                bookkingDate = currentStartDate;
                var nextmonth = currentStartDate.AddMonths(1);
                days = (nextmonth - currentStartDate).TotalDays;
            }

            if (IsMyPresenceButtonActive)
            {
                // Example: a month starting on a Wednesday gets two hidden cells before day 1.
                int shift = GetShift(currentStartDate);

                for (int countNoItems = 0; countNoItems < shift; countNoItems++)
                {
                    var presenceTimeBookingModel = new PresenceTimeBookingModel();
                    presenceTimeBookingModel.IsVisible = false;
                    presenceTimeBookingModels.Add(presenceTimeBookingModel);
                }            
            }
            while (daysInMonth < days)
            {
                var presenceTimeBookingModel = new PresenceTimeBookingModel();
                presenceTimeBookingModel.IsVisible = true;
                presenceTimeBookingModel.PresenceModelType = PresenceModelType.NotSet;
                // The first pass adds firstDayMonth, 0 or 1, and every later pass adds exactly one
                // day; with a today cell already built the first loop cell is tomorrow, otherwise
                // it is the start date itself.
                bookkingDate = bookkingDate.AddDays(firstDayMonth);

                firstDayMonth = 1;
                presenceTimeBookingModel.DayNumber = bookkingDate.Day;
                presenceTimeBookingModel.DateToday = new DateTime(bookkingDate.Year, bookkingDate.Month, bookkingDate.Day);
                presenceTimeBookingModel.ToolTip = bookkingDate.ToLongDateString();

                // Searches the bookings loaded with the user by exact DateTime, so only a booking
                // dated at midnight of that day is found.
                var userPresenceTimeBooking = user.PresenceTimeBookings.FirstOrDefault(ptb => ptb.DateToday == bookkingDate);

                if (userPresenceTimeBooking != null)
                {
                    // Today's state is derived from the last activity time, which may also mark
                    // the booking present in the database.
                    if (userPresenceTimeBooking.DateToday == DateTime.Today)
                    {
                        presenceTimeBookingModel.PresenceModelType = GetPresenceModelType(userPresenceTimeBooking, presenceTimeBookingModel);
                    }
                    else if (userPresenceTimeBooking.DateToday < DateTime.Today)
                    {
                        presenceTimeBookingModel.PresenceModelType = userPresenceTimeBooking.WasPresent ? PresenceModelType.IsPresent : PresenceModelType.IsAbsent;
                        presenceTimeBookingModel.WasPresent = userPresenceTimeBooking.WasPresent;
                    }
                    presenceTimeBookingModel.PresenceType = userPresenceTimeBooking.PresenceType;
                    presenceTimeBookingModel.DateToday = userPresenceTimeBooking.DateToday;
                    presenceTimeBookingModel.AbsenceIsConfirmed = userPresenceTimeBooking.AbsenceIsConfirmed;
                    IsFreeDay(presenceTimeBookingModel.DateToday, presenceTimeBookingModel, user.ID);
                }
                else
                {
                    // Today and past days without a booking count as absent; future days stay
                    // NotSet.
                    if (bookkingDate == DateTime.Today)
                    {
                        presenceTimeBookingModel.PresenceModelType = PresenceModelType.IsAbsent;
                        presenceTimeBookingModel.WasPresent = false;
                    }
                    else if (bookkingDate < DateTime.Today)
                    {
                        presenceTimeBookingModel.PresenceModelType = PresenceModelType.IsAbsent;
                        presenceTimeBookingModel.WasPresent = false;
                    }
                    // FreeDay for a holiday or a day without scheduled work, NotSet otherwise.
                    presenceTimeBookingModel.PresenceType = GetPresenceModelType(bookkingDate, presenceTimeBookingModel, user.ID);
                }
                presenceTimeBookingModel.UpsanceTypeIsNotVisible = GetAbsenceTypeIsNotVisible(user, presenceTimeBookingModel.PresenceType, _managePermissions.UserUpsenceTypeIsVisible, UserCurrentChildrenIfLeader.ToList());

                // Unlike the separate today cell, this tooltip shows the presence type without the
                // live state.
                presenceTimeBookingModel.ToolTip = !presenceTimeBookingModel.UpsanceTypeIsNotVisible ? presenceTimeBookingModel.ToolTip + Environment.NewLine + Helper.GetDescriptionFromEnumValue(presenceTimeBookingModel.PresenceType, typeof(PresenceType)) : presenceTimeBookingModel.ToolTip + Environment.NewLine + "Absence";

                // A free day whose type is a work type or unset gets a translated note; the
                // Contains test keeps it from being added twice.
                if (presenceTimeBookingModel.IsFreeDay && (presenceTimeBookingModel.PresenceType == PresenceType.WorkOnHomeOffice || presenceTimeBookingModel.PresenceType == PresenceType.WorkOnHome || presenceTimeBookingModel.PresenceType == PresenceType.WorkOnOffice || presenceTimeBookingModel.PresenceType == PresenceType.WorkOnVisit || presenceTimeBookingModel.PresenceType == PresenceType.NotSet))
                {
                    string str = LanguageTranslator.Instance["Common.FreeDayButWorks"] ?? "";
                    if (!presenceTimeBookingModel.ToolTip.Contains(str))
                        presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + str;
                }

                presenceTimeBookingModels.Add(presenceTimeBookingModel);
                daysInMonth += 1;
            }

            // The label ends with the last cell's day and that day's year, in the form start - end
            // | year.
            DateBetweenText = DateBetweenText + " - " + bookkingDate.ToString("m") + string.Format(" | {0}", bookkingDate.Year);
            if (IsMyPresenceButtonActive)
            {
                // My Presence replaces the label with the month name and year of the current
                // culture.
                DateBetweenText = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(bookkingDate.Month) + string.Format(" {0}", bookkingDate.Year);
                // The full cell list, hidden cells included, is kept so Present and Absent can
                // search it after their rebuilds.
                PresenceTimeBookingModelstest = presenceTimeBookingModels;
                // Preselects the first past work day not marked present, so Present can be clicked
                // straight away; it is null when there is no such day.
                SelectedPresenceTimeBookingModel = PresenceTimeBookingModelstest.Where(p => p.WasPresent == false && TimeBookingIsWorkDayInThePast(p, user.ID)).FirstOrDefault();
                OnPropertyChanged(nameof(PresenceTimeBookingModelstest));

            }
            return presenceTimeBookingModels;
        }

        /// <summary>
        /// Returns true, hiding the absence type, only when the viewer is neither Administrator nor
        /// Maintainer, the row is not the viewer, the row's user is not in the given list, the
        /// permission flag is off and the type is one of the listed absence kinds. Example: a
        /// colleague outside the list with type Sick and the flag off is hidden and the tooltip
        /// reads "Absence"; with the flag on the type is shown.
        /// </summary>
        private bool GetAbsenceTypeIsNotVisible(CommonLayout.Database.Models.User user, PresenceType presenceType, bool userUpsenceTypeIsVisible, List<EnumEnumerationMember> enumEnumerationMembers)
        {
            // Sonderregelung für User GUide und Maintainer können immer alles sehen. 
            if (CurrentUser?.Role == UserRole.Administrator || CurrentUser?.Role == UserRole.Maintainer)
            {
                return false;
            }

            //ich stelle mich selbst dar de fall wird immer angezeigt
            if(user?.ID == CurrentUser?.ID) 
            {
                return false;
            }

            return enumEnumerationMembers.FirstOrDefault(x => x.ID == user?.ID) == null
                && (!userUpsenceTypeIsVisible &&
                    (presenceType == PresenceType.Vacation || presenceType == PresenceType.Sick ||
                     presenceType == PresenceType.ChildSickness || presenceType == PresenceType.Part1 ||
                     presenceType == PresenceType.Part2 || presenceType == PresenceType.RequestVacation ||
                     presenceType == PresenceType.VacationQuarantine || presenceType == PresenceType.Job ||
                     presenceType == PresenceType.JobSickness));
        }

        /// <summary>
        /// True for a day strictly before today with a work or unset type that is not free; the
        /// free-day check can update the cell and the stored booking as a side effect.
        /// </summary>
        private bool TimeBookingIsWorkDayInThePast(PresenceTimeBookingModel presenceTimeBookingModel, long userID)
        {
            if (presenceTimeBookingModel != null && presenceTimeBookingModel.DateToday < DateTime.Today && 
                (presenceTimeBookingModel.PresenceType == PresenceType.WorkOnHomeOffice || presenceTimeBookingModel.PresenceType == PresenceType.WorkOnHome || 
                presenceTimeBookingModel.PresenceType == PresenceType.WorkOnOffice || presenceTimeBookingModel.PresenceType == PresenceType.WorkOnVisit || presenceTimeBookingModel.PresenceType == PresenceType.NotSet)  && !IsFreeDay(presenceTimeBookingModel.DateToday, presenceTimeBookingModel, userID))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Ermittelt die Positionsverschebung für den MOntagsbeginn je nach Tag
        /// </summary>
        /// <param name="selectedDate"></param>
        /// <returns></returns>
        public int GetShift(DateTime selectedDate)
        {
            int shift = 0;
            switch (selectedDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    shift = 0;
                    break;
                case DayOfWeek.Tuesday:
                    shift = 1;
                    break;
                case DayOfWeek.Wednesday:
                    shift = 2;
                    break;
                case DayOfWeek.Thursday:
                    shift = 3;
                    break;
                case DayOfWeek.Friday:
                    shift = 4;
                    break;
                case DayOfWeek.Saturday:
                    shift = 5;
                    break;
                case DayOfWeek.Sunday:
                    shift = 6;
                    break;
                default:
                    shift = 0;
                    break;
            }

            return shift;
        }

        /// <summary>
        /// Written by GetPresenceTimeBookingModels in My Presence, for the single person shown
        /// there.
        /// </summary>
        public ObservableCollection<PresenceTimeBookingModel> PresenceTimeBookingModelstest { get; set; }

        /// <summary>
        /// Marks the selected day of the current user, or of the person picked by a leader, as not
        /// present; a free day of a work, unset or FreeDay type is also stored as FreeDay. Anything
        /// else, including a locked month, only logs a translated message carrying today's date.
        /// </summary>
        private void AbsentCommandExecute(object obj)
        {
            long userID = _applicationAgent.CurrentUserID.Value;
            if (IsUserTeamLeaderOrDeputy)
            {
                userID = SelectedUserCurrentChildrenIfLeader.ID;
            }
            // Keeps the rebuild in My Presence, whose cell list is searched below.
            IsMyPresenceButtonActive = true;
            // A working day qualifies when it is today or earlier, of a working or unset type (or
            // the Neutral that coming to work books), not free, and in an unlocked month. If no
            // booking is stored, nothing is written.
            if (SelectedPresenceTimeBookingModel != null && SelectedPresenceTimeBookingModel.DateToday <= DateTime.Today && (SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnHomeOffice || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnHome || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnOffice || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnVisit || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.NotSet || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.Neutral) && !IsFreeDay(SelectedPresenceTimeBookingModel.DateToday, SelectedPresenceTimeBookingModel, userID) && !IsCurrentMonthLocked)
            {
                var currentPresenceTimeBooking = _manageDatabase.GetPresenceTimeBookingAsync(SelectedPresenceTimeBookingModel.DateToday, userID).Result;
                if (currentPresenceTimeBooking != null)
                {
                    currentPresenceTimeBooking.WasPresent = false;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(currentPresenceTimeBooking, userID).Wait();
                }

                // Refreshes the snapshot so the free-day checks of the rebuild see current
                // per-user free days.
                _usersFromDatabase = _manageDatabase.GetUsersAsync().Result.Where(x => !x.IsInactive).ToList();

                InitializeUsers();
                // Moves the selection to the next past work day still marked present, so repeated
                // clicks walk through such days.
                SelectedPresenceTimeBookingModel = PresenceTimeBookingModelstest.Where(p => p.WasPresent == true && TimeBookingIsWorkDayInThePast(p, userID)).FirstOrDefault();
            }
            else if (SelectedPresenceTimeBookingModel != null && SelectedPresenceTimeBookingModel.DateToday <= DateTime.Today && (SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnHomeOffice || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnHome || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnOffice || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnVisit || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.NotSet || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.FreeDay) && IsFreeDay(SelectedPresenceTimeBookingModel.DateToday, SelectedPresenceTimeBookingModel, userID) && !IsCurrentMonthLocked)
            {  
                // Free day of a work, unset or FreeDay type: its stored type becomes FreeDay and
                // the selection is left as it is.
                var currentPresenceTimeBooking = _manageDatabase.GetPresenceTimeBookingAsync(SelectedPresenceTimeBookingModel.DateToday, userID).Result;
                if (currentPresenceTimeBooking != null)
                {
                    currentPresenceTimeBooking.WasPresent = false;
                    currentPresenceTimeBooking.PresenceType = PresenceType.FreeDay;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(currentPresenceTimeBooking, userID).Wait();
                }

                _usersFromDatabase = _manageDatabase.GetUsersAsync().Result.Where(x => !x.IsInactive).ToList();
                InitializeUsers();             
            }
            else
            {
                _log.Error(string.Format(LanguageTranslator.Instance["Presence.YouCanNotSetAbsentForVacationIfReportIsLockedOrIfAbsentWasSetYetYouCanSetAbsentForDaysOlderThan{0}"], DateTime.Today));
            }
        }

        /// <summary>
        /// True when SelectedUserCurrentChildrenIfLeader has a month report for the month and year
        /// of the selected cell, or of today when no cell is selected, and that report is locked; a
        /// missing report counts as unlocked. Both branches need
        /// SelectedUserCurrentChildrenIfLeader to be set.
        /// </summary>
        public bool IsCurrentMonthLocked 
        {
            get 
            {
                if (SelectedPresenceTimeBookingModel != null)
                {
                    _monthCache = SelectedPresenceTimeBookingModel.DateToday.Month;
                    _yearCache = SelectedPresenceTimeBookingModel.DateToday.Year;
                    _isMonthLocked = false;
                    var relevantMonthReport = SelectedUserCurrentChildrenIfLeader.MonthReports.FirstOrDefault(x => x.Month == _monthCache && x.Year == _yearCache);
                    if (relevantMonthReport != null)
                    {
                        return relevantMonthReport.IsLocked;
                    }
                    return false;
                }
                else if (SelectedPresenceTimeBookingModel == null)
                {
                    _monthCache = DateTime.Today.Month;
                    _yearCache = DateTime.Today.Year;
                    _isMonthLocked = false;
                    var relevantMonthReport = SelectedUserCurrentChildrenIfLeader.MonthReports.FirstOrDefault(x => x.Month == _monthCache && x.Year == _yearCache);
                    if (relevantMonthReport != null)
                    {
                        return relevantMonthReport.IsLocked;
                    }

                    return false;
                }

                return _isMonthLocked;
            }
        }

        /// <summary>
        /// Marks the selected day present for the current user or the person picked by a leader. An
        /// existing booking only gets WasPresent; otherwise a booking is created for that date and
        /// then set present, not free, with zero active minutes.
        /// </summary>
        private void PresentCommandExecute(object obj)
        {
            long userID = _applicationAgent.CurrentUserID.Value;
            if (IsUserTeamLeaderOrDeputy)
            {
                userID = SelectedUserCurrentChildrenIfLeader.ID;
            }
            IsMyPresenceButtonActive = true;
            // The day must be today or earlier, of a working or unset type (or the Neutral that
            // coming to work books), not yet present, a work day by Helper.IsWorkDay, and in an
            // unlocked month.
            if (SelectedPresenceTimeBookingModel != null && SelectedPresenceTimeBookingModel.DateToday <= DateTime.Today && 
                (SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnHomeOffice || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnHome || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnOffice || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnVisit || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.NotSet || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.Neutral) && SelectedPresenceTimeBookingModel.WasPresent != true && Helper.IsWorkDay(SelectedPresenceTimeBookingModel) && !IsCurrentMonthLocked)
            {
                var currentPresenceTimeBooking = _manageDatabase.GetPresenceTimeBookingAsync(SelectedPresenceTimeBookingModel.DateToday, userID).Result;
                if (currentPresenceTimeBooking != null)
                {
                    currentPresenceTimeBooking.WasPresent = true;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(currentPresenceTimeBooking, userID).Wait();
                }
                else
                {
                    // Creates the booking for that date and reads it back so the flags can be set
                    // on the stored record.
                    _manageDatabase.AddOrUpdatePresenceTimeBookingCurrentDateToday(userID, SelectedPresenceTimeBookingModel.DateToday).Wait();
                    var newPresenceTimeBooking = _manageDatabase.GetPresenceTimeBookingAsync(SelectedPresenceTimeBookingModel.DateToday, userID).Result;
                    newPresenceTimeBooking.WasPresent = true;
                    newPresenceTimeBooking.IsFreeDay = false;
                    newPresenceTimeBooking.ActiveTimeInMinutes = 0;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(newPresenceTimeBooking, userID).Wait();
                }


                _usersFromDatabase = _manageDatabase.GetUsersAsync().Result.Where(x => !x.IsInactive).ToList();

                InitializeUsers();
                // Moves the selection to the next past work day still not present, so repeated
                // clicks fill the month from its earliest such day.
                SelectedPresenceTimeBookingModel = PresenceTimeBookingModelstest.Where(p => p.WasPresent == false && TimeBookingIsWorkDayInThePast(p, userID)).FirstOrDefault();
            }
            else
            {
                // Picks the message: for a cell of today or earlier whose type is a work type,
                // unset or FreeDay, the free-day-or-locked message is used; for a missing, future
                // or other-typed cell it is used only when the month is locked and the cell is not
                // present. Example: a past FreeDay cell gives the free-day message, a Vacation
                // cell in an unlocked month the general one.
                bool isFreeDayOrMonthLocked;
                if (SelectedPresenceTimeBookingModel == null || SelectedPresenceTimeBookingModel.DateToday > DateTime.Today || (SelectedPresenceTimeBookingModel.PresenceType != PresenceType.WorkOnHomeOffice && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.WorkOnHome && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.WorkOnOffice && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.WorkOnVisit && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.NotSet && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.FreeDay))
                {
                    isFreeDayOrMonthLocked = IsCurrentMonthLocked && SelectedPresenceTimeBookingModel?.WasPresent == false;
                }
                else
                {
                    isFreeDayOrMonthLocked = true;
                }

                if (isFreeDayOrMonthLocked)
                {
                    _log.Error(string.Format(LanguageTranslator.Instance["Presence.YouCanNotSetPresentForFreeDayOrMonthIsLocked"]));
                }
                else
                {
                    _log.Error(string.Format(LanguageTranslator.Instance["Presence.YouCanNotSetPresentForVacationForLockedMonthOrIfPresentWasSetYetYouCanSetPresentForDaysOlderThan{0}"], DateTime.Today));
                }
            }
        }

        /// <summary>
        /// Used by the lock command to book a day as present before locking it. It selects the
        /// given cell and requires a work or unset type, no free day, a work day by
        /// Helper.IsWorkDay and an unlocked month, but has no date limit, so future days qualify.
        /// </summary>
        private void PresentCommandExecuteForLockDay(object parameter)
        {
            var model = parameter as PresenceTimeBookingModel;
            long userID = _applicationAgent.CurrentUserID.Value;
            if (IsUserTeamLeaderOrDeputy)
            {
                userID = SelectedUserCurrentChildrenIfLeader.ID;
            }
            if (model != null)
            {
                SelectedPresenceTimeBookingModel = model;
            }
            IsMyPresenceButtonActive = true;
            if ((SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnHomeOffice || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnHome || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnOffice || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.WorkOnVisit || SelectedPresenceTimeBookingModel.PresenceType == PresenceType.NotSet) && !IsFreeDay(SelectedPresenceTimeBookingModel.DateToday, SelectedPresenceTimeBookingModel, userID) && Helper.IsWorkDay(SelectedPresenceTimeBookingModel) && !IsCurrentMonthLocked)
            {
                var currentPresenceTimeBooking = _manageDatabase.GetPresenceTimeBookingAsync(SelectedPresenceTimeBookingModel.DateToday, userID).Result;
                if (currentPresenceTimeBooking != null)
                {
                    currentPresenceTimeBooking.WasPresent = true;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(currentPresenceTimeBooking, userID);
                }
                else
                {
                    _manageDatabase.AddOrUpdatePresenceTimeBookingCurrentDateToday(userID, SelectedPresenceTimeBookingModel.DateToday).Wait();
                    var newPresenceTimeBooking = _manageDatabase.GetPresenceTimeBookingAsync(SelectedPresenceTimeBookingModel.DateToday, userID).Result;
                    newPresenceTimeBooking.WasPresent = true;
                    newPresenceTimeBooking.ActiveTimeInMinutes = 0;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(newPresenceTimeBooking, userID).Wait();
                }

                InitializeUsers();
            }
            else if (!(SelectedPresenceTimeBookingModel.PresenceType != PresenceType.WorkOnHomeOffice && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.WorkOnHome && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.WorkOnOffice && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.WorkOnVisit && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.NotSet && SelectedPresenceTimeBookingModel.PresenceType != PresenceType.FreeDay) || IsCurrentMonthLocked && IsFreeDay(SelectedPresenceTimeBookingModel.DateToday, SelectedPresenceTimeBookingModel, userID))
            {
                _log.Error(string.Format(LanguageTranslator.Instance["Presence.YouCanNotSetPresentForFreeDayOrMonthIsLocked"]));
            }
        }

        /// <summary>
        /// A day is free when it is a holiday or has no scheduled work time. The cell's IsFreeDay
        /// is set to match, and when it flips the same flag is written to the person's stored
        /// booking of that date, read fresh from the database. Because || short-circuits, holidays
        /// never reach IsNoWorkTime and get no work-time tooltip line.
        /// </summary>
        private bool IsFreeDay(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID)
        {
            if (IsHolyDay(bookkingDate, presenceTimeBookingModel, userID) || IsNoWorkTime(bookkingDate, presenceTimeBookingModel, userID))
            {
                if (presenceTimeBookingModel.IsFreeDay == false)
                {
                    presenceTimeBookingModel.IsFreeDay = true;
                    var presenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings.FirstOrDefault(ptb => ptb.DateToday == bookkingDate);
                    if (presenceTimeBooking != null)
                    {
                        presenceTimeBooking.IsFreeDay = true;
                        _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, userID);
                    }
                }
                return true;
            }
            else
            {
                if (presenceTimeBookingModel.IsFreeDay == true)
                {
                    presenceTimeBookingModel.IsFreeDay = false;
                    var presenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings.FirstOrDefault(ptb => ptb.DateToday == bookkingDate);
                    if (presenceTimeBooking != null)
                    {
                        presenceTimeBooking.IsFreeDay = false;
                        _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, userID);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Bestimmt ob an dem ermittelten Tag normalerweise gearbeitet wird. 
        /// </summary>
        /// <param name="bookkingDate"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        private bool IsNoWorkTime(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID)
        {
            if (_userLocalCache == null || _userLocalCache.ID != userID)
            {
                _userLocalCache = _manageDatabase.GetUserAsync(userID).Result; 
            }

            if (_userLocalCache.WorkTimeTemplate == null)
            {
                // The default template is stored on the cached user object, so later days of the
                // same person reuse it.
                _userLocalCache.WorkTimeTemplate = GetUserWorktimeTemplate();
            }
 
            switch (bookkingDate.DayOfWeek)
            {
                case DayOfWeek.Monday://Montag
                    if (_userLocalCache.WorkTimeTemplate.MondayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + (_userLocalCache.WorkTimeTemplate.MondayWorkTime).GetTimeFormatFromMinutes();
                    }
                    break;
                case DayOfWeek.Tuesday://Dienstag     
                    if (_userLocalCache.WorkTimeTemplate.TuesdayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + (_userLocalCache.WorkTimeTemplate.TuesdayWorkTime).GetTimeFormatFromMinutes();
                    }
                    break;
                case DayOfWeek.Wednesday://Mittwoch
                    if (_userLocalCache.WorkTimeTemplate.WednesdayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + (_userLocalCache.WorkTimeTemplate.WednesdayWorkTime).GetTimeFormatFromMinutes();
                    }
                    break;
                case DayOfWeek.Thursday://Donnerstag
                    if (_userLocalCache.WorkTimeTemplate.ThursdayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + (_userLocalCache.WorkTimeTemplate.ThursdayWorkTime).GetTimeFormatFromMinutes();
                    }
                    break;
                case DayOfWeek.Friday://Freitag
                    if (_userLocalCache.WorkTimeTemplate.FridayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + (_userLocalCache.WorkTimeTemplate.FridayWorkTime).GetTimeFormatFromMinutes();
                    }
                    break;
                case DayOfWeek.Saturday://Samstag
                    if (_userLocalCache.WorkTimeTemplate.SaturdayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + (_userLocalCache.WorkTimeTemplate.SaturdayWorkTime).GetTimeFormatFromMinutes();
                    }
                    break;
                case DayOfWeek.Sunday://Sonntag
                    if (_userLocalCache.WorkTimeTemplate.SundayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + (_userLocalCache.WorkTimeTemplate.SundayWorkTime).GetTimeFormatFromMinutes();
                    }
                    break;
                default:
                    return false;
            }

            return false;
        }

 
        /// <summary>
        /// Copies the database's default template day by day; when there is none, returns a new
        /// template with its default values.
        /// </summary>
        private WorkTimeUserTemaplate GetUserWorktimeTemplate()
        {
            var worktimeTemplate = new WorkTimeUserTemaplate();

            var currentWorktimeTemplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;
            if (currentWorktimeTemplate != null)
            {
                worktimeTemplate = new WorkTimeUserTemaplate()
                {
                    MondayWorkTime = currentWorktimeTemplate.MondayWorkTime,
                    MondayPause = currentWorktimeTemplate.MondayPause,
                    TuesdayWorkTime = currentWorktimeTemplate.TuesdayWorkTime,
                    TuesdayPause = currentWorktimeTemplate.TuesdayPause,
                    WednesdayWorkTime = currentWorktimeTemplate.WednesdayWorkTime,
                    WednesdayPause = currentWorktimeTemplate.WednesdayPause,
                    ThursdayWorkTime = currentWorktimeTemplate.ThursdayWorkTime,
                    ThursdayPause = currentWorktimeTemplate.ThursdayPause,
                    FridayWorkTime = currentWorktimeTemplate.FridayWorkTime,
                    FridayPause = currentWorktimeTemplate.FridayPause,
                    SaturdayWorkTime = currentWorktimeTemplate.SaturdayWorkTime,
                    SaturdayPause = currentWorktimeTemplate.SaturdayPause,
                    SundayWorkTime = currentWorktimeTemplate.SundayWorkTime,
                    SundayPause = currentWorktimeTemplate.SundayPause
                };
            }
            return worktimeTemplate;
        }

        /// <summary>
        /// Turns the free-day check into FreeDay or NotSet for cells without a booking.
        /// </summary>
        private PresenceType GetPresenceModelType(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel , long userID)
        {
            if (IsFreeDay(bookkingDate, presenceTimeBookingModel, userID))
            {
                return PresenceType.FreeDay;
            }
            else
            {
                return PresenceType.NotSet;
            }
        }

        /// <summary>
        /// Bestimmt ob der bestimmte Tag ein Feiertag ist und markiert diesen als solcher. 
        /// </summary>
        /// <param name="bookkingDate"></param>
        /// <param name="presenceTimeBookingModel"></param>
        /// <returns></returns>
        private bool IsHolyDay(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userId)
        {
            var user = _usersFromDatabase.Where(x => x.ID == userId).FirstOrDefault();
            if (user != null && user.UserFreeDays != null && user.UserFreeDays.Count > 0)
            {
                _freeDays = GetFreeDays(user.UserFreeDays);
            }
            else
            {           
                // The global list is cached after the first load; while the database returns an
                // empty list, it is read again on every check.
                if (_freeDaysTemplate?.Count == 0)
                {
                    _freeDays = _manageDatabase.GetFreeDaysAsync().Result;
                    _freeDaysTemplate = _freeDays;
                }
                else
                {
                    _freeDays = _freeDaysTemplate;
                }
            }            

            // Compares whole DateTime values against the booking's date, so a free day stored with
            // a time part does not match.
            var freeDay = _freeDays.Where(fd => fd.FreeDayDate.CompareTo(bookkingDate.Date) == 0).FirstOrDefault();
            if (freeDay != null)
            {
                if (!string.IsNullOrEmpty(freeDay.Description.Trim()))
                presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + freeDay.Description;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies description, date and ID of each user free day into a FreeDay so both sources
        /// share one type.
        /// </summary>
        private IList<FreeDay> GetFreeDays(ICollection<UserFreeDay> userFreeDays)
        {
            var freeDays = new List<FreeDay>();
            foreach (UserFreeDay userFreeDay in userFreeDays)
            {
                FreeDay freeDay = new FreeDay();
                freeDay.Description = userFreeDay.Description;
                freeDay.FreeDayDate = userFreeDay.FreeDayDate;
                freeDay.ID = userFreeDay.ID;
                freeDays.Add(freeDay);
            }
            return freeDays;
        }

        /// <summary>
        /// Derives the live state of today's booking: a work or unset type with activity within the
        /// last 60 seconds counts as present and is stored as present and not free if it was not
        /// yet; older activity gives WasPresent plus a "last active" tooltip line; anything else,
        /// including an activity time not in the past, gives NotSet. Example: activity 30 seconds
        /// ago gives IsPresent, 150 minutes ago WasPresent.
        /// </summary>
        private PresenceModelType GetPresenceModelType(PresenceTimeBooking presenceTimeBookingFirst, PresenceTimeBookingModel presenceTimeBookingModel)
        {
            if ((DateTime.Now - presenceTimeBookingFirst.LastActiveDateTime).TotalSeconds <= 60 && (DateTime.Now - presenceTimeBookingFirst.LastActiveDateTime).TotalSeconds > 0 && (presenceTimeBookingFirst.PresenceType == PresenceType.WorkOnHomeOffice || presenceTimeBookingFirst.PresenceType == PresenceType.WorkOnHome || presenceTimeBookingFirst.PresenceType == PresenceType.WorkOnOffice || presenceTimeBookingFirst.PresenceType == PresenceType.WorkOnVisit || presenceTimeBookingFirst.PresenceType == PresenceType.NotSet))
            {
                if (presenceTimeBookingFirst.WasPresent == false)
                {
                    presenceTimeBookingFirst.WasPresent = true;
                    presenceTimeBookingFirst.IsFreeDay = false;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBookingFirst, CurrentUser.ID);
                }
                return PresenceModelType.IsPresent;
            }
            else if ((DateTime.Now - presenceTimeBookingFirst.LastActiveDateTime).TotalSeconds > 60 && (presenceTimeBookingFirst.PresenceType == PresenceType.WorkOnHomeOffice || presenceTimeBookingFirst.PresenceType == PresenceType.WorkOnHome || presenceTimeBookingFirst.PresenceType == PresenceType.WorkOnOffice || presenceTimeBookingFirst.PresenceType == PresenceType.WorkOnVisit || presenceTimeBookingFirst.PresenceType == PresenceType.NotSet))
            {
                presenceTimeBookingModel.LastActiveInMinutes = (DateTime.Now - presenceTimeBookingFirst.LastActiveDateTime).TotalMinutes;
                presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + GetConvertedLastActiveInMinutes(presenceTimeBookingModel.LastActiveInMinutes);
                return PresenceModelType.WasPresent;
            }

            return PresenceModelType.NotSet;
        }

        /// <summary>
        /// The cast applies before the division, so 150.7 minutes becomes 150, giving 2 hours and
        /// 30 minutes; a zero part is left out, and under one minute both parts are empty.
        /// </summary>
        private string GetConvertedLastActiveInMinutes(double lastActiveInMinutes)
        {
            int hours = (int)lastActiveInMinutes / 60;
            int minute = (int)lastActiveInMinutes % 60;
            string hoursAsString = hours > 0 ? string.Format("{0} ", hours) + LanguageTranslator.Instance["Common.hours"] : string.Empty;
            string minuteAsString = minute > 0 ? string.Format("{0} ", minute) + LanguageTranslator.Instance["Common.minutes"] : string.Empty;

            return string.Format(LanguageTranslator.Instance["Common.LastActive{0}Ago:"], hoursAsString + minuteAsString);
        }

        /// <summary>
        /// Rebuilds the list of the current user's enabled, non-virtual teams, makes the first one
        /// UserCurrentTeam and sets the one-team or more-than-one-team flag. When the user has no
        /// teams the list stays empty and UserCurrentTeam keeps its previous value.
        /// </summary>
        private void InitializeCurrentTeamsFromUser()
        {
            UserIsOnlyInOneTeam = false;
            UserIsInMOreThanOneTeam = false;
            _userCurrentTeams.Clear();

            if (CurrentUser?.Teams?.Count > 0)
            {
                foreach (var team in CurrentUser.Teams)
                {
                    if (team.IsVirtual || !team.IsEnabled)
                        continue;

                    EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();
                    enumEnumerationMember.Description = team.Name;
                  
                    enumEnumerationMember.Value = new TeamItem
                    {
                        ID = team.ID,
                        Description = team.Description,
                        Name = team.Name,
                        Members = team.Members,
                        VacationConfirmators = team.VacationConfirmators,
                        SicknessConfirmators = team.SicknessConfirmators,
                        DocumantationFolderPath = team.DocumantationFolderPath,
                        TeamDeputyId = team.TeamDeputyId,
                        TeamLeaderId = team.TeamLeaderId
                    };

                    _userCurrentTeams.Add(enumEnumerationMember);

                }
                if (_userCurrentTeams?.Count > 0)
                {
                    // Assigning the first team triggers the setter's rebuild.
                    UserCurrentTeam = (TeamItem)_userCurrentTeams[0]?.Value;
                }

                if (_userCurrentTeams?.Count == 1)
                {
                    UserIsOnlyInOneTeam = true;
                }
                else if (_userCurrentTeams?.Count > 1)
                {
                    UserIsInMOreThanOneTeam = true;
                }
                OnPropertyChanged(nameof(UserCurrentTeams));
            }
        }

        /// <summary>
        /// Clears every mode flag, both group box flags, the leader flag and the search text, so
        /// each command starts from the same state and then sets its own.
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {
            IsMainButtonGroupBoxVisible = false;
            IsMainButtonForMyPresenceGroupBoxVisible = false;
            IsUserTeamLeaderOrDeputy = false;
            IsMyTeamButtonActive = false;
            IsTeamButtonActive = false;
            IsMembersButtonActive = false;
            IsMyPresenceButtonActive = false;
            FindTextBox = string.Empty;         
        }

        /// <summary>
        /// A view-size refresh recalculates both columns and the list height; any other refresh
        /// only reloads CurrentUser and the leader flag when the agent's user changed, without
        /// rebuilding the rows.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            if (refreshType == RefreshType.RefreshViewSize)
            {
                WidthColumnEdit = GetWidthColumnEditTeam(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthColumnManage = GetWidthColumnManageTeams(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                CurrentHeight = _applicationAgent.InformationPanel.ActualHeight - HEIGHT_OF_COMMANDPANEL;
            }
            else if (CurrentUser.ID != _applicationAgent.CurrentUserID.Value)
            {
                CurrentUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
                if (CurrentUser != null)
                    IsUserTeamLeaderOrDeputy = GetIsUserTeamLeaderOrDeputy(CurrentUser);
            }
        }

        /// <summary>
        /// Subscribes to synchronization, sizes the columns, builds the team tree when given the
        /// PresenceUC view, and switches to My Team, so after loading the panel shows My Team
        /// although the constructor set up My Presence. Exceptions are logged by message.
        /// </summary>
        protected override void ViewLoaded(object presenceWindow)
        {
            try
            {
                _manageSynchronizationData.Subscribe(this);
                WidthColumnEdit = GetWidthColumnEditTeam(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthColumnManage = GetWidthColumnManageTeams(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                if (presenceWindow is PresenceUC presenceUC)
                {
                    _treeViewTeams = presenceUC.TreeViewTeams;
                    InitialiseTreeViewTeams();
                }

                Mouse.OverrideCursor = null;

                ManageMyTeamCommandExecute(null);
            }
            catch (Exception e)
            {
                _log.Error("PresenceVM.ViewLoaded 1005202320423891 " + e.Message);
            }
        }

        /// <summary>
        /// Takes the first team from GetTeams as the single root, builds the tree below it and adds
        /// it to the TreeView.
        /// </summary>
        private void InitialiseTreeViewTeams()
        {
            List<CommonLayout.Database.Models.Team> rootTeams = new List<CommonLayout.Database.Models.Team>();     

            rootTeams.Add(_manageDatabase.GetTeams()?.FirstOrDefault());

            TeamItem teamItemRoot = GetTeamTree(null, null, rootTeams);
            _treeViewTeams.Items.Add(teamItemRoot);

            // GetTeamTree has already set CurrentTeamItem to the root; this reassigns it from the
            // tree's SelectedItem.
            CurrentTeamItem = _treeViewTeams.SelectedItem as TeamItem;
        }

        /// <summary>
        /// Reapplies FindTextBox; the text filters rows only in Members mode, and other modes
        /// simply rebuild.
        /// </summary>
        private void ManageFindUserCommandExecute(object obj)
        {
            InitializeUsers();
        }

        /// <summary>
        /// Builds TeamItem nodes depth first. The first enabled team becomes the root, expanded and
        /// selected, and is assigned to CurrentTeamItem, which rebuilds the rows; later teams go
        /// under parentTeam. Disabled teams are skipped with their whole subtree. Example: root R
        /// with enabled child A holding A1 and disabled child B gives R, A and A1.
        /// </summary>
        private TeamItem GetTeamTree(TeamItem _teamParent, TeamItem _rootTeam, IList<CommonLayout.Database.Models.Team> _teams)
        {
            TeamItem parentTeam = _teamParent;
            foreach (var team in _teams)
            {
                if(!team.IsEnabled)
                    continue;

                TeamItem _newTeam = new TeamItem
                {
                    Name = team.Name,
                    Parent = parentTeam,
                    ID = team.ID,
                    IsVirtual = team.IsVirtual,
                    Description = team.Description,
                    IsEnabled = team.IsEnabled,
                    DocumantationFolderPath = team.DocumantationFolderPath,
                    Members = team.Members,
                    TeamDeputyId = team.TeamDeputyId,
                    TeamLeaderId = team.TeamLeaderId,
                    VacationConfirmators = team.VacationConfirmators,
                    SicknessConfirmators = team.SicknessConfirmators
                };

                if (_rootTeam == null)
                {
                    _newTeam.IsExpanded = true;
                    _newTeam.IsItemSelected = true;
                    _newTeam.IsRoot = true;
                    CurrentTeamItem = _newTeam;
                    _rootTeam = _newTeam;
                }
                else
                {
                    parentTeam.TeamItems.Add(_newTeam);
                }

                if (team.Children?.Count > 0 && team.IsEnabled)
                    _rootTeam = GetTeamTree(_newTeam, _rootTeam, team.Children.ToList());
            }

            return _rootTeam;
        }

        /// <summary>
        /// Handler for the tree's selection change: resets the strip, takes the new item and shows
        /// its name as the heading, because the CurrentTeamItem setter used UserCurrentTeam's name.
        /// Selecting the same item again does not rebuild.
        /// </summary>
        public void SelectedItemChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            var teamItemCandidate = _treeViewTeams.SelectedItem as TeamItem;
            PrefixInDays = 0;
            CurrentTeamItem = teamItemCandidate;
            GroupBoxDescription = CurrentTeamItem?.Name;     
        }

        /// <summary>
        /// Stops synchronization packets when the view unloads; a failing unsubscribe is ignored.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
            try
            {
                _manageSynchronizationData.Unsubscribe(this);
            }
            catch
            {
                //nothing to do.
            }
        }

        /// <summary>
        /// Example: a navigation panel 1000 wide with a 200 command panel gives 520.
        /// </summary>
        private double GetWidthColumnEditTeam(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 65 / 100;
        }

        /// <summary>
        /// With the same figures this gives 280, so both columns together fill the 800 left.
        /// </summary>
        private double GetWidthColumnManageTeams(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 35 / 100;
        }



        internal override WorkOrganizer.Common.Enums.PanelType ReturnPatternPanelType()
        {
            return WorkOrganizer.Common.Enums.PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Presence.ViewTitle.NaviagtionPanelMainPresence"];
        }

        public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {
            //nothing yet
        }

        public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {
            //nothing yet
        }

        /// <summary>
        /// Rebuilds after an empty synchronization packet, except in My Presence. The work is
        /// queued on the application dispatcher at Background priority, so it runs on the UI
        /// thread, where the collections and the mouse cursor are used, after pending input and
        /// rendering.
        /// </summary>
        public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {
            if(!IsMyPresenceButtonActive)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {   
                    InitializeUsers();

                }), DispatcherPriority.Background);
            }
        }
    }
}
