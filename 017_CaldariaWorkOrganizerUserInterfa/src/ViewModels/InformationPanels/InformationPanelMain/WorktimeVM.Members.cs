/*
 * Backs the work time view. When built, it loads the logged-in user, the active users and the
 * stored booking defaults. Four mode commands (my work time, my team, me, month report) first run
 * the same reset and then open their view. Selecting a day rebuilds the day's booking list and the
 * sums. The sums draw on the day's bookings, the visible days of its month, and the stored month
 * reports of the other months of the same year. Sums are kept as minutes and become h:mm text only
 * for display, and AdjustMonthReport writes the month sums back to the database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceWorkttimeBooking;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The fields, constructor, mode flags, selections and work time sums of the work time view;
    /// the other pieces of WorktimeVM hold the commands, the calendar cells and the bookings.
    /// </summary>
    internal partial class WorktimeVM : BaseMvvmViewModel, IWorktimeVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Subtracted from the information panel's actual height to give CurrentHeight; a panel 800
        /// high leaves 685 for the view.
        /// </summary>
        private const double HEIGHT_OF_COMMANDPANEL = 115;

        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageSynchronizationData _manageSynchronizationData;
        private readonly IManageAlarm _manageAlarm;
        private readonly ILog _log;

        /// <summary>
        /// The Lazy fields are set in the constructor, but each command object is only created on
        /// the first read of its Value and reused after that.
        /// </summary>
        private readonly Lazy<ICommand> _findUsersCommand;
        private readonly Lazy<ICommand> _addPresenceWorktimeBookingCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;
        private readonly Lazy<ICommand> _myWorktimeCommand;
        private readonly Lazy<ICommand> _myTeamCommand;
        private readonly Lazy<ICommand> _meCommand;
        private readonly Lazy<ICommand> _monthReportCommand;
        private readonly Lazy<ICommand> _previousCalendarArrowCommand;
        private readonly Lazy<ICommand> _previousCommand;
        private readonly Lazy<ICommand> _nextCommand;
        private readonly Lazy<ICommand> _myTeamDayEnabledCommand;
        private readonly Lazy<ICommand> _myTeamMonthEnabledCommand;
        private readonly Lazy<ICommand> _myTeamYearEnabledCommand;

        /// <summary>
        /// _currentUser is the person whose data is shown and _currentLoggedUser the one signed in;
        /// the constructor sets both to the same user.
        /// </summary>
        private CommonLayout.Database.Models.User _currentUser;
        private CommonLayout.Database.Models.User _currentLoggedUser;
        private CommonLayout.Database.Models.User _userLocalCache;
        private CommonLayout.Database.Models.User _selectedUserCurrentChildrenIfLeader;
        /// <summary>
        /// Holds only users whose IsInactive is false, filtered once in the constructor.
        /// </summary>
        private IList<CommonLayout.Database.Models.User> _usersFromDatabase;
        private ObservableCollection<Models.User> _users = new ObservableCollection<Models.User>();
        private ObservableCollection<EnumEnumerationMember> _userCurrentTeams = new ObservableCollection<EnumEnumerationMember>();
        private IList<FreeDay> _freeDays = new List<FreeDay>();
        private IList<FreeDay> _freeDaysTemplate = new List<FreeDay>();
        private ObservableCollection<PresenceWorktimeBookingModel> _presenceWorktimeBookingOfOneDayModels = new ObservableCollection<PresenceWorktimeBookingModel>();
        private List<EnumEnumerationMember> _userTeamsList = new List<EnumEnumerationMember>();
        private EnumEnumerationMember _selectedUserTeamListItem;
        private EnumEnumerationMember _currentBookingWorktimeTypeMember;
        private PresenceTimeBookingModel _selectedPresenceTimeBookingModel;
        private PresenceTimeBookingMonthReportModel _selectedPresenceTimeBookingMonthReportModel;
        private PresenceWorktimeBookingModel _selectedPresenceWorktimeBookingModel;
        /// <summary>
        /// The ID is kept beside the selected booking model so a booking can be found again by ID,
        /// as ScrollToListViewIndex does, after its list has been rebuilt.
        /// </summary>
        private long _selectedPresenceWorktimeBookingModelID;
        private TeamItem _userCurrentTeam;
        private TimeSpan _startWork;
        private TimeSpan _finishWork;
        private string _findTextBox;
        private string _description = string.Empty;
        private string _dateBetweenText;
        private string _worktimeInformation;
        private string _worktimeMonthInformation;
        private string _worktimeWholeCurrentMonthInformation;
        private int _currentWorkTime;
        private int _countOfMembers;
        /// <summary>
        /// The three offsets count from the current day, month and year; the day offset is a
        /// double, while month and year are whole numbers.
        /// </summary>
        private int _prefixInMonths;
        private int _prefixInYear;
        private double _prefixInDays;
        private double _currentHeight;
        private double _widthColumnEdit;
        private double _widthColumnManage;
        private bool _isMyTeamButtonActive;
        private bool _isMeButtonActive;
        private bool _isMyWorktimeButtonActive;
        private bool _isMonthReportButtonActive;
        private bool _isMonthReportGroupBoxVisible;
        private bool _isMainButtonGroupBoxVisible;
        private bool _isMainButtonForMyWorktimeGroupBoxVisible;
        private bool _isUserTeamLeaderOrDeputy;
        private bool _userIsOnlyInOneTeam;
        private bool _userIsInMOreThanOneTeam;
        private bool _isAddPresenceWorktimeBookingButtonSelected;
        private bool _isEditPresenceWorktimeBookingButtonSelected;
        private bool _isMyTeamDayButtonEnabled;
        private bool _isMyTeamMonthButtonEnabled;
        private bool _isMyTeamYearButtonEnabled;
        /// <summary>
        /// The day, month and year sums below are minutes; each year sum is the live month sum plus
        /// the stored reports of the year's other months.
        /// </summary>
        private int _worktimeDayShouldBe;
        private int _worktimeDayIsAutomatic;
        private int _worktimeDayIsManual;
        private int _meetingTimeDayAutomatic;
        private int _meetingTimeDayManual;
        private int _pauseTimeDayManual;
        private PresenceType _presenceTypeDayAutomatic;
        private int _worktimeMonthShouldBe;
        private int _worktimeMonthIsAutomatic;
        private int _worktimeMonthIsManual;
        private int _meetingTimeMonthAutomatic;
        private int _meetingTimeMonthManual;
        private int _worktimeYearShouldBe;
        private int _worktimeYearIsAutomatic;
        private int _worktimeYearIsManual;
        private int _meetingTimeYearAutomatic;
        private int _meetingTimeYearManual;
        private Costtrager _selectedTeamCosttrager;
        private WorkSystemType? _selectedWorkSystem;

        /// <summary>
        /// Data is loaded synchronously by blocking on .Result, as in the presence view. Any
        /// exception is only logged, and the fields set up to that point remain.
        /// </summary>
        public WorktimeVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, IManageConfiguration manageConfiguration, ILog log, IManageSynchronizationData manageSynchronizationData, IManageAlarm manageAlarm) : base(applicationAgent, manageObservableObject)
        {
            try
            {
                // Dependencies are stored and the command factories set up before any database
                // call, so the commands exist even when the loading below throws into the catch.
                _applicationAgent = applicationAgent;
                _manageDatabase = manageDatabase;
                _manageConfiguration = manageConfiguration;
                _log = log;
                _manageSynchronizationData = manageSynchronizationData;
                _manageAlarm = manageAlarm;

                _findUsersCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => InitializeUsers(), () => true));
                _addPresenceWorktimeBookingCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddPresenceWorktimeBookingCommandExecute, () => true));
                _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
                _cancelCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(CancelCommandExecute, () => true));
                _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
                _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));
                _myWorktimeCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageMyWorktimeCommandExecute, () => true));
                _myTeamCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageMyTeamCommandExecute, () => true));
                _meCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageMeCommandExecute, () => true));
                _monthReportCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageMonthReportCommandExecute, () => true));
                _previousCalendarArrowCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManagePreviousCalendarArrowCommandExecute, () => true));
                _previousCommand = new Lazy<ICommand>(() => new RelayParameterCommand(PreviousCommandExecute, () => true));
                _nextCommand = new Lazy<ICommand>(() => new RelayParameterCommand(NextCommandExecute, () => true));
                _myTeamDayEnabledCommand = new Lazy<ICommand>(() => new RelayParameterCommand(MyTeamDayEnabledCommandExecute, () => true));
                _myTeamMonthEnabledCommand = new Lazy<ICommand>(() => new RelayParameterCommand(MyTeamMonthEnabledCommandExecute, () => true));
                _myTeamYearEnabledCommand = new Lazy<ICommand>(() => new RelayParameterCommand(MyTeamYearEnabledCommandExecute, () => true));

                // Blocks on the task; a null CurrentUserID makes .Value throw, which lands in the
                // catch with CurrentUser and everything after it left unset.
                CurrentUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
                // Both start as the same user; CurrentUser is the one later sums and month reports
                // are read from.
                CurrentLoggedUser = CurrentUser;
                // Only users whose IsInactive is false are kept; the list is filtered once, here.
                _usersFromDatabase = _manageDatabase.GetUsersAsync().Result.Where(x => !x.IsInactive).ToList();

                // The stored defaults of the last saved booking.
                IApplicationConfiguration configuration = _manageConfiguration.GetConfiguration();
                // These three defaults come from the local settings and are plain auto-properties,
                // so changing them later raises no notification.
                DefaultTeamID = configuration.UserLocalSettingsConfiguration.DefaultTeamID;
                DefaultCostragersID = configuration.UserLocalSettingsConfiguration.DefaultCostragersID;
                DefaultWorkSystem = configuration.UserLocalSettingsConfiguration.DefaultWorkSystem;

                // Each team of the user becomes a list item whose ID and Description come from the
                // team and whose Value is the team object itself.
                UserTeamsList = CurrentUser.Teams.Select(x => new EnumEnumerationMember { ID = x.ID, Description = x.Name, Value = x }).ToList();
                CurrentHeight = _applicationAgent.InformationPanel.ActualHeight - HEIGHT_OF_COMMANDPANEL;
                // Runs the same reset that each of the four mode commands below starts with.
                SetAllActiveButtonsOnInactive();
            }
            catch (Exception e)
            {
                // Only the exception message is written; the constructor then returns normally
                // with whatever was set before the failure.
                _log.Error("WorktimeVM.Constructor " + e.Message, true);
            }
        }

        #region Commands
        /// <summary>
        /// Reading a command property creates its command on first access through the Lazy field
        /// and returns the same instance afterwards.
        /// </summary>
        public ICommand MyWorktimeCommand { get { return _myWorktimeCommand.Value; } }
        public ICommand MyTeamCommand { get { return _myTeamCommand.Value; } }
        public ICommand MeCommand { get { return _meCommand.Value; } }
        public ICommand MonthReportCommand { get { return _monthReportCommand.Value; } }
        public ICommand PreviousCalendarArrowCommand { get { return _previousCalendarArrowCommand.Value; } }
        public ICommand PreviousCommand { get { return _previousCommand.Value; } }
        public ICommand NextCommand { get { return _nextCommand.Value; } }
        public ICommand MyTeamDayEnabledCommand { get { return _myTeamDayEnabledCommand.Value; } }
        public ICommand MyTeamMonthEnabledCommand { get { return _myTeamMonthEnabledCommand.Value; } }
        public ICommand MyTeamYearEnabledCommand { get { return _myTeamYearEnabledCommand.Value; } }

        /// <summary>
        /// Opens the month of the logged-in user (a leader or deputy may pick a member), starting
        /// at the current month.
        /// </summary>
        private void ManageMyWorktimeCommandExecute(object obj)
        {
            // Both offsets go back to 0, so this mode opens on the present period instead of where
            // earlier navigation left it.
            PrefixInDays = 0;
            PrefixInMonths = 0;
            SetAllActiveButtonsOnInactive();
            // Fills UserCurrentTeams, which the next line counts to decide whether a member may be
            // picked.
            InitializeCurrentTeamsFromUserWhereUSerIsLeaderOrDeputy();
            // SetAllActiveButtonsOnInactive cleared the leader flag, so it is worked out again.
            IsUserTeamLeaderOrDeputy = UserCurrentTeams.Count > 0;
            // The mode flags are set only after the reset above, so the reset cannot undo them.
            IsMyWorktimeButtonActive = true;
            IsMainButtonForMyWorktimeGroupBoxVisible = true;
            InitializeUsers();
            // InitializeWorktimeBookingDiagrams returns at once when no day is selected, leaving
            // the previous sums unchanged.
            InitializeWorktimeBookingDiagrams();
        }

        /// <summary>
        /// Opens the work time of the members of the first team that the user leads, deputises or
        /// confirms for, day by day; the day, month and year commands switch the range.
        /// </summary>
        private void ManageMyTeamCommandExecute(object obj)
        {
            // Unlike ManageMyWorktimeCommandExecute, PrefixInDays and PrefixInMonths are not reset
            // here.
            SetAllActiveButtonsOnInactive();
            InitializeCurrentTeamsFromUserWhereUSerIsLeaderOrDeputy();
            IsMyTeamButtonActive = true;
            IsMainButtonGroupBoxVisible = true;
            // The day range is opened by calling its command handler directly with a null
            // parameter.
            MyTeamDayEnabledCommandExecute(null);
        }

        /// <summary>
        /// Opens the logged-in user's own work time day by day, with the same range commands as the
        /// team.
        /// </summary>
        private void ManageMeCommandExecute(object obj)
        {
            // No team lookup is made in this mode, unlike the team and month report modes.
            SetAllActiveButtonsOnInactive();
            IsMeButtonActive = true;
            IsMainButtonGroupBoxVisible = true;
            MyTeamDayEnabledCommandExecute(null);
        }

        /// <summary>
        /// Opens the month reports of the current year of the members of the user's team;
        /// FindTextBox with the find command narrows them by name, and choosing a month locks or
        /// unlocks its report.
        /// </summary>
        private void ManageMonthReportCommandExecute(object obj)
        {
            // Only the year offset is reset, since the month report view is navigated by year.
            PrefixInYear = 0;
            SetAllActiveButtonsOnInactive();
            InitializeCurrentTeamsFromUserWhereUSerIsLeaderOrDeputy();
            IsMonthReportButtonActive = true;
            // The month report group box is the one shown here, not the main button group box of
            // the other modes.
            IsMonthReportGroupBoxVisible = true;
            InitializeUsers();
        }
        #endregion Commands

        #region Users and teams
        public CommonLayout.Database.Models.User CurrentUser
        {
            get { return _currentUser; }
            set
            {
                // Raises the change only when the new user differs by ==, so setting the same user
                // again is silent.
                if (value == _currentUser) return;
                _currentUser = value;
                OnPropertyChanged(nameof(CurrentUser));
            }
        }

        public CommonLayout.Database.Models.User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                if (value == _currentLoggedUser) return;
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        public CommonLayout.Database.Models.User SelectedUserCurrentChildrenIfLeader
        {
            get { return _selectedUserCurrentChildrenIfLeader; }
            set
            {
                if (value == _selectedUserCurrentChildrenIfLeader) return;
                _selectedUserCurrentChildrenIfLeader = value;
                OnPropertyChanged(nameof(SelectedUserCurrentChildrenIfLeader));
                // IsCurrentMonthLocked reads this member first, so the lock state is announced
                // again whenever another member is chosen.
                OnPropertyChanged(nameof(IsCurrentMonthLocked));
            }
        }

        /// <summary>
        /// Sorted by last name, with Index numbered from 0, as in the presence view.
        /// </summary>
        public ObservableCollection<Models.User> Users
        {
            // Every read builds a new collection ordered by LastName and renumbers Index from 0.
            // With last names B then A, A gets Index 0 and B gets 1. A binding that still holds
            // the earlier collection keeps its old order.
            get
            {
                int index = 0;
                _users = new ObservableCollection<Models.User>(_users.OrderBy(x => x.LastName));
                foreach (var user in _users)
                {
                    user.Index = index++;
                }
                return _users;
            }
        }

        public int CountOfMembers
        {
            get { return _countOfMembers; }
            set
            {
                if (value == _countOfMembers) return;
                _countOfMembers = value;
                OnPropertyChanged(nameof(CountOfMembers));
            }
        }

        /// <summary>
        /// Get-only; changes reach the view through the collection's own notifications.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> UserCurrentTeams
        {
            get { return _userCurrentTeams; }
        }

        public TeamItem UserCurrentTeam
        {
            get { return _userCurrentTeam; }
            set
            {
                if (value == _userCurrentTeam) return;
                _userCurrentTeam = value;
                OnPropertyChanged(nameof(UserCurrentTeam));
                // Choosing another team reloads the users at once, after the change has been
                // announced.
                InitializeUsers();
            }
        }

        /// <summary>
        /// Private alias that returns UserCurrentTeam unchanged.
        /// </summary>
        private TeamItem CurrentTeamItem
        {
            get { return UserCurrentTeam; }
        }

        public bool UserIsOnlyInOneTeam
        {
            get { return _userIsOnlyInOneTeam; }
            set
            {
                if (value == _userIsOnlyInOneTeam) return;
                _userIsOnlyInOneTeam = value;
                OnPropertyChanged(nameof(UserIsOnlyInOneTeam));
            }
        }

        public bool UserIsInMOreThanOneTeam
        {
            get { return _userIsInMOreThanOneTeam; }
            set
            {
                if (value == _userIsInMOreThanOneTeam) return;
                _userIsInMOreThanOneTeam = value;
                OnPropertyChanged(nameof(UserIsInMOreThanOneTeam));
            }
        }

        public bool IsUserTeamLeaderOrDeputy
        {
            get { return _isUserTeamLeaderOrDeputy; }
            set
            {
                if (value == _isUserTeamLeaderOrDeputy) return;
                _isUserTeamLeaderOrDeputy = value;
                OnPropertyChanged(nameof(IsUserTeamLeaderOrDeputy));
            }
        }
        #endregion Users and teams

        #region Mode flags
        /// <summary>
        /// Each mode flag setter returns early on an equal value, so the view is notified only on a
        /// real change.
        /// </summary>
        public bool IsMyTeamButtonActive
        {
            get { return _isMyTeamButtonActive; }
            set { if (value == _isMyTeamButtonActive) return; _isMyTeamButtonActive = value; OnPropertyChanged(nameof(IsMyTeamButtonActive)); }
        }

        public bool IsMeButtonActive
        {
            get { return _isMeButtonActive; }
            set { if (value == _isMeButtonActive) return; _isMeButtonActive = value; OnPropertyChanged(nameof(IsMeButtonActive)); }
        }

        public bool IsMyWorktimeButtonActive
        {
            get { return _isMyWorktimeButtonActive; }
            set { if (value == _isMyWorktimeButtonActive) return; _isMyWorktimeButtonActive = value; OnPropertyChanged(nameof(IsMyWorktimeButtonActive)); }
        }

        public bool IsMonthReportButtonActive
        {
            get { return _isMonthReportButtonActive; }
            set { if (value == _isMonthReportButtonActive) return; _isMonthReportButtonActive = value; OnPropertyChanged(nameof(IsMonthReportButtonActive)); }
        }

        public bool IsMonthReportGroupBoxVisible
        {
            get { return _isMonthReportGroupBoxVisible; }
            set { if (value == _isMonthReportGroupBoxVisible) return; _isMonthReportGroupBoxVisible = value; OnPropertyChanged(nameof(IsMonthReportGroupBoxVisible)); }
        }

        public bool IsMainButtonGroupBoxVisible
        {
            get { return _isMainButtonGroupBoxVisible; }
            set { if (value == _isMainButtonGroupBoxVisible) return; _isMainButtonGroupBoxVisible = value; OnPropertyChanged(nameof(IsMainButtonGroupBoxVisible)); }
        }

        public bool IsMainButtonForMyWorktimeGroupBoxVisible
        {
            get { return _isMainButtonForMyWorktimeGroupBoxVisible; }
            set { if (value == _isMainButtonForMyWorktimeGroupBoxVisible) return; _isMainButtonForMyWorktimeGroupBoxVisible = value; OnPropertyChanged(nameof(IsMainButtonForMyWorktimeGroupBoxVisible)); }
        }
        #endregion Mode flags

        #region Shown period
        /// <summary>
        /// Day offset of the week strip from today; only read when the cells are rebuilt.
        /// </summary>
        public double PrefixInDays
        {
            get { return _prefixInDays; }
            // The setter raises no change notification.
            set { _prefixInDays = value; }
        }

        /// <summary>
        /// Month offset of the month view from the current month.
        /// </summary>
        public int PrefixInMonths
        {
            get { return _prefixInMonths; }
            // No notification is raised, so IsCurrentMonthReportLocked, which reads this offset,
            // is not announced again when it changes.
            set { _prefixInMonths = value; }
        }

        /// <summary>
        /// Year offset of the month report and year views from the current year.
        /// </summary>
        public int PrefixInYear
        {
            get { return _prefixInYear; }
            // No notification is raised here either.
            set { _prefixInYear = value; }
        }

        public string DateBetweenText
        {
            get { return _dateBetweenText; }
            set
            {
                if (value == _dateBetweenText) return;
                _dateBetweenText = value;
                OnPropertyChanged(nameof(DateBetweenText));
            }
        }

        public PresenceTimeBookingModel SelectedPresenceTimeBookingModel
        {
            get { return _selectedPresenceTimeBookingModel; }
            set
            {
                if (value == _selectedPresenceTimeBookingModel) return;
                _selectedPresenceTimeBookingModel = value;
                // After the change is announced, the lock state, the one-day booking list and the
                // sums are rebuilt for the new day; setting the same day again rebuilds nothing.
                OnPropertyChanged(nameof(SelectedPresenceTimeBookingModel));
                OnPropertyChanged(nameof(IsCurrentMonthLocked));
                InitializePresenceWorktimeBookingOfOneDayModels();
                InitializeWorktimeBookingDiagrams();
            }
        }

        /// <summary>
        /// The month of the selected day (or the current month) as locked in the month reports of
        /// the shown person. A month without a report counts as unlocked.
        /// </summary>
        public bool IsCurrentMonthLocked
        {
            get
            {
                // Without a selected day, today is used. The person is the chosen member when set,
                // else CurrentUser, and a null person also gives false.
                DateTime date = SelectedPresenceTimeBookingModel?.DateToday ?? DateTime.Today;
                var monthReport = (SelectedUserCurrentChildrenIfLeader ?? CurrentUser)?.MonthReports.FirstOrDefault(x => x.Month == date.Month && x.Year == date.Year);
                return monthReport?.IsLocked ?? false;
            }
        }

        /// <summary>
        /// The shown month (current month plus PrefixInMonths) as locked in the user's month
        /// reports. A month without a report counts as unlocked.
        /// </summary>
        public bool IsCurrentMonthReportLocked
        {
            get
            {
                // Counting from the first of the month keeps AddMonths clear of short months;
                // today in March with PrefixInMonths -3 gives 1 December of the previous year.
                DateTime date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(PrefixInMonths);
                // Unlike IsCurrentMonthLocked, this looks only at CurrentUser, never at a chosen
                // member.
                var monthReport = CurrentUser?.MonthReports.FirstOrDefault(x => x.Month == date.Month && x.Year == date.Year);
                return monthReport?.IsLocked ?? false;
            }
        }
        #endregion Shown period

        #region Layout
        public double CurrentHeight
        {
            get { return _currentHeight; }
            set { if (value == _currentHeight) return; _currentHeight = value; OnPropertyChanged(nameof(CurrentHeight)); }
        }

        public double WidthColumnEdit
        {
            get { return _widthColumnEdit; }
            set { if (value == _widthColumnEdit) return; _widthColumnEdit = value; OnPropertyChanged(nameof(WidthColumnEdit)); }
        }

        public double WidthColumnManage
        {
            get { return _widthColumnManage; }
            set { if (value == _widthColumnManage) return; _widthColumnManage = value; OnPropertyChanged(nameof(WidthColumnManage)); }
        }
        #endregion Layout

        #region Booking form
        /// <summary>
        /// Set from the local settings in the constructor.
        /// </summary>
        public long DefaultTeamID { get; set; }

        public long DefaultCostragersID { get; set; }

        public WorkSystemType? DefaultWorkSystem { get; set; }

        public ObservableCollection<EnumEnumerationMember> TeamCosttragers { get; } = new ObservableCollection<EnumEnumerationMember>();

        public EnumEnumerationMember SelectedTeamCosttragersListItem { get; set; }

        /// <summary>
        /// The costtrager is matched by ID in the costtragers of the selected team; one that is not
        /// there clears the selection.
        /// </summary>
        public Costtrager SelectedTeamCosttrager
        {
            get { return _selectedTeamCosttrager; }
            set
            {
                // The stored object is the one held in TeamCosttragers with the same ID. A
                // costtrager not in the current team's list, or a null, leaves the selection null.
                _selectedTeamCosttrager = value != null ? (Costtrager)TeamCosttragers.FirstOrDefault(x => x.ID == value.ID)?.Value : null;
                // First cannot fail here, since the previous line only keeps a costtrager found in
                // this same list.
                SelectedTeamCosttragersListItem = _selectedTeamCosttrager != null ? TeamCosttragers.First(x => x.ID == _selectedTeamCosttrager.ID) : null;
                // Both properties are announced on every set, even when the value is unchanged.
                OnPropertyChanged(nameof(SelectedTeamCosttrager));
                OnPropertyChanged(nameof(SelectedTeamCosttragersListItem));
            }
        }

        /// <summary>
        /// Built once per view model from the values of WorkSystemType through the helper.
        /// </summary>
        public List<EnumEnumerationMember> WorkSystems { get; } = Common.Helper.GetEnumValues(typeof(WorkSystemType));

        public EnumEnumerationMember SelectedWorkSystemsListItem { get; set; }

        public WorkSystemType? SelectedWorkSystem
        {
            get { return _selectedWorkSystem; }
            set
            {
                _selectedWorkSystem = value;
                // Matches the boxed enum value with Equals; a null work system clears the list
                // item.
                SelectedWorkSystemsListItem = value != null ? WorkSystems.FirstOrDefault(x => Equals(x.Value, value.Value)) : null;
                OnPropertyChanged(nameof(SelectedWorkSystem));
                OnPropertyChanged(nameof(SelectedWorkSystemsListItem));
            }
        }

        /// <summary>
        /// Fills the costtragers of the chosen team; no team leaves the list empty.
        /// </summary>
        private void InitializeTeamCosttragers(Team team)
        {
            // Cleared first, so calling again with another team replaces the list instead of
            // adding to it. A null team and a null Costtragers list both end with an empty list.
            TeamCosttragers.Clear();
            foreach (var costtrager in team?.Costtragers ?? new List<Costtrager>())
            {
                TeamCosttragers.Add(new EnumEnumerationMember { ID = costtrager.ID, Description = costtrager.Name, Value = costtrager });
            }
            OnPropertyChanged(nameof(TeamCosttragers));
        }

        /// <summary>
        /// No booking of the list is marked as the one being edited.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object worktimeListView)
        {
            // Anything that is not a ListView is ignored.
            if (worktimeListView is ListView listView)
            {
                foreach (var item in listView.Items)
                {
                    // ContainerFromItem gives null for items whose container has not been
                    // generated, such as ones scrolled out of a virtualized list, and those are
                    // skipped.
                    if (listView.ItemContainerGenerator.ContainerFromItem(item) is ListViewItem listViewItem)
                    {
                        listViewItem.AllowDrop = false;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the booking with the given ID and scrolls it into view.
        /// </summary>
        private void ScrollToListViewIndex(ListView worktimeListView, long presenceWorktimeBookingID)
        {
            // An ID not in the day's list changes neither the selection nor the scroll position; a
            // null list view still gets the selection set.
            var model = PresenceWorktimeBookingOfOneDayModels.FirstOrDefault(x => x.ID == presenceWorktimeBookingID);
            if (model != null)
            {
                SelectedPresenceWorktimeBookingModel = model;
                worktimeListView?.ScrollIntoView(model);
            }
        }
        #endregion Booking form

        #region Work time of a day
        private int GetWorktimeDayShouldBe(CommonLayout.Database.Models.User user, PresenceTimeBookingModel presenceTimeBookingModel)
        {
            // Both this and the pause variant read the template entry for the day's weekday; they
            // differ only in asking for work or pause minutes.
            return GetTemplateMinutes(user, presenceTimeBookingModel.DateToday, false);
        }

        private int GetPauseDayShouldBeFromTemplate(CommonLayout.Database.Models.User user, PresenceTimeBookingModel presenceTimeBookingModel)
        {
            return GetTemplateMinutes(user, presenceTimeBookingModel.DateToday, true);
        }

        /// <summary>
        /// The work or pause minutes of the weekday in the user's template, or in the default
        /// template when the user has none.
        /// </summary>
        private int GetTemplateMinutes(CommonLayout.Database.Models.User user, DateTime date, bool pause)
        {
            // The user's own template wins. Only when there is none, or the user is null, is the
            // default template asked for, and if that is null too the day counts 0 minutes.
            WorkTimeUserTemaplate template = user?.WorkTimeTemplate ?? GetDefaultUserWorktimeTemplate();
            if (template == null)
            {
                return 0;
            }
            // Sunday falls to the default branch, the only weekday not listed.
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Monday: return pause ? template.MondayPause : template.MondayWorkTime;
                case DayOfWeek.Tuesday: return pause ? template.TuesdayPause : template.TuesdayWorkTime;
                case DayOfWeek.Wednesday: return pause ? template.WednesdayPause : template.WednesdayWorkTime;
                case DayOfWeek.Thursday: return pause ? template.ThursdayPause : template.ThursdayWorkTime;
                case DayOfWeek.Friday: return pause ? template.FridayPause : template.FridayWorkTime;
                case DayOfWeek.Saturday: return pause ? template.SaturdayPause : template.SaturdayWorkTime;
                default: return pause ? template.SundayPause : template.SundayWorkTime;
            }
        }

        /// <summary>
        /// The automatically counted presence of the day (the active minutes of the booking).
        /// </summary>
        private int GetWorktimeDayIsAutomatic(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            // Counts only when WasPresent is true; the active minutes are truncated to int.
            return presenceTimeBookingModel.WasPresent == true ? (int)presenceTimeBookingModel.ActiveTimeInMinutes : 0;
        }

        /// <summary>
        /// Meeting time is only booked by hand; nothing counts it automatically.
        /// </summary>
        private int GetMeetingTimeDayAutomatic(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            return 0;
        }

        private int GetWorktimeDayIsManual(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            // A day's work minutes go either to this count or to the free-day count, never both.
            // Adding the two therefore gives all booked work: 240 minutes booked on a free day
            // give 0 here and 240 in the free-day count.
            return presenceTimeBookingModel.IsFreeDay ? 0 : GetBookedMinutes(presenceTimeBookingModel, BookingTimeType.Work);
        }

        private int GetWorktimeDayIsManualFreeDay(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            return presenceTimeBookingModel.IsFreeDay ? GetBookedMinutes(presenceTimeBookingModel, BookingTimeType.Work) : 0;
        }

        private int GetMeetingTimeDayManual(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            // Meeting minutes are split between working and free days the same way as work
            // minutes.
            return presenceTimeBookingModel.IsFreeDay ? 0 : GetBookedMinutes(presenceTimeBookingModel, BookingTimeType.Meeting);
        }

        private int GetMeetingTimeDayManualFreeDayFreeDay(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            return presenceTimeBookingModel.IsFreeDay ? GetBookedMinutes(presenceTimeBookingModel, BookingTimeType.Meeting) : 0;
        }

        private int GetPauseTimeDayManual(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            // Pause is counted on free and working days alike, with no split.
            return GetBookedMinutes(presenceTimeBookingModel, BookingTimeType.Pause);
        }

        private static int GetBookedMinutes(PresenceTimeBookingModel presenceTimeBookingModel, BookingTimeType bookingTimeType)
        {
            // Null bookings give 0; otherwise the durations of the matching type are summed and
            // cast to int.
            return (int)(presenceTimeBookingModel.PresenceWorkTimeBookings?.Where(x => x.BookingTimeType == bookingTimeType).Sum(x => x.DurationInMinutes) ?? 0);
        }

        /// <summary>
        /// Start of work as stored on the day, end of work the start plus every booked minute
        /// (work, meeting, pause and business trip). The fields are set directly so that no save
        /// is started.
        /// </summary>
        private void AdjustStartWorkAndFinishWork(PresenceTimeBookingModel presenceTimeBookingModel)
        {
            // Only the time of day of StartWork is kept.
            _startWork = presenceTimeBookingModel.StartWork.TimeOfDay;
            long bookedMinutes = presenceTimeBookingModel.PresenceWorkTimeBookings?.Sum(x => x.DurationInMinutes) ?? 0;
            // The sum wraps at midnight: start 22:00 with 180 booked minutes gives 25:00, which
            // the modulo by ticks per day turns into 01:00.
            _finishWork = TimeSpan.FromTicks((_startWork + TimeSpan.FromMinutes(bookedMinutes)).Ticks % TimeSpan.TicksPerDay);
            // The four time properties are announced by name, since the fields were written
            // without going through their setters.
            OnPropertyChanged(nameof(StartWork));
            OnPropertyChanged(nameof(StartWorkManual));
            OnPropertyChanged(nameof(FinishWork));
            OnPropertyChanged(nameof(FinishWorkManual));
        }
        #endregion Work time of a day

        #region Sums and month report
        /// <summary>
        /// Sums of the selected day, of the days of its month shown in the month view, and of the
        /// month reports of its year, with the texts shown beside them.
        /// </summary>
        private void InitializeWorktimeBookingDiagrams()
        {
            var day = SelectedPresenceTimeBookingModel;
            // Nothing is computed without a selected day, and the previous sums stay as they were.
            if (day == null)
            {
                return;
            }
            // The day's should-be time is taken from the day model itself, not from
            // GetWorktimeDayShouldBe.
            WorktimeDayShouldBe = day.WorktimeDayShouldBe;
            WorktimeDayIsAutomatic = GetWorktimeDayIsAutomatic(day);
            // Adding the free-day part makes this the whole work booked on the day, whether or not
            // it is a free day.
            WorktimeDayIsManual = GetWorktimeDayIsManual(day) + GetWorktimeDayIsManualFreeDay(day);
            MeetingTimeDayAutomatic = GetMeetingTimeDayAutomatic(day);
            MeetingTimeDayManual = GetMeetingTimeDayManual(day) + GetMeetingTimeDayManualFreeDayFreeDay(day);
            PauseTimeDayManual = GetPauseTimeDayManual(day);
            PresenceTypeDayAutomatic = day.PresenceType;

            // Only visible cells of the selected day's month and year are counted; a null cell
            // list counts as empty.
            var monthDays = (PresenceTimeBookingModelsMonthDays ?? new ObservableCollection<PresenceTimeBookingModel>())
                .Where(x => x.IsVisible && x.DateToday.Month == day.DateToday.Month && x.DateToday.Year == day.DateToday.Year).ToList();
            // Free days add no should-be time, while work booked on them still counts in the
            // manual sums below; 20 working days of 480 minutes make 9600.
            WorktimeMonthShouldBe = monthDays.Where(x => !x.IsFreeDay).Sum(x => x.WorktimeDayShouldBe);
            WorktimeMonthIsAutomatic = monthDays.Sum(x => GetWorktimeDayIsAutomatic(x));
            WorktimeMonthIsManual = monthDays.Sum(x => GetWorktimeDayIsManual(x) + GetWorktimeDayIsManualFreeDay(x));
            MeetingTimeMonthAutomatic = monthDays.Sum(x => GetMeetingTimeDayAutomatic(x));
            MeetingTimeMonthManual = monthDays.Sum(x => GetMeetingTimeDayManual(x) + GetMeetingTimeDayManualFreeDayFreeDay(x));

            // The selected day's month is left out of the stored reports because its live sums
            // above stand in for it; with no person, the list is empty.
            var yearReports = (SelectedUserCurrentChildrenIfLeader ?? CurrentUser)?.MonthReports.Where(x => x.Year == day.DateToday.Year && x.Month != day.DateToday.Month).ToList() ?? new List<MonthReport>();
            // A month should-be of 9600 plus two stored reports of 9120 each gives 27840 for the
            // year.
            WorktimeYearShouldBe = WorktimeMonthShouldBe + yearReports.Sum(x => x.ShouldWorkTime);
            WorktimeYearIsAutomatic = WorktimeMonthIsAutomatic + yearReports.Sum(x => x.IsWorkTimeAutomat);
            WorktimeYearIsManual = WorktimeMonthIsManual + yearReports.Sum(x => x.IsWorkTimeManual);
            MeetingTimeYearAutomatic = MeetingTimeMonthAutomatic + yearReports.Sum(x => x.MeetingTimeAutomat);
            MeetingTimeYearManual = MeetingTimeMonthManual + yearReports.Sum(x => x.MeetingTimeManual);

            // The shown worked time is manual work plus manual meeting time, set against the
            // should-be time; the automatic sums do not enter these texts.
            WorktimeInformation = string.Format("{0} / {1}", ToHours(WorktimeDayIsManual + MeetingTimeDayManual), ToHours(WorktimeDayShouldBe));
            WorktimeMonthInformation = string.Format("{0} / {1}", ToHours(WorktimeMonthIsManual + MeetingTimeMonthManual), ToHours(WorktimeMonthShouldBe));
            WorktimeWholeCurrentMonthInformation = string.Format("{0} / {1}", ToHours(WorktimeYearIsManual + MeetingTimeYearManual), ToHours(WorktimeYearShouldBe));
        }

        private static string ToHours(int minutes)
        {
            // Turns minutes into h:mm: 130 gives 2:10 and -90 gives -1:30, since the hours keep
            // the sign and the remaining minutes are taken as absolute.
            return string.Format("{0}:{1:00}", minutes / 60, Math.Abs(minutes % 60));
        }

        /// <summary>
        /// Writes the month sums of the selected day's month into the user's month report, adding
        /// the report when the month has none; lockMonthReport also locks it. A locked month is
        /// left as it is.
        /// </summary>
        private void AdjustMonthReport(bool lockMonthReport)
        {
            // The report belongs to CurrentUser and to the month of the selected day.
            var day = SelectedPresenceTimeBookingModel;
            if (day == null || CurrentUser == null)
            {
                return;
            }
            // All month reports are loaded, blocking, and then filtered here by user, year and
            // month.
            var monthReport = _manageDatabase.GetMonthReportsAsync().Result.FirstOrDefault(x => x.UserId == CurrentUser.ID && x.Year == day.DateToday.Year && x.Month == day.DateToday.Month);
            // A locked report is never overwritten or unlocked by this method.
            if (monthReport != null && monthReport.IsLocked)
            {
                return;
            }
            // isNew is taken before the null case is filled in, and later decides between adding
            // and updating.
            bool isNew = monthReport == null;
            monthReport = monthReport ?? new MonthReport { UserId = CurrentUser.ID, Year = day.DateToday.Year, Month = day.DateToday.Month };
            // The month sums are copied as they stand, so they are those of the last
            // InitializeWorktimeBookingDiagrams run.
            monthReport.ShouldWorkTime = WorktimeMonthShouldBe;
            monthReport.IsWorkTimeManual = WorktimeMonthIsManual;
            monthReport.MeetingTimeManual = MeetingTimeMonthManual;
            monthReport.IsWorkTimeAutomat = WorktimeMonthIsAutomatic;
            monthReport.MeetingTimeAutomat = MeetingTimeMonthAutomatic;
            // With lockMonthReport false, a report that reaches this line stays unlocked, because
            // locked ones returned above.
            monthReport.IsLocked = lockMonthReport;
            if (isNew)
            {
                // Adding and updating both block until the database call finishes.
                _manageDatabase.AddMonthReportAsync(monthReport).Wait();
            }
            else
            {
                _manageDatabase.UpdateMonthReportAsync(monthReport).Wait();
            }
        }
        #endregion Sums and month report
    }
}
