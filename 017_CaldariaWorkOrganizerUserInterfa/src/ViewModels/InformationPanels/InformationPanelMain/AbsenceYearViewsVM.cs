/*
 * Shows the logged-in user's absence bookings for one calendar year, starting at the current year.
 * InitializeAbsenceDays asks the database for the user's presence time bookings between 1 January
 * and 31 December of Year. It keeps only the types in _absenceTypes and adds them in date order.
 * The previous and next commands change Year before reloading, so the query always uses the new
 * year. View load and a RefreshView or ReloadView refresh reload the same year.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The year view of the logged-in user's absences: every booked day of the shown year with one
    /// of the absence types that the absence view books, stepping a year back or forth.
    /// </summary>
    internal class AbsenceYearViewsVM : BaseMvvmViewModel, IAbsenceYearViewsVM
    {
        /// <summary>
        /// Twelve types count as absence; bookings of any other PresenceType never appear in
        /// AbsenceDays.
        /// </summary>
        private static readonly PresenceType[] _absenceTypes = { PresenceType.Vacation, PresenceType.HalfDayVacation, PresenceType.HomeOffice, PresenceType.HalfDayVacationHomeOffice, PresenceType.OvertimeVacation, PresenceType.BusinessTrip,
            PresenceType.AnotherAbsenceDay, PresenceType.NotPaidVacation, PresenceType.BabyVacation, PresenceType.SickWithAcknowledged, PresenceType.SickWithoutAcknowledged, PresenceType.PaidLeave };
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _previousYearCommand;
        private readonly Lazy<ICommand> _nextYearCommand;
        /// <summary>
        /// Starts at today's year and has no bounds; each command press moves it by exactly one.
        /// </summary>
        private int _year;

        public AbsenceYearViewsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            _year = DateTime.Today.Year;
            AbsenceDays = new ObservableCollection<PresenceTimeBooking>();
            // The order matters: from year N the command sets N-1 first, and the reload then
            // queries N-1's range. Reloading first would show the old year under the new title.
            _previousYearCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => { Year--; InitializeAbsenceDays(); }, () => true));
            _nextYearCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => { Year++; InitializeAbsenceDays(); }, () => true));
        }

        public int Year
        {
            get { return _year; }
            set
            {
                // An unchanged year raises no notification.
                if (value == _year) return;
                _year = value;
                OnPropertyChanged(nameof(Year));
            }
        }

        public ObservableCollection<PresenceTimeBooking> AbsenceDays { get; }

        public ICommand PreviousYearCommand
        {
            get { return _previousYearCommand.Value; }
        }

        public ICommand NextYearCommand
        {
            get { return _nextYearCommand.Value; }
        }

        internal void InitializeAbsenceDays()
        {
            try
            {
                // The clear happens inside the try, so a failing query leaves the list empty
                // rather than showing the previous year.
                AbsenceDays.Clear();
                // Both bounds are built from Year.
                var bookings = _manageDatabase.GetPresenceTimeBookingsAsync(new DateTime(Year, 1, 1), new DateTime(Year, 12, 31), _applicationAgent.CurrentUserID.Value).Result;
                // OrderBy sorts ascending by DateToday, and bookings of the same day keep their
                // query order.
                foreach (var booking in bookings.Where(x => _absenceTypes.Contains(x.PresenceType)).OrderBy(x => x.DateToday))
                {
                    AbsenceDays.Add(booking);
                }
                OnPropertyChanged(nameof(AbsenceDays));
            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so a failed load leaves an empty or partly filled year.
                _log.Error("AbsenceYearViewsVM.InitializeAbsenceDays " + ex.Message, true);
            }
        }

        protected override void ViewLoaded(object obj)
        {
            InitializeAbsenceDays();
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Other refresh types and null do not reload.
            if (refreshType == RefreshType.RefreshView || refreshType == RefreshType.ReloadView)
            {
                InitializeAbsenceDays();
            }
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["AbsenceYearViews.ViewTitle.NaviagtionPanelMainAbsenceYearViews"];
        }
    }
}
