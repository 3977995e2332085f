/*
 * Tests that drive the calendar's view models (CalendarVM, CalendarGeneralSettingsVM and
 * CalendarPermissionsVM) by their command and property names through SettingsScreens, then check
 * what reached the database. The Calendar helper sets the agent's current user before it creates
 * and loads each CalendarVM, so the last calendar made decides who acts. NewMeeting fills the
 * meeting that the New command opens, and SendEmailCommand stores it. StoredMeetings reads the
 * meetings back through a fresh client for each call; those clients stay in a list until Dispose
 * closes them and then the shared screens. Every CalendarVM gets the same dialog double, which
 * confirms any question that deleting asks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Calendar
{
    /// <summary>
    /// The calendar's meetings, links, settings and permissions through the calendar's view models
    /// on the program's default start, read back through a data layer client of their own.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class CalendarJobsTests : IDisposable
    {
        /// <summary>
        /// Shared fixture for the whole test: its ApplicationAgent double gets the answers the view
        /// models ask for, and it adds users and rooms and collects logged messages.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();

        /// <summary>
        /// The user answers yes to the question that deleting a meeting asks.
        /// </summary>
        private readonly TestDouble<MvvmDialogs.IDialogService> _dialogs = new TestDouble<MvvmDialogs.IDialogService>().Answer("ShowCustomDialog", arguments => (bool?)true);

        /// <summary>
        /// Runs before each test, so each calendar made later finds these answers already in place.
        /// </summary>
        public CalendarJobsTests()
        {
            // App's own answers: the common lock, and the meetings' folders under the working directory.
            object commonLock = new object();
            // One lock object, returned on every call, so all callers of CommonLock lock on the
            // same instance.
            _screens.ApplicationAgent.Answer("get_CommonLock", arguments => commonLock);
            // The meetings' main folder is the bare constant, a path relative to the working
            // directory.
            _screens.ApplicationAgent.Answer("PathToCalendarMeetingMainDirectoryName", arguments => Constants.CALENDARMEETING_FOLDER_NAME);
            // The folder of one meeting is the constant with the first argument appended; the
            // first test finds a stored meeting's attachment under this name built from its ID.
            _screens.ApplicationAgent.Answer("CalendarMeetingFolderName", arguments => Constants.CALENDARMEETING_FOLDER__NAME + arguments[0]);
        }

        /// <summary>
        /// A data layer client of its own for each reading, open until the test ends for the
        /// meetings' lazily loaded guests, rooms and attachments.
        /// </summary>
        private readonly List<IDatabaseClient> _clients = new List<IDatabaseClient>();

        /// <summary>
        /// Closes the reading clients first and the screens last.
        /// </summary>
        public void Dispose()
        {
            _clients.ForEach(client => client.Dispose());
            _screens.Dispose();
        }

        /// <summary>
        /// One meeting goes through its whole life: added with a second guest, a room, a reminder
        /// and an attachment, then moved with its attachment removed, then deleted.
        /// </summary>
        [Fact]
        public void AMeetingWithAGuestARoomAndAnAttachmentIsAddedMovedAndDeleted()
        {
            // Two users, so the owner and the guest can be told apart by their IDs in the stored
            // guests.
            long ownerId = _screens.AddUser("owner");
            long guestId = _screens.AddUser("guest");
            // AddRoomAsync is awaited by blocking on Result; the room's ID goes into the meeting's
            // room list below.
            long roomId = _screens.ManageDatabase.AddRoomAsync(new Room { Name = "Blue", Capacity = 6 }).Result;
            // The attachment's file, written into the shared working directory.
            File.WriteAllText("offer.pdf", "offer");
            object calendar = Calendar(ownerId);
            MeetingModel meeting = NewMeeting(calendar, "Planning", DateTime.Today.AddHours(9));
            // Appended with +=, so whatever the new meeting's list already holds stays; the
            // asserts below show the owner also stored as a guest, with Accepted.
            meeting.ToListString += $" guest.guest_{guestId}";
            // Rooms are written as name and ID joined by an underscore.
            meeting.BccListString = $"Blue_{roomId}";
            meeting.ReminderInMinutes = 30;
            // A new row of the attachments grid.
            SettingsScreens.Get<ObservableCollection<EmailAttachmentModel>>(calendar, "EmailAttachmentModels").Add(new EmailAttachmentModel { Path = Path.GetFullPath("offer.pdf"), IsNewAttachment = true });
            SettingsScreens.Execute(calendar, "SendEmailCommand");

            // Single also proves that sending stored exactly one meeting row.
            Meeting stored = StoredMeetings().Single();
            Assert.Equal(ownerId, stored.Organizer.ID);
            Assert.Equal(new[] { roomId }, stored.Rooms.Select(room => room.ID));
            Assert.Equal(MeetingDecisionType.Accepted, stored.Guestsss.Single(guest => guest.UserID == ownerId).DecisionType);
            Assert.Equal(MeetingDecisionType.InProgress, stored.Guestsss.Single(guest => guest.UserID == guestId).DecisionType);
            // The reminder set once on the meeting is stored on each guest row.
            Assert.All(stored.Guestsss, guest => Assert.Equal(30, guest.ReminderInMinutes));
            AttachmentMeeting attachment = Assert.Single(stored.Attachments);
            Assert.Equal("offer.pdf", attachment.Name);
            // The copy lives under the meetings' folder, then the meeting's own folder (constant
            // plus ID), then its attachments folder, with the file name stored in the attachment's
            // Path.
            Assert.True(File.Exists(Path.Combine(Constants.CALENDARMEETING_FOLDER_NAME, Constants.CALENDARMEETING_FOLDER__NAME + stored.ID, Constants.CALENDARMEETINGS_FOLDER_ATTACHMENTS, attachment.Path)));

            // The meeting of the day list is opened, moved by an hour without its attachment.
            SettingsScreens.Execute(calendar, "SelectedRightMeetingModelChangedCommand", SettingsScreens.Get<ObservableCollection<MeetingModel>>(calendar, "ListOfCurrentDayPLusOneMeetingModels").Single());
            // Editing works on the meeting selected just above; CurrentMeetingModel then holds
            // that meeting again.
            SettingsScreens.Execute(calendar, "EditMeetingCommand");
            meeting = SettingsScreens.Get<MeetingModel>(calendar, "CurrentMeetingModel");
            // Both ends move by one hour, so 9:00 to 10:00 becomes 10:00 to 11:00 and the length
            // stays one hour.
            meeting.From = meeting.From.AddHours(1);
            meeting.To = meeting.To.AddHours(1);
            // An empty grid on an edit is stored as no attachments at all.
            SettingsScreens.Get<ObservableCollection<EmailAttachmentModel>>(calendar, "EmailAttachmentModels").Clear();
            SettingsScreens.Execute(calendar, "SendEmailCommand");
            stored = StoredMeetings().Single();
            Assert.Equal(DateTime.Today.AddHours(10), stored.From);
            Assert.Equal(MeetingMessageType.MeetingEdited, stored.MessageType);
            Assert.Empty(stored.Attachments);

            // Deleting asks a question, which the dialog double answers yes.
            SettingsScreens.Execute(calendar, "DeleteMeetingCommand");
            // The row stays in the database, marked Removed, so Single still finds it.
            Assert.Equal(MeetingMessageType.Removed, StoredMeetings().Single().MessageType);
        }

        /// <summary>
        /// A missing attachment file is reported on both paths that store attachments: a new
        /// meeting and an edited one.
        /// </summary>
        [Fact]
        public void AnAttachmentWhoseFileIsGoneIsReportedOnAddAndOnEdit()
        {
            object calendar = Calendar(_screens.AddUser("owner"));
            NewMeeting(calendar, "Planning", DateTime.Today.AddHours(9));
            var attachments = SettingsScreens.Get<ObservableCollection<EmailAttachmentModel>>(calendar, "EmailAttachmentModels");
            // The path points to a file that this test never writes.
            attachments.Add(new EmailAttachmentModel { Path = Path.GetFullPath("gone.pdf"), IsNewAttachment = true });
            SettingsScreens.Execute(calendar, "SendEmailCommand");
            Assert.Contains(_screens.Logged, message => message.StartsWith("Error: ") && message.Contains("gone.pdf"));

            // Emptied between the two steps, so the second assertion sees only what the edit
            // logged.
            _screens.Logged.Clear();
            SettingsScreens.Execute(calendar, "SelectedRightMeetingModelChangedCommand", SettingsScreens.Get<ObservableCollection<MeetingModel>>(calendar, "ListOfCurrentDayPLusOneMeetingModels").Single());
            SettingsScreens.Execute(calendar, "EditMeetingCommand");
            SettingsScreens.Get<ObservableCollection<EmailAttachmentModel>>(calendar, "EmailAttachmentModels").Add(new EmailAttachmentModel { Path = Path.GetFullPath("gone.pdf"), IsNewAttachment = true });
            SettingsScreens.Execute(calendar, "SendEmailCommand");
            Assert.Contains(_screens.Logged, message => message.StartsWith("Error: ") && message.Contains("gone.pdf"));
        }

        /// <summary>
        /// A room counts as taken by a meeting whose guest has not answered yet.
        /// </summary>
        [Fact]
        public void ARoomBookedForAGuestWhoHasNotAnsweredIsNotFreeForASecondMeeting()
        {
            long guestId = _screens.AddUser("guest");
            long roomId = _screens.ManageDatabase.AddRoomAsync(new Room { Name = "Blue", Capacity = 6 }).Result;
            object calendar = Calendar(_screens.AddUser("owner"));
            MeetingModel meeting = NewMeeting(calendar, "Interview", DateTime.Today.AddHours(9));
            // Plain assignment: this guest replaces whatever the new meeting listed.
            meeting.ToListString = $"guest.guest_{guestId}";
            meeting.BccListString = $"Blue_{roomId}";
            SettingsScreens.Execute(calendar, "SendEmailCommand");

            // Same day and hour as the first meeting, with the same room.
            meeting = NewMeeting(calendar, "Planning", DateTime.Today.AddHours(9));
            meeting.BccListString = $"Blue_{roomId}";
            // Validation runs as the room list is set, with no sending needed.
            Assert.Contains($"ROOM: /Blue_{roomId}/ -not free", meeting.MeetingValidationToolTip);
        }

        /// <summary>
        /// A guest's meeting tomorrow does not shorten that guest's free time today.
        /// </summary>
        [Fact]
        public void AGuestsMeetingOnAnotherDayLeavesTheWholeDayFree()
        {
            long guestId = _screens.AddUser("guest");
            object calendar = Calendar(_screens.AddUser("owner"));
            NewMeeting(calendar, "Audit", DateTime.Today.AddDays(1).AddHours(9)).ToListString = $"guest.guest_{guestId}";
            SettingsScreens.Execute(calendar, "SendEmailCommand");

            NewMeeting(calendar, "Planning", DateTime.Today.AddHours(9)).ToListString = $"guest.guest_{guestId}";
            // A single free span for the day; 1440 minutes is 24 × 60, the whole day.
            FindFreeTimeModel free = Assert.Single(SettingsScreens.Get<ObservableCollection<FindFreeTimeModel>>(calendar, "ListOfFindFreeTimeModels"));
            Assert.Equal(1440, free.ToMinutes);
        }

        /// <summary>
        /// Two weekly repeats give three rows in all: the meeting itself and one a week and two
        /// weeks later.
        /// </summary>
        [Fact]
        public void AWeeklyRepeatedMeetingIsStoredOncePerWeek()
        {
            object calendar = Calendar(_screens.AddUser("owner"));
            MeetingModel meeting = NewMeeting(calendar, "Weekly", DateTime.Today.AddHours(9));
            meeting.RepeatMeetingType = RepeatMeetingType.Weekly;
            meeting.RepeatWeeklyCount = 2;
            SettingsScreens.Execute(calendar, "SendEmailCommand");

            // Each stored start minus the first start, in whole days: 0, 7 and 14 once sorted.
            Assert.Equal(new[] { 0, 7, 14 }, StoredMeetings().Select(stored => (stored.From - DateTime.Today.AddHours(9)).Days).OrderBy(days => days));
        }

        /// <summary>
        /// A decline and its answer change only the declining guest's row; the owner's Accepted
        /// stays.
        /// </summary>
        [Fact]
        public void AGuestsDeclineAndAnswerAreKeptForThatGuestOnly()
        {
            long ownerId = _screens.AddUser("owner");
            long guestId = _screens.AddUser("guest");
            object calendar = Calendar(ownerId);
            NewMeeting(calendar, "Review", DateTime.Today.AddHours(9)).ToListString += $" guest.guest_{guestId}";
            SettingsScreens.Execute(calendar, "SendEmailCommand");

            // The guest's calendar lists the meeting still to decide on once its worker has read it.
            calendar = Calendar(guestId);
            ObservableCollection<MeetingModel> undecided = null;
            // Polls up to 50 times, 100 ms apart (about five seconds), until the guest's list of
            // undecided meetings fills.
            for (int attempt = 0; attempt < 50 && (undecided == null || undecided.Count == 0); attempt++)
            {
                System.Threading.Thread.Sleep(100);
                undecided = SettingsScreens.Get<ObservableCollection<MeetingModel>>(calendar, "ListWithMeetingModels");
            }
            // Assert.Single also checks that the guest has exactly one meeting waiting.
            SettingsScreens.Execute(calendar, "SelectedMeetingModelChangedCommand", Assert.Single(undecided));
            SettingsScreens.Get<MeetingModel>(calendar, "CurrentMeetingModel").AnswerToOrganizator = "On leave";
            SettingsScreens.Execute(calendar, "RejectMeetingCommand");

            ICollection<GuestMeeting> guests = StoredMeetings().Single().Guestsss;
            Assert.Equal("On leave", guests.Single(guest => guest.UserID == guestId).AnswerToOrganizator);
            Assert.Equal(MeetingDecisionType.Declined, guests.Single(guest => guest.UserID == guestId).DecisionType);
            Assert.Equal(MeetingDecisionType.Accepted, guests.Single(guest => guest.UserID == ownerId).DecisionType);
        }

        /// <summary>
        /// The description gets the links in the order their buttons are pressed, not in the order
        /// of their numbers.
        /// </summary>
        [Fact]
        public void TheCalendarLinksAreAddedToTheMeetingDescriptionByTheirButtons()
        {
            // The plugin of the program's Common/CalendarAssemblies reads its links from the working directory.
            File.WriteAllText("CalendarLinkOne.txt", " https://meet.example/1");
            // Each link file starts with a space, which is kept, so each link lands after the text
            // with one space between them.
            File.WriteAllText("CalendarLinkTree.txt", " https://meet.example/3");
            object calendar = Calendar(_screens.AddUser("owner"));
            NewMeeting(calendar, "Remote", DateTime.Today.AddHours(9)).Description = "Agenda";
            SettingsScreens.Execute(calendar, "CalendarAddThirdLinkToMeetingDescriptionCommand");
            SettingsScreens.Execute(calendar, "CalendarAddFirstLinkToMeetingDescriptionCommand");
            SettingsScreens.Execute(calendar, "SendEmailCommand");

            // The third link was pressed first, so it comes before the first link.
            Assert.Equal("Agenda https://meet.example/3 https://meet.example/1", StoredMeetings().Single().Description);
        }

        /// <summary>
        /// The general settings' folders and the calendar's declined filter both outlast the view
        /// model that set them.
        /// </summary>
        [Fact]
        public void TheCalendarsFoldersAndDeclinedFilterAreKeptInTheUsersSettings()
        {
            long userId = _screens.AddUser("planner");
            // Set before the settings view model is made, since that model saves for the current
            // user.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object settings = _screens.Create("InformationPanels.InformationPanelCalendar.CalendarGeneralSettingsVM");
            SettingsScreens.Execute(settings, "ViewLoadedCommand");
            SettingsScreens.Set(settings, "CachePathTextBox", "/tmp/cache");
            SettingsScreens.Set(settings, "DownloadPathTextBox", "/tmp/downloads");
            SettingsScreens.Execute(settings, "SaveCommand");
            // The filter is switched on one calendar that is then dropped; the fresh calendar
            // below has to read it back from the stored settings.
            SettingsScreens.Execute(Calendar(userId), "MeetingDecisionTypeDeclinedFilterCommand");

            object calendar = Calendar(userId);
            Assert.Equal("/tmp/cache", SettingsScreens.Get<string>(calendar, "CachePath"));
            Assert.Equal("/tmp/downloads", SettingsScreens.Get<string>(calendar, "DownloadPath"));
            Assert.True(SettingsScreens.Get<bool>(calendar, "IsMeetingDecisionTypeFilterDeclined"));
        }

        /// <summary>
        /// Granting a permission adds the creator's calendar to the colleague's list of calendars,
        /// and deleting the permission takes it away.
        /// </summary>
        [Fact]
        public void ACalendarPermissionOpensTheCreatorsCalendarToTheColleagueUntilItIsDeleted()
        {
            long creatorId = _screens.AddUser("creator");
            long colleagueId = _screens.AddUser("colleague");
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)creatorId);
            // An instance of whatever type the agent's NavigationPanel property declares, made
            // fresh on each call, so the permissions screen has one to work on.
            _screens.ApplicationAgent.Answer("get_NavigationPanel", arguments => Activator.CreateInstance(typeof(IApplicationAgent).GetProperty("NavigationPanel").PropertyType));
            object permissions = _screens.Create("InformationPanels.InformationPanelCalendar.CalendarPermissionsVM");
            SettingsScreens.Execute(permissions, "ViewLoadedCommand");
            SettingsScreens.ExecuteWithItsListView(permissions, "AddCommand");
            var permission = SettingsScreens.Get<CalendarPermissionModel>(permissions, "CalendarPermissionModel");
            // SystemUsers lists users as enumeration members; the colleague's entry is found by
            // ID, and its Value is the User.
            permission.User = (User)SettingsScreens.Get<ObservableCollection<EnumEnumerationMember>>(permissions, "SystemUsers").Single(user => user.ID == colleagueId).Value;
            permission.CalendarPermissionType = CalendarPermissionType.ReadTitleAndContent;
            SettingsScreens.ExecuteWithItsListView(permissions, "SaveCommand");
            // A calendar made for the colleague lists the creator's entry; Calendar switches the
            // current user to the colleague.
            Assert.Contains("creator creator", SettingsScreens.Get<List<EnumEnumerationMember>>(Calendar(colleagueId), "UserEmailAccountsList").Select(account => account.Description));

            // Deleting works on the selected permission, the only one in the list.
            SettingsScreens.Set(permissions, "SelectedCalendarPermissionModel", Assert.Single(SettingsScreens.Get<ObservableCollection<CalendarPermissionModel>>(permissions, "CalendarPermissionModels")));
            SettingsScreens.Execute(permissions, "DeleteCommand");

            // After deleting, the colleague sees only the colleague's own entry.
            Assert.Equal(new[] { "colleague colleague" }, SettingsScreens.Get<List<EnumEnumerationMember>>(Calendar(colleagueId), "UserEmailAccountsList").Select(account => account.Description));
        }

        /// <summary>
        /// The user's calendar, loaded in its view.
        /// </summary>
        private object Calendar(long userId)
        {
            // Replaces any earlier answer, so this user stays the current one until the next call.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            // The shared dialog double goes to the view model's constructor.
            object calendar = _screens.Create("InformationPanels.InformationPanelCalendar.CalendarVM", _dialogs.Object);
            // Loading needs a CalendarUC view, which it gets as the command's argument.
            SettingsScreens.Execute(calendar, "ViewLoadedCommand", SettingsScreens.View(typeof(CalendarUC)));
            return calendar;
        }

        /// <summary>
        /// A meeting of an hour that the calendar's New button opens, with its subject and time.
        /// </summary>
        private static MeetingModel NewMeeting(object calendar, string subject, DateTime from)
        {
            // The New command puts a fresh meeting in CurrentMeetingModel, which is read back
            // below.
            SettingsScreens.Execute(calendar, "AddNewMeetingCommand");
            MeetingModel meeting = SettingsScreens.Get<MeetingModel>(calendar, "CurrentMeetingModel");
            meeting.Subject = subject;
            meeting.From = from;
            // Always one hour long; the edit test moves both ends by the same amount to keep that
            // length.
            meeting.To = from.AddHours(1);
            return meeting;
        }

        /// <summary>
        /// Reads all stored meetings through a new client, listed for Dispose, so their lazily
        /// loaded guests, rooms and attachments can still be read after this returns.
        /// </summary>
        private List<Meeting> StoredMeetings()
        {
            IDatabaseClient client = _screens.NewClient();
            _clients.Add(client);
            // ToList loads the whole result before returning.
            return client.GetMeetingsAsync().Result.ToList();
        }

        /// <summary>
        /// With no meeting today, the day list of a freshly loaded calendar shows tomorrow's
        /// meeting.
        /// </summary>
        [Fact]
        public void TheDayListShowsTomorrowsMeetingOnADayWithoutMeetings()
        {
            long ownerId = _screens.AddUser("owner");
            object calendar = Calendar(ownerId);
            NewMeeting(calendar, "Audit", DateTime.Today.AddDays(1).AddHours(9));
            SettingsScreens.Execute(calendar, "SendEmailCommand");

            // A new calendar for the same owner, so the list comes from the database and not from
            // the one that sent the meeting.
            Assert.Equal(new[] { "Audit" }, SettingsScreens.Get<ObservableCollection<MeetingModel>>(Calendar(ownerId), "ListOfCurrentDayPLusOneMeetingModels").Select(meeting => meeting.Subject));
        }

        /// <summary>
        /// The purge of meetings older than half a year goes by more than the creation date: a
        /// meeting created seven months ago but starting in a week stays.
        /// </summary>
        [Fact]
        public void AnUpcomingMeetingPlannedHalfAYearAgoIsNotPurgedWithTheOldMeetings()
        {
            long ownerId = _screens.AddUser("owner");
            long guestId = _screens.AddUser("guest");
            object calendar = Calendar(ownerId);
            NewMeeting(calendar, "Fair", DateTime.Today.AddDays(7).AddHours(9)).ToListString += $" guest.guest_{guestId}";
            SettingsScreens.Execute(calendar, "SendEmailCommand");
            // Read through the fixture's own client, and written back through it below.
            Meeting planned = _screens.ManageDatabase.GetMeetingsAsync().Result.Single();
            // Seven months back is past the half-year limit, so only the upcoming start can keep
            // the meeting.
            planned.CreatedDate = DateTime.Now.AddMonths(-7);
            Assert.True(_screens.ManageDatabase.UpdateMeetingAsync(planned).Result);

            // The guest's calendar reads the undecided meeting in its worker, which then purges
            // the meetings older than half a year.
            Calendar(guestId);
            // Waits up to 30 × 100 ms for the guest's worker, stopping early only if the meeting
            // count changes.
            for (int attempt = 0; attempt < 30 && StoredMeetings().Count == 1; attempt++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal("Fair", StoredMeetings().Single().Subject);
        }
    }
}
