using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Settings
{
    /// <summary>
    /// The jobs of the settings menu and of the maintain panel, with the values their view models
    /// hand the business layer's managers over a SQLite file.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class MenuAndMaintainTests : IDisposable
    {
        private readonly SettingsScreens _screens = new SettingsScreens();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void ThePermissionsOfARoleAreStoredEncryptedAndReadBack()
        {
            // SavePermissionsCommandExecute of PermissionsVM replaces the map of the selected role
            // and hands the whole map to SetPermission under the seeded row's key.
            Permission seeded = Assert.Single(_screens.ManageDatabase.GetPermissions());
            var settings = seeded.GetPermissionSettings();
            settings[UserRole.Advanced][UserPermission.UserCanAddNewBinders] = true;
            Assert.True(_screens.ManageDatabase.SetPermission(seeded.ID, settings));

            Permission stored = Assert.Single(_screens.ManageDatabase.GetPermissions());
            Assert.DoesNotContain("UserCanAddNewBinders", stored.PermissionSettingsJSON);
            Assert.True(stored.GetPermissionSettings()[UserRole.Advanced][UserPermission.UserCanAddNewBinders]);
        }

        [Fact]
        public void AChildTeamMakesItsParentADepartment()
        {
            // AddNewTeamIntoDatabase of the maintain OrganisationVM.
            long leaderId = _screens.AddUser("leader");
            long parentId = _screens.ManageDatabase.AddTeam(new Team { Name = "Company", IsEnabled = true, CreatedDate = DateTime.Now, TeamLeader = _screens.ManageDatabase.GetUser(leaderId) });

            var parentTeam = _screens.ManageDatabase.GetTeam(parentId);
            var newTeam = new Team { Parent = parentTeam, CreatedDate = DateTime.Now, Name = "Sales", IsEnabled = true, IsVirtual = false };
            long teamId = _screens.ManageDatabase.AddTeam(newTeam);
            parentTeam.Children.Add(newTeam);
            parentTeam.IsDepartment = true;
            parentTeam.Director = parentTeam.TeamLeader;
            parentTeam.ViceDirector = parentTeam.TeamDeputy;
            Assert.True(_screens.ManageDatabase.UpdateTeam(parentTeam));

            using (IDatabaseClient client = _screens.NewClient())
            {
                Team parent = client.GetTeam(parentId);
                Assert.True(parent.IsDepartment);
                Assert.Equal(leaderId, parent.DirectorId);
                Assert.Equal(parentId, client.GetTeam(teamId).ParentTeamId);
            }
        }

        [Fact]
        public void APasswordIsChangedOnlyAfterTheOldOneIsChecked()
        {
            // SaveCommandExecute of ChangePasswordVM checks the old password, then updates the
            // user; its notifications read WPF resources, so its two steps run here.
            long userId = _screens.AddUser("jdoe", password: "old secret");
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object changePassword = _screens.Create("MenuPanel.Settings.ChangePasswordVM");
            SettingsScreens.Set(changePassword, "OldPassword", "wrong");
            Assert.False((bool)SettingsScreens.Run(changePassword, "OldPasswordIsEqualToPasswordInDatabase"));

            SettingsScreens.Set(changePassword, "OldPassword", "old secret");
            SettingsScreens.Set(changePassword, "NewPassword", "new secret");
            Assert.True((bool)SettingsScreens.Run(changePassword, "OldPasswordIsEqualToPasswordInDatabase"));
            Assert.True((bool)SettingsScreens.Run(changePassword, "UpdateUser"));
            Assert.Null(_screens.ManageDatabase.Login("jdoe", "old secret"));
            Assert.Equal(userId, _screens.ManageDatabase.Login("jdoe", "new secret"));
        }

        [Fact]
        public void ChangingTheDatabaseOffersTheActiveRecordsAndSwitchesTheConfiguration()
        {
            long userId = _screens.AddUser("admin", UserRole.Service);
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            _screens.ManageDatabase.AddDatabasePathAsync(new DatabasePath { Name = "Head office", DatabaseConnectionType = DatabaseConnectionType.MsSQL, ConnectionStringEntityFramework = StringOperationHelper.EncryptString("Server=127.0.0.1;Database=head"), CreatedDate = DateTime.Now }).Wait();
            _screens.ManageDatabase.AddDatabasePathAsync(new DatabasePath { Name = "Archive", Inactive = true, CreatedDate = DateTime.Now }).Wait();

            object changeDatabase = _screens.Create("MenuPanel.Settings.ChangeDatabaseVM");
            var offered = SettingsScreens.Get<System.Collections.ObjectModel.ObservableCollection<WorkOrganizer.UserInterface.Common.Models.EnumEnumerationMember>>(changeDatabase, "ScriptNameWithScripts");
            var headOffice = (DatabasePath)Assert.Single(offered).Value;
            Assert.Equal("Head office", headOffice.Name);

            // SaveNewDatabasePathToApplicationConfiguration for a server record: its connection
            // and type go to the configuration, its name to the configuration and the user.
            var configuration = _screens.ManageConfiguration.GetConfiguration();
            configuration.DatabaseConnectionStringEntityFramework = headOffice.ConnectionStringEntityFramework;
            configuration.DatabaseConnectionType = headOffice.DatabaseConnectionType;
            configuration.LastSelcetedDatabasePathName = headOffice.Name;
            _screens.ManageConfiguration.SetConfiguration(configuration);
            var admin = _screens.ManageDatabase.GetUserAsync(userId).Result;
            var userSettings = admin.GetUserSettings();
            userSettings.LastSelcetedDatabasePathID = headOffice.ID;
            userSettings.LastSelcetedDatabasePathName = headOffice.Name;
            admin.SetUserSettings(userSettings);
            Assert.True(_screens.ManageDatabase.UpdateUser(admin));

            Assert.Equal(DatabaseConnectionType.MsSQL, _screens.ManageConfiguration.DatabaseConnectionType);
            Assert.Equal("Server=127.0.0.1;Database=head", StringOperationHelper.DecryptString(_screens.ManageConfiguration.DatabaseConnectionStringEntityFramework));
            Assert.Equal("Head office", _screens.ManageConfiguration.LastSelcetedDatabasePathName);
            Assert.Equal(headOffice.ID, _screens.ManageDatabase.GetUserAsync(userId, true).Result.GetUserSettings().LastSelcetedDatabasePathID);
        }

        [Fact]
        public void TheAutostartChoiceIsKeptInTheUsersSettings()
        {
            // SaveCommandExecute of the menu's GeneralSettingsVM rereads the user and stores the
            // changed autostart flag in the user's settings.
            long userId = _screens.AddUser("jdoe");
            var user = _screens.ManageDatabase.GetUserAsync(userId, false).Result;
            var userSettings = user.GetUserSettings();
            Assert.False(userSettings.ApplicationAutostartIsOn);
            userSettings.ApplicationAutostartIsOn = true;
            user.SetUserSettings(userSettings);
            Assert.True(_screens.ManageDatabase.UpdateUser(user));

            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.True(client.GetUserAsync(userId).Result.GetUserSettings().ApplicationAutostartIsOn);
            }
        }
    }
}
