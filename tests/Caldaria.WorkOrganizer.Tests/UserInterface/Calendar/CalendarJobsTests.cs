using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common.CalendarInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.Data;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Calendar
{
    /// <summary>
    /// The calendar jobs on the program's default start, through the database manager that the
    /// calendar view models share, with the values they hand it (the calendar view model needs
    /// WPF). What was stored is read back through a data layer client of its own.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class CalendarJobsTests : IDisposable
    {
        private readonly ProgramStart _start = new ProgramStart();

        public void Dispose() => _start.Dispose();

        private IManageDatabase ManageDatabase => _start.ManageDatabase;

        [Fact]
        public void AMeetingWithGuestsRoomAndReminderIsAddedEditedMovedAndDeleted()
        {
            long ownerId = _start.AddUser("owner");
            long guestId = _start.AddUser("guest");
            long roomId = ManageDatabase.AddRoomAsync(new Room { Name = "Blue room", Capacity = 6 }).Result;
            var from = new DateTime(2026, 3, 2, 9, 0, 0);
            long meetingId = AddMeeting("Planning", from, ownerId, guestId, roomId, 15);

            using (IDatabaseClient client = _start.NewClient())
            {
                var meeting = client.GetMeetingAsync(meetingId).Result;
                Assert.Equal(ownerId, meeting.Organizer.ID);
                Assert.Equal(new[] { roomId }, meeting.Rooms.Select(room => room.ID));
                Assert.Equal(MeetingDecisionType.Accepted, meeting.Guestsss.Single(guest => guest.UserID == ownerId).DecisionType);
                Assert.Equal(MeetingDecisionType.InProgress, meeting.Guestsss.Single(guest => guest.UserID == guestId).DecisionType);
                Assert.All(meeting.Guestsss, guest => Assert.Equal(15, guest.ReminderInMinutes));
            }

            // MapUpdateMeeting: a new time marks the meeting edited and asks the guest again.
            var edited = ManageDatabase.GetMeetingAsync(meetingId).Result;
            edited.Subject = "Sprint planning";
            edited.ReminderInMinutes = 30;
            edited.From = from.AddDays(1);
            edited.To = from.AddDays(1).AddHours(1);
            edited.MessageType = MeetingMessageType.MeetingEdited;
            Assert.True(ManageDatabase.UpdateMeetingAsync(edited).Result);
            using (IDatabaseClient client = _start.NewClient())
            {
                var meeting = client.GetMeetingAsync(meetingId).Result;
                Assert.Equal("Sprint planning", meeting.Subject);
                Assert.Equal(30, meeting.ReminderInMinutes);
                Assert.Equal(from.AddDays(1), meeting.From);
                Assert.Equal(MeetingMessageType.MeetingEdited, meeting.MessageType);
            }

            // OnDeleteMeetingCommandExecute keeps the meeting and marks it removed.
            var removed = ManageDatabase.GetMeetingAsync(meetingId).Result;
            removed.MessageType = MeetingMessageType.Removed;
            Assert.True(ManageDatabase.UpdateMeetingAsync(removed).Result);
            using (IDatabaseClient client = _start.NewClient())
            {
                Assert.Equal(MeetingMessageType.Removed, client.GetMeetingAsync(meetingId).Result.MessageType);
            }
        }

        [Fact]
        public void AWeeklyRepeatedMeetingIsStoredOncePerWeek()
        {
            long ownerId = _start.AddUser("owner");
            var from = new DateTime(2026, 3, 2, 9, 0, 0);
            // RepeatWeeklyCount 2 in add mode: the meeting and one copy a week later, twice.
            for (int recurrence = 0; recurrence < 3; recurrence++)
            {
                AddMeeting("Weekly", from.AddDays(7 * recurrence), ownerId, null, null, 0);
            }

            using (IDatabaseClient client = _start.NewClient())
            {
                var starts = client.GetMeetingsAsync().Result.Select(meeting => meeting.From).OrderBy(start => start);
                Assert.Equal(new[] { from, from.AddDays(7), from.AddDays(14) }, starts);
            }
        }

        [Fact]
        public void AGuestsDecisionAndAnswerAreKeptForThatGuestOnly()
        {
            long ownerId = _start.AddUser("owner");
            long guestId = _start.AddUser("guest");
            long meetingId = AddMeeting("Review", new DateTime(2026, 3, 2, 9, 0, 0), ownerId, guestId, null, 0);

            // OnRejectMeetingCommandExecute writes the guest list of the meeting model back.
            var meeting = ManageDatabase.GetMeetingAsync(meetingId).Result;
            var guests = meeting.Guestsss.ToList();
            guests.Single(g => g.UserID == guestId).DecisionType = MeetingDecisionType.Declined;
            guests.Single(g => g.UserID == guestId).AnswerToOrganizator = "On leave";
            meeting.Guestsss = guests;
            Assert.True(ManageDatabase.UpdateMeetingAsync(meeting).Result);

            using (IDatabaseClient client = _start.NewClient())
            {
                var stored = client.GetMeetingAsync(meetingId).Result.Guestsss;
                Assert.Equal("On leave", stored.Single(g => g.UserID == guestId).AnswerToOrganizator);
                Assert.Equal(MeetingDecisionType.Declined, stored.Single(g => g.UserID == guestId).DecisionType);
                Assert.Equal(MeetingDecisionType.Accepted, stored.Single(g => g.UserID == ownerId).DecisionType);
            }
        }

        [Fact]
        public void AMeetingAttachmentIsStoredWithItsRelativePathAndRemoved()
        {
            long ownerId = _start.AddUser("owner");
            long meetingId = AddMeeting("Offer", new DateTime(2026, 3, 2, 9, 0, 0), ownerId, null, null, 0);

            // The view model copies the file as GUID plus extension and keeps only that name.
            var meeting = ManageDatabase.GetMeetingAsync(meetingId).Result;
            meeting.Attachments.Add(new AttachmentMeeting { Name = "offer.pdf", FileType = FileType.PDF, Path = "3f2a.pdf", CreatedDate = DateTime.Now, CurrentMeetingId = meetingId });
            Assert.True(ManageDatabase.UpdateMeetingAsync(meeting).Result);
            long attachmentId;
            using (IDatabaseClient client = _start.NewClient())
            {
                var attachment = Assert.Single(client.GetMeetingAsync(meetingId).Result.Attachments);
                Assert.Equal("3f2a.pdf", attachment.Path);
                attachmentId = attachment.ID;
            }

            // UpdateCopyMeetingAttachmentsToFolderAndWriteRelativePathToDatabase drops a removed one.
            Assert.True(ManageDatabase.DeleteAttachmentMeetingAsync(attachmentId).Result);
            using (IDatabaseClient client = _start.NewClient())
            {
                Assert.Empty(client.GetMeetingAsync(meetingId).Result.Attachments);
            }
        }

        [Fact]
        public void TheThreeCalendarLinksAreAddedToTheMeetingDescriptionByTheirButtons()
        {
            long ownerId = _start.AddUser("owner");
            long meetingId = AddMeeting("Remote", new DateTime(2026, 3, 2, 9, 0, 0), ownerId, null, null, 0);
            var files = new[] { "CalendarLinkOne.txt", "CalendarLinkTwo.txt", "CalendarLinkTree.txt" };
            for (int i = 0; i < files.Length; i++)
            {
                File.WriteAllText(files[i], " https://meet.example/" + (i + 1));
            }

            // As the view model does: every class of the plugin assembly that implements the
            // interface is made, and the one of the pressed button adds its text.
            var links = typeof(CalendarLink.CalendarLinkOne).Assembly.GetTypes()
                .Where(t => typeof(IAddTextToCalendarMeetingDescription).IsAssignableFrom(t) && t.IsClass)
                .Select(t => (IAddTextToCalendarMeetingDescription)Activator.CreateInstance(t)).ToList();
            var meeting = ManageDatabase.GetMeetingAsync(meetingId).Result;
            foreach (var button in new[] { CalendarMeetingLinkButtonType.ButtonNumberThree, CalendarMeetingLinkButtonType.ButtonNumberOne })
            {
                meeting.Description += links.First(link => link.ButtonNumber == button).ReturnTextToCalendarMeetingDescription();
            }
            Assert.True(ManageDatabase.UpdateMeetingAsync(meeting).Result);

            using (IDatabaseClient client = _start.NewClient())
            {
                Assert.Equal("Agenda https://meet.example/3 https://meet.example/1", client.GetMeetingAsync(meetingId).Result.Description);
            }
        }

        [Fact]
        public void TheCalendarSettingsAreKeptInTheUsersSettings()
        {
            // SaveCommandExecute of CalendarGeneralSettingsVM; the decision filters of CalendarVM.
            long userId = _start.AddUser("planner");
            var user = ManageDatabase.GetUser(userId);
            var settings = user.GetUserSettings();
            settings.CalendarDownloadPath = "/tmp/downloads";
            settings.CalendarCachePath = "/tmp/cache";
            settings.IsMeetingDecisionTypeFilterDeclined = true;
            user.SetUserSettings(settings);
            Assert.True(ManageDatabase.UpdateUser(user));

            using (IDatabaseClient client = _start.NewClient())
            {
                var stored = client.GetUserAsync(userId).Result.GetUserSettings();
                Assert.Equal("/tmp/downloads", stored.CalendarDownloadPath);
                Assert.Equal("/tmp/cache", stored.CalendarCachePath);
                Assert.True(stored.IsMeetingDecisionTypeFilterDeclined);
            }
        }

        [Fact]
        public void ACalendarPermissionIsGrantedChangedAndWithdrawn()
        {
            long creatorId = _start.AddUser("creator");
            long colleagueId = _start.AddUser("colleague");
            var creator = ManageDatabase.GetUser(creatorId);
            var colleague = ManageDatabase.GetUser(colleagueId);

            // SaveCommandExecute of CalendarPermissionsVM, in add mode and then in edit mode.
            var permission = new CalendarPermission { User = colleague, CalendarPermissionType = CalendarPermissionType.ReadTitleNoContent, Creator = creator, GUID = Guid.NewGuid() };
            permission.BelongsToUsers.Add(creator);
            permission.BelongsToUsers.Add(colleague);
            long permissionId = ManageDatabase.AddCalendarPermissionAsync(permission).Result;
            var stored = ManageDatabase.GetCalendarPermissionAsync(permissionId).Result;
            stored.CalendarPermissionType = CalendarPermissionType.AllPermissions;
            Assert.True(ManageDatabase.UpdateCalendarPermissionAsync(stored).Result);
            using (IDatabaseClient client = _start.NewClient())
            {
                var permissionOfCreator = Assert.Single(client.GetUserAsync(creatorId).Result.CalendarPermissions, x => x.Creator.ID == creatorId);
                Assert.Equal(colleagueId, permissionOfCreator.User.ID);
                Assert.Equal(CalendarPermissionType.AllPermissions, permissionOfCreator.CalendarPermissionType);
            }

            Assert.True(ManageDatabase.DeleteCalendarPermissionAsync(permissionId).Result);
            using (IDatabaseClient client = _start.NewClient())
            {
                Assert.Empty(client.GetUserAsync(colleagueId).Result.CalendarPermissions);
            }
        }

        /// <summary>
        /// A meeting as AddNewMeetingIntoDatabase adds it for its owner: the owner, free at that
        /// time, accepted, the guest asked, both with the meeting's reminder and as its users, and
        /// the picked room; then saved once more.
        /// </summary>
        private long AddMeeting(string subject, DateTime from, long ownerId, long? guestId, long? roomId, int reminderInMinutes)
        {
            var owner = ManageDatabase.GetUser(ownerId);
            var meeting = new Meeting
            {
                Subject = subject, Description = "Agenda", From = from, To = from.AddHours(1), Organizer = owner,
                MessageType = MeetingMessageType.NewMeeting, MeetingPriority = MeetingPriority.Low, ReminderInMinutes = reminderInMinutes
            };
            meeting.Guestsss.Add(new GuestMeeting { UserID = ownerId, ReminderInMinutes = reminderInMinutes, DecisionType = MeetingDecisionType.Accepted });
            meeting.BelongsToUsers.Add(owner);
            if (guestId.HasValue)
            {
                meeting.Guestsss.Add(new GuestMeeting { UserID = guestId.Value, ReminderInMinutes = reminderInMinutes, DecisionType = MeetingDecisionType.InProgress });
                meeting.BelongsToUsers.Add(ManageDatabase.GetUser(guestId.Value));
            }
            if (roomId.HasValue)
            {
                meeting.Rooms.Add(ManageDatabase.GetRoomAsync(roomId.Value).Result);
            }
            long meetingId = ManageDatabase.AddMeetingAsync(meeting).Result;
            ManageDatabase.UpdateMeetingAsync(meeting).Wait();
            return meetingId;
        }
    }
}
