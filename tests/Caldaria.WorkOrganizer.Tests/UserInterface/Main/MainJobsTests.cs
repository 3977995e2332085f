using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.Data;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Main
{
    /// <summary>
    /// The main area's jobs (presence, work time, absence, organisation, profile) through the
    /// database client the business layer hands them to, on a SQLite file, with the values the
    /// main view models pass. Each step runs on a new client, as each view reads the database anew.
    /// </summary>
    public class MainJobsTests : IDisposable
    {
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void PresenceComesGoesAndTheLockedMonthReportIsSeenOnTheUser()
        {
            long userId = AddUser("worker");
            DateTime today = DateTime.Today;

            // Come: the presence view books today for the user.
            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.True(client.AddOrUpdatePresenceTimeBookingCurrentDateToday(userId, today).Result);
            }

            // Go: the booking of the day is read by date and stored as no longer present.
            using (IDatabaseClient client = _databases.NewClient())
            {
                var booking = client.GetPresenceTimeBookingAsync(today, userId).Result;
                Assert.True(booking.WasPresent);
                booking.WasPresent = false;
                Assert.True(client.UpdatePresenceTimeBooking(booking, userId).Result);
                client.AddMonthReportAsync(new MonthReport { UserId = userId, Year = today.Year, Month = today.Month, IsLocked = true }).Wait();
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.False(client.GetPresenceTimeBookingAsync(today, userId).Result.WasPresent);
                // IsCurrentMonthLocked reads the month report from the user's month reports.
                var user = client.GetUserAsync(userId).Result;
                Assert.True(user.MonthReports.Single(x => x.Year == today.Year && x.Month == today.Month).IsLocked);
            }
        }

        [Fact]
        public void ComingOnADayWithoutPlannedWorkTimeBooksAFreeDayAndAUserWithoutTemplateIsRefused()
        {
            long userId = AddUser("worker");
            long withoutTemplateId;
            DateTime today = DateTime.Today;

            using (IDatabaseClient client = _databases.NewClient())
            {
                var user = client.GetUserAsync(userId).Result;
                user.WorkTimeTemplate.MondayWorkTime = user.WorkTimeTemplate.TuesdayWorkTime = user.WorkTimeTemplate.WednesdayWorkTime = user.WorkTimeTemplate.ThursdayWorkTime = 0;
                user.WorkTimeTemplate.FridayWorkTime = user.WorkTimeTemplate.SaturdayWorkTime = user.WorkTimeTemplate.SundayWorkTime = 0;
                Assert.True(client.UpdateUser(user));
                var withoutTemplate = new User { Login = "new", FirstName = "new" };
                Assert.True(client.AddUser(withoutTemplate));
                withoutTemplateId = withoutTemplate.ID;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.True(client.AddOrUpdatePresenceTimeBookingCurrentDateToday(userId, today).Result);
                Assert.False(client.AddOrUpdatePresenceTimeBookingCurrentDateToday(withoutTemplateId, today).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var booking = client.GetPresenceTimeBookingAsync(today, userId).Result;
                Assert.Equal(PresenceType.FreeDay, booking.PresenceType);
                Assert.False(booking.WasPresent);
                Assert.Null(client.GetPresenceTimeBookingAsync(today, withoutTemplateId).Result);
            }
        }

        [Fact]
        public void AWorkTimeBookingIsAddedToTheDayAndDeleted()
        {
            long userId = AddUser("worker");
            DateTime day = DateTime.Today;
            long workTimeBookingId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                client.AddOrUpdatePresenceTimeBookingCurrentDateToday(userId, day).Wait();
                var booking = client.GetPresenceTimeBookingAsync(day, userId).Result;
                booking.PresenceWorkTimeBookings = booking.PresenceWorkTimeBookings ?? new List<PresenceWorkTimeBooking>();
                var workTimeBooking = new PresenceWorkTimeBooking { DurationInMinutes = 90, Description = "Offer", BookingTimeType = BookingTimeType.Work, WorkSystem = WorkSystemType.None };
                booking.PresenceWorkTimeBookings.Add(workTimeBooking);
                booking.StartDateTime = day.AddHours(8);
                booking.EndDateTime = day.AddHours(9.5);
                Assert.True(client.UpdatePresenceTimeBooking(booking, userId).Result);
                workTimeBookingId = workTimeBooking.ID;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var booking = client.GetPresenceTimeBookingAsync(day, userId).Result;
                var workTimeBooking = booking.PresenceWorkTimeBookings.Single();
                Assert.Equal(workTimeBookingId, workTimeBooking.ID);
                Assert.Equal(90, workTimeBooking.DurationInMinutes);
                Assert.Equal(day.AddHours(9.5), booking.EndDateTime);
                Assert.True(client.DeletePresenceWorkTimeBookingAsync(workTimeBookingId).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Empty(client.GetPresenceTimeBookingAsync(day, userId).Result.PresenceWorkTimeBookings ?? new List<PresenceWorkTimeBooking>());
            }
        }

        [Fact]
        public void AVacationRequestIsCopiedForTheResponsibleAndDecided()
        {
            long requesterId = AddUser("requester");
            long leaderId = AddUser("leader");
            Guid guid = Guid.NewGuid();

            // The absence view saves the request and one copy per responsible, with the same GUID.
            using (IDatabaseClient client = _databases.NewClient())
            {
                var requester = client.GetUserAsync(requesterId).Result;
                var leader = client.GetUserAsync(leaderId).Result;
                client.AddAbsenceRequestAsync(new AbsenceRequest { GUID = guid, AbsenceType = PresenceType.Vacation, AbsenceDecisionType = AbsenceDecisionType.Requested, AbsenceDaysCount = 2, RequestedBy = requester }).Wait();
                client.AddAbsenceRequestAsync(new AbsenceRequest { GUID = guid, AbsenceType = PresenceType.Vacation, AbsenceDecisionType = AbsenceDecisionType.Requested, AbsenceDaysCount = 2, RequestedBy = requester, IsCopy = true, CopiedForUser = leader }).Wait();
            }

            // The requests view of the responsible lists its copy and accepts it, and with every
            // copy accepted the original is accepted.
            using (IDatabaseClient client = _databases.NewClient())
            {
                var requests = client.GetAbsenceRequestAsync(true).Result;
                var copy = requests.Single(x => x.IsCopy && x.CopiedForUser?.ID == leaderId && x.AbsenceDecisionType == AbsenceDecisionType.Requested);
                copy.AbsenceDecisionType = AbsenceDecisionType.Accepted;
                Assert.True(client.UpdateAbsencerequestAsync(copy).Result);
                var original = client.GetAbsenceRequestAsync(true).Result.Single(x => x.GUID == guid && !x.IsCopy);
                original.AbsenceDecisionType = AbsenceDecisionType.Accepted;
                Assert.True(client.UpdateAbsencerequestAsync(original).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var requests = client.GetAbsenceRequestAsync(true).Result.Where(x => x.GUID == guid).ToList();
                Assert.Equal(2, requests.Count);
                Assert.All(requests, x => Assert.Equal(AbsenceDecisionType.Accepted, x.AbsenceDecisionType));
                Assert.Equal(requesterId, requests.Single(x => !x.IsCopy).RequestedBy.ID);
            }
        }

        [Fact]
        public void TheYearViewShowsTheAbsenceDaysOfTheYearOnly()
        {
            long userId = AddUser("worker");
            int year = DateTime.Today.Year;

            using (IDatabaseClient client = _databases.NewClient())
            {
                client.AddPresenceTimeBooking(userId, new DateTime(year, 3, 2), false, PresenceType.Vacation, 0).Wait();
                client.AddPresenceTimeBooking(userId, new DateTime(year, 3, 3), true, PresenceType.Work, 480).Wait();
                client.AddPresenceTimeBooking(userId, new DateTime(year - 1, 12, 30), false, PresenceType.Vacation, 0).Wait();
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var absenceDays = client.GetPresenceTimeBookinsgAsync(new DateTime(year, 1, 1), new DateTime(year, 12, 31), userId).Result
                    .Where(x => x.PresenceType != PresenceType.Work).ToList();
                Assert.Equal(new[] { new DateTime(year, 3, 2) }, absenceDays.Select(x => x.DateToday.Date));
            }
        }

        [Fact]
        public void TheOrganisationShowsTheTeamsWithTheirMembersAndLeavesVirtualTeamsOut()
        {
            long memberId = AddUser("member");

            using (IDatabaseClient client = _databases.NewClient())
            {
                var team = new Team { Name = "Sales" };
                team.Members.Add(client.GetUserAsync(memberId).Result);
                client.AddTeam(team);
                client.AddTeam(new Team { Name = "Project group", IsVirtual = true });
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var teams = client.GetTeams().Where(x => !x.IsVirtual).ToList();
                Assert.DoesNotContain(teams, x => x.Name == "Project group");
                Assert.Equal(new[] { memberId }, teams.Single(x => x.Name == "Sales").Members.Select(x => x.ID));
            }
        }

        [Fact]
        public void MyProfileStoresTheLanguagesAndCountryAndThenTheUser()
        {
            long userId = AddUser("me");

            // The profile view changes the user loaded before, sets the settings and then updates
            // the user through the same client.
            using (IDatabaseClient client = _databases.NewClient())
            {
                var user = client.GetUserAsync(userId).Result;
                user.FirstName = "Mia";
                UserSettings settings = user.GetUserSettings();
                settings.Languages.Clear();
                settings.Languages.Add(CountryType.Germany);
                settings.Languages.Add(CountryType.Poland);
                settings.Country = CountryType.Germany;
                Assert.True(client.SetUserSettingsAsync(user.ID, settings));
                Assert.True(client.UpdateUser(user));
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var user = client.GetUserAsync(userId).Result;
                Assert.Equal("Mia", user.FirstName);
                Assert.Equal(new[] { CountryType.Germany, CountryType.Poland }, user.GetUserSettings().Languages.ToArray());
                Assert.Equal(CountryType.Germany, user.GetUserSettings().Country);
            }
        }

        [Fact]
        public void ACostBearerIsAddedForATeamEditedAndDeleted()
        {
            long costtragerId;
            using (IDatabaseClient client = _databases.NewClient())
            {
                var team = new Team { Name = "Controlling" };
                client.AddTeam(team);
                // The cost bearers view adds the form's values with the chosen teams.
                var costtrager = new Costtrager { Number = 4711, Name = "Fleet", Description = "Cars", Inactive = false };
                costtrager.Teams.Add(team);
                costtragerId = client.AddCosttragerAsync(costtrager).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var costtrager = client.GetCosttragerAsync(costtragerId).Result;
                Assert.Equal("Controlling", costtrager.Teams.Single().Name);
                costtrager.Name = "Fleet and trucks";
                costtrager.Inactive = true;
                Assert.True(client.UpdateCosttragerAsync(costtrager).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var costtrager = client.GetCosttragersAsync().Result.Single(x => x.Number == 4711);
                Assert.Equal("Fleet and trucks", costtrager.Name);
                Assert.True(costtrager.Inactive);
                Assert.True(client.DeleteCosttragerAsync(costtragerId).Result);
                Assert.DoesNotContain(client.GetCosttragersAsync().Result, x => x.ID == costtragerId);
            }
        }

        private long AddUser(string login) =>
            // Every day is a work day, so no booking falls on a free day.
            _databases.AddUser(login, new User { Login = login, FirstName = login, WorkTimeTemplate = new WorkTimeUserTemaplate { MondayWorkTime = 480, TuesdayWorkTime = 480, WednesdayWorkTime = 480, ThursdayWorkTime = 480, FridayWorkTime = 480, SaturdayWorkTime = 480, SundayWorkTime = 480 } });
    }
}
