/*
 * Drives an absence page: it shows one month of a user's presence bookings as a Monday-first grid,
 * lets the user pick an absence type with toggle buttons, and marks or unmarks days by clicking
 * them. Marked days collect in two lists, one holding each day's type before the click and one
 * holding the new type, and both lists survive month navigation. Save turns them into a pending
 * absence request plus one copy per responsible, while fast save writes bookings and year report
 * counters directly after a confirmation dialog. CurrentUser drives every calculation, and
 * changing it recomputes the vacation and overtime balances.
 */
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Autofac;
    using BusinessLayout.Configuration.Interfaces;
    using BusinessLayout.Database.Interfaces;
    using BusinessLayout.ObservableObject.Enums;
    using BusinessLayout.ObservableObject.Interfaces;
    using BusinessLayout.Synchronization.Interfaces;
    using CommonLayout.Database.Enums;
    using CommonLayout.Database.Models;
    using CommonLayout.Helpers;
    using CommonLayout.Interfaces;
    using CommonLayout.Synchronization.Interface;
    using Common.Commands;
    using Caldaria.WorkOrganizer.Common.Enums;
    using Caldaria.WorkOrganizer.Common.Plugins;
    using Interfaces.InformationPanels.InformationPanelMain;
    using Caldaria.WorkOrganizer.UserInterface.Common;
    using Caldaria.WorkOrganizer.UserInterface.Common.Models;    
    using UserControls.InformationPanels.InformationPanelMain;
    using ViewModels.CommandPanels.CommandPanelMain;
    using Models.AbsenceRequestModels;
    using Microsoft.WindowsAPICodePack.Dialogs;
    using Common.Localization;
    using MvvmDialogs;
    using Dialogs.Modal.Question;
    using Models.PresenceTiumeBooking;

    /// <summary>
    /// The <see cref="AbsenceAbsenceVM" />.
    /// </summary>
    internal class AbsenceAbsenceVM : BaseMvvmViewModel, IAbsenceAbsenceVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Defines the _manageDatabase.
        /// </summary>
        private readonly IManageDatabase _manageDatabase = null;

        /// <summary>
        /// Defines the _applicationAgent.
        /// </summary>
        private readonly IApplicationAgent _applicationAgent = null;

        /// <summary>
        /// Defines the _manageConfiguration.
        /// </summary>
        private readonly IManageConfiguration _manageConfiguration = null;

        /// <summary>
        /// The _log.
        /// </summary>
        private readonly ILog _log = null;

        /// <summary>
        /// Sends alarms to users when absences are fast-saved for someone else, when team members
        /// must be told, and when responsibles receive a request copy.
        /// </summary>
        private readonly IManageAlarm _manageAlarm = null;

        /// <summary>
        /// Defines the _widthColumnManage.
        /// </summary>
        private double _widthColumnManage = 0;

        /// <summary>
        /// Defines the _currentHeight.
        /// </summary>
        private double _currentHeight = 0;

        /// <summary>
        /// Defines the _widthColumnEdit.
        /// </summary>
        private double _widthColumnEdit = 0;

        /// <summary>
        /// Defines the HEIGHT_OF_COMMANDPANEL.
        /// </summary>
        private const double HEIGHT_OF_COMMANDPANEL = 115;

        /// <summary>
        /// One flag per absence type button. SetAllActiveButtonsOnInactive clears all of them
        /// before a button command sets its own flag, so at most one is true after any button
        /// command.
        /// </summary>
        private bool _isVacationButtonActive = false;
        private bool _isHalfDayVacationButtonActive = false;
        private bool _isHomeOfficeButtonActive = false;
        private bool _isHalfDayVacationAndHomeOfficeButtonActive = false;
        private bool _isOvertimeVacationButtonActive = false;
        private bool _isBusinessTripButtonActive = false;
        private bool _isAnotherAbsenceDayButtonActive = false;
        private bool _isNotPaidVacationButtonActive = false;
        private bool _isWorkPresenceButtonActive = false;
        private bool _isBabyVacationButtonActive = false;
        private bool _isSickWithAcknowledgedButtonActive = false;
        private bool _isSickWithoutAcknowledgedButtonActive = false;
        private bool _isPaidLeaveButtonActive = false;
        /// <summary>
        /// Commands are created lazily on the first read of the matching public property. Each one
        /// forwards to a private Execute method and can always execute.
        /// </summary>
        private readonly Lazy<ICommand> _vacationButtonCommand = null;
        private readonly Lazy<ICommand> _halfDayVacationButtonCommand = null;
        private readonly Lazy<ICommand> _homeOfficeButtonCommand = null;
        private readonly Lazy<ICommand> _halfDayVacationAndHomeOfficeButtonCommand = null;
        private readonly Lazy<ICommand> _overtimeVacationButtonCommand = null;
        private readonly Lazy<ICommand> _businessTripButtonCommand = null;
        private readonly Lazy<ICommand> _anotherAbsenceDayButtonCommand = null;
        private readonly Lazy<ICommand> _notPaidVacationButtonCommand = null;
        private readonly Lazy<ICommand> _workPresenceButtonCommand = null;
        private readonly Lazy<ICommand> _babyVacationButtonCommand = null;
        private readonly Lazy<ICommand> _sickWithAcknowledgedButtonCommand = null;
        private readonly Lazy<ICommand> _sickWithoutAcknowledgedButtonCommand = null;
        private readonly Lazy<ICommand> _paidLeaveButtonCommand = null;
        /// <summary>
        /// Team member picked by a leader, deputy or vacation confirmator. Setting it to a non-null
        /// user makes that user CurrentUser and redraws the calendar for them.
        /// </summary>
        private User _selectedUserCurrentChildrenIfLeader = null;
        /// <summary>
        /// User whose calendar, balances and requests are shown and edited. It differs from the
        /// logged-in user when a leader picks a team member.
        /// </summary>
        private User _currentUser = null;
        /// <summary>
        /// The logged-in user. It is the sender of alarms, and its team roles decide whether the
        /// member picker and the member's work template apply.
        /// </summary>
        private User _currentLoggedUser = null;
        /// <summary>
        /// Heading text of the displayed month, rewritten each time the calendar is rebuilt.
        /// </summary>
        private string _dateBetweenText = string.Empty;
        /// <summary>
        /// Offset in months from the current month for the displayed calendar. 0 is the current
        /// month, -1 the previous one and 2 the month after next.
        /// </summary>
        private int _prefixInMonths = 0;
        private readonly Lazy<ICommand> _nextCalendarArrowCommand = null;
        private readonly Lazy<ICommand> _previousCalendarArrowCommand = null;

        /// <summary>
        /// Active users, read once in the constructor. IsHolyDay looks up per-user free days here,
        /// so changes made later are not seen until a new instance is built.
        /// </summary>
        private IList<CommonLayout.Database.Models.User> _usersFromDatabase = null;
        private readonly Lazy<ICommand> _selectedDayCommand = null;
        private readonly Lazy<ICommand> _saveCommand = null;
        private readonly Lazy<ICommand> _cancelCommand = null;
        private readonly Lazy<ICommand> _fastSaveCommand = null;
        /// <summary>
        /// Shows the confirmation question before a fast save.
        /// </summary>
        private readonly IDialogService _dialogService = null;
        private readonly Lazy<ICommand> _deleteCommand = null;

        /// <summary>
        /// Last user loaded by IsNoWorkTime. It is reused while the requested user ID stays the
        /// same, so a month of calendar days does not reload the user for each day.
        /// </summary>
        private CommonLayout.Database.Models.User _userLocalCache = null;
        /// <summary>
        /// Bound flag telling the view whether the logged-in user leads, deputizes or confirms
        /// sickness in some team. It is set in ViewLoaded.
        /// </summary>
        private bool _isUserTeamLeaderOrDeputy = false;
        /// <summary>
        /// Free days in effect for the last IsHolyDay call: either converted from the user's own
        /// free days, or the shared list.
        /// </summary>
        private IList<FreeDay> _freeDays = new List<FreeDay>();
        /// <summary>
        /// Cache of the shared free days read from the database. An empty result leaves it empty,
        /// so the database is read again on the next call.
        /// </summary>
        private IList<FreeDay> _freeDaysTemplate = new List<FreeDay>();
        /// <summary>
        /// The lock is static, so calendar navigation is serialized across every instance of this
        /// view model, not just this one.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// Wires dependencies, builds all commands, loads the logged-in user as both CurrentUser
        /// and CurrentLoggedUser, reads the active users, sizes the layout, computes balances and
        /// lists the user's requests. Any exception is logged, which leaves the instance partly
        /// initialized.
        /// </summary>
        public AbsenceAbsenceVM(IApplicationAgent applicationAgent , IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, IManageConfiguration manageConfiguration, ILog log, IManageSynchronizationData manageSynchronizationData, IDialogService dialogService, IManageAlarm manageAlarm)
            : base(applicationAgent, manageObservableObject)
        {
            try
            {
                _manageDatabase = manageDatabase;
                _applicationAgent = applicationAgent;
                _manageConfiguration = manageConfiguration;
                _log = log;
                _manageAlarm = manageAlarm;
                _dialogService = dialogService;
                _vacationButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(VacationButtonExecute, () => true)); ;
                _halfDayVacationButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(HalfDayVacationButtonExecute, () => true)); ;
                _homeOfficeButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(HomeOfficeButtonExecute, () => true)); ;
                _halfDayVacationAndHomeOfficeButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(HalfDayVacationAndHomeOfficeButtonExecute, () => true)); ;
                _overtimeVacationButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OvertimeVacationButtonExecute, () => true)); ;
                _businessTripButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(BusinessTripButtonExecute, () => true)); ;
                _anotherAbsenceDayButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AnotherAbsenceDayButtonExecute, () => true)); ;
                _notPaidVacationButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(NotPaidVacationButtonExecute, () => true)); ;
                _workPresenceButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(WorkPresenceButtonExecute, () => true)); ;
                _babyVacationButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(BabyVacationButtonExecute, () => true)); ;
                _sickWithAcknowledgedButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SickWithAcknowledgedButtonExecute, () => true)); ;
                _sickWithoutAcknowledgedButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SickWithoutAcknowledgedButtonExecute, () => true)); ;
                _paidLeaveButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(PaidLeaveButtonExecute, () => true)); ;                               
                // Must exist before ViewLoaded calls InitialUserCurrentChildrenIfLeader, which
                // clears and refills it.
                _userCurrentChildrenIfLeader = new ObservableCollection<EnumEnumerationMember>();
                // Setting CurrentUser already runs CalculateRestVacationCount through its setter.
                // Both users come from the same ID, so IsCurrentLoggedUserEqualToSelectedUser
                // starts true.
                CurrentUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
                // Inactive users are left out, so IsHolyDay finds no entry for them and uses the
                // shared free days instead.
                _usersFromDatabase = _manageDatabase.GetUsersAsync().Result.Where(x=>!x.IsInactive).ToList();
                _nextCalendarArrowCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageNextCalendarArrowCommandExecute, () => true));
                _previousCalendarArrowCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManagePreviousCalendarArrowCommandExecute, () => true));                
                // The manage column gets 40 percent and the edit column 58 percent of the space
                // left beside the command panel.
                WidthColumnManage = GetWidthColumnManageTeams(this._applicationAgent.NavigationPanel.ActualWidth, this._applicationAgent.CurrentCommandPanelWidth);
                // Example: an information panel 800 high leaves 800 - 115 = 685 for the content.
                CurrentHeight = this._applicationAgent.InformationPanel.ActualHeight - HEIGHT_OF_COMMANDPANEL;
                WidthColumnEdit = GetWidthColumnEditTeam(this._applicationAgent.NavigationPanel.ActualWidth, this._applicationAgent.CurrentCommandPanelWidth);                
                _selectedDayCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManageSelectedDayCommandExecute, () => true));
                _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
                // Cancel uses a parameterless RelayCommand, unlike the others, because
                // CancelCommandExecute takes no argument.
                _cancelCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(CancelCommandExecute, () => true));
                _fastSaveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(FastSaveCommandExecute, () => true));
                // Must be created before InitializeAbsenceRequestModelsModels clears and fills it,
                // and before anything reads AbsenceRequestModels.
                _absenceRequestModels = new ObservableCollection<AbsenceRequestModel>();
                _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
                CalculateRestVacationCount();
                InitializeAbsenceRequestModelsModels();
                // Runs with an empty selection, so ResetSelectedAbsenceDay never touches the month
                // list, which does not exist yet at this point.
                SetAllActiveButtonsOnInactive();
            }
            catch (Exception ex)
            {
                _log.Error("AbsenceAbsenceVM.Constructor 100520232031 " + ex.Message, true);
            }            
        }

        /// <summary>
        /// Computes, for CurrentUser, the remaining vacation days and two overtime balances in
        /// minutes from its year and month reports, and writes signed hour texts for the view.
        /// CurrentUser must be non-null and have YearReports and MonthReports collections.
        /// </summary>
        private void CalculateRestVacationCount()
        {
            var yearReportLastYear = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year - 1);
            var yearReportCurrentYear = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
            // Without a report for this year, the full entitlement is shown.
            RestVacationCount = CurrentUser.VacationDaysCountInCurrentYear;
            var vacationDaysCountInLastYearLeft = 0.0;
            if (yearReportLastYear != null)
            {
                // Days left over from last year are the entitlement minus the days used, capped at
                // the entitlement; the cap only matters when the used count is negative. Example:
                // 25 entitled and 20 used gives 5.
                vacationDaysCountInLastYearLeft = CurrentUser.VacationDaysCountInLastYear - yearReportLastYear.CountOfUsedVacation > CurrentUser.VacationDaysCountInLastYear ? CurrentUser.VacationDaysCountInLastYear : CurrentUser.VacationDaysCountInLastYear - yearReportLastYear.CountOfUsedVacation;                
            }

            if (yearReportCurrentYear != null)
            {
                // Remaining days are this year's entitlement plus last year's leftover minus this
                // year's used days, capped at this year's entitlement. Example: 25 + 5 - 8 = 22;
                // with 2 used, 25 + 5 - 2 = 28 is capped to 25.
                RestVacationCount = CurrentUser.VacationDaysCountInCurrentYear + vacationDaysCountInLastYearLeft - yearReportCurrentYear.CountOfUsedVacation > CurrentUser.VacationDaysCountInCurrentYear ? CurrentUser.VacationDaysCountInCurrentYear : CurrentUser.VacationDaysCountInCurrentYear + vacationDaysCountInLastYearLeft - yearReportCurrentYear.CountOfUsedVacation;                

            }
               
            // Picks the reports whose month number equals today's month in any year, plus every
            // locked report. Their overtime minutes are summed into the balance that includes the
            // current month.
            var monthreports = CurrentUser.MonthReports.Where(x => x.Month == DateTime.Today.Month || x.IsLocked);
            var yearreports = CurrentUser.YearReports.ToList();
            double countWorkTimeMinutesNextMonth = 0;
            foreach (var monthReport in monthreports)
            {
                countWorkTimeMinutesNextMonth += monthReport.OverTime;                              
            }

            // Includes only locked months other than the current month of the current year.
            var monthreportsWithoutCurrentMonth = CurrentUser.MonthReports.Where(x => !(x.Month == DateTime.Today.Month && x.Year == DateTime.Today.Year) && x.IsLocked);
            double countWorkTimeMinutes = 0;
            foreach (var monthReport in monthreportsWithoutCurrentMonth)
            {
                countWorkTimeMinutes += monthReport.OverTime;                
            }

            // Overtime vacation minutes are summed from every year report, not just this year's.
            double countOvertimeVacationMinutes = 0;
            foreach (var yearReport in yearreports)
            {
                countOvertimeVacationMinutes += yearReport.CountOfOvertimeVacationMinutes;                
            }

            // A zero overtime total forces the balance to 0, even when overtime vacation was
            // booked.
            if (countWorkTimeMinutesNextMonth == 0)
            {
                SaldoCount = 0;
            }
            else
            {
                // The booked overtime-vacation minutes are subtracted from the total, whatever its
                // sign. Example: 600 - 120 = 480.
                SaldoCount = countWorkTimeMinutesNextMonth - countOvertimeVacationMinutes;
            }

            var currText = string.Empty;

            // The sign is added by hand: '+' for a positive balance, '-' for a negative one and
            // nothing for zero.
            if (SaldoCount < 0)
            {
                currText = "-";
            }
            else if (SaldoCount > 0)
            {
                currText = "+";
            }
            else if (SaldoCount == 0)
            {
                currText = "";
            }
            // The cast to int truncates fractional minutes before formatting; for example, 90.7
            // becomes 90.
            SaldoCountText = currText + StringOperationHelper.GetTimeFormatFromMinutesOnlyHours((int)SaldoCount);               

            if (countWorkTimeMinutes == 0)
            {
                SaldoCountWithoutCurrentMonth = 0;
            }
            else
            {
                // For a negative total the booked minutes are added, and for a positive one they
                // are subtracted. Example: -300 + 120 = -180, and 600 - 120 = 480.
                SaldoCountWithoutCurrentMonth = countWorkTimeMinutes < 0 ? countWorkTimeMinutes + countOvertimeVacationMinutes : countWorkTimeMinutes - countOvertimeVacationMinutes;
            }

            var currentText = string.Empty;

            if (SaldoCountWithoutCurrentMonth < 0)
            {
                currentText = "-";
            }
            else if (SaldoCountWithoutCurrentMonth > 0)
            {
                currentText = "+";
            }
            else if (SaldoCountWithoutCurrentMonth == 0)
            {
                currentText = "";
            }
            // This balance covers only locked months other than the current one. The overtime
            // vacation checks in FastSaveCommandExecute and ValidateAbsenceDays compare against
            // it.
            SaldoCountWithoutCurrentMonthText = currentText + StringOperationHelper.GetTimeFormatFromMinutesOnlyHours((int)SaldoCountWithoutCurrentMonth);
        }

        public bool IsCurrentLoggedUserEqualToSelectedUser
        {
            // Compares by ID, so two loaded objects for the same user count as equal.
            get { return CurrentLoggedUser.ID == CurrentUser.ID; }
        }

        public AbsenceRequestModel SelectedAbsenceRequestModel
        {
            get
            {
                return _selectedAbsenceRequestModel;
            }
            set
            {
                // Equality is by ID. Assigning another object with the same ID keeps the old
                // object and raises no change notification.
                if (value?.ID == _selectedAbsenceRequestModel?.ID)
                    return;
                _selectedAbsenceRequestModel = value;
                OnPropertyChanged(nameof(SelectedAbsenceRequestModel));
            }
        }
        /// <summary>
        /// Overtime balance in minutes that includes the current month's reports; it is set by
        /// CalculateRestVacationCount.
        /// </summary>
        public double SaldoCount
        {
            get
            {
                return _saldoCount;
            }
            set
            {
                if (value == _saldoCount) return;
                _saldoCount = value;
                OnPropertyChanged(nameof(SaldoCount));
            }
        }
        public string SaldoCountText
        {
            get
            {
                return _saldoCountText;
            }
            set
            {
                if (value == _saldoCountText) return;
                _saldoCountText = value;
                OnPropertyChanged(nameof(SaldoCountText));
            }
        }
        /// <summary>
        /// Overtime balance in minutes over locked months other than the current one; the overtime
        /// vacation checks use this value.
        /// </summary>
        public double SaldoCountWithoutCurrentMonth
        {
            get
            {
                return _saldoCountWithoutCurrentMonth;
            }
            set
            {
                if (value == _saldoCountWithoutCurrentMonth) return;
                _saldoCountWithoutCurrentMonth = value;
                OnPropertyChanged(nameof(SaldoCountWithoutCurrentMonth));
            }
        }
        public string SaldoCountWithoutCurrentMonthText
        {
            get
            {
                return _saldoCountWithoutCurrentMonthText;
            }
            set
            {
                if (value == _saldoCountWithoutCurrentMonthText) return;
                _saldoCountWithoutCurrentMonthText = value;
                OnPropertyChanged(nameof(SaldoCountWithoutCurrentMonthText));
            }
        }
        /// <summary>
        /// Remaining vacation days. The value can be fractional, because half-day types count 0.5.
        /// </summary>
        public double RestVacationCount
        {
            get
            {
                return _restVacationCount;
            }
            set
            {
                if (value == _restVacationCount) return;
                _restVacationCount = value;
                OnPropertyChanged(nameof(RestVacationCount));
            }
        }
        /// <summary>
        /// Free text stored on the next absence request; SetAllActiveButtonsOnInactive clears it.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (value == _description) return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
        /// <summary>
        /// Layout sizes are set in the constructor, in ViewLoaded and on a resize refresh.
        /// </summary>
        public double WidthColumnManage
        {
            get
            {
                return _widthColumnManage;
            }
            set
            {
                if (value == _widthColumnManage) return;
                _widthColumnManage = value;
                OnPropertyChanged(nameof(WidthColumnManage));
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
                if (value == _currentHeight) return;
                _currentHeight = value;
                OnPropertyChanged(nameof(CurrentHeight));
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
                if (value == _widthColumnEdit) return;
                _widthColumnEdit = value;
                OnPropertyChanged(nameof(WidthColumnEdit));
            }
        }
        public bool IsUserTeamLeaderOrDeputy
        {
            get
            {
                return _isUserTeamLeaderOrDeputy;
            }
            set
            {
                if (value == _isUserTeamLeaderOrDeputy) return;
                _isUserTeamLeaderOrDeputy = value;
                OnPropertyChanged(nameof(IsUserTeamLeaderOrDeputy));
            }
        }
        /// <summary>
        /// Replaced as a whole by InitializePresenceTimeBookingModelsMonthDays, which raises the
        /// change notification itself because this auto-property does not. It is null until the
        /// first calendar build.
        /// </summary>
        public ObservableCollection<PresenceTimeBookingModel> PresenceTimeBookingModelsMonthDays { get; set; }
        public ObservableCollection<EnumEnumerationMember> UserCurrentChildrenIfLeader
        {
            get
            {
                // Every read replaces the field with a new collection sorted by description. The
                // view therefore gets a fresh instance on each read, and items added to an earlier
                // instance are not kept.
                _userCurrentChildrenIfLeader = new ObservableCollection<EnumEnumerationMember>(_userCurrentChildrenIfLeader.OrderBy(x => x.Description));
                return _userCurrentChildrenIfLeader;
            }
        }
        public User SelectedUserCurrentChildrenIfLeader
        {
            get { return _selectedUserCurrentChildrenIfLeader; }
            set
            {
                // Reference comparison, so the same user loaded twice counts as a change.
                if (value == _selectedUserCurrentChildrenIfLeader) return;
                _selectedUserCurrentChildrenIfLeader = value;
                if (value != null)
                {
                    // Switching the target user recomputes the balances through the CurrentUser
                    // setter.
                    CurrentUser = value;
                }

                OnPropertyChanged(nameof(SelectedUserCurrentChildrenIfLeader));

                // A null selection keeps the previous CurrentUser and calendar.
                if (value != null)
                {
                    InitializePresenceTimeBookingModelsMonthDays(value);
                }
            }
        }
        public User CurrentUser
        {
            get { return _currentUser; }
            set
            {
                if (value == _currentUser) return;
                _currentUser = value;
                OnPropertyChanged(nameof(CurrentUser));
                // Balances depend on the new user's reports, so they are recomputed before the
                // view is told that the equality flag may have changed.
                CalculateRestVacationCount();
                OnPropertyChanged(nameof(IsCurrentLoggedUserEqualToSelectedUser));
            }
        }
        public User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                if (value == _currentLoggedUser) return;
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }
        public string DateBetweenText
        {
            get
            {
                return _dateBetweenText;
            }
            set
            {
                if (value == _dateBetweenText) return;
                _dateBetweenText = value;
                OnPropertyChanged(nameof(DateBetweenText));
            }
        }

        /// <summary>
        /// Raises no change notification; the arrow commands rebuild the calendar right after
        /// changing it.
        /// </summary>
        public int PrefixInMonths
        {
            get
            {
                return _prefixInMonths;
            }
            set
            {
                if (value == _prefixInMonths) return;
                _prefixInMonths = value;
            }
        }

        /// <summary>
        /// Set by the button flag setters and by ViewLoaded, and raises no change notification.
        /// ManageSelectedDayCommandExecute stamps this type on clicked days.
        /// </summary>
        public PresenceType SelectedPresenceType
        {
            get { return _selectedPresenceType; }
            set
            {
                if (value == _selectedPresenceType) return;
                _selectedPresenceType = value;
            }
        }

        public bool IsVacationButtonActive
        {
            get
            {
                return _isVacationButtonActive;
            }
            set
            {
                if (value == _isVacationButtonActive) return;
                _isVacationButtonActive = value;
                // The presence type is set whenever the flag changes, including a change to false.
                // The flag set to true last therefore decides SelectedPresenceType.
                SelectedPresenceType = PresenceType.Vacation;
                OnPropertyChanged(nameof(IsVacationButtonActive));
            }
        }
        public bool IsHalfDayVacationButtonActive
        {
            get
            {
                return _isHalfDayVacationButtonActive;
            }
            set
            {
                if (value == _isHalfDayVacationButtonActive) return;
                _isHalfDayVacationButtonActive = value;
                // A half-day type makes GetWorkTime and the vacation checks count each marked day
                // as half.
                SelectedPresenceType = PresenceType.HalfDayVacation;
                OnPropertyChanged(nameof(IsHalfDayVacationButtonActive));
            }
        }
        public bool IsHomeOfficeButtonActive
        {
            get
            {
                return _isHomeOfficeButtonActive;
            }
            set
            {
                if (value == _isHomeOfficeButtonActive) return;
                _isHomeOfficeButtonActive = value;
                SelectedPresenceType = PresenceType.HomeOffice;
                OnPropertyChanged(nameof(IsHomeOfficeButtonActive));
            }
        }
        public bool IsHalfDayVacationAndHomeOfficeButtonActive
        {
            get
            {
                return _isHalfDayVacationAndHomeOfficeButtonActive;
            }
            set
            {
                if (value == _isHalfDayVacationAndHomeOfficeButtonActive) return;
                _isHalfDayVacationAndHomeOfficeButtonActive = value;
                // Counted as half a vacation day, like HalfDayVacation.
                SelectedPresenceType = PresenceType.HalfDayVacationHomeOffice;
                OnPropertyChanged(nameof(IsHalfDayVacationAndHomeOfficeButtonActive));
            }
        }
        public bool IsOvertimeVacationButtonActive
        {
            get
            {
                return _isOvertimeVacationButtonActive;
            }
            set
            {
                if (value == _isOvertimeVacationButtonActive) return;
                _isOvertimeVacationButtonActive = value;
                // Days marked with this type are charged against overtime minutes rather than
                // vacation days.
                SelectedPresenceType = PresenceType.OvertimeVacation;
                OnPropertyChanged(nameof(IsOvertimeVacationButtonActive));
            }
        }
        public bool IsBusinessTripButtonActive
        {
            get
            {
                return _isBusinessTripButtonActive;
            }
            set
            {
                if (value == _isBusinessTripButtonActive) return;
                _isBusinessTripButtonActive = value;
                SelectedPresenceType = PresenceType.BusinessTrip;
                OnPropertyChanged(nameof(IsBusinessTripButtonActive));
            }
        }
        public bool IsAnotherAbsenceDayButtonActive
        {
            get
            {
                return _isAnotherAbsenceDayButtonActive;
            }
            set
            {
                if (value == _isAnotherAbsenceDayButtonActive) return;
                _isAnotherAbsenceDayButtonActive = value;
                SelectedPresenceType = PresenceType.AnotherAbsenceDay;
                OnPropertyChanged(nameof(IsAnotherAbsenceDayButtonActive));
            }
        }
        public bool IsNotPaidVacationButtonActive
        {
            get
            {
                return _isNotPaidVacationButtonActive;
            }
            set
            {
                if (value == _isNotPaidVacationButtonActive) return;
                _isNotPaidVacationButtonActive = value;
                SelectedPresenceType = PresenceType.NotPaidVacation;
                OnPropertyChanged(nameof(IsNotPaidVacationButtonActive));
            }
        }
        public bool IsWorkPresenceButtonActive
        {
            get
            {
                return _isWorkPresenceButtonActive;
            }
            set
            {
                if (value == _isWorkPresenceButtonActive) return;
                _isWorkPresenceButtonActive = value;
                // Selecting Work is the only way a NoPresenceDay can be toggled in
                // ManageSelectedDayCommandExecute.
                SelectedPresenceType = PresenceType.Work;
                OnPropertyChanged(nameof(IsWorkPresenceButtonActive));
            }
        }
        public bool IsBabyVacationButtonActive
        {
            get
            {
                return _isBabyVacationButtonActive;
            }
            set
            {
                if (value == _isBabyVacationButtonActive) return;
                _isBabyVacationButtonActive = value;
                SelectedPresenceType = PresenceType.BabyVacation;
                OnPropertyChanged(nameof(IsBabyVacationButtonActive));
            }
        }
        public bool IsSickWithAcknowledgedButtonActive
        {
            get
            {
                return _isSickWithAcknowledgedButtonActive;
            }
            set
            {
                if (value == _isSickWithAcknowledgedButtonActive) return;
                _isSickWithAcknowledgedButtonActive = value;
                // Neither save path changes any counter for this type.
                SelectedPresenceType = PresenceType.SickWithAcknowledged;
                OnPropertyChanged(nameof(IsSickWithAcknowledgedButtonActive));
            }
        }
        public bool IsSickWithoutAcknowledgedButtonActive
        {
            get
            {
                return _isSickWithoutAcknowledgedButtonActive;
            }
            set
            {
                if (value == _isSickWithoutAcknowledgedButtonActive) return;
                _isSickWithoutAcknowledgedButtonActive = value;
                // Charged against the user's allowance of sick days without acknowledgment.
                SelectedPresenceType = PresenceType.SickWithoutAcknowledged;
                OnPropertyChanged(nameof(IsSickWithoutAcknowledgedButtonActive));
            }
        }
        public bool IsPaidLeaveButtonActive
        {
            get
            {
                return _isPaidLeaveButtonActive;
            }
            set
            {
                if (value == _isPaidLeaveButtonActive) return;
                _isPaidLeaveButtonActive = value;
                SelectedPresenceType = PresenceType.PaidLeave;
                OnPropertyChanged(nameof(IsPaidLeaveButtonActive));
            }
        }


        private List<PresenceTimeBookingModel> _originalRequestAbsencesPresenceTimeBookingModels = null;        
        /// <summary>
        /// Snapshots of clicked days with the type they had before the first click, one per date.
        /// They restore the calendar on deselect or cancel, and are stored as the request's
        /// original bookings.
        /// </summary>
        public List<PresenceTimeBookingModel> OriginalRequestAbsencesPresenceTimeBookingModels
        {
            get
            {
                // Created on first read, so the getter never returns null.
                if (_originalRequestAbsencesPresenceTimeBookingModels == null)
                    _originalRequestAbsencesPresenceTimeBookingModels = new List<PresenceTimeBookingModel>();
                return _originalRequestAbsencesPresenceTimeBookingModels;
            }
        }

        private List<PresenceTimeBookingModel> _selectedAbsencesPresenceTimeBookingModels = null;
        /// <summary>
        /// Calendar models currently marked, carrying the new presence type. The type of the first
        /// entry decides which counters save and fast save check.
        /// </summary>
        public List<PresenceTimeBookingModel> SelectedAbsencesPresenceTimeBookingModels
        {
            get
            {
                if (_selectedAbsencesPresenceTimeBookingModels == null)
                    _selectedAbsencesPresenceTimeBookingModels= new List<PresenceTimeBookingModel>();
                return _selectedAbsencesPresenceTimeBookingModels;
            }
        }
        private string _description = string.Empty;
        private double _saldoCount = 0;
        private double _restVacationCount = 0;
        private string _saldoCountText = string.Empty;
        private double _saldoCountWithoutCurrentMonth = 0;
        private string _saldoCountWithoutCurrentMonthText = string.Empty;
        /// <summary>
        /// Filled by InitialUserCurrentChildrenIfLeader; it is created in the constructor before
        /// any read.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _userCurrentChildrenIfLeader = null;
        /// <summary>
        /// Backing list for AbsenceRequestModels, reordered on each read of that property.
        /// </summary>
        private ObservableCollection<AbsenceRequestModel> _absenceRequestModels = null;
        private AbsenceRequestModel _selectedAbsenceRequestModel = null;
        /// <summary>
        /// Starts as Work until ViewLoaded switches it to Vacation.
        /// </summary>
        private PresenceType _selectedPresenceType = PresenceType.Work;

        /// <summary>
        /// Deletes the selected request. While the request is still Requested, it also deletes the
        /// responsibles' copies and the alarms that share its GUID, as created by
        /// SaveCommandExecute. With no selection, the null access throws and the exception is
        /// logged.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                var idOfSelectedAbsenceRequestModel = SelectedAbsenceRequestModel.ID;
                // Decided requests keep their copies and alarms; only the request itself is
                // deleted below.
                if (SelectedAbsenceRequestModel.Status == AbsenceDecisionType.Requested)
                {
                    var absenceRequests = _manageDatabase.GetAbsenceRequestsAsync().Result.Where(x
                        => x.GUID == SelectedAbsenceRequestModel.GUID && x.IsCopy == true);

                    foreach (var absenceRequest in absenceRequests)
                    {
                        _manageDatabase.DeleteAbsenceRequestAsync(absenceRequest.ID);
                    }

                    var alarms = _manageDatabase.GetAlarmsAsync().Result.Where(x
                        => x.GUID == SelectedAbsenceRequestModel.GUID);
                    if(alarms!= null)
                    {
                        foreach (var alarm in alarms)
                        {
                            _manageDatabase.DeleteAlarm(alarm.ID);
                        }
                            
                    }                    
                    
                }

                // Looked up by ID because the selected model object need not be the instance held
                // in the list.
                var selectedAbsenceRequestModel = _absenceRequestModels.FirstOrDefault(x => x.ID == SelectedAbsenceRequestModel.ID);                
                _absenceRequestModels.Remove(selectedAbsenceRequestModel);
                _manageDatabase.DeleteAbsenceRequestAsync(idOfSelectedAbsenceRequestModel);
                _log.Info("The absenceRequestModels was deleted", true);
                // Notifying makes the view read AbsenceRequestModels again, which reorders and
                // renumbers the remaining items.
                OnPropertyChanged(nameof(AbsenceRequestModels));
            }
            catch (Exception exc)
            {
                _log.Error(exc.Message, true);
            }            
        }

        public ObservableCollection<AbsenceRequestModel> AbsenceRequestModels
        {
            get
            {
                var counting = 0;
                // Each read rebuilds the collection sorted by descending ID and renumbers Index
                // from 0. Example: IDs 7, 3 and 9 become 9, 7 and 3, with indexes 0, 1 and 2.
                _absenceRequestModels = new ObservableCollection<AbsenceRequestModel>(_absenceRequestModels.OrderByDescending(x => x.ID));
                foreach (var m in _absenceRequestModels)
                {
                    m.Index = counting ++;
                }
                return _absenceRequestModels;
            }            
        }

        public ICommand NextCalendarArrowCommand
        {
            // Each command property creates its command on the first read and returns that same
            // instance afterwards.
            get { return _nextCalendarArrowCommand.Value; }
        }

        public ICommand PreviousCalendarArrowCommand
        {
            get { return _previousCalendarArrowCommand.Value; }
        }

        public ICommand VacationButtonCommand
        {
            get { return _vacationButtonCommand.Value; }
        }

        public ICommand HalfDayVacationButtonCommand
        {
            get { return _halfDayVacationButtonCommand.Value; }
        }

        public ICommand HomeOfficeButtonCommand
        {
            get { return _homeOfficeButtonCommand.Value; }
        }

        public ICommand HalfDayVacationAndHomeOfficeButtonCommand
        {
            get { return _halfDayVacationAndHomeOfficeButtonCommand.Value; }
        }

        public ICommand OvertimeVacationButtonCommand
        {
            get { return _overtimeVacationButtonCommand.Value; }
        }

        public ICommand BusinessTripButtonCommand
        {
            get { return _businessTripButtonCommand.Value; }
        }

        public ICommand AnotherAbsenceDayButtonCommand
        {
            get { return _anotherAbsenceDayButtonCommand.Value; }
        }

        public ICommand NotPaidVacationButtonCommand
        {
            get { return _notPaidVacationButtonCommand.Value; }
        }

        public ICommand WorkPresenceButtonCommand
        {
            get { return _workPresenceButtonCommand.Value; }
        }

        public ICommand BabyVacationButtonCommand
        {
            get { return _babyVacationButtonCommand.Value; }
        }

        public ICommand SickWithAcknowledgedButtonCommand
        {
            get { return _sickWithAcknowledgedButtonCommand.Value; }
        }

        public ICommand SickWithoutAcknowledgedButtonCommand
        {
            get { return _sickWithoutAcknowledgedButtonCommand.Value; }
        }

        public ICommand PaidLeaveButtonCommand
        {
            get { return _paidLeaveButtonCommand.Value; }
        }

        public ICommand SelectedDayCommand
        {
            // Receives the clicked day model from the view as its parameter.
            get { return _selectedDayCommand.Value; }
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand.Value; }
        }

        public ICommand FastSaveCommand
        {
            // Applies the marked days at once, without creating a request.
            get { return _fastSaveCommand.Value; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand.Value; }
        }

        public ICommand DeleteCommand
        {
            get { return _deleteCommand.Value; }
        }

        /// <summary>
        /// Rebuilds the request list from CurrentUser's own requests that are not copies and were
        /// updated within the two years before today. A failure logs a translated warning and
        /// leaves the list as far as it was filled.
        /// </summary>
        private void InitializeAbsenceRequestModelsModels()
        {
            try
            {
                _absenceRequestModels.Clear();
                if (CurrentUser.AbsenceRequests != null && CurrentUser.AbsenceRequests.Count > 0)
                {
                    // Copies made for responsibles share a GUID with their original and are left
                    // out through IsCopy. Requests whose RequestedBy is another user are left out
                    // as well.
                    var absenceRequest = CurrentUser.AbsenceRequests.Where(x => x.RequestedBy.ID == CurrentUser.ID && x.UpdatedDate > DateTime.Today.AddYears(-2) && !x.IsCopy);

                    foreach (var ar in absenceRequest)
                    {
                        // Count is the number of requested day bookings. Both day lists come from
                        // those same bookings, sorted by date.
                        _absenceRequestModels.Add(new AbsenceRequestModel()
                        {
                            ID = ar.ID,
                            UpdatedDate = ar.UpdatedDate,
                            Count = ar.RequestedAbsencePresenceTimeBookings.Count,
                            Status = ar.AbsenceDecisionType,
                            AbsenceType = ar.AbsenceType,
                            Description = ar.Description,
                            GUID = ar.GUID,
                            AbsenceResponsibles = ar.AbsenceResponsibles,
                            RequestedDateTimedays = GetRequestedDateTimedays(ar.RequestedAbsencePresenceTimeBookings),
                            RequestedStringDateTimeDays = GetRequestedStringDateTimeDays(ar.RequestedAbsencePresenceTimeBookings)                            
                        });
                    }
                }
                
                OnPropertyChanged(nameof(AbsenceRequestModels));
            }
            catch(Exception ex )
            {
                _log.Warning(LanguageTranslator.Instance["Presence.AbsenceAbsenceVM.InitializeAbsenceRequest"], true);
            }  
            
        }

        /// <summary>
        /// Formats each requested date, in ascending order, as day, full month name, year and
        /// weekday name, using the current culture.
        /// </summary>
        private ObservableCollection<string> GetRequestedStringDateTimeDays(ICollection<AbsencePresenceTimeBooking> requestedAbsencePresenceTimeBookings)
        {
            var localObservalbeCollection = new ObservableCollection<string>();
            foreach (var pr in GetRequestedDateTimedays(requestedAbsencePresenceTimeBookings))
            {
                localObservalbeCollection.Add(pr.ToString("dd MMMM yyyy, dddd"));
            }               
            return localObservalbeCollection;
        }

        /// <summary>
        /// Collects the dates of the requested bookings and sorts them ascending by ticks.
        /// </summary>
        private ObservableCollection<DateTime> GetRequestedDateTimedays(ICollection<AbsencePresenceTimeBooking> requestedAbsencePresenceTimeBookings)
        {
            var localObservalbeCollection = new ObservableCollection<DateTime>();
            foreach (var pr in requestedAbsencePresenceTimeBookings)
            {                
                localObservalbeCollection.Add(pr.DateToday);
            }
            var inOrder = new ObservableCollection<DateTime>(localObservalbeCollection.OrderBy(x => x.Ticks));
            return inOrder;
        }

        /// <summary>
        /// Applies the marked days directly. It first gives back the counters of each day's
        /// original type and resets those bookings to Work. It then charges counters for the new
        /// type, writes each marked day's booking, sends alarms and refreshes the page. The type of
        /// the first marked day decides which counter is charged for all of them.
        /// </summary>
        private void FastSaveCommandExecute(object obj)
        {

            // The list getter never returns null, so in practice this rejects an empty selection
            // with a translated info message.
            if(SelectedAbsencesPresenceTimeBookingModels == null || SelectedAbsencesPresenceTimeBookingModels.Count == 0)
            {
                _log.Info(LanguageTranslator.Instance["Absence.YouMustSelectSomeDays"], true);
                return;
            }
            var inputModel = new QuestionDialogViewModel(LanguageTranslator.Instance["Absence.Absence.ImmediatelySeetingAbsence"], string.Format(LanguageTranslator.Instance["Absence.Absence.DoYouReallyWantToSetTheAbsenceWithoutTheProcess"], "text else TEST"));
            // Anything other than an explicit true from the dialog, including null, cancels the
            // fast save.
            if (_dialogService.ShowCustomDialog<QuestionDialog>(this, inputModel) != true)
            {                
                return;
            }

            // Gives back the counters of each day's original type, so the old absence is not
            // counted twice once the day is replaced.
            foreach (var originalDay in OriginalRequestAbsencesPresenceTimeBookingModels)
            {
                // Days without a stored booking have nothing to give back and are skipped.
                var presenceTimeBooking = CurrentUser.PresenceTimeBookings.FirstOrDefault(x => x.DateToday.Date.CompareTo(originalDay.DateToday.Date) == 0);
                if(presenceTimeBooking != null)
                {
                    switch (originalDay.PresenceType)
                    {
                        case PresenceType.Vacation:
                            var yearReport = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                            // Creates the current-year report when it is missing. The lookup is
                            // repeated afterwards because the code below reads the report without
                            // a null check.
                            if (yearReport == null)
                            {
                                var newYearReport = new YearReport();
                                newYearReport.User = CurrentUser;
                                newYearReport.Year = DateTime.Today.Year;
                                _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                            }
                            yearReport = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                            
                            // Decremented only while the count is positive.
                            if (yearReport.CountOfUsedVacation > 0)
                            {
                                yearReport.CountOfUsedVacation--;
                                _manageDatabase.UpdateUserYearReportAsync(yearReport);
                            }
                            break;
                        case PresenceType.HalfDayVacation:
                        case PresenceType.HalfDayVacationHomeOffice:
                            var yearReport2 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                            if (yearReport2 == null)
                            {
                                var newYearReport = new YearReport();
                                newYearReport.User = CurrentUser;
                                newYearReport.Year = DateTime.Today.Year;
                                _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                            }
                            yearReport2 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);

                            // Half-day types give back 0.5 days, but only when at least 0.5 are
                            // recorded.
                            if (yearReport2.CountOfUsedVacation >= 0.5)
                            {
                                yearReport2.CountOfUsedVacation -= 0.5;
                                _manageDatabase.UpdateUserYearReportAsync(yearReport2);
                            }
                            break;
                        case PresenceType.SickWithoutAcknowledged:
                            var yearReport3 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                            if (yearReport3 == null)
                            {
                                var newYearReport = new YearReport();
                                newYearReport.User = CurrentUser;
                                newYearReport.Year = DateTime.Today.Year;
                                _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                            }
                            yearReport3 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);

                            // Gives back one sick day without acknowledgment when any are
                            // recorded.
                            if (yearReport3.CountOfUsedSickWithoutAcknowledged > 0)
                            {
                                yearReport3.CountOfUsedSickWithoutAcknowledged--;
                                _manageDatabase.UpdateUserYearReportAsync(yearReport3);
                            }
                            break;
                        case PresenceType.OvertimeVacation:
                            var yearReport4 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                            if (yearReport4 == null)
                            {
                                var newYearReport = new YearReport();
                                newYearReport.User = CurrentUser;
                                newYearReport.Year = DateTime.Today.Year;
                                _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                            }
                            yearReport4 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                            
                            int worketimePerDay = 0;
                            // The day's template work minutes are taken back off the booked
                            // overtime vacation minutes; days that GetWorktimeOfTheDay excludes
                            // give 0.
                            worketimePerDay += GetWorktimeOfTheDay(CurrentUser, originalDay);

                                yearReport4.CountOfOvertimeVacationMinutes -= worketimePerDay;
                                _manageDatabase.UpdateUserYearReportAsync(yearReport4);
                            break;
                        // These types keep no counters, so only the booking reset below applies to
                        // them. Types not listed here also change no counter.
                        case PresenceType.HomeOffice:
                        case PresenceType.SickWithAcknowledged:
                            break;
                    }

                    // Each original day with a booking returns to Work and unconfirmed. The loop
                    // below then overwrites the days that are also marked with their new type.
                    presenceTimeBooking.PresenceType = PresenceType.Work;
                    presenceTimeBooking.AbsenceIsConfirmed = false;
                    _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);
                }
                
            }

            // Only the first marked day's type is checked, and all marked days are charged as that
            // type.
            switch (SelectedAbsencesPresenceTimeBookingModels[0].PresenceType)
            {
                case PresenceType.Vacation:

                    var yearReport = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    if (yearReport == null)
                    {
                        var newYearReport = new YearReport();
                        newYearReport.User = CurrentUser;
                        newYearReport.Year = DateTime.Today.Year;
                        _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                    }
                    yearReport = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    // Example: 25 entitled, 20 used and 3 marked gives 25 - 23 = 2, so the days
                    // are charged. With 24 used, the result is -2 and the method stops with an
                    // error.
                    var leftDays = CurrentUser.VacationDaysCountInCurrentYear - (yearReport.CountOfUsedVacation + SelectedAbsencesPresenceTimeBookingModels.Count);

                    if (leftDays >= 0)
                    {
                        yearReport.CountOfUsedVacation += SelectedAbsencesPresenceTimeBookingModels.Count ;
                        _manageDatabase.UpdateUserYearReportAsync(yearReport);
                    }
                    else
                    {
                        // The message shows the days still available and the number of days
                        // requested.
                        _log.Error(string.Format(LanguageTranslator.Instance["Absence.YouHaveGotNoVacationLeftVacationDays{0}RequestedVAcationDays{1}"], CurrentUser.VacationDaysCountInCurrentYear - yearReport.CountOfUsedVacation , SelectedAbsencesPresenceTimeBookingModels.Count ), true);
                        return;
                    }

                    break;
                case PresenceType.HalfDayVacation:
                case PresenceType.HalfDayVacationHomeOffice:
                    var yearReport2 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    if (yearReport2 == null)
                    {
                        var newYearReport = new YearReport();
                        newYearReport.User = CurrentUser;
                        newYearReport.Year = DateTime.Today.Year;
                        _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                    }

                    yearReport2 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    // Each marked day counts 0.5, so 3 marked days use 1.5.
                    var days2 = CurrentUser.VacationDaysCountInCurrentYear - (yearReport2.CountOfUsedVacation + (SelectedAbsencesPresenceTimeBookingModels.Count * 0.5));

                    if (days2 >= 0)
                    {
                        yearReport2.CountOfUsedVacation += SelectedAbsencesPresenceTimeBookingModels.Count * 0.5;
                            _manageDatabase.UpdateUserYearReportAsync(yearReport2);
                    }
                    else
                    {
                        _log.Error(string.Format(LanguageTranslator.Instance["Absence.YouHaveGotNoVacationLeftVacationDays{0}RequestedVAcationDays{1}"], CurrentUser.VacationDaysCountInCurrentYear - yearReport2.CountOfUsedVacation, (SelectedAbsencesPresenceTimeBookingModels.Count * 0.5)), true);
                        return;
                    }

                    break;
                case PresenceType.OvertimeVacation:
                    var yearReport3 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    if (yearReport3 == null)
                    {
                        var newYearReport = new YearReport();
                        newYearReport.User = CurrentUser;
                        newYearReport.Year = DateTime.Today.Year;
                        _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();                        
                    }

                    yearReport3 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    // Sums the template work minutes of all marked days; despite its name, this is
                    // the total for the whole selection.
                    int worketimePerDay = 0;
                    foreach(var selectedDay in SelectedAbsencesPresenceTimeBookingModels)
                    {
                        worketimePerDay += GetWorktimeOfTheDay(CurrentUser, selectedDay);
                    }

                    // Needs a positive balance over locked months other than the current one that
                    // covers the total. Example: 600 available and 480 needed gives 1.25, so 480
                    // minutes are booked. With 300 available the ratio is 0.625 and the method
                    // stops.
                    if (SaldoCountWithoutCurrentMonth > 0)
                    {
                        var minuten = SaldoCountWithoutCurrentMonth;
                        if (minuten/ worketimePerDay >= 1 )
                        {
                            yearReport3.CountOfOvertimeVacationMinutes += worketimePerDay;
                            _manageDatabase.UpdateUserYearReportAsync(yearReport3);
                        }
                        else
                        {
                            _log.Error(LanguageTranslator.Instance["Absence.YouHaveGotNoOvertimeVacation"], true);
                            return;
                        }
                    }
                    else
                    {
                        // Reached when the balance is zero or negative, with a message distinct
                        // from the one for a balance that is too small.
                        _log.Error(LanguageTranslator.Instance["Absence.YouHaveGotNoOvertimeToBookOvertimeVacation"], true);
                        return;
                    }

                    break;
                case PresenceType.SickWithoutAcknowledged:
                    var yearReport4 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    if (yearReport4 == null)
                    {
                        var newYearReport = new YearReport();
                        newYearReport.User = CurrentUser;
                        newYearReport.Year = DateTime.Today.Year;
                        _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                    }

                    yearReport4 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    // Example: an allowance of 3 with 1 used and 2 marked gives 0, which is still
                    // allowed.
                    var days = CurrentUser.CountOfSicknessWithoutAcknowledgment - (yearReport4.CountOfUsedSickWithoutAcknowledged + SelectedAbsencesPresenceTimeBookingModels.Count);

                    if (days >= 0)
                    {
                        yearReport4.CountOfUsedSickWithoutAcknowledged +=  SelectedAbsencesPresenceTimeBookingModels.Count;
                        _manageDatabase.UpdateUserYearReportAsync(yearReport4);
                    }
                    else
                    {
                        var amount = days < 0 ? 0 : days;
                        _log.Error(string.Format(LanguageTranslator.Instance["Absence.YouHaveGot{0}SicknesDaysWithoutAcknowledged"], amount), true);
                        return;
                    }

                    break;

                // Types without counters only need their bookings written below.
                case PresenceType.HomeOffice:
                case PresenceType.SickWithAcknowledged:
                case PresenceType.Work:
                case PresenceType.BusinessTrip:
                case PresenceType.BabyVacation:
                case PresenceType.NotPaidVacation:
                case PresenceType.PaidLeave:
                case PresenceType.AnotherAbsenceDay:
                    break;

            }


            // A missing booking is created through the database and read back from
            // CurrentUser.PresenceTimeBookings. Each booking gets its marked type and counts as
            // confirmed unless that type is Work.
            foreach (var vacationDay in SelectedAbsencesPresenceTimeBookingModels)
            {
                var presenceTimeBooking = CurrentUser.PresenceTimeBookings.FirstOrDefault(x => x.DateToday.Date.CompareTo(vacationDay.DateToday.Date) == 0);
                if (presenceTimeBooking == null)
                {
                    _manageDatabase.AddOrUpdatePresenceTimeBookingCurrentDateToday(CurrentUser.ID, vacationDay.DateToday.Date).Wait();
                    presenceTimeBooking = CurrentUser.PresenceTimeBookings.FirstOrDefault(x => x.DateToday.Date.CompareTo(vacationDay.DateToday.Date) == 0);
                }
                presenceTimeBooking.PresenceType = vacationDay.PresenceType;
                if (presenceTimeBooking.PresenceType == PresenceType.Work)
                {
                    presenceTimeBooking.AbsenceIsConfirmed = false;
                }
                else
                {
                    presenceTimeBooking.AbsenceIsConfirmed = true;
                }
                _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);
            }

            // A leader saving for a team member sends that member an alarm.
            if (CurrentLoggedUser.ID != CurrentUser.ID)
            {
                _manageAlarm.SendAlarmToUser(CurrentLoggedUser, CurrentUser, AlarmEventType.Task, typeof(AbsenceAbsenceUC), typeof(CommandPanelMainVM), "Vacation confirmed", AlarmType.ObservableObject);
            }

            // Same team choice as in GetAbsenceResponsibles: the primary team only when the user
            // belongs to more than one team, otherwise the first team.
            Team teamOfCurrentUser = null;
            if (CurrentUser.PrimaryTeam != null && CurrentUser.Teams.Count > 1)
            {
                teamOfCurrentUser = CurrentUser.PrimaryTeam;
            }
            else
            {
                teamOfCurrentUser = CurrentUser.Teams.FirstOrDefault();
            }

            if (teamOfCurrentUser != null)
            {
                foreach (var user in teamOfCurrentUser.Members)
                {
                    if(!(SelectedAbsencesPresenceTimeBookingModels[0].PresenceType == PresenceType.BusinessTrip && SelectedAbsencesPresenceTimeBookingModels[0].PresenceType == PresenceType.HalfDayVacation && SelectedAbsencesPresenceTimeBookingModels[0].PresenceType == PresenceType.HalfDayVacationHomeOffice && SelectedAbsencesPresenceTimeBookingModels[0].PresenceType == PresenceType.HomeOffice && SelectedAbsencesPresenceTimeBookingModels[0].PresenceType == PresenceType.Work) || !(SelectedAbsencesPresenceTimeBookingModels[0].PresenceType == PresenceType.HalfDayVacationHomeOffice))
                    {
                        // Neither the person saving nor the affected user is notified here. The
                        // message names the affected user and the localized description of the
                        // first marked day's type.
                        if (user.ID != CurrentLoggedUser.ID && user.ID != CurrentUser.ID)
                            _manageAlarm.SendAlarmToUser(CurrentLoggedUser, user, AlarmEventType.Task, typeof(PresenceUC), typeof(CommandPanelMainVM), "User " + CurrentUser.FirstName + " " + CurrentUser.LastName + " : " + Common.Helper.GetDescriptionFromEnumValue(SelectedAbsencesPresenceTimeBookingModels[0].PresenceType, typeof(PresenceType)), AlarmType.ObservableObject);
                    }                    
                }
            }
            // Recomputes balances, drops the pending selection, and rebuilds the calendar and
            // request list so they show the stored state.
            CalculateRestVacationCount();
            OriginalRequestAbsencesPresenceTimeBookingModels.Clear();
            SelectedAbsencesPresenceTimeBookingModels.Clear();
            InitializePresenceTimeBookingModelsMonthDays(CurrentUser);
            InitializeAbsenceRequestModelsModels();
        }

        private void CancelCommandExecute()
        {
            // Clears the type buttons and the description, and reverts every marked day in the
            // calendar.
            SetAllActiveButtonsOnInactive();
        }

        /// <summary>
        /// Turns the marked days into a pending absence request. It validates the limits (a true
        /// result means a rule failed), collects responsibles and the users the request belongs to,
        /// stores day snapshots, creates one copy per responsible and adds the request. No counters
        /// are charged here, and an empty selection does nothing.
        /// </summary>
        private void SaveCommandExecute(object obj)
        {
            if(SelectedAbsencesPresenceTimeBookingModels.Count > 0)
            {
                var validationResult = ValidateAbsenceDays(SelectedAbsencesPresenceTimeBookingModels);
                
                if (validationResult)
                {                                        
                    return;
                }                    

                var absenceRequest = new AbsenceRequest();                
                absenceRequest.AbsenceDaysCount = SelectedAbsencesPresenceTimeBookingModels.Count;
                absenceRequest.AbsenceDecisionType = AbsenceDecisionType.Requested;
                absenceRequest.IsCopy = false;
                // The shared GUID links the request, its copies and their alarms;
                // DeleteCommandExecute relies on it to find them.
                absenceRequest.GUID = Guid.NewGuid();
                if (absenceRequest.AbsenceResponsibles == null)
                    absenceRequest.AbsenceResponsibles  = new Collection<AbsenceResponsible>();
                foreach(var absenceResponsible in GetAbsenceResponsibles())
                {
                    absenceRequest.AbsenceResponsibles.Add(absenceResponsible);
                }
                absenceRequest.AbsenceType = SelectedAbsencesPresenceTimeBookingModels[0].PresenceType;
                absenceRequest.BelongsToUsers = GetBelongsToUsers();
                absenceRequest.Description = Description;
                if (absenceRequest.OriginalAbsencePresenceTimeBookings == null)
                    absenceRequest.OriginalAbsencePresenceTimeBookings = new Collection<AbsencePresenceTimeBooking>();
                foreach(var destination in GetOriginalRequestedAbsenceDays(OriginalRequestAbsencesPresenceTimeBookingModels))
                {
                    // Each snapshot is added first to get its ID and then read back, so the
                    // request holds the stored entity.
                    var originalAbsencePresenceTimeBookingId = _manageDatabase.AddAbsencePresenceTimeBookingAsync(destination).Result;
                    absenceRequest.OriginalAbsencePresenceTimeBookings.Add(_manageDatabase.GetAbsencePresenceTimeBookingAsync(originalAbsencePresenceTimeBookingId).Result);
                }
                if (absenceRequest.RequestedAbsencePresenceTimeBookings == null)
                    absenceRequest.RequestedAbsencePresenceTimeBookings = new Collection<AbsencePresenceTimeBooking>();
                // Requested days use the same conversion as the originals, but carry the newly
                // marked types.
                foreach (var destination in GetOriginalRequestedAbsenceDays(SelectedAbsencesPresenceTimeBookingModels))
                {
                    var requestedAbsencePresenceTimeBookingId = _manageDatabase.AddAbsencePresenceTimeBookingAsync(destination).Result;
                    absenceRequest.RequestedAbsencePresenceTimeBookings.Add(_manageDatabase.GetAbsencePresenceTimeBookingAsync(requestedAbsencePresenceTimeBookingId).Result);
                }
                absenceRequest.RequestedBy = CurrentUser;
                absenceRequest.UpdatedDate = DateTime.Now;
                // Copies are created before the original is added, so the alarms to responsibles
                // go out first.
                CreateCopiesForAbsenceRequestResponsibles(absenceRequest);
                _manageDatabase.AddAbsenceRequestAsync(absenceRequest);
                InitializeAbsenceRequestModelsModels();
                // Clears the buttons and reverts the marked days, since the request now holds
                // them.
                SetAllActiveButtonsOnInactive();
            }            
        }

        /// <summary>
        /// Creates one copy of the request per responsible, with IsCopy set, CopiedForUser set to
        /// that responsible and the same GUID. That user gets an alarm carrying the GUID before the
        /// copy is stored. Each copy gets its own newly stored day snapshots and freshly built
        /// responsible objects.
        /// </summary>
        private void CreateCopiesForAbsenceRequestResponsibles(AbsenceRequest absenceRequestOriginal)
        {
            foreach (var absenceResponsible in absenceRequestOriginal.AbsenceResponsibles)
            {
                var absenceRequestCopy = new AbsenceRequest();
                absenceRequestCopy.AbsenceDaysCount = absenceRequestOriginal.AbsenceDaysCount;
                absenceRequestCopy.AbsenceDecisionType = absenceRequestOriginal.AbsenceDecisionType;
                absenceRequestCopy.IsCopy = true;
                absenceRequestCopy.GUID = absenceRequestOriginal.GUID;
                absenceRequestCopy.CopiedForUser = absenceResponsible.User;
                if (absenceRequestCopy.AbsenceResponsibles == null)
                    absenceRequestCopy.AbsenceResponsibles = new Collection<AbsenceResponsible>();
                foreach (var responsible in GetAbsenceResponsibles())
                {
                    absenceRequestCopy.AbsenceResponsibles.Add(responsible);
                }
                absenceRequestCopy.AbsenceType = absenceRequestOriginal.AbsenceType;
                absenceRequestCopy.Description = absenceRequestOriginal.Description;
                if (absenceRequestCopy.OriginalAbsencePresenceTimeBookings == null)
                    absenceRequestCopy.OriginalAbsencePresenceTimeBookings = new Collection<AbsencePresenceTimeBooking>();
                foreach (var destination in GetOriginalRequestedAbsenceDays(OriginalRequestAbsencesPresenceTimeBookingModels))
                {
                    var originalAbsencePresenceTimeBookingId = _manageDatabase.AddAbsencePresenceTimeBookingAsync(destination).Result;
                    absenceRequestCopy.OriginalAbsencePresenceTimeBookings.Add(_manageDatabase.GetAbsencePresenceTimeBookingAsync(originalAbsencePresenceTimeBookingId).Result);
                }
                if (absenceRequestCopy.RequestedAbsencePresenceTimeBookings == null)
                    absenceRequestCopy.RequestedAbsencePresenceTimeBookings = new Collection<AbsencePresenceTimeBooking>();
                foreach (var destination in GetOriginalRequestedAbsenceDays(SelectedAbsencesPresenceTimeBookingModels))
                {
                    var requestedAbsencePresenceTimeBookingId = _manageDatabase.AddAbsencePresenceTimeBookingAsync(destination).Result;
                    absenceRequestCopy.RequestedAbsencePresenceTimeBookings.Add(_manageDatabase.GetAbsencePresenceTimeBookingAsync(requestedAbsencePresenceTimeBookingId).Result);
                }
                absenceRequestCopy.RequestedBy = absenceRequestOriginal.RequestedBy;
                absenceRequestCopy.UpdatedDate = absenceRequestOriginal.UpdatedDate;
                _manageAlarm.SendAlarmToUser(CurrentLoggedUser, absenceResponsible.User, AlarmEventType.Task, typeof(AbsenceRequestsUC), typeof(CommandPanelMainVM), "Vacation request", absenceRequestCopy.GUID, AlarmType.ObservableObject);                
                _manageDatabase.AddAbsenceRequestAsync(absenceRequestCopy);
            }

        }

        /// <summary>
        /// Checks the same limits as FastSaveCommandExecute without changing counters, and returns
        /// true after logging a translated error when a limit is exceeded. It may still create a
        /// missing current-year report. The first day's type decides the check, and types without
        /// counters pass.
        /// </summary>
        private bool ValidateAbsenceDays(List<PresenceTimeBookingModel> selectedDays)
        {            
            switch (selectedDays[0].PresenceType)
            {
                case PresenceType.Vacation:

                    var yearReport = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    if (yearReport == null)
                    {
                        var newYearReport = new YearReport();
                        newYearReport.User = CurrentUser;
                        newYearReport.Year = DateTime.Today.Year;
                        _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                    }
                    yearReport = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    // Same rule as fast save: entitlement minus used days minus marked days must
                    // not go below 0.
                    var leftDays = CurrentUser.VacationDaysCountInCurrentYear - (yearReport.CountOfUsedVacation + selectedDays.Count);

                    if (leftDays >= 0)
                    {
                    }
                    else
                    {
                        _log.Error(string.Format(LanguageTranslator.Instance["Absence.YouHaveGotNoVacationLeftVacationDays{0}RequestedVAcationDays{1}"], CurrentUser.VacationDaysCountInCurrentYear - yearReport.CountOfUsedVacation, selectedDays.Count), true);
                        return true;
                    }
                    break;
                case PresenceType.HalfDayVacation:
                case PresenceType.HalfDayVacationHomeOffice:
                    var yearReport2 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    if (yearReport2 == null)
                    {
                        var newYearReport = new YearReport();
                        newYearReport.User = CurrentUser;
                        newYearReport.Year = DateTime.Today.Year;
                        _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                    }

                    yearReport2 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    // Half-day types count 0.5 per marked day.
                    var days2 = CurrentUser.VacationDaysCountInCurrentYear  - (yearReport2.CountOfUsedVacation + (selectedDays.Count * 0.5));

                    if (days2 >= 0)
                    {                        
                    }
                    else
                    {
                        _log.Error(string.Format(LanguageTranslator.Instance["Absence.YouHaveGotNoVacationLeftVacationDays{0}RequestedVAcationDays{1}"], CurrentUser.VacationDaysCountInCurrentYear - yearReport2.CountOfUsedVacation, (selectedDays.Count * 0.5)), true);
                        return true;
                    }
                    break;
                case PresenceType.OvertimeVacation:
                    var yearReport3 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    if (yearReport3 == null)
                    {
                        var newYearReport = new YearReport();
                        newYearReport.User = CurrentUser;
                        newYearReport.Year = DateTime.Today.Year;
                        _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                    }

                    yearReport3 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    // Total template minutes of all selected days, compared against the balance of
                    // locked months other than the current one.
                    int worketimePerDay = 0;
                    foreach (var selectedDay in selectedDays)
                    {
                        worketimePerDay += GetWorktimeOfTheDay(CurrentUser, selectedDay);
                    }
                    if (SaldoCountWithoutCurrentMonth > 0)
                    {
                        var minuten = SaldoCountWithoutCurrentMonth;
                        if (minuten / worketimePerDay >= 1)
                        {
                        }
                        else
                        {
                            _log.Error(LanguageTranslator.Instance["Absence.YouHaveGotNoOvertimeVacation"], true);
                            return true;
                        }
                    }
                    else
                    {
                        _log.Error(LanguageTranslator.Instance["Absence.YouHaveGotNoOvertimeToBookOvertimeVacation"], true);
                        return true;
                    }

                    break;
                case PresenceType.SickWithoutAcknowledged:
                    var yearReport4 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    if (yearReport4 == null)
                    {
                        var newYearReport = new YearReport();
                        newYearReport.User = CurrentUser;
                        newYearReport.Year = DateTime.Today.Year;
                        _manageDatabase.AddUserYearReportAsync(newYearReport).Wait();
                    }

                    yearReport4 = CurrentUser.YearReports.FirstOrDefault(x => x.Year == DateTime.Today.Year);
                    // Allowance minus used days minus marked days must not go below 0.
                    var days = CurrentUser.CountOfSicknessWithoutAcknowledgment - (yearReport4.CountOfUsedSickWithoutAcknowledged + SelectedAbsencesPresenceTimeBookingModels.Count);

                    if (days >= 0)
                    {                        
                    }
                    else
                    {
                        var amount = days < 0 ? 0 : days;
                        _log.Error(string.Format(LanguageTranslator.Instance["Absence.YouHaveGot{0}SicknesDaysWithoutAcknowledged"], amount), true);
                        return true;
                    }

                    break;

                case PresenceType.HomeOffice:
                case PresenceType.SickWithAcknowledged:
                    break;                

            }
            // Reached for every passing check and for types the switch does not list.
            return false;            
        }

        /// <summary>
        /// Converts calendar models into snapshot entities for CurrentUser, copying date, type,
        /// confirmation and free-day flag. It serves both the original and the requested days.
        /// </summary>
        private ICollection<AbsencePresenceTimeBooking> GetOriginalRequestedAbsenceDays(List<PresenceTimeBookingModel> originalRequestAbsencesPresenceTimeBookingModels)
        {
            IList<AbsencePresenceTimeBooking> absencePresenceTimeBookings = new List<AbsencePresenceTimeBooking>();
            foreach (var day in originalRequestAbsencesPresenceTimeBookingModels)
            {
                var absencePresenceTimeBooking = new AbsencePresenceTimeBooking();
                absencePresenceTimeBooking.DateToday = day.DateToday;
                absencePresenceTimeBooking.PresenceType = day.PresenceType;
                absencePresenceTimeBooking.AbsenceIsConfirmed = day.AbsenceIsConfirmed;
                absencePresenceTimeBooking.IsFreeDay = day.IsFreeDay;
                absencePresenceTimeBooking.UserId = CurrentUser.ID;
                absencePresenceTimeBookings.Add(absencePresenceTimeBooking);
            }
            return absencePresenceTimeBookings;
        }

        private ICollection<AbsencePresenceTimeBooking> GetRequestedAbsenceDays(List<PresenceTimeBookingModel> requestAbsencesPresenceTimeBookingModels)
        {
            // Uses the same conversion as the originals.
            return GetOriginalRequestedAbsenceDays(requestAbsencesPresenceTimeBookingModels);            
        }

        /// <summary>
        /// Users the request belongs to: each responsible's user, plus CurrentUser when the list
        /// does not already contain it. Responsibles are built afresh through
        /// GetAbsenceResponsibles.
        /// </summary>
        private ICollection<User> GetBelongsToUsers()
        {
            IList<User> users = new List<User>();
            var absenceResponsibles = GetAbsenceResponsibles();
            foreach (var responsible in absenceResponsibles)
            {
                users.Add(responsible.User);
            }
            if (!users.Contains(CurrentUser))
            {
                users.Add(CurrentUser);
            }

            return users;
        }

        /// <summary>
        /// Collects responsibles from the chosen team. Active vacation confirmators come first,
        /// then the team leader and deputy when they exist, are active and were not already added
        /// by ID. Example: a leader who is also a confirmator appears once. A user without teams
        /// gets an empty list.
        /// </summary>
        private ICollection<AbsenceResponsible> GetAbsenceResponsibles()
        {
            IList<AbsenceResponsible> absenceResponsibles = new List<AbsenceResponsible>();

            Team teamOfCurrentUser = null;
            // With exactly one team, that team is taken even when a different primary team is set.
            if (CurrentUser.PrimaryTeam != null && CurrentUser.Teams.Count > 1)
            {
                teamOfCurrentUser = CurrentUser.PrimaryTeam;
            }
            else
            {
                teamOfCurrentUser = CurrentUser.Teams.FirstOrDefault();
            }

            if (teamOfCurrentUser != null)
            {
                foreach (var user in teamOfCurrentUser.VacationConfirmators)
                {
                    var responsible = new AbsenceResponsible();
                    responsible.User = user;
                    // Each responsible starts with the Requested decision.
                    responsible.AbsenceDecisionType = AbsenceDecisionType.Requested;
                    if(!user.IsInactive)
                        absenceResponsibles.Add(responsible);
                }

                if (teamOfCurrentUser.TeamLeader != null && !teamOfCurrentUser.TeamLeader.IsInactive)
                {
                    var responsible = new AbsenceResponsible();
                    responsible.User = teamOfCurrentUser.TeamLeader;
                    responsible.AbsenceDecisionType = AbsenceDecisionType.Requested;
                    var alreadyAdded = absenceResponsibles.FirstOrDefault(x => x.User.ID == teamOfCurrentUser.TeamLeader.ID);
                    if(alreadyAdded == null)
                        absenceResponsibles.Add(responsible);

                }

                if (teamOfCurrentUser.TeamDeputy != null && !teamOfCurrentUser.TeamDeputy.IsInactive)
                {
                    var responsible = new AbsenceResponsible();
                    responsible.User = teamOfCurrentUser.TeamDeputy;
                    responsible.AbsenceDecisionType = AbsenceDecisionType.Requested;
                    var alreadyAdded = absenceResponsibles.FirstOrDefault(x => x.User.ID == teamOfCurrentUser.TeamDeputy.ID);
                    if (alreadyAdded == null)
                        absenceResponsibles.Add(responsible);

                }
            }

            return absenceResponsibles;
        }

        /// <summary>
        /// Returns the template work minutes for the weekday of the day, halved for half-day types.
        /// </summary>
        private int GetWorktimeOfTheDay(User currentUser, PresenceTimeBookingModel selectedPresenceTimeBookingModel)
        {
            // Returns 0 for a null model, for a day flagged free, or when Common.Helper.IsWorkDay
            // returns true for it. The != false test covers both null and true.
            if (selectedPresenceTimeBookingModel?.IsFreeDay != false || Common.Helper.IsWorkDay(selectedPresenceTimeBookingModel))
            {
                return 0;
            }

            // A user without a template gets a copy of the default one, stored on the user object
            // for later calls.
            if (currentUser.WorkTimeTemplate == null)
            {
                currentUser.WorkTimeTemplate = GetDefaultUserWorktimeTemplate();
            }
            switch (selectedPresenceTimeBookingModel?.DateToday.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return  GetWorkTime(currentUser.WorkTimeTemplate.MondayWorkTime, selectedPresenceTimeBookingModel);
                case DayOfWeek.Tuesday:
                    return GetWorkTime(currentUser.WorkTimeTemplate.TuesdayWorkTime, selectedPresenceTimeBookingModel);
                case DayOfWeek.Wednesday:
                    return GetWorkTime(currentUser.WorkTimeTemplate.WednesdayWorkTime, selectedPresenceTimeBookingModel);
                case DayOfWeek.Thursday:
                    return GetWorkTime(currentUser.WorkTimeTemplate.ThursdayWorkTime, selectedPresenceTimeBookingModel);
                case DayOfWeek.Friday:
                    return GetWorkTime(currentUser.WorkTimeTemplate.FridayWorkTime, selectedPresenceTimeBookingModel);
                case DayOfWeek.Saturday:
                    return GetWorkTime(currentUser.WorkTimeTemplate.SaturdayWorkTime, selectedPresenceTimeBookingModel);
                case DayOfWeek.Sunday:
                    return GetWorkTime(currentUser.WorkTimeTemplate.SundayWorkTime, selectedPresenceTimeBookingModel);
            }

            return 0;
        }

        private static int GetWorkTime(int workimePerday, PresenceTimeBookingModel selectedPresenceTimeBookingModel)
        {
            // Example: 465 minutes on a half day gives 232.5, which Math.Round rounds to the even
            // value 232; 470 minutes give 235.
            if (selectedPresenceTimeBookingModel.PresenceType == PresenceType.HalfDayVacation || selectedPresenceTimeBookingModel.PresenceType == PresenceType.HalfDayVacationHomeOffice)
            {
                return (int)Math.Round(workimePerday * 0.5);
            }
            return workimePerday;
        }

        /// <summary>
        /// Toggles a clicked day. The first click stores a snapshot of the day's current type (once
        /// per date), stamps SelectedPresenceType on the model and adds it to the selection. A
        /// second click removes it and restores the recorded type. Nothing changes while the
        /// displayed month's report is locked.
        /// </summary>
        private void ManageSelectedDayCommandExecute(object obj)
        {
            if (!IsCurrentMonthReportLocked)
            {
                PresenceTimeBookingModel presenceTimeBookingModel = obj as PresenceTimeBookingModel;
                // Days still in creation and NoPresenceDay days go to the else branch, where only
                // a NoPresenceDay clicked with Work selected can be toggled.
                if (presenceTimeBookingModel != null && presenceTimeBookingModel.PresenceType != PresenceType.UserIsInCreation && presenceTimeBookingModel.PresenceType != PresenceType.NoPresenceDay)
                {                   

                    // The snapshot is a new object, so later changes to the bound model do not
                    // alter the recorded original.
                    var newPresenceTimeBookingModel = new PresenceTimeBookingModel();
                    newPresenceTimeBookingModel.DateToday = presenceTimeBookingModel.DateToday;
                    newPresenceTimeBookingModel.PresenceType = presenceTimeBookingModel.PresenceType;

                    if (!presenceTimeBookingModel.IsSelected)
                    {                        
                        // Clicking an unselected day that already has the chosen type does
                        // nothing.
                        if (presenceTimeBookingModel.PresenceType != SelectedPresenceType)
                        {
                            var origPresenceTimeBookingModel = OriginalRequestAbsencesPresenceTimeBookingModels.FirstOrDefault(x => x.DateToday.Date.CompareTo(newPresenceTimeBookingModel.DateToday.Date) == 0);
                            if (origPresenceTimeBookingModel == null)
                            {
                                OriginalRequestAbsencesPresenceTimeBookingModels.Add(newPresenceTimeBookingModel);
                            }

                            presenceTimeBookingModel.PresenceType = SelectedPresenceType;
                            // An unset presence flag becomes false while the day is marked;
                            // deselecting turns false back into null.
                            presenceTimeBookingModel.WasPresent = presenceTimeBookingModel.WasPresent == null ? false : presenceTimeBookingModel.WasPresent;
                            presenceTimeBookingModel.IsSelected = true;
                            SelectedAbsencesPresenceTimeBookingModels.Add(presenceTimeBookingModel);

                        }
                            

                    }
                    else
                    {
                        var selectedPresenceTimeBookingModel = SelectedAbsencesPresenceTimeBookingModels.FirstOrDefault(x => x.DateToday.Date.CompareTo(presenceTimeBookingModel.DateToday.Date) == 0);
                        if (selectedPresenceTimeBookingModel != null)
                        {
                            SelectedAbsencesPresenceTimeBookingModels.Remove(selectedPresenceTimeBookingModel);
                        }
                            
                        // Restores the recorded type, or Work when none was recorded.
                        presenceTimeBookingModel.PresenceType = GetOriginalPresenceType(presenceTimeBookingModel);
                        presenceTimeBookingModel.WasPresent = presenceTimeBookingModel.WasPresent == false ? null : presenceTimeBookingModel.WasPresent;
                        // Dropping the snapshot lets a later click record the type the day has at
                        // that time.
                        OriginalRequestAbsencesPresenceTimeBookingModels.RemoveAll(x => x.DateToday.Date.CompareTo(presenceTimeBookingModel.DateToday.Date) == 0);
                        presenceTimeBookingModel.IsSelected = false;
                    }
                }
                else
                {
                    // Lets Work be set on a day without presence, using the same toggle steps as
                    // the branch above.
                    if(presenceTimeBookingModel != null && presenceTimeBookingModel.PresenceType == PresenceType.NoPresenceDay && SelectedPresenceType == PresenceType.Work)
                    {                         
                        var newPresenceTimeBookingModel = new PresenceTimeBookingModel();
                        newPresenceTimeBookingModel.DateToday = presenceTimeBookingModel.DateToday;
                        newPresenceTimeBookingModel.PresenceType = presenceTimeBookingModel.PresenceType;

                        if (!presenceTimeBookingModel.IsSelected)
                        {
                            if (presenceTimeBookingModel.PresenceType != SelectedPresenceType)
                            {
                                var origPresenceTimeBookingModel = OriginalRequestAbsencesPresenceTimeBookingModels.FirstOrDefault(x => x.DateToday.Date.CompareTo(newPresenceTimeBookingModel.DateToday.Date) == 0);
                                if (origPresenceTimeBookingModel == null)
                                {
                                    OriginalRequestAbsencesPresenceTimeBookingModels.Add(newPresenceTimeBookingModel);
                                }

                                presenceTimeBookingModel.PresenceType = SelectedPresenceType;
                                presenceTimeBookingModel.WasPresent = presenceTimeBookingModel.WasPresent == null ? false : presenceTimeBookingModel.WasPresent;
                                presenceTimeBookingModel.IsSelected = true;
                                SelectedAbsencesPresenceTimeBookingModels.Add(presenceTimeBookingModel);

                            }


                        }
                        else
                        {
                            var selectedPresenceTimeBookingModel = SelectedAbsencesPresenceTimeBookingModels.FirstOrDefault(x => x.DateToday.Date.CompareTo(presenceTimeBookingModel.DateToday.Date) == 0);
                            if (selectedPresenceTimeBookingModel != null)
                            {
                                SelectedAbsencesPresenceTimeBookingModels.Remove(selectedPresenceTimeBookingModel);
                            }

                            presenceTimeBookingModel.PresenceType = GetOriginalPresenceType(presenceTimeBookingModel);
                            presenceTimeBookingModel.WasPresent = presenceTimeBookingModel.WasPresent == false ? null : presenceTimeBookingModel.WasPresent;
                            OriginalRequestAbsencesPresenceTimeBookingModels.RemoveAll(x => x.DateToday.Date.CompareTo(presenceTimeBookingModel.DateToday.Date) == 0);
                            presenceTimeBookingModel.IsSelected = false;
                        }
                    }
                    else
                    {
                        // A null parameter also ends here.
                        _log.Error(LanguageTranslator.Instance["Absence.TheSelectedDayIsAfreeDayOrALockedDay"], true);
                    }
                }                
            }
            else
            {
                _log.Error(LanguageTranslator.Instance["Absence.TheMonthIsLockedYouCanNotChangeTheAbsenceState"], true);
            }
        }

        private PresenceType GetOriginalPresenceType(PresenceTimeBookingModel selectedPresenceTimeBookingModel)
        {
            // Returns the type recorded for that date, or Work when the date has no snapshot.
            var presenceTimeBookingModel = OriginalRequestAbsencesPresenceTimeBookingModels.FirstOrDefault(x => x.DateToday.Date.CompareTo(selectedPresenceTimeBookingModel.DateToday.Date) == 0);
            if (presenceTimeBookingModel == null)
                return PresenceType.Work;

            if (presenceTimeBookingModel.PresenceType == PresenceType.Work)
                return PresenceType.Work;

            return presenceTimeBookingModel.PresenceType;
        }

        /// <summary>
        /// Makes the given user the selected one, which sets CurrentUser and rebuilds the calendar.
        /// It then fills the member list from the teams the user leads, deputizes or confirms
        /// vacation for. Only active members are added, once per ID, labeled last name then first
        /// name; a user without these roles gets an empty list.
        /// </summary>
        private void InitialUserCurrentChildrenIfLeader(User currentUser)
        {
            // Runs before the list is cleared, so the calendar rebuild of the selection happens
            // first.
            SelectedUserCurrentChildrenIfLeader = currentUser;
            _userCurrentChildrenIfLeader.Clear();
            if (currentUser.TeamLeaderInTeams?.Count > 0)
            {
                foreach (var team in currentUser.TeamLeaderInTeams)
                {                    
                    foreach (var user in team.Members)
                    {
                        if (!user.IsInactive)
                        {
                            var enumEnumerationMebers = new EnumEnumerationMember();
                            enumEnumerationMebers.Description = user.LastName + " " + user.FirstName;
                            enumEnumerationMebers.ID = user.ID;
                            enumEnumerationMebers.Value = user;
                            if (_userCurrentChildrenIfLeader.FirstOrDefault(x=>x.ID == user.ID) == null)
                            {
                                _userCurrentChildrenIfLeader.Add(enumEnumerationMebers);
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
                            var enumEnumerationMebers = new EnumEnumerationMember();
                            enumEnumerationMebers.Description = user.LastName + " " + user.FirstName;
                            enumEnumerationMebers.ID = user.ID;
                            enumEnumerationMebers.Value = user;
                            if (_userCurrentChildrenIfLeader.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _userCurrentChildrenIfLeader.Add(enumEnumerationMebers);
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
                            var enumEnumerationMebers = new EnumEnumerationMember();
                            enumEnumerationMebers.Description = user.LastName + " " + user.FirstName;
                            enumEnumerationMebers.ID = user.ID;
                            enumEnumerationMebers.Value = user;
                            if (_userCurrentChildrenIfLeader.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _userCurrentChildrenIfLeader.Add(enumEnumerationMebers);
                            }
                        }
                    }
                }
            }

            // Makes the view read the property, which hands out a sorted copy.
            OnPropertyChanged(nameof(UserCurrentChildrenIfLeader));
        }

        /// <summary>
        /// Steps one month back and rebuilds the calendar for CurrentUser. Marked days survive
        /// because the rebuild reapplies the selection.
        /// </summary>
        private void ManagePreviousCalendarArrowCommandExecute(object obj)
        {
            lock (_locker)
            {
                PrefixInMonths--;
                InitializePresenceTimeBookingModelsMonthDays(CurrentUser);
            }
        }

        /// <summary>
        /// Steps one month forward, with the same steps as the previous arrow.
        /// </summary>
        private void ManageNextCalendarArrowCommandExecute(object obj)
        {
            lock (_locker)
            {
                PrefixInMonths++;
                InitializePresenceTimeBookingModelsMonthDays(CurrentUser);
            }
        }

        /// <summary>
        /// Builds the grid for the displayed month. Invisible placeholders put the first day under
        /// its weekday, then each day gets a model filled from the user's stored booking. Without a
        /// booking, a day is marked Work or NoPresenceDay from free days and the work template. It
        /// then reapplies the marked days, publishes the list and returns it.
        /// </summary>
        private ObservableCollection<PresenceTimeBookingModel> InitializePresenceTimeBookingModelsMonthDays(User user)
        {
            var presences = new ObservableCollection<PresenceTimeBookingModel>();
            PresenceTimeBookingModel presenceTimeBookingModel;
            var todayDateTime = DateTime.Today;
            // Example: with PrefixInMonths -1, the first day of the previous month is the start.
            var fromDate = new DateTime(todayDateTime.Year, todayDateTime.Month, 1);
            fromDate = fromDate.AddMonths(PrefixInMonths);            
            // Overwritten at the end with the month name and year.
            DateBetweenText = fromDate.ToString("m");
            int z = 0;
            DateTime bookkingDate = fromDate;
            int i = 0;
            // Replaced below by the month length. z is the step added to the date: 0 for the first
            // day and 1 afterwards.
            double days = 6 - z;
            
            bookkingDate = fromDate;
            DateTime endDate = fromDate.AddMonths(1);            
            // Example: a 30-day month gives 30 day models.
            days = (endDate - fromDate).TotalDays;
            

            // Example: a month starting on a Wednesday gets 2 placeholders, for Monday and
            // Tuesday.
            var shift = GetShift(fromDate);

            for (int k = 0; k < shift; k++)
            {
                presenceTimeBookingModel = new PresenceTimeBookingModel();
                presenceTimeBookingModel.IsVisible = false;
                presences.Add(presenceTimeBookingModel);
            }

            while (i < days)
            {
                presenceTimeBookingModel = new PresenceTimeBookingModel();
                presenceTimeBookingModel.IsVisible = true;
                presenceTimeBookingModel.PresenceModelType = PresenceModelType.NotSet;

                // The first pass adds 0 days, so the loop starts on the first of the month.
                bookkingDate = bookkingDate.AddDays(z);
                z = 1;

                presenceTimeBookingModel.DayNumber = bookkingDate.Day;                                
                presenceTimeBookingModel.DateToday = new DateTime(bookkingDate.Year, bookkingDate.Month, bookkingDate.Day);
                presenceTimeBookingModel.ToolTip = bookkingDate.ToLongDateString();
                presenceTimeBookingModel.ActiveTimeInMinutes = 0;                     
                presenceTimeBookingModel.FirstActiveDateTime = null;                      
                presenceTimeBookingModel.LastActiveDateTime = null;                                        

                // Exact DateTime equality: a stored booking matches only when its DateToday has no
                // time part, since bookkingDate is midnight.
                var presenceTimeBooking = user.PresenceTimeBookings
                    .Where(ptb => ptb.DateToday == bookkingDate)
                    .FirstOrDefault();

                if (presenceTimeBooking != null)
                {
                    // Presence is copied only for today and past days; future days keep the
                    // model's default.
                    if(presenceTimeBooking.DateToday <= DateTime.Today)
                    {
                        presenceTimeBookingModel.WasPresent = presenceTimeBooking.WasPresent;
                    }
                    
                    presenceTimeBookingModel.PresenceType = presenceTimeBooking.PresenceType;

                    presenceTimeBookingModel.DateToday = presenceTimeBooking.DateToday;
                    presenceTimeBookingModel.ActiveTimeInMinutes = presenceTimeBooking.ActiveTimeInMinutes;
                    // First and last activity are kept only when they fall on the booking's own
                    // date.
                    presenceTimeBookingModel.FirstActiveDateTime = GetActiveDate(presenceTimeBooking.FirstActiveDateTime, presenceTimeBooking.DateToday);
                    presenceTimeBookingModel.LastActiveDateTime = GetActiveDate(presenceTimeBooking.LastActiveDateTime, presenceTimeBooking.DateToday);

                    presenceTimeBookingModel.PresenceWorkTimeBookings = presenceTimeBooking.PresenceWorkTimeBookings;
                    presenceTimeBookingModel.PresenceTimeBooking = presenceTimeBooking;
                    presenceTimeBookingModel.StartWork = presenceTimeBooking.StartDateTime;
                    presenceTimeBookingModel.FinishWork = presenceTimeBooking.EndDateTime;

                    presenceTimeBookingModel.IsFreeDay = presenceTimeBooking.IsFreeDay;
                    presenceTimeBookingModel.AbsenceIsConfirmed = presenceTimeBooking.AbsenceIsConfirmed;    

                    // Called for its side effects and the result is ignored. It appends holiday or
                    // work-time lines to the tooltip and syncs IsFreeDay on the model and the
                    // stored booking.
                    IsFreeDay(presenceTimeBookingModel.DateToday, presenceTimeBookingModel, user.ID);
                }
                else
                {
                    presenceTimeBookingModel.WasPresent = null;
                    // GetPresenceType makes the same IsFreeDay call, so these days get the same
                    // tooltip lines.
                    presenceTimeBookingModel.PresenceType = GetPresenceType(bookkingDate, presenceTimeBookingModel, user.ID);

                    // Past and present days without a booking count as absent; future days stay
                    // null.
                    if (presenceTimeBookingModel.DateToday <= DateTime.Today)
                    {
                        presenceTimeBookingModel.WasPresent = false;
                    }
                }

                // The last tooltip line is the localized description of the day's type.
                presenceTimeBookingModel.ToolTip = presenceTimeBookingModel.ToolTip + Environment.NewLine + Common.Helper.GetDescriptionFromEnumValue(presenceTimeBookingModel.PresenceType, typeof(PresenceType));

                presences.Add(presenceTimeBookingModel);
                i++;
                
            }
            // bookkingDate now holds the last day of the month, so month and year match the
            // displayed month.
            DateBetweenText = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(bookkingDate.Month) + $" {bookkingDate.Year}";
            // Marked days from any month are written onto models with matching dates, so
            // navigating keeps them visible.
            AdjustDaysAddingSelectedDays(presences, SelectedAbsencesPresenceTimeBookingModels);
            PresenceTimeBookingModelsMonthDays = presences;
            OnPropertyChanged(nameof(PresenceTimeBookingModelsMonthDays));

            return presences;
        }

        /// <summary>
        /// Number of blank cells before the first day in a Monday-first week: Monday gives 0,
        /// Tuesday 1, up to Sunday 6.
        /// </summary>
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

        private void AdjustDaysAddingSelectedDays(ObservableCollection<PresenceTimeBookingModel> presences, List<PresenceTimeBookingModel> selectedAbsencesPresenceTimeBookingModels)
        {            
            // Copies type, presence flag and selection from each marked day onto the model with
            // the same date, comparing every day with every marked day.
            foreach (var presence in presences)
            {
                foreach (var selecteddPresence in selectedAbsencesPresenceTimeBookingModels)
                {
                    if(presence.DateToday.Date.CompareTo(selecteddPresence.DateToday.Date) == 0)
                    {
                        presence.PresenceType = selecteddPresence.PresenceType;
                        presence.WasPresent = selecteddPresence.WasPresent;
                        presence.IsSelected = selecteddPresence.IsSelected;
                    }
                }                
            }
        }

        private DateTime? GetActiveDate(DateTime activeDateTime, DateTime dateToday)
        {
            // Returns the timestamp only when it lies on the booking's date; a timestamp from the
            // day before gives null.
            if (dateToday.Date.CompareTo(activeDateTime.Date) == 0)
            {
                return activeDateTime;
            }

            return default(DateTime?);                    
        }

        private PresenceType GetPresenceType(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID)
        {
            // NoPresenceDay for free days, otherwise Work.
            if (IsFreeDay(bookkingDate, presenceTimeBookingModel, userID))
            {
                return PresenceType.NoPresenceDay;
            }
            else
            {
                return PresenceType.Work;
            }

        }

        /// <summary>
        /// A day is free when it is a holiday for the user or when the work template gives 0
        /// minutes for its weekday. When the model's IsFreeDay flag disagrees, the flag is changed
        /// and the user's stored booking for that date, if any, is updated; the user is reloaded
        /// from the database for this. showToolTip is passed on to IsNoWorkTime.
        /// </summary>
        private bool IsFreeDay(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID, bool showToolTip = true)
        {
            // Short circuit: for a holiday IsNoWorkTime is not called, so no work-time line is
            // added.
            if (IsHolyDay(bookkingDate, presenceTimeBookingModel, userID) || IsNoWorkTime(bookkingDate, presenceTimeBookingModel, userID, showToolTip))
            {
                if (!presenceTimeBookingModel.IsFreeDay)
                {
                    presenceTimeBookingModel.IsFreeDay = true;
                    var presenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings
                        .Where(ptb => ptb.DateToday == bookkingDate)
                        .FirstOrDefault();
                    if(presenceTimeBooking != null)
                    {
                        presenceTimeBooking.IsFreeDay = true;
                        _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, userID);
                    }                    
                }
                return true;
            }
            else
            {
                if (presenceTimeBookingModel.IsFreeDay)
                {
                    presenceTimeBookingModel.IsFreeDay = false;
                    var presenceTimeBooking = _manageDatabase.GetUserAsync(userID).Result.PresenceTimeBookings
                        .Where(ptb => ptb.DateToday == bookkingDate)
                        .FirstOrDefault();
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
        /// True when the user's template gives 0 work minutes for the weekday of the date.
        /// Otherwise, when adjustToolTip is set, the tooltip gets a localized line with that day's
        /// work time.
        /// </summary>
        private bool IsNoWorkTime(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID, bool adjustToolTip = true)
        {
            // For a logged-in user with team roles, the userID argument is replaced by the
            // selected member's ID, so the template comes from that member.
            if (GetIsUserTeamLeaderOrDeputy(CurrentLoggedUser))
            {
                userID = SelectedUserCurrentChildrenIfLeader.ID;
            }

            // Reloads only when the cache is empty or holds another ID.
            if(_userLocalCache == null || _userLocalCache.ID != userID)
            {
                _userLocalCache = _manageDatabase.GetUserAsync(userID).Result;
            }

            if (_userLocalCache.WorkTimeTemplate == null)
            {
                _userLocalCache.WorkTimeTemplate = GetDefaultUserWorktimeTemplate();
            }

            switch (bookkingDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    if (_userLocalCache.WorkTimeTemplate.MondayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if(adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.MondayWorkTime);
                    }
                    break;
                case DayOfWeek.Tuesday:
                    if (_userLocalCache.WorkTimeTemplate.TuesdayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.TuesdayWorkTime);
                    }
                    break;
                case DayOfWeek.Wednesday:
                    if (_userLocalCache.WorkTimeTemplate.WednesdayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.WednesdayWorkTime);
                    }
                    break;
                case DayOfWeek.Thursday:
                    if (_userLocalCache.WorkTimeTemplate.ThursdayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.ThursdayWorkTime);
                    }
                    break;
                case DayOfWeek.Friday:
                    if (_userLocalCache.WorkTimeTemplate.FridayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.FridayWorkTime);
                    }
                    break;
                case DayOfWeek.Saturday:
                    if (_userLocalCache.WorkTimeTemplate.SaturdayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.SaturdayWorkTime);
                    }
                    break;
                case DayOfWeek.Sunday:
                    if (_userLocalCache.WorkTimeTemplate.SundayWorkTime == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (adjustToolTip)
                            presenceTimeBookingModel.ToolTip += Environment.NewLine + LanguageTranslator.Instance["Common.DayWork:"] + " " + StringOperationHelper.GetTimeFormatFromMinutes(_userLocalCache.WorkTimeTemplate.SundayWorkTime);
                    }
                    break;
            }
            return false;
        }

        private bool GetIsUserTeamLeaderOrDeputy(User currentUser)
        {
            // True when the user leads, deputizes or confirms sickness in at least one team; a
            // null collection counts as none.
            if (currentUser.TeamLeaderInTeams?.Count > 0 || currentUser.TeamDeputyInTeams?.Count > 0 || currentUser.SicknessConfirmatorInTeams?.Count > 0)
            {
                return true;
            }
            return false;
        }

        private WorkTimeUserTemaplate GetDefaultUserWorktimeTemplate()
        {
            // Copies the work times and pauses of the default template into a user template.
            // Without a default, the new template is returned as it was constructed.
            var defaultWorkTimeUserTemaplate = new WorkTimeUserTemaplate();
            var defaultWorkTimeTemplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;
            if (defaultWorkTimeTemplate != null)
            {
                defaultWorkTimeUserTemaplate = new WorkTimeUserTemaplate
                {
                    MondayWorkTime = defaultWorkTimeTemplate.MondayWorkTime,
                    MondayPause = defaultWorkTimeTemplate.MondayPause,
                    TuesdayWorkTime = defaultWorkTimeTemplate.TuesdayWorkTime,
                    TuesdayPause = defaultWorkTimeTemplate.TuesdayPause,
                    WednesdayWorkTime = defaultWorkTimeTemplate.WednesdayWorkTime,
                    WednesdayPause = defaultWorkTimeTemplate.WednesdayPause,
                    ThursdayWorkTime = defaultWorkTimeTemplate.ThursdayWorkTime,
                    ThursdayPause = defaultWorkTimeTemplate.ThursdayPause,
                    FridayWorkTime = defaultWorkTimeTemplate.FridayWorkTime,
                    FridayPause = defaultWorkTimeTemplate.FridayPause,
                    SaturdayWorkTime = defaultWorkTimeTemplate.SaturdayWorkTime,
                    SaturdayPause = defaultWorkTimeTemplate.SaturdayPause,
                    SundayWorkTime = defaultWorkTimeTemplate.SundayWorkTime,
                    SundayPause = defaultWorkTimeTemplate.SundayPause,
                };
            }

            return defaultWorkTimeUserTemaplate;
        }

        private bool IsHolyDay(DateTime bookkingDate, PresenceTimeBookingModel presenceTimeBookingModel, long userID)
        {
            // Looks up the date in the user's own free days when the user is in the active list
            // and has some. Otherwise it uses the shared list, read once from the database. A
            // match appends its description to the tooltip and returns true.
            var currentUser = _usersFromDatabase.Where(x => x.ID == userID).FirstOrDefault();
            if (currentUser != null && currentUser.UserFreeDays != null && currentUser.UserFreeDays.Count > 0)
            {
                _freeDays = GetFreeDays(currentUser.UserFreeDays);
            }
            else
            {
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

            // Matches only when FreeDayDate equals the date exactly, time part included.
            var freeday = _freeDays.Where(fd => fd.FreeDayDate.CompareTo(bookkingDate.Date) == 0).FirstOrDefault();
            if (freeday != null)
            {
                presenceTimeBookingModel.ToolTip += Environment.NewLine + freeday.Description;
                return true;
            }            
                return false;
        }

        private IList<FreeDay> GetFreeDays(ICollection<UserFreeDay> userFreeDays)
        {
            // Converts user-specific free days into FreeDay objects with the same ID, date and
            // description.
            List<FreeDay> returnValue = new List<FreeDay>();
            foreach(var userFreeDay in userFreeDays)
            {
                var freeDay = new FreeDay();
                freeDay.Description = userFreeDay.Description;
                freeDay.FreeDayDate = userFreeDay.FreeDayDate;
                freeDay.ID = userFreeDay.ID;
                returnValue.Add(freeDay);
            }

            return returnValue;
        }


        /// <summary>
        /// The SetAllActiveButtonsOnInactive.
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {
            // Each setter changes SelectedPresenceType when its flag flips. After this call,
            // SelectedPresenceType is therefore the type of whichever flag was true before, and
            // button commands then set their own flag.
            IsVacationButtonActive = false;
            IsHalfDayVacationButtonActive = false;
            IsHomeOfficeButtonActive = false;
            IsHalfDayVacationAndHomeOfficeButtonActive = false;
            IsOvertimeVacationButtonActive = false;
            IsBusinessTripButtonActive = false;
            IsAnotherAbsenceDayButtonActive = false;
            IsNotPaidVacationButtonActive = false;
            IsWorkPresenceButtonActive = false;
            IsBabyVacationButtonActive = false;
            IsSickWithAcknowledgedButtonActive = false;
            IsSickWithoutAcknowledgedButtonActive = false;
            IsPaidLeaveButtonActive = false;
            // Clearing the description and reverting all marked days means that switching the type
            // discards the current selection.
            Description = string.Empty;
            ResetSelectedAbsenceDay();
        }

        private void ResetSelectedAbsenceDay()
        {
            // Reverts each displayed day that has a snapshot to its recorded type, then clears
            // both lists. Marked days outside the displayed month are not in the month list and
            // are only dropped from the lists.
            foreach(var original in OriginalRequestAbsencesPresenceTimeBookingModels)
            {
                foreach(var monthDay in PresenceTimeBookingModelsMonthDays)
                {
                    if (original.DateToday.Date.CompareTo(monthDay.DateToday.Date) == 0)
                    {
                        monthDay.IsSelected = false;
                        monthDay.PresenceType = GetOriginalPresenceType(monthDay);
                        // Same reversal of the presence flag as on a second click.
                        monthDay.WasPresent = monthDay.WasPresent == false ? null : monthDay.WasPresent;
                        break;
                    }
                }
            }
            OriginalRequestAbsencesPresenceTimeBookingModels.Clear();
            SelectedAbsencesPresenceTimeBookingModels.Clear();

        }

        public bool IsCurrentMonthReportLocked
        {
            get
            {
                // Locked state of the displayed month's report for CurrentUser; false when no
                // report exists.
                var todayDateTime = DateTime.Today;
                var currentStartDate = new DateTime(todayDateTime.Year, todayDateTime.Month, 1);
                currentStartDate = currentStartDate.AddMonths(PrefixInMonths);

                var monthReport = CurrentUser.MonthReports.FirstOrDefault(x => x.Month == currentStartDate.Month && x.Year == currentStartDate.Year);
                if (monthReport != null)
                {
                    return monthReport.IsLocked;
                }

                return false;
            }
        }

        private void VacationButtonExecute(object obj)
        {
            // Each button command first clears all flags and the selection, then sets its own
            // flag, which sets SelectedPresenceType.
            SetAllActiveButtonsOnInactive();
            IsVacationButtonActive = true;            
        }

        private void HalfDayVacationButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsHalfDayVacationButtonActive = true;
        }

        private void HomeOfficeButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsHomeOfficeButtonActive = true;
        }

        private void HalfDayVacationAndHomeOfficeButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsHalfDayVacationAndHomeOfficeButtonActive = true;
        }
        private void OvertimeVacationButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsOvertimeVacationButtonActive = true;
        }

        private void BusinessTripButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsBusinessTripButtonActive = true;
        }

        private void AnotherAbsenceDayButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsAnotherAbsenceDayButtonActive = true;
        }

        private void NotPaidVacationButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsNotPaidVacationButtonActive = true;
        }

        private void WorkPresenceButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsWorkPresenceButtonActive = true;
        }

        private void BabyVacationButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsBabyVacationButtonActive = true;
        }

        private void SickWithAcknowledgedButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsSickWithAcknowledgedButtonActive = true;
        }
        private void SickWithoutAcknowledgedButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsSickWithoutAcknowledgedButtonActive = true;
        }
        private void PaidLeaveButtonExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsPaidLeaveButtonActive = true;
        }
        private double GetWidthColumnManageTeams(double actualWidth, double currentCommandPanelWidth)
        {
            // 40 percent of the width left beside the command panel. Example: 1200 - 200 = 1000
            // gives 400.
            return ((actualWidth - currentCommandPanelWidth) * 40) / 100;
        }

        private double GetWidthColumnEditTeam(double actualWidth, double currentCommandPanelWidth)
        {
            // 58 percent of the same width. Example: 1200 - 200 = 1000 gives 580.
            return ((actualWidth - currentCommandPanelWidth) * 58) / 100;
        }



        /// <summary>
        /// The SynchronizeData.
        /// </summary>
        /// <param name="synchronizationMainDataPacket">The synchronizationMainDataPacket<see cref="IDataSynchronizationMainPacket"/>.</param>
        public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {

        }

        /// <summary>
        /// The SynchronizeData.
        /// </summary>
        /// <param name="synchronizationServerNotificationPacket">The synchronizationServerNotificationPacket<see cref="IDataSynchronizationServerNotificationPacket"/>.</param>
        public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {

        }

        /// <summary>
        /// The SynchronizeData.
        /// </summary>
        /// <param name="dataSynchronizationEmptyPacket">The dataSynchronizationEmptyPacket<see cref="IDataSynchronisationEmptyPacket"/>.</param>
        public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {

        }

        /// <summary>
        /// The Refresh.
        /// </summary>
        /// <param name="refreshType">The refreshType<see cref="RefreshType?"/>.</param>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Only a resize recomputes the layout; other refresh types are ignored.
            if (refreshType == RefreshType.RefreshViewSize)
            {
                this.WidthColumnEdit = GetWidthColumnEditTeam(this._applicationAgent.NavigationPanel.ActualWidth, this._applicationAgent.CurrentCommandPanelWidth);
                this.WidthColumnManage = GetWidthColumnManageTeams(this._applicationAgent.NavigationPanel.ActualWidth, this._applicationAgent.CurrentCommandPanelWidth);
                this.CurrentHeight = this._applicationAgent.InformationPanel.ActualHeight - HEIGHT_OF_COMMANDPANEL;
            }
        }

        /// <summary>
        /// The ViewLoaded.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        protected override void ViewLoaded(object obj)
        {
            // Order matters: the vacation button is turned on first and the logged-in user is
            // reloaded. Filling the member list then makes that user CurrentUser and builds the
            // calendar. The calendar is built again and the balances recomputed afterwards.
            try
            {                               
                this.WidthColumnEdit = GetWidthColumnEditTeam(this._applicationAgent.NavigationPanel.ActualWidth, this._applicationAgent.CurrentCommandPanelWidth);
                this.WidthColumnManage = GetWidthColumnManageTeams(this._applicationAgent.NavigationPanel.ActualWidth, this._applicationAgent.CurrentCommandPanelWidth);               
                IsVacationButtonActive = true;
                SelectedPresenceType = PresenceType.Vacation;
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value).Result;
                // Resets any overriding cursor to the default.
                Mouse.OverrideCursor = null;                
                InitialUserCurrentChildrenIfLeader(CurrentLoggedUser);
                InitializePresenceTimeBookingModelsMonthDays(CurrentLoggedUser);
                // Decides whether the member picker applies to the logged-in user.
                IsUserTeamLeaderOrDeputy = GetIsUserTeamLeaderOrDeputy(CurrentLoggedUser);
                CalculateRestVacationCount();
            }
            catch (Exception ex)
            {
                _log.Error("AbsenceAbsenceVM.Constructor 1005202320312 " + ex.Message, true);
            }
        }

        /// <summary>
        /// The ViewUnloaded.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// The ReturnPatternPanelType.
        /// </summary>
        /// <returns>The <see cref="PanelType"/>.</returns>
        internal override PanelType ReturnPatternPanelType()
        {
            // Identifies this view model's panel type to the base class.
            return PanelType.InformationPanel_AbsenceAbsence;
        }

        /// <summary>
        /// The ReturnViewTitle.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        internal override string ReturnViewTitle()
        {
            // Localized view title, looked up by key.
            return LanguageTranslator.Instance["AbsenceAbsence.ViewTitle.NaviagtionPanelMainAbsenceAbsence"];
        }        
    }
}
