/*
 * Runs the main area's view models by name through one SettingsScreens per test: a helper answers
 * the current user, makes the view model, steps its calendar back to last month and selects a day,
 * then the test executes commands and reads the results through ManageDatabase, a new database
 * client or the view model. The constructor answers the panels and the executing directory once.
 * Dates come from LastMonthsWeekdays, so booked days lie in last month; users come from AddWorker,
 * whose template has work on every day, and teams from AddTeam. Helpers that answer a user must
 * run before the view model meant for that user is made.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceWorkttimeBooking;
using MvvmDialogs;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Main
{
    /// <summary>
    /// The jobs of the main area, each through the view model that its view binds, made as the
    /// UI's Installer makes it, with the commands and properties that the view binds; the results
    /// are read back through the database or the view model. Presence is booked on the weekdays of
    /// last month, which are always in the past.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class MainJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test has its own screens, released by
        /// Dispose.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();

        public MainJobsTests()
        {
            // The panels that the view models measure, and the folder that user images are found
            // from.
            object panel = Activator.CreateInstance(Type.GetType("System.Windows.Controls.UserControl, PresentationFramework", true));
            _screens.ApplicationAgent.Answer("get_NavigationPanel", arguments => panel).Answer("get_InformationPanel", arguments => panel)
                .Answer("get_CurrentExecutingDirectory", arguments => Environment.CurrentDirectory);
        }

        private IManageDatabase ManageDatabase => _screens.ManageDatabase;

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void PresenceComesAndGoesOnADayOfTheUser()
        {
            long userId = AddWorker("worker");
            // The first weekday of last month lies in the past, so presence can be booked on it.
            DateTime day = LastMonthsWeekdays()[0];

            object presence = Present(userId, day);
            Assert.True(ManageDatabase.GetPresenceTimeBookingAsync(day, userId).Result.WasPresent);

            // The same presence view is used: the day is selected again before AbsentCommand turns
            // the day's presence off.
            SelectDay(presence, "PresenceTimeBookingModelstest", day);
            SettingsScreens.Execute(presence, "AbsentCommand");
            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.False(client.GetPresenceTimeBookingAsync(day, userId).Result.WasPresent);
            }
        }

        [Fact]
        public void TheDayGetsItsWorkTimeBookingsOneTypedInEditedAndOneDeleted()
        {
            long userId = AddWorker("worker");
            DateTime day = LastMonthsWeekdays()[0];
            Present(userId, day);
            object worktime = MyWorktime(userId, day);
            // Last month's report is not locked, so no warning tells the user it is.
            Assert.Empty(_screens.Logged);

            // Add books the work and pause of the user's template on the day, then the booking
            // typed into the form is saved, edited and saved again.
            AddWorkTime(worktime);
            // A meeting of 90 minutes with a description is typed into the form and saved, then
            // selected, edited to 120 minutes and saved again.
            SettingsScreens.Set(worktime, "CurrentBookingWorktimeType", BookingTimeType.Meeting);
            SettingsScreens.Set(worktime, "CurrentWorkTime", 90);
            SettingsScreens.Set(worktime, "Description", "Customer call");
            SettingsScreens.ExecuteWithItsListView(worktime, "SaveCommand");
            SettingsScreens.Set(worktime, "SelectedPresenceWorktimeBookingModel", Booking(worktime, BookingTimeType.Meeting));
            SettingsScreens.ExecuteWithItsListView(worktime, "EditCommand");
            SettingsScreens.Set(worktime, "CurrentWorkTime", 120);
            SettingsScreens.ExecuteWithItsListView(worktime, "SaveCommand");
            using (IDatabaseClient client = _screens.NewClient())
            {
                var bookings = client.GetPresenceTimeBookingAsync(day, userId).Result.PresenceWorkTimeBookings;
                // The template's work time of 480 minutes, which Add booked on the day, stays as
                // it was.
                Assert.Equal(480, bookings.Single(x => x.BookingTimeType == BookingTimeType.Work).DurationInMinutes);
                // Exactly one meeting booking remains, so the edit replaced the 90 minutes instead
                // of adding a second booking.
                Assert.Equal((120L, "Customer call"), bookings.Where(x => x.BookingTimeType == BookingTimeType.Meeting).Select(x => (x.DurationInMinutes, x.Description)).Single());
            }

            SettingsScreens.Set(worktime, "SelectedPresenceWorktimeBookingModel", Booking(worktime, BookingTimeType.Work));
            // DeleteCommand removes the selected booking, here the template's work.
            SettingsScreens.Execute(worktime, "DeleteCommand");
            using (IDatabaseClient client = _screens.NewClient())
            {
                // OrderBy sorts by the enum's values, so the expected array lists Pause before
                // Meeting in that order.
                Assert.Equal(new[] { BookingTimeType.Pause, BookingTimeType.Meeting }, client.GetPresenceTimeBookingAsync(day, userId).Result.PresenceWorkTimeBookings.Select(x => x.BookingTimeType).OrderBy(x => x).ToArray());
            }
        }

        [Fact]
        public void ALeadersMonthReportViewFindsAMemberByNameAndLocksTheMembersMonth()
        {
            // The leader's view is made after the member booked the day, so the leader sees the
            // member's stored data.
            object worktime = LeadersWorktime(out long annaId, out DateTime day);
            SettingsScreens.Execute(worktime, "MonthReportCommand");
            if (day.Year < DateTime.Today.Year)
            {
                // In January last month's reports are those of the year before.
                SettingsScreens.Execute(worktime, "PreviousCalendarArrowCommand");
            }
            // The search text "ann" matches only the one member; the other member and the leader
            // don't, so Single succeeds.
            SettingsScreens.Set(worktime, "FindTextBox", "ann");
            SettingsScreens.Execute(worktime, "FindUsersCommand");

            var anna = SettingsScreens.Get<IEnumerable<WorkOrganizer.UserInterface.Models.User>>(worktime, "Users").Single();
            Assert.Equal(annaId, anna.ID);
            // The member's report for the booked day's month has to be unlocked before it is
            // selected.
            PresenceTimeBookingMonthReportModel month = anna.PresenceTimeBookingMonthReportModels.Single(x => x.Date.Month == day.Month);
            Assert.False(month.IsLocked);
            // Selecting a month report alone is expected to lock it, as the database check below
            // shows.
            SettingsScreens.Set(worktime, "SelectedPresenceTimeBookingMonthReportModel", month);
            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.True(client.GetUserAsync(annaId).Result.MonthReports.Single(x => x.Year == day.Year && x.Month == day.Month).IsLocked);
            }
        }

        [Fact]
        public void ALeadersTeamViewShowsTheBookedDayOfTheChosenMember()
        {
            object worktime = LeadersWorktime(out long annaId, out DateTime day);
            SettingsScreens.Execute(worktime, "MyTeamCommand");
            // The team day button has to be on after MyTeamCommand.
            Assert.True(SettingsScreens.Get<bool>(worktime, "IsMyTeamDayButtonEnabled"));
            // The days grid shows six days up to today; each step back moves them five days earlier.
            for (int i = 0; i < (DateTime.Today - day).Days / 5; i++)
            {
                SettingsScreens.Execute(worktime, "PreviousCalendarArrowCommand");
            }

            var anna = SettingsScreens.Get<IEnumerable<WorkOrganizer.UserInterface.Models.User>>(worktime, "Users").Single(x => x.ID == annaId);
            PresenceTimeBookingModel booked = anna.PresenceTimeBookingModels.Single(x => x.DateToday == day);
            // The day should have 480 minutes by the template, has 480 booked by hand and none
            // booked automatically.
            Assert.Equal((480, 480, 0), (booked.WorktimeDayShouldBe, booked.WorktimeDayIsManual, booked.WorktimeDayIsAutomatic));
        }

        [Theory]
        [InlineData("AcceptCommand", AbsenceDecisionType.AcceptedByAllResponsibles)]
        [InlineData("DeclineCommand", AbsenceDecisionType.DeclinedByAllResponsibles)]
        public void AnAbsenceRequestDecidedByAllItsResponsiblesReachesItsFinalState(string leaderDecision, AbsenceDecisionType finalState)
        {
            long leaderId = _screens.AddUser("leader");
            long deputyId = _screens.AddUser("deputy");
            long requesterId = AddWorker("requester");
            // The leader and the deputy are both responsibles of the requester's team.
            AddTeam("Sales", leaderId, deputyId, requesterId);

            // The requester's vacation request on the first weekday of last month is saved.
            SettingsScreens.Execute(Absence(requesterId, LastMonthsWeekdays()[0]), "SaveCommand");

            Decide(leaderId, leaderDecision);
            // After one of its two responsibles has decided, the original request is still
            // pending.
            Assert.Equal(AbsenceDecisionType.Pending, Original(requesterId).AbsenceDecisionType);
            Decide(deputyId, "AcceptCommand");
            // With the deputy accepting, the final state follows the leader: both accepting gives
            // AcceptedByAllResponsibles, the leader declining gives DeclinedByAllResponsibles.
            Assert.Equal(finalState, Original(requesterId).AbsenceDecisionType);
        }

        [Fact]
        public void TheYearViewListsTheVacationButNotTheWorkedDays()
        {
            long userId = AddWorker("worker");
            DateTime[] days = LastMonthsWeekdays();
            // Two days are worked and the third is a vacation, so the year view must tell the two
            // kinds apart.
            Present(userId, days[0], days[1]);
            SettingsScreens.Execute(Absence(userId, days[2]), "FastSaveCommand");

            object yearView = _screens.Create("InformationPanels.InformationPanelMain.AbsenceYearViewsVM");
            // The year is set before the view loads, so the view loads that year.
            SettingsScreens.Set(yearView, "Year", days[2].Year);
            SettingsScreens.Execute(yearView, "ViewLoadedCommand");

            var absenceDays = SettingsScreens.Get<ObservableCollection<PresenceTimeBooking>>(yearView, "AbsenceDays");
            // Only the vacation day is listed, with its type.
            Assert.Equal(new[] { (days[2], PresenceType.Vacation) }, absenceDays.Select(x => (x.DateToday, x.PresenceType)));
        }

        [Fact]
        public void TheOrganisationShowsTheTeamsWithTheirMembersAndLeavesVirtualTeamsOut()
        {
            long memberId = _screens.AddUser("member");
            // The team has no leader and no deputy, only the member.
            AddTeam("Sales", null, null, memberId);
            // A virtual team is added straight through the database, so it exists but must not be
            // shown.
            ManageDatabase.AddTeam(new Team { Name = "Project group", IsVirtual = true, CreatedDate = DateTime.Now });

            object organisation = _screens.Create("InformationPanels.InformationPanelMain.OrganisationVM");
            SettingsScreens.Execute(organisation, "ViewLoadedCommand");

            var teams = SettingsScreens.Get<ObservableCollection<Team>>(organisation, "Teams");
            Assert.DoesNotContain(teams, x => x.Name == "Project group");
            // Selecting the team fills Members with its members.
            SettingsScreens.Set(organisation, "SelectedTeam", teams.Single(x => x.Name == "Sales"));
            Assert.Equal(new[] { memberId }, SettingsScreens.Get<IList<User>>(organisation, "Members").Select(x => x.ID));
        }

        [Fact]
        public void MyProfileStoresTheLanguagesAndCountryAndThenTheUser()
        {
            long userId = _screens.AddUser("me");
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object profile = _screens.Create("InformationPanels.InformationPanelMain.MyProfileVM");
            SettingsScreens.Execute(profile, "ViewLoadedCommand");

            SettingsScreens.Set(profile, "Description", "Sales and offers");
            SettingsScreens.Set(profile, "SelectedCountry", CountryType.Germany);
            // The languages are given by code, each with the country it stands for.
            SettingsScreens.Set(profile, "SelectedLanguages", new Dictionary<string, object> { { "de", CountryType.Germany }, { "pl", CountryType.Poland } });
            SettingsScreens.Execute(profile, "SaveCommand");

            // The profile is saved by a background worker.
            User stored = null;
            // Up to 100 tries 50 ms apart, about five seconds, each through a new client;
            // Thread.Sleep runs after each try and the loop stops once the description is stored.
            for (int i = 0; i < 100 && stored?.Description == null; i++, Thread.Sleep(50))
            {
                using (IDatabaseClient client = _screens.NewClient())
                {
                    stored = client.GetUserAsync(userId).Result;
                }
            }
            Assert.Equal("Sales and offers", stored.Description);
            // The languages are stored in the order given, Germany before Poland.
            Assert.Equal(new[] { CountryType.Germany, CountryType.Poland }, stored.GetUserSettings().Languages.ToArray());
            Assert.Equal(CountryType.Germany, stored.GetUserSettings().Country);
        }

        /// <summary>
        /// The responsible's requests view: it lists the responsible's copy and decides it.
        /// </summary>
        private void Decide(long responsibleId, string decision)
        {
            // The responsible has to be the current user when the requests view is made, so that
            // it lists the responsible's copy.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)responsibleId);
            object requests = _screens.Create("InformationPanels.InformationPanelMain.AbsenceRequestsVM");
            SettingsScreens.Execute(requests, "ViewLoadedCommand");
            // Each responsible is expected to see exactly one request, its own copy of the
            // requester's request.
            SettingsScreens.Set(requests, "SelectedAbsenceRequest", SettingsScreens.Get<ObservableCollection<AbsenceRequest>>(requests, "AbsenceRequests").Single());
            SettingsScreens.Execute(requests, decision);
        }

        /// <summary>
        /// Requests are stored as the requester's original plus copies; IsCopy false picks the
        /// original, whose state holds the overall decision.
        /// </summary>
        private AbsenceRequest Original(long requesterId) => ManageDatabase.GetAbsenceRequestsAsync(true).Result.Single(x => x.RequestedBy.ID == requesterId && !x.IsCopy);

        /// <summary>
        /// The user's presence view on last month, where the user comes to work on the days given.
        /// </summary>
        private object Present(long userId, params DateTime[] days)
        {
            // The view opens on the current month; one step back shows last month, whose days are
            // then selected.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object presence = _screens.Create("InformationPanels.InformationPanelMain.PresenceVM");
            SettingsScreens.Execute(presence, "PreviousCalendarArrowCommand");
            foreach (DateTime day in days)
            {
                // Each given day is selected before PresentCommand books it, so the command
                // applies to that day; with no days the view is only opened.
                SelectDay(presence, "PresenceTimeBookingModelstest", day);
                SettingsScreens.Execute(presence, "PresentCommand");
            }
            return presence;
        }

        /// <summary>
        /// The user's own work time on the day of last month.
        /// </summary>
        private object MyWorktime(long userId, DateTime day)
        {
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object worktime = _screens.Create("InformationPanels.InformationPanelMain.WorktimeVM");
            // MyWorktimeCommand switches to the user's own work time before the calendar is
            // stepped back to last month.
            SettingsScreens.Execute(worktime, "MyWorktimeCommand");
            SettingsScreens.Execute(worktime, "PreviousCalendarArrowCommand");
            SelectDay(worktime, "PresenceTimeBookingModelsMonthDays", day);
            return worktime;
        }

        /// <summary>
        /// The work-time view of the leader of the team Sales, whose member anna came on the first
        /// weekday of last month and booked that day's work time.
        /// </summary>
        private object LeadersWorktime(out long annaId, out DateTime day)
        {
            long leaderId = _screens.AddUser("leader");
            annaId = AddWorker("anna");
            // A second member gives the team two people, so finding one member by name has
            // something to leave out.
            AddTeam("Sales", leaderId, null, annaId, AddWorker("bert"));
            day = LastMonthsWeekdays()[0];
            Present(annaId, day);
            AddWorkTime(MyWorktime(annaId, day));
            // The leader becomes the current user only after the member's bookings, so the view is
            // made as the leader.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)leaderId);
            return _screens.Create("InformationPanels.InformationPanelMain.WorktimeVM");
        }

        /// <summary>
        /// Add on a day without work time books the day's work and pause of the user's template.
        /// </summary>
        private static void AddWorkTime(object worktime) => SettingsScreens.ExecuteWithItsListView(worktime, "AddPresenceWorktimeBookingCommand");

        /// <summary>
        /// Single fails unless the day holds exactly one booking of the type.
        /// </summary>
        private static PresenceWorktimeBookingModel Booking(object worktime, BookingTimeType type) =>
            SettingsScreens.Get<ObservableCollection<PresenceWorktimeBookingModel>>(worktime, "PresenceWorktimeBookingOfOneDayModels").Single(x => x.Type == type);

        /// <summary>
        /// The user's absence view on last month with the vacation chosen and the day selected.
        /// </summary>
        private object Absence(long userId, DateTime day)
        {
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            // The dialog service answers ShowCustomDialog with true, so each custom dialog the
            // view shows is confirmed.
            var dialogs = new TestDouble<IDialogService>().Answer("ShowCustomDialog", arguments => (bool?)true);
            object absence = _screens.Create("InformationPanels.InformationPanelMain.AbsenceAbsenceVM", dialogs.Object);
            SettingsScreens.Execute(absence, "ViewLoadedCommand");
            SettingsScreens.Execute(absence, "PreviousCalendarArrowCommand");
            // Vacation is chosen before the day is selected, so the selected day takes that type.
            SettingsScreens.Execute(absence, "VacationButtonCommand");
            // The IsVisible condition limits the match to days shown in the grid, so Single finds
            // one entry for the date.
            SettingsScreens.Execute(absence, "SelectedDayCommand", SettingsScreens.Get<ObservableCollection<PresenceTimeBookingModel>>(absence, "PresenceTimeBookingModelsMonthDays").Single(x => x.IsVisible && x.DateToday == day));
            return absence;
        }

        private static void SelectDay(object viewModel, string days, DateTime day) =>
            SettingsScreens.Set(viewModel, "SelectedPresenceTimeBookingModel", SettingsScreens.Get<ObservableCollection<PresenceTimeBookingModel>>(viewModel, days).Single(x => x.IsVisible && x.DateToday == day));

        /// <summary>
        /// The first three weekdays of last month.
        /// </summary>
        private static DateTime[] LastMonthsWeekdays()
        {
            // The first of this month moved back one month; in January this gives December of the
            // year before.
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            // Any seven days in a row hold five weekdays, so Take always gets three: if the month
            // starts on a Saturday the 1st and 2nd are skipped and the 3rd, 4th and 5th are
            // returned.
            return Enumerable.Range(0, 7).Select(x => first.AddDays(x)).Where(x => x.DayOfWeek != DayOfWeek.Saturday && x.DayOfWeek != DayOfWeek.Sunday).Take(3).ToArray();
        }

        private void AddTeam(string name, long? leaderId, long? deputyId, params long[] memberIds)
        {
            // Leader and deputy are optional; the team is enabled.
            var team = new Team { Name = name, IsEnabled = true, CreatedDate = DateTime.Now, TeamLeaderId = leaderId, TeamDeputyId = deputyId };
            foreach (long memberId in memberIds)
            {
                // Members are added as users read back from the database by ID.
                team.Members.Add(ManageDatabase.GetUser(memberId));
            }
            ManageDatabase.AddTeam(team);
        }

        /// <summary>
        /// A user who works every day and has vacation left, so that no booking falls on a free day.
        /// </summary>
        private long AddWorker(string login)
        {
            long userId = _screens.AddUser(login);
            var user = ManageDatabase.GetUser(userId);
            // 30 days of vacation and 480 minutes of work on every day of the week, so no booking
            // day is a free day and a vacation can be granted.
            user.VacationDaysCountInCurrentYear = 30;
            user.WorkTimeTemplate = new WorkTimeUserTemaplate { MondayWorkTime = 480, TuesdayWorkTime = 480, WednesdayWorkTime = 480, ThursdayWorkTime = 480, FridayWorkTime = 480, SaturdayWorkTime = 480, SundayWorkTime = 480 };
            // UpdateUser has to report success, or the test stops here.
            Assert.True(ManageDatabase.UpdateUser(user));
            return userId;
        }

        [Fact]
        public void AVacationDayPickedAndPutBackStaysWhenAnotherDayIsSaved()
        {
            long userId = AddWorker("worker");
            DateTime[] days = LastMonthsWeekdays();
            // The first weekday is saved as a vacation before the second view is opened.
            SettingsScreens.Execute(Absence(userId, days[0]), "FastSaveCommand");

            // This view again has vacation chosen and the first day selected.
            object absence = Absence(userId, days[0]);
            var monthDays = SettingsScreens.Get<ObservableCollection<PresenceTimeBookingModel>>(absence, "PresenceTimeBookingModelsMonthDays");
            SettingsScreens.Execute(absence, "HomeOfficeButtonCommand");
            // After switching to home office the first day is selected twice, picked and put back,
            // then the second day once.
            foreach (DateTime day in new[] { days[0], days[0], days[1] })
            {
                SettingsScreens.Execute(absence, "SelectedDayCommand", monthDays.Single(x => x.IsVisible && x.DateToday == day));
            }
            SettingsScreens.Execute(absence, "FastSaveCommand");

            using (IDatabaseClient client = _screens.NewClient())
            {
                // The first day keeps its stored vacation and only the second day becomes home
                // office.
                Assert.Equal((PresenceType.Vacation, PresenceType.HomeOffice), (client.GetPresenceTimeBookingAsync(days[0], userId).Result.PresenceType, client.GetPresenceTimeBookingAsync(days[1], userId).Result.PresenceType));
            }
        }

        [Fact]
        public void TheSaldoCountsLastYearsLockedMonthAndTakesTheOvertimeVacationOff()
        {
            long userId = AddWorker("worker");
            var user = ManageDatabase.GetUser(userId);
            // 600 minutes of overtime in this month of last year, 120 of them taken as vacation.
            user.MonthReports.Add(new MonthReport { Year = DateTime.Today.Year - 1, Month = DateTime.Today.Month, ShouldWorkTime = 9600, IsWorkTimeManual = 10200, IsLocked = true });
            // The 120 minutes taken as vacation are counted in this year's report.
            user.YearReports.Add(new YearReport { Year = DateTime.Today.Year, CountOfOvertimeVacationMinutes = 120 });
            Assert.True(ManageDatabase.UpdateUser(user));

            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object absence = _screens.Create("InformationPanels.InformationPanelMain.AbsenceAbsenceVM", new TestDouble<IDialogService>().Object);
            SettingsScreens.Execute(absence, "ViewLoadedCommand");

            // 600 minus 120 gives 480 for both values, with and without the current month.
            Assert.Equal((480.0, 480.0), (SettingsScreens.Get<double>(absence, "SaldoCount"), SettingsScreens.Get<double>(absence, "SaldoCountWithoutCurrentMonth")));
        }
    }
}
