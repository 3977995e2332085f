/*
 * Drives the user-management view model by reflection, as its view and commands would, and checks
 * the outcome in the database through ManageDatabase and in the messages the view model logs. One
 * test edits a user's last name and role, saves, then deletes the user. The other adds a user with
 * no licence and expects the save to be refused with a logged error.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Settings
{
    /// <summary>
    /// Tests that share this xUnit collection run one after another, never in parallel.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class ManageUsersTests : System.IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own program start, which
        /// Dispose releases.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void AUserIsEditedGivenARoleAndDeleted()
        {
            long userId = _screens.AddUser("jdoe");
            object manageUsers = _screens.Create("MenuPanel.Settings.ManageUsersVM");
            var users = SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Models.User>>(manageUsers, "Users");
            // The user is taken from the view model's own Users list, so the selection is an item
            // the view model holds; Single fails unless the added user appears there exactly once.
            SettingsScreens.Set(manageUsers, "SelectedUser", users.Single(user => user.ID == userId));

            SettingsScreens.Set(manageUsers, "LastName", "Doe");
            SettingsScreens.Set(manageUsers, "SelectedUserRole", UserRole.Administrator);
            SettingsScreens.Run(manageUsers, "SaveCommandExecute");

            var user = _screens.ManageDatabase.GetUser(userId);
            Assert.Equal("Doe", user.LastName);
            Assert.Equal(UserRole.Administrator, user.Role);

            SettingsScreens.Set(manageUsers, "SelectedUser", SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Models.User>>(manageUsers, "Users").Single(u => u.ID == userId));
            SettingsScreens.Run(manageUsers, "DeleteCommandExecute");
            Assert.DoesNotContain(userId, _screens.ManageDatabase.GetUsers().Select(u => u.ID));
        }

        [Fact]
        public void WithoutALicenceNoUserIsAdded()
        {
            object manageUsers = _screens.Create("MenuPanel.Settings.ManageUsersVM");
            SettingsScreens.Run(manageUsers, "AddUserCommandExecute");
            SettingsScreens.Set(manageUsers, "Login", "newuser");
            SettingsScreens.Set(manageUsers, "Password", "secret");
            SettingsScreens.Run(manageUsers, "SaveCommandExecute");

            Assert.DoesNotContain("newuser", _screens.ManageDatabase.GetUsers().Select(user => user.Login));
            Assert.Contains("Error: Your licence allows to add maximal 0 users.", _screens.Logged);
        }
    }
}
