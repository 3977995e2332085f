using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.Common.CalendarInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.Data;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Calendar
{
    /// <summary>
    /// The calendar jobs through the database client the business layer hands them to, on a
    /// SQLite file, with the values the calendar view models pass (the view models themselves need
    /// WPF). Each step runs on a new client, as each view reads the database anew.
    /// </summary>
    public class CalendarJobsTests : IDisposable
    {
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void AMeetingIsCreatedWithGuestsRoomAndReminderThenEditedMovedAndDeleted()
        {
            long organizerId = _databases.AddUser("organizer");
            long guestId = _databases.AddUser("guest");
            long roomId = AddRoom("Blue room");
            var from = new DateTime(2026, 3, 2, 9, 0, 0);
            long meetingId = AddMeeting("Planning", from, organizerId, guestId, roomId, reminderInMinutes: 15);

            using (IDatabaseClient client = _databases.NewClient())
            {
                var meeting = client.GetMeetingAsync(meetingId).Result;
                Assert.Equal("Planning", meeting.Subject);
                Assert.Equal(organizerId, meeting.Organizer.ID);
                Assert.Equal(15, meeting.ReminderInMinutes);
                Assert.Equal(new[] { roomId }, meeting.Rooms.Select(room => room.ID));
                Assert.Equal(new[] { organizerId, guestId }, meeting.Guestsss.Select(guest => guest.UserID));
                Assert.All(meeting.Guestsss, guest => Assert.Equal(15, guest.ReminderInMinutes));

                // Editing sets the new values on the stored meeting; moving shifts From and To alike.
                meeting.Subject = "Sprint planning";
                meeting.ReminderInMinutes = 30;
                meeting.From = meeting.From.AddDays(1).AddHours(2);
                meeting.To = meeting.To.AddDays(1).AddHours(2);
                Assert.True(client.UpdateMeetingAsync(meeting).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var meeting = client.GetMeetingAsync(meetingId).Result;
                Assert.Equal("Sprint planning", meeting.Subject);
                Assert.Equal(30, meeting.ReminderInMinutes);
                Assert.Equal(from.AddDays(1).AddHours(2), meeting.From);
                Assert.Equal(from.AddDays(1).AddHours(3), meeting.To);
                Assert.True(client.DeleteMeetingAsync(meetingId).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Null(client.GetMeetingAsync(meetingId).Result);
                Assert.NotNull(client.GetRoomAsync(roomId).Result);
            }
        }

        [Fact]
        public void AWeeklyRepeatedMeetingIsStoredOncePerWeek()
        {
            long organizerId = _databases.AddUser("organizer");
            var from = new DateTime(2026, 3, 2, 9, 0, 0);
            const int repeatWeeklyCount = 2;

            // The view model adds the meeting, then one copy per repetition, seven days apart.
            for (int recurrence = 0; recurrence < repeatWeeklyCount + 1; recurrence++)
            {
                AddMeeting("Weekly", from.AddDays(7 * recurrence), organizerId, null, null, reminderInMinutes: 0);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var starts = client.GetMeetingsAsync().Result.Where(meeting => meeting.Subject == "Weekly").Select(meeting => meeting.From).OrderBy(start => start);
                Assert.Equal(new[] { from, from.AddDays(7), from.AddDays(14) }, starts);
            }
        }

        [Fact]
        public void AGuestsDecisionAndAnswerAreKeptForThatGuestOnly()
        {
            long organizerId = _databases.AddUser("organizer");
            long guestId = _databases.AddUser("guest");
            long meetingId = AddMeeting("Review", new DateTime(2026, 3, 2, 9, 0, 0), organizerId, guestId, null, reminderInMinutes: 0);

            using (IDatabaseClient client = _databases.NewClient())
            {
                var meeting = client.GetMeetingAsync(meetingId).Result;
                var guest = meeting.Guestsss.Single(g => g.UserID == guestId);
                guest.DecisionType = MeetingDecisionType.Declined;
                guest.AnswerToOrganizator = "On leave";
                // The guest list is stored as text: a new list is what the client writes back.
                meeting.Guestsss = meeting.Guestsss.ToList();
                Assert.True(client.UpdateMeetingAsync(meeting).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var guests = client.GetMeetingAsync(meetingId).Result.Guestsss;
                Assert.Equal(MeetingDecisionType.Declined, guests.Single(g => g.UserID == guestId).DecisionType);
                Assert.Equal("On leave", guests.Single(g => g.UserID == guestId).AnswerToOrganizator);
                Assert.Equal(MeetingDecisionType.InProgress, guests.Single(g => g.UserID == organizerId).DecisionType);
            }
        }

        [Fact]
        public void AMeetingAttachmentIsStoredWithItsRelativePathAndRemoved()
        {
            long organizerId = _databases.AddUser("organizer");
            long meetingId = AddMeeting("Offer", new DateTime(2026, 3, 2, 9, 0, 0), organizerId, null, null, reminderInMinutes: 0);
            long attachmentId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                var meeting = client.GetMeetingAsync(meetingId).Result;
                // The view model copies the file as GUID plus extension and keeps only that name.
                meeting.Attachments.Add(new AttachmentMeeting { Name = "offer.pdf", FileType = FileType.PDF, Path = "3f2a.pdf", CreatedDate = DateTime.Now });
                meeting.HasAttachments = true;
                Assert.True(client.UpdateMeetingAsync(meeting).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var attachment = Assert.Single(client.GetMeetingAsync(meetingId).Result.Attachments);
                Assert.Equal("offer.pdf", attachment.Name);
                Assert.Equal("3f2a.pdf", attachment.Path);
                Assert.Equal(FileType.PDF, attachment.FileType);
                attachmentId = attachment.ID;
                Assert.True(client.DeleteAttachmentMeetingAsync(attachmentId).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Empty(client.GetMeetingAsync(meetingId).Result.Attachments);
            }
        }

        [Fact]
        public void TheThreeCalendarLinksAreAddedToTheMeetingDescriptionByTheirButtons()
        {
            long organizerId = _databases.AddUser("organizer");
            long meetingId = AddMeeting("Remote", new DateTime(2026, 3, 2, 9, 0, 0), organizerId, null, null, reminderInMinutes: 0);
            var files = new[] { "CalendarLinkOne.txt", "CalendarLinkTwo.txt", "CalendarLinkTree.txt" };
            try
            {
                for (int i = 0; i < files.Length; i++)
                {
                    File.WriteAllText(files[i], " https://meet.example/" + (i + 1));
                }

                // As the view model does: every class of the plugin assembly that implements the
                // interface is created, and the one of the pressed button adds its text.
                var links = typeof(CalendarLink.CalendarLinkOne).Assembly.GetTypes()
                    .Where(t => typeof(IAddTextToCalendarMeetingDescription).IsAssignableFrom(t) && t.IsClass)
                    .Select(t => (IAddTextToCalendarMeetingDescription)Activator.CreateInstance(t)).ToList();

                using (IDatabaseClient client = _databases.NewClient())
                {
                    var meeting = client.GetMeetingAsync(meetingId).Result;
                    foreach (var button in new[] { CalendarMeetingLinkButtonType.ButtonNumberThree, CalendarMeetingLinkButtonType.ButtonNumberOne })
                    {
                        meeting.Description += links.First(link => link.ButtonNumber == button).ReturnTextToCalendarMeetingDescription();
                    }
                    Assert.True(client.UpdateMeetingAsync(meeting).Result);
                }

                using (IDatabaseClient client = _databases.NewClient())
                {
                    Assert.Equal("Agenda https://meet.example/3 https://meet.example/1", client.GetMeetingAsync(meetingId).Result.Description);
                }
            }
            finally
            {
                foreach (var file in files)
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void CalendarNotesAndCalendarSettingsAreKeptWithTheUser()
        {
            long userId = _databases.AddUser("planner");

            using (IDatabaseClient client = _databases.NewClient())
            {
                var user = client.GetUserAsync(userId).Result;
                user.CalendarNotes.Add(new CalendarNote { Date = new DateTime(2026, 3, 2), Description = "Order flowers" });
                // The calendar settings view writes both paths; the calendar view its button states.
                var settings = user.GetUserSettings();
                settings.CalendarDownloadPath = "/tmp/downloads";
                settings.CalendarCachePath = "/tmp/cache";
                settings.IsMeetingDecisionTypeFilterDeclined = true;
                user.SetUserSettings(settings);
                Assert.True(client.UpdateUser(user));
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var user = client.GetUserAsync(userId).Result;
                var note = Assert.Single(user.CalendarNotes);
                Assert.Equal(new DateTime(2026, 3, 2), note.Date);
                Assert.Equal("Order flowers", note.Description);
                var settings = user.GetUserSettings();
                Assert.Equal("/tmp/downloads", settings.CalendarDownloadPath);
                Assert.Equal("/tmp/cache", settings.CalendarCachePath);
                Assert.True(settings.IsMeetingDecisionTypeFilterDeclined);
                Assert.False(settings.IsMeetingDecisionTypeFilterHistory);
            }
        }

        [Fact]
        public void ACalendarPermissionIsGrantedChangedAndWithdrawn()
        {
            long creatorId = _databases.AddUser("creator");
            long colleagueId = _databases.AddUser("colleague");
            long permissionId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                var creator = client.GetUserAsync(creatorId).Result;
                var colleague = client.GetUserAsync(colleagueId).Result;
                // As CalendarPermissionsVM saves it: the record belongs to its creator and to the colleague.
                var permission = new CalendarPermission { User = colleague, CalendarPermissionType = CalendarPermissionType.ReadTitleNoContent, Creator = creator, GUID = Guid.NewGuid() };
                permission.BelongsToUsers.Add(creator);
                permission.BelongsToUsers.Add(colleague);
                permissionId = client.AddCalendarPermissionAsync(permission).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var creator = client.GetUserAsync(creatorId).Result;
                // The permissions view lists the records the logged user created.
                var permission = Assert.Single(creator.CalendarPermissions, x => x.Creator.ID == creatorId);
                Assert.Equal(colleagueId, permission.User.ID);
                Assert.Equal(CalendarPermissionType.ReadTitleNoContent, permission.CalendarPermissionType);
                permission.CalendarPermissionType = CalendarPermissionType.AllPermissions;
                Assert.True(client.UpdateCalendarPermissionAsync(permission).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Equal(CalendarPermissionType.AllPermissions, client.GetCalendarPermissionAsync(permissionId).Result.CalendarPermissionType);
                Assert.True(client.DeleteCalendarPermissionAsync(permissionId).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Null(client.GetCalendarPermissionAsync(permissionId).Result);
                Assert.Empty(client.GetUserAsync(colleagueId).Result.CalendarPermissions);
            }
        }

        [Fact]
        public void ContactsAndRoomsAreAddedChangedAndDeleted()
        {
            long userId = _databases.AddUser("owner");
            long contactId;
            long roomId = AddRoom("Blue room");

            using (IDatabaseClient client = _databases.NewClient())
            {
                contactId = client.AddContactAsync(new Contact { Name = "Supplier", Email = "supplier@example.org", IsPublic = false, ContactType = ContactType.Person, CurrentUserId = userId }).Result;
                var room = client.GetRoomAsync(roomId).Result;
                room.Capacity = 12;
                room.CanBookParallel = true;
                Assert.True(client.UpdateRoomAsync(room).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var contact = client.GetContactAsync(contactId).Result;
                Assert.Equal("supplier@example.org", contact.Email);
                Assert.Equal(userId, contact.CurrentUserId);
                Assert.False(contact.IsPublic);
                var room = client.GetRoomAsync(roomId).Result;
                Assert.Equal(12, room.Capacity);
                Assert.True(room.CanBookParallel);
                Assert.True(client.DeleteContactAsync(contactId).Result);
                Assert.True(client.DeleteRoomAsync(roomId).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Empty(client.GetContactsAsync().Result);
                Assert.Empty(client.GetRoomsAsync().Result);
            }
        }


        private long AddRoom(string name)
        {
            using (IDatabaseClient client = _databases.NewClient())
            {
                return client.AddRoomAsync(new Room { Name = name, Capacity = 6 }).Result;
            }
        }

        /// <summary>
        /// A meeting as the view model adds it: the organizer and each guest in the guest list with
        /// the meeting's reminder and no decision yet, the guests and the organizer as its users,
        /// and the picked room.
        /// </summary>
        private long AddMeeting(string subject, DateTime from, long organizerId, long? guestId, long? roomId, int reminderInMinutes)
        {
            using (IDatabaseClient client = _databases.NewClient())
            {
                var organizer = client.GetUserAsync(organizerId).Result;
                var meeting = new Meeting
                {
                    Subject = subject, Description = "Agenda", From = from, To = from.AddHours(1), Organizer = organizer,
                    MessageType = MeetingMessageType.NewMeeting, MeetingPriority = MeetingPriority.Low, ReminderInMinutes = reminderInMinutes
                };
                var guests = new List<User> { organizer };
                if (guestId.HasValue)
                {
                    guests.Add(client.GetUserAsync(guestId.Value).Result);
                }
                foreach (var guest in guests)
                {
                    meeting.Guestsss.Add(new GuestMeeting { UserID = guest.ID, ReminderInMinutes = reminderInMinutes, DecisionType = MeetingDecisionType.InProgress });
                    meeting.BelongsToUsers.Add(guest);
                }
                if (roomId.HasValue)
                {
                    meeting.Rooms.Add(client.GetRoomAsync(roomId.Value).Result);
                }
                return client.AddMeetingAsync(meeting).Result;
            }
        }
    }
}
