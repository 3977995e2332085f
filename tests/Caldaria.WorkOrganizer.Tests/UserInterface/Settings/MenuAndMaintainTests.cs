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
        public void ATeamAddedBelowTheChosenTeamMakesItADepartmentAndTheChosenNewTeamGetsTheMember()
        {
            long leaderId = _screens.AddUser("leader");
            long memberId = _screens.AddUser("member");
            long salesId = _screens.ManageDatabase.AddTeam(new Team { Name = "Sales", Parent = _screens.ManageDatabase.GetTeams().First(), IsEnabled = true, CreatedDate = DateTime.Now, TeamLeader = _screens.ManageDatabase.GetUser(leaderId) });
            object organisation = _screens.Create("InformationPanels.InformationPanelMaintain.OrganisationVM");
            void Execute(string command, object parameter = null) => SettingsScreens.Get<System.Windows.Input.ICommand>(organisation, command).Execute(parameter);
            object tree = _screens.LoadTeamTree(organisation, "InformationPanelMaintain.OrganisationUC");
            void Choose(object team)
            {
                // The tree view's SelectedItemChanged, which the view hooks to the view model.
                tree.GetType().GetProperty("SelectedItem").SetValue(tree, team);
                SettingsScreens.Raise(organisation, "SelectedItemChanged", tree);
            }

            var root = (WorkOrganizer.UserInterface.Models.Team.TeamItem)Assert.Single((System.Collections.IList)tree.GetType().GetProperty("Items").GetValue(tree));
            var sales = Assert.Single(root.TeamItems);
            Choose(sales);
            Assert.Equal("Sales", SettingsScreens.Get<string>(organisation, "SelectedTeamItem"));
            Execute("AddNewTeamCommand", sales);
            SettingsScreens.Set(organisation, "TeamName", "North");
            Execute("SaveTeamCommand");
            var north = Assert.Single(sales.TeamItems);
            Choose(north);
            Execute("ManageTeamCommand");
            SettingsScreens.Set(organisation, "SelectedUser", SettingsScreens.Get<IEnumerable<WorkOrganizer.UserInterface.Models.User>>(organisation, "Users").Single(user => user.ID == memberId));
            Execute("AddUserCommand");

            using (IDatabaseClient client = _screens.NewClient())
            {
                Team parent = client.GetTeam(salesId);
                Assert.True(parent.IsDepartment);
                Assert.Equal(leaderId, parent.DirectorId);
                Assert.Equal(salesId, client.GetTeam(north.ID).ParentTeamId);
                Assert.Equal(new[] { memberId }, client.GetTeam(north.ID).Members.Select(user => user.ID));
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
