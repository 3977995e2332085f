/*
 * Drives the calendar's notes, rooms and contacts panels through their view models, which
 * SettingsScreens creates by name and whose properties and commands it reaches by name. After each
 * step the tests check the stored records through a new database client. Every test gets its own
 * SettingsScreens and disposes it. The class belongs to the working-directory collection, so its
 * tests run one after another with the other tests of that collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Calendar
{
    /// <summary>
    /// The calendar's notes, rooms and contacts panels through their own view models, on the
    /// program's default start, and the calendar's meeting filter.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class CalendarPanelsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so no SettingsScreens object is shared
        /// between tests.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void ANoteIsAddedEditedWithItsEncryptedDateAndTextAndDeleted()
        {
            // AddCommand creates a new note and selects it. The name is set on that record, while
            // the date and the description go through the view model's own properties.
            object notes = _screens.Create("InformationPanels.InformationPanelCalendar.CalendarNotesVM");
            SettingsScreens.Execute(notes, "AddCommand");
            var note = SettingsScreens.Get<CalenderNote>(notes, "SelectedRecord");
            note.Name = "Flowers";
            SettingsScreens.Set(notes, "Date", new DateTime(2026, 3, 2));
            SettingsScreens.Set(notes, "Description", "Order flowers");
            SettingsScreens.Execute(notes, "SaveCommand");

            // A new client reads what SaveCommand stored, not what the view model holds in memory.
            using (IDatabaseClient client = _screens.NewClient())
            {
                CalenderNote stored = Assert.Single(client.GetCalenderNotesAsync().Result);
                Assert.Equal("Flowers", stored.Name);
                // The description is kept inside the settings JSON in a form that does not contain
                // its plain text, and GetCalenderNotesSettings turns it back into the text.
                Assert.DoesNotContain("Order flowers", stored.CalenderNotesSettingsJSON);
                Assert.Equal("Order flowers", stored.GetCalenderNotesSettings<CalendarNote>().Description);
            }
            // A panel opened again shows the stored date and text of the selected note.
            object reopened = _screens.Create("InformationPanels.InformationPanelCalendar.CalendarNotesVM");
            // Selecting the single stored record is what fills Date and Description on the
            // reopened view model.
            SettingsScreens.Set(reopened, "SelectedRecord", Assert.Single(SettingsScreens.Get<ObservableCollection<CalenderNote>>(reopened, "Records")));
            Assert.Equal(new DateTime(2026, 3, 2), SettingsScreens.Get<DateTime>(reopened, "Date"));
            Assert.Equal("Order flowers", SettingsScreens.Get<string>(reopened, "Description"));

            // DeleteCommand removes the selected note from Records and from the database.
            SettingsScreens.Execute(reopened, "DeleteCommand");
            Assert.Empty(SettingsScreens.Get<ObservableCollection<CalenderNote>>(reopened, "Records"));
            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.Empty(client.GetCalenderNotesAsync().Result);
            }
        }

        [Fact]
        public void ARoomIsAddedEditedAndDeleted()
        {
            object rooms = _screens.Create("InformationPanels.InformationPanelCalendar.CalendarRoomsVM");
            SettingsScreens.Execute(rooms, "AddCommand");
            // Unlike the note's date and text, every room field is set on the selected record
            // itself before saving.
            var room = SettingsScreens.Get<Room>(rooms, "SelectedRecord");
            room.Name = "Blue room";
            room.Capacity = 12;
            room.CanBookParallel = true;
            SettingsScreens.Execute(rooms, "SaveCommand");

            using (IDatabaseClient client = _screens.NewClient())
            {
                Room stored = Assert.Single(client.GetRoomsAsync().Result);
                Assert.Equal("Blue room", stored.Name);
                Assert.Equal(12, stored.Capacity);
                Assert.True(stored.CanBookParallel);
            }
            SettingsScreens.Execute(rooms, "DeleteCommand");
            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.Empty(client.GetRoomsAsync().Result);
            }
        }

        [Fact]
        public void AContactOfTheUserIsAddedEditedAndDeletedAndOthersPrivateOnesStayHidden()
        {
            long userId = _screens.AddUser("planner");
            // The view models are told that the current user is this ID; the saved contact below
            // carries it.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            // A private contact of another user, ID userId + 1, is stored first. It must stay out
            // of this user's panel, which is why Records holds only the added contact.
            _screens.ManageDatabase.AddContactAsync(new Contact { Name = "Private of another", IsMeetingContact = true, CurrentUserId = userId + 1 }).Wait();

            object contacts = _screens.Create("InformationPanels.InformationPanelCalendar.CalendarContactsVM");
            SettingsScreens.Execute(contacts, "AddCommand");
            var contact = Assert.Single(SettingsScreens.Get<ObservableCollection<Contact>>(contacts, "Records"));
            Assert.Same(contact, SettingsScreens.Get<Contact>(contacts, "SelectedRecord"));
            contact.Name = "Supplier";
            contact.Email = "supplier@example.org";
            SettingsScreens.Execute(contacts, "SaveCommand");

            using (IDatabaseClient client = _screens.NewClient())
            {
                Contact stored = client.GetContactsAsync().Result.Single(x => x.Name == "Supplier");
                Assert.Equal("supplier@example.org", stored.Email);
                // The saved contact carries the current user's ID and is marked as a meeting
                // contact, although the test set neither of them.
                Assert.Equal(userId, stored.CurrentUserId);
                Assert.True(stored.IsMeetingContact);
            }
            SettingsScreens.Execute(contacts, "DeleteCommand");
            using (IDatabaseClient client = _screens.NewClient())
            {
                // Only the other user's contact is left, so the delete removed the selected
                // contact and nothing else.
                Assert.Equal(new[] { "Private of another" }, client.GetContactsAsync().Result.Select(x => x.Name));
            }
        }

        [Fact]
        public void TheDefaultMeetingFilterKeepsAHighMeetingAfterItsStartAndAfterItsReset()
        {
            object calendar = _screens.Create("InformationPanels.InformationPanelCalendar.CalendarVM");
            var highMeeting = new Meeting { MeetingPriority = MeetingPriority.High };

            // A meeting of high priority passes EmailPriorityIsValid both before and after
            // InitializeEmailFilter resets the filter.
            Assert.True((bool)SettingsScreens.Run(calendar, "EmailPriorityIsValid", highMeeting));
            SettingsScreens.Run(calendar, "InitializeEmailFilter");
            Assert.True((bool)SettingsScreens.Run(calendar, "EmailPriorityIsValid", highMeeting));
        }
    }
}
