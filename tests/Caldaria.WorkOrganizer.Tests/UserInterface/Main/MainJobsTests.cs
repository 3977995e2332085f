using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Main
{
    /// <summary>
    /// The jobs of the main and maintain areas on the program's own database manager. The view
    /// models that load without WPF run their own methods; for the others the test makes the
    /// manager calls that their commands make, with the values they pass.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class MainJobsTests : IDisposable
    {
        private readonly SettingsScreens _screens = new SettingsScreens();

        private IManageDatabase ManageDatabase => _screens.ManageDatabase;

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void PresenceComesGoesAndTheLockedMonthIsSeenOnTheUser()
        {
            long userId = AddWorker("worker");
            DateTime today = DateTime.Today;

            // PresentCommandExecute of PresenceVM: a day without a booking gets one, marked present.
            Assert.Null(ManageDatabase.GetPresenceTimeBookingAsync(today, userId).Result);
            ManageDatabase.AddOrUpdatePresenceTimeBookingCurrentDateToday(userId, today).Wait();
            var booking = ManageDatabase.GetPresenceTimeBookingAsync(today, userId).Result;
            booking.WasPresent = true;
            booking.IsFreeDay = false;
            booking.ActiveTimeInMinutes = 0;
            Assert.True(ManageDatabase.UpdatePresenceTimeBookingAsync(booking, userId).Result);

            // AbsentCommandExecute: the booking of the day is no longer present.
            booking = ManageDatabase.GetPresenceTimeBookingAsync(today, userId).Result;
            Assert.True(booking.WasPresent);
            booking.WasPresent = false;
            Assert.True(ManageDatabase.UpdatePresenceTimeBookingAsync(booking, userId).Result);

            // The month report: WorktimeVM adds it and locks it; IsCurrentMonthLocked reads it on the user.
            long reportId = ManageDatabase.AddMonthReportAsync(new MonthReport { UserId = userId, Year = today.Year, Month = today.Month }).Result;
            var report = ManageDatabase.GetMonthReportAsync(reportId).Result;
            report.IsLocked = true;
            Assert.True(ManageDatabase.UpdateMonthReportAsync(report).Result);

            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.False(client.GetPresenceTimeBookingAsync(today, userId).Result.WasPresent);
                Assert.True(client.GetUserAsync(userId).Result.MonthReports.Single(x => x.Year == today.Year && x.Month == today.Month).IsLocked);
            }
        }

        [Fact]
        public void AWorkTimeBookingIsAddedToTheDayEditedAndDeleted()
        {
            long userId = AddWorker("worker");
            DateTime day = DateTime.Today;
            ManageDatabase.AddOrUpdatePresenceTimeBookingCurrentDateToday(userId, day).Wait();

            // SaveCommandExecute of WorktimeVM in add mode, on the day of the user's bookings.
            var booking = ManageDatabase.GetUserAsync(userId).Result.PresenceTimeBookings.Single(x => x.DateToday == day);
            booking.PresenceWorkTimeBookings = booking.PresenceWorkTimeBookings ?? new List<PresenceWorkTimeBooking>();
            var workTimeBooking = new PresenceWorkTimeBooking { DurationInMinutes = 90, Description = "Offer", BookingTimeType = BookingTimeType.Work, WorkSystem = WorkSystemType.None };
            booking.PresenceWorkTimeBookings.Add(workTimeBooking);
            Assert.True(ManageDatabase.UpdatePresenceTimeBookingAsync(booking, userId).Result);

            // In edit mode the booking is found by its ID and changed.
            booking.PresenceWorkTimeBookings.Single(x => x.ID == workTimeBooking.ID).DurationInMinutes = 120;
            Assert.True(ManageDatabase.UpdatePresenceTimeBookingAsync(booking, userId).Result);
            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.Equal(120, client.GetPresenceTimeBookingAsync(day, userId).Result.PresenceWorkTimeBookings.Single().DurationInMinutes);
            }

            // DeleteCommandExecute: out of the day's list, then deleted by its ID.
            booking.PresenceWorkTimeBookings.Remove(workTimeBooking);
            ManageDatabase.UpdatePresenceTimeBookingAsync(booking, userId).Wait();
            Assert.True(ManageDatabase.DeletePresenceWorkTimeBookingAsync(workTimeBooking.ID).Result);
            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.Empty(client.GetPresenceTimeBookingAsync(day, userId).Result.PresenceWorkTimeBookings ?? new List<PresenceWorkTimeBooking>());
            }
        }

        [Theory]
        [InlineData(AbsenceDecisionType.Accepted, AbsenceDecisionType.Accepted, AbsenceDecisionType.AcceptedByAllResponsibles)]
        [InlineData(AbsenceDecisionType.Declined, AbsenceDecisionType.Accepted, AbsenceDecisionType.DeclinedByAllResponsibles)]
        public void AnAbsenceRequestDecidedByAllItsResponsiblesReachesItsFinalState(AbsenceDecisionType leaderDecision, AbsenceDecisionType deputyDecision, AbsenceDecisionType finalState)
        {
            long leaderId = _screens.AddUser("leader");
            long deputyId = _screens.AddUser("deputy");
            var requester = ManageDatabase.GetUser(_screens.AddUser("requester"));
            Guid guid = Guid.NewGuid();

            // SaveCommandExecute of AbsenceAbsenceVM: the request names its responsibles, and one copy
            // per responsible, with the same GUID, is saved for that responsible.
            ManageDatabase.AddAbsenceRequestAsync(NewRequest(guid, requester, leaderId, deputyId)).Wait();
            foreach (long responsibleId in new[] { leaderId, deputyId })
            {
                var copy = NewRequest(guid, requester, leaderId, deputyId);
                copy.IsCopy = true;
                copy.CopiedForUser = ManageDatabase.GetUser(responsibleId);
                ManageDatabase.AddAbsenceRequestAsync(copy).Wait();
            }

            Decide(leaderId, leaderDecision);
            Assert.Equal(AbsenceDecisionType.Pending, Original(guid).AbsenceDecisionType);
            Decide(deputyId, deputyDecision);

            AbsenceRequest original = Original(guid);
            Assert.Equal(finalState, original.AbsenceDecisionType);
            Assert.Equal(leaderDecision, original.AbsenceResponsibles.Single(x => x.User.ID == leaderId).AbsenceDecisionType);
        }

        [Fact]
        public void TheYearViewShowsTheAbsenceDaysOfTheYearOnly()
        {
            long userId = AddWorker("worker");
            int year = DateTime.Today.Year;
            ManageDatabase.AddPresenceTimeBooking(userId, new DateTime(year, 3, 2), false, PresenceType.Vacation, 0).Wait();
            ManageDatabase.AddPresenceTimeBooking(userId, new DateTime(year, 3, 3), true, PresenceType.Work, 480).Wait();
            ManageDatabase.AddPresenceTimeBooking(userId, new DateTime(year - 1, 12, 30), false, PresenceType.Vacation, 0).Wait();

            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object yearView = _screens.Create("InformationPanels.InformationPanelMain.AbsenceYearViewsVM");
            SettingsScreens.Run(yearView, "InitializeAbsenceDays");

            var absenceDays = SettingsScreens.Get<ObservableCollection<PresenceTimeBooking>>(yearView, "AbsenceDays");
            Assert.Equal(new[] { new DateTime(year, 3, 2) }, absenceDays.Select(x => x.DateToday.Date));
        }

        [Fact]
        public void TheOrganisationShowsTheTeamsWithTheirMembersAndLeavesVirtualTeamsOut()
        {
            long memberId = _screens.AddUser("member");
            var team = new Team { Name = "Sales", IsEnabled = true, CreatedDate = DateTime.Now };
            team.Members.Add(ManageDatabase.GetUser(memberId));
            ManageDatabase.AddTeam(team);
            ManageDatabase.AddTeam(new Team { Name = "Project group", IsVirtual = true, CreatedDate = DateTime.Now });

            object organisation = _screens.Create("InformationPanels.InformationPanelMain.OrganisationVM");
            SettingsScreens.Run(organisation, "InitializeTeams");

            var teams = SettingsScreens.Get<ObservableCollection<Team>>(organisation, "Teams");
            Assert.DoesNotContain(teams, x => x.Name == "Project group");
            SettingsScreens.Set(organisation, "SelectedTeam", teams.Single(x => x.Name == "Sales"));
            Assert.Equal(new[] { memberId }, SettingsScreens.Get<IList<User>>(organisation, "Members").Select(x => x.ID));
        }

        [Fact]
        public void MyProfileStoresTheLanguagesAndCountryAndThenTheUser()
        {
            long userId = _screens.AddUser("me");

            // BackgroundWorker_DoWork of MyProfileVM changes the user it loaded, sets the settings
            // and then updates the user.
            var user = ManageDatabase.GetUserAsync(userId).Result;
            user.Description = "Sales and offers";
            UserSettings settings = user.GetUserSettings();
            settings.Languages.Clear();
            settings.Languages.Add(CountryType.Germany);
            settings.Languages.Add(CountryType.Poland);
            settings.Country = CountryType.Germany;
            Assert.True(ManageDatabase.SetUserSettingsAsync(user.ID, settings));
            Assert.True(ManageDatabase.UpdateUser(user));

            using (IDatabaseClient client = _screens.NewClient())
            {
                var stored = client.GetUserAsync(userId).Result;
                Assert.Equal("Sales and offers", stored.Description);
                Assert.Equal(new[] { CountryType.Germany, CountryType.Poland }, stored.GetUserSettings().Languages.ToArray());
                Assert.Equal(CountryType.Germany, stored.GetUserSettings().Country);
            }
        }

        /// <summary>
        /// The responsible's requests view: it lists the responsible's copy and decides it.
        /// </summary>
        private void Decide(long responsibleId, AbsenceDecisionType decision)
        {
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)responsibleId);
            object requests = _screens.Create("InformationPanels.InformationPanelMain.AbsenceRequestsVM");
            SettingsScreens.Run(requests, "InitializeAbsenceRequests");
            SettingsScreens.Set(requests, "SelectedAbsenceRequest", SettingsScreens.Get<ObservableCollection<AbsenceRequest>>(requests, "AbsenceRequests").Single());
            SettingsScreens.Run(requests, "Decide", decision);
        }

        private AbsenceRequest Original(Guid guid) => ManageDatabase.GetAbsenceRequestAsync(true).Result.Single(x => x.GUID == guid && !x.IsCopy);

        private AbsenceRequest NewRequest(Guid guid, User requester, params long[] responsibleIds) => new AbsenceRequest
        {
            GUID = guid,
            AbsenceType = PresenceType.Vacation,
            AbsenceDecisionType = AbsenceDecisionType.Requested,
            AbsenceDaysCount = 2,
            RequestedBy = requester,
            AbsenceResponsibles = responsibleIds.Select(id => new AbsenceResponsible { User = ManageDatabase.GetUser(id), AbsenceDecisionType = AbsenceDecisionType.Requested }).ToList()
        };

        /// <summary>
        /// A user who works every day, so that no booking falls on a free day.
        /// </summary>
        private long AddWorker(string login)
        {
            long userId = _screens.AddUser(login);
            var user = ManageDatabase.GetUser(userId);
            user.WorkTimeTemplate = new WorkTimeUserTemaplate { MondayWorkTime = 480, TuesdayWorkTime = 480, WednesdayWorkTime = 480, ThursdayWorkTime = 480, FridayWorkTime = 480, SaturdayWorkTime = 480, SundayWorkTime = 480 };
            Assert.True(ManageDatabase.UpdateUser(user));
            return userId;
        }
    }
}
