/*
 * Tests that drive the settings menu's and the maintain panel's view models through a
 * SettingsScreens fixture. Each view model is created from a dotted name, its properties are set
 * and its commands run as a view would, and the results are read back through the business layer's
 * manager or a fresh database client. xUnit creates a new instance of this class for each fact, so
 * every test gets its own fixture and disposes it afterwards. The collection attribute runs these
 * tests one after another with the others that share the working directory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.UserInterface.Models.Costtrager;
using Caldaria.WorkOrganizer.UserInterface.Models.DatabaseSettings;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMaintain;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Settings
{
    /// <summary>
    /// The jobs of the settings menu and of the maintain panel through their view models, on the
    /// business layer's managers over a SQLite file.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class MenuAndMaintainTests : IDisposable
    {
        /// <summary>
        /// Holds the managers, the application agent's answers and the log that the assertions
        /// read, and is rebuilt for each fact.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void ThePermissionsOfARoleAreStoredEncryptedAndReadBack()
        {
            // The view model is created by a dotted name below the user interface, not by a
            // compile-time type.
            object permissions = _screens.Create("MenuPanel.Settings.PermissionsVM");
            // The role is chosen before the flag is set, because the final assertion reads the
            // flag back under Advanced.
            SettingsScreens.Set(permissions, "SelectedUserRole", UserRole.Advanced);
            SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Models.Permission.Permission>>(permissions, "Permissions")
                .Single(permission => permission.UserPermission == UserPermission.UserCanAddNewBinders).IsPermissionEnabled = true;
            SettingsScreens.Get<ICommand>(permissions, "SavePermissionsCommand").Execute(null);

            // One stored record is expected for the save, and its settings are keyed by role and
            // then by permission.
            Permission stored = Assert.Single(_screens.ManageDatabase.GetPermissions());
            // The permission's name must not appear in the stored text, so it is not kept in
            // readable JSON; GetPermissionSettings turns it back into the nested map.
            Assert.DoesNotContain("UserCanAddNewBinders", stored.PermissionSettingsJSON);
            Assert.True(stored.GetPermissionSettings()[UserRole.Advanced][UserPermission.UserCanAddNewBinders]);
        }

        [Fact]
        public void ATeamAddedBelowTheChosenTeamMakesItADepartmentAndTheChosenNewTeamGetsTheMember()
        {
            long leaderId = _screens.AddUser("leader");
            long memberId = _screens.AddUser("member");
            // Sales hangs under the first team that GetTeams returns, and its leader is what
            // becomes the department's director below.
            long salesId = _screens.ManageDatabase.AddTeam(new Team { Name = "Sales", Parent = _screens.ManageDatabase.GetTeams().First(), IsEnabled = true, CreatedDate = DateTime.Now, TeamLeader = _screens.ManageDatabase.GetUser(leaderId) });
            object organisation = _screens.Create("InformationPanels.InformationPanelMaintain.OrganisationVM");
            // Runs a command of the organisation view model by its property name, with an optional
            // parameter.
            void Execute(string command, object parameter = null) => SettingsScreens.Get<System.Windows.Input.ICommand>(organisation, command).Execute(parameter);
            // The team tree is built inside an OrganisationUC and handed back, so its SelectedItem
            // and Items can be read and set by reflection.
            object tree = _screens.LoadTeamTree(organisation, typeof(OrganisationUC));
            void Choose(object team)
            {
                // The tree view's SelectedItemChanged, which the view hooks to the view model.
                tree.GetType().GetProperty("SelectedItem").SetValue(tree, team);
                // Fires the view model's handler with the tree as the argument, just as the view's
                // event would.
                SettingsScreens.Raise(organisation, "SelectedItemChanged", tree);
            }

            // The tree has a single root, and Sales is its only child.
            var root = (WorkOrganizer.UserInterface.Models.Team.TeamItem)Assert.Single((System.Collections.IList)tree.GetType().GetProperty("Items").GetValue(tree));
            var sales = Assert.Single(root.TeamItems);
            Choose(sales);
            Assert.Equal("Sales", SettingsScreens.Get<string>(organisation, "SelectedTeamItem"));
            // The parameter is the parent that the new team is added under.
            Execute("AddNewTeamCommand", sales);
            SettingsScreens.Set(organisation, "TeamName", "North");
            Execute("SaveTeamCommand");
            var north = Assert.Single(sales.TeamItems);
            Choose(north);
            // The member is added to North, which is chosen just before, not to Sales.
            Execute("ManageTeamCommand");
            SettingsScreens.Set(organisation, "SelectedUser", SettingsScreens.Get<IEnumerable<WorkOrganizer.UserInterface.Models.User>>(organisation, "Users").Single(user => user.ID == memberId));
            Execute("AddUserCommand");

            // A new client reads from the file, so the checks do not depend on objects the view
            // model may keep.
            using (IDatabaseClient client = _screens.NewClient())
            {
                Team parent = client.GetTeam(salesId);
                // Adding a team below Sales turned it into a department, and its former leader
                // became its director.
                Assert.True(parent.IsDepartment);
                Assert.Equal(leaderId, parent.DirectorId);
                Assert.Equal(salesId, client.GetTeam(north.ID).ParentTeamId);
                // Only the member that was added belongs to North; the leader is not copied into
                // it.
                Assert.Equal(new[] { memberId }, client.GetTeam(north.ID).Members.Select(user => user.ID));
            }
        }

        [Fact]
        public void APasswordIsChangedOnlyAfterTheOldOneIsChecked()
        {
            long userId = _screens.AddUser("jdoe", password: "old secret");
            // The agent's CurrentUserID getter answers with this user, so the view model changes
            // jdoe's password.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object changePassword = _screens.Create("MenuPanel.Settings.ChangePasswordVM");
            SettingsScreens.Set(changePassword, "OldPassword", "wrong");
            SettingsScreens.Set(changePassword, "NewPassword", "new secret");
            SettingsScreens.Set(changePassword, "RepeatNewPassword", "new secret");
            SettingsScreens.Get<ICommand>(changePassword, "SaveCommand").Execute(null);
            // A wrong old password leaves the password as it was, so the new one does not log in.
            Assert.Null(_screens.ManageDatabase.Login("jdoe", "new secret"));

            // The two new-password fields keep their earlier values, so only the old password is
            // corrected.
            SettingsScreens.Set(changePassword, "OldPassword", "old secret");
            SettingsScreens.Get<ICommand>(changePassword, "SaveCommand").Execute(null);
            Assert.Null(_screens.ManageDatabase.Login("jdoe", "old secret"));
            Assert.Equal(userId, _screens.ManageDatabase.Login("jdoe", "new secret"));
        }

        [Fact]
        public void ChangingTheDatabaseOffersTheActiveRecordsAndSwitchesToTheDefaultPaths()
        {
            // A Service-role user is the current user, and the chosen path is stored in this
            // user's settings.
            long userId = _screens.AddUser("admin", UserRole.Service);
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            // The record that the database paths' "use the default paths" makes, beside an inactive one.
            object databasePaths = _screens.Create("InformationPanels.InformationPanelSystem.DatabasePathsVM");
            // Add and Save run with the view model's list view in place, while
            // SetDefaultPathCommand is run directly.
            SettingsScreens.ExecuteWithItsListView(databasePaths, "AddCommand");
            SettingsScreens.Get<ICommand>(databasePaths, "SetDefaultPathCommand").Execute(null);
            SettingsScreens.Get<DatabasePathModel>(databasePaths, "DatabasePathModel").Name = "Default";
            SettingsScreens.ExecuteWithItsListView(databasePaths, "SaveCommand");
            // An inactive record is added straight through the manager, so the single offered
            // entry below proves inactive records are left out.
            _screens.ManageDatabase.AddDatabasePathAsync(new DatabasePath { Name = "Archive", Inactive = true, CreatedDate = DateTime.Now }).Wait();
            // The first start's databases where the default paths point (under Mono the Windows
            // paths name files of the working directory).
            var defaultPaths = new DatabaseConfiguration();
            // Empty files are made at the default paths, and each handle is closed at once so
            // nothing keeps the files open during the switch.
            File.Create(defaultPaths.PathToDatabase).Dispose();
            File.Create(defaultPaths.PathToChatDatabase).Dispose();

            object changeDatabase = _screens.Create("MenuPanel.Settings.ChangeDatabaseVM");
            var offered = SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Common.Models.EnumEnumerationMember>>(changeDatabase, "DatabasePaths");
            var defaultRecord = (DatabasePath)Assert.Single(offered).Value;
            SettingsScreens.Set(changeDatabase, "SelectedDatabasePath", defaultRecord);
            SettingsScreens.Get<ICommand>(changeDatabase, "SaveCommand").Execute(null);

            // No error may have been logged during the switch.
            Assert.DoesNotContain(_screens.Logged, message => message.StartsWith("Error"));
            // The configuration keeps the paths in encrypted form, and they are decrypted with
            // this array to compare them with the defaults.
            int[] checksums = { 135748, 1748, 28448, 138578, 1444874, 955785 };
            Assert.Equal(defaultPaths.PathToDatabase, StringOperationHelper.DecryptPathToDatabase(_screens.ManageConfiguration.PathToDatabase, checksums));
            Assert.Equal(defaultPaths.PathToChatDatabase, StringOperationHelper.DecryptPathToDatabase(_screens.ManageConfiguration.PathToChatDatabase, checksums));
            Assert.Equal("Default", _screens.ManageConfiguration.LastSelcetedDatabasePathName);
            // The user's settings keep the ID of the chosen record, which the configuration keeps
            // by name.
            Assert.Equal(defaultRecord.ID, _screens.ManageDatabase.GetUserAsync(userId, true).Result.GetUserSettings().LastSelcetedDatabasePathID);
        }

        [Fact]
        public void TheAutostartChoiceIsKeptInTheUsersSettings()
        {
            long userId = _screens.AddUser("jdoe");
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object generalSettings = _screens.Create("MenuPanel.Settings.GeneralSettingsVM");

            // The check box saves the choice as it changes; switching it off again removes the
            // startup entry that switching it on wrote.
            SettingsScreens.Set(generalSettings, "ApplicationAutostartIsOn", true);
            // The value is read right after the property is set, so the choice is saved without
            // any save command.
            Assert.True(_screens.ManageDatabase.GetUserAsync(userId, true).Result.GetUserSettings().ApplicationAutostartIsOn);
            SettingsScreens.Set(generalSettings, "ApplicationAutostartIsOn", false);
            Assert.False(_screens.ManageDatabase.GetUserAsync(userId, true).Result.GetUserSettings().ApplicationAutostartIsOn);
        }

        [Fact]
        public void ACostBearerIsAddedForATeamEditedAndDeleted()
        {
            // Two teams with no parent: one stays on the cost bearer and the other is added and
            // then removed.
            long teamId = _screens.ManageDatabase.AddTeam(new Team { Name = "Controlling", IsEnabled = true, CreatedDate = DateTime.Now });
            long removedTeamId = _screens.ManageDatabase.AddTeam(new Team { Name = "Sales", IsEnabled = true, CreatedDate = DateTime.Now });
            // The view's navigation panel, whose width the view model reads as the view loads.
            _screens.ApplicationAgent.Answer("get_NavigationPanel", arguments => Activator.CreateInstance(typeof(IApplicationAgent).GetProperty("NavigationPanel").PropertyType));
            // A dialog service answer is passed to the constructor along with the fixture's
            // defaults.
            object costtragers = _screens.Create("InformationPanels.InformationPanelMaintain.CosttragersVM", new TestDouble<MvvmDialogs.IDialogService>().Object);
            // Loading fills TeamModels and CosttragerModels, which the helper and the selections
            // below read.
            SettingsScreens.Get<ICommand>(costtragers, "ViewLoadedCommand").Execute(null);
            // Chooses a team by its ID from the loaded list and then runs the given command on
            // that choice.
            void ChangeTeam(long id, string command)
            {
                SettingsScreens.Set(costtragers, "SelectedTeamModel", SettingsScreens.Get<IEnumerable<TeamItem>>(costtragers, "TeamModels").Single(team => team.ID == id));
                SettingsScreens.Get<ICommand>(costtragers, command).Execute(null);
            }

            SettingsScreens.ExecuteWithItsListView(costtragers, "AddCosttragerCommand");
            var form = SettingsScreens.Get<CosttragerModel>(costtragers, "CosttragerModel");
            form.Number = 4711;
            form.Name = "Fleet";
            ChangeTeam(teamId, "AddTeamToCosttragerCommand");
            ChangeTeam(removedTeamId, "AddTeamToCosttragerCommand");
            // Sales is added and removed again before the save, so only Controlling should be
            // stored.
            ChangeTeam(removedTeamId, "RemoveTeamFromCosttragerCommand");
            SettingsScreens.ExecuteWithItsListView(costtragers, "SaveCommand");
            // The manager returns a single cost bearer with a single team.
            Assert.Equal("Controlling", Assert.Single(Assert.Single(_screens.ManageDatabase.GetCosttragersAsync().Result).Teams).Name);

            SettingsScreens.Set(costtragers, "SelectedCosttragerModel", Assert.Single(SettingsScreens.Get<IEnumerable<CosttragerModel>>(costtragers, "CosttragerModels")));
            SettingsScreens.ExecuteWithItsListView(costtragers, "EditCommand");
            form = SettingsScreens.Get<CosttragerModel>(costtragers, "CosttragerModel");
            form.Name = "Fleet and trucks";
            // Name and Inactive are both edited in one save, and the team list must come through
            // unchanged.
            form.Inactive = true;
            SettingsScreens.ExecuteWithItsListView(costtragers, "SaveCommand");
            using (IDatabaseClient client = _screens.NewClient())
            {
                var read = Assert.Single(client.GetCosttragersAsync().Result);
                Assert.Equal("Fleet and trucks", read.Name);
                Assert.True(read.Inactive);
                Assert.Equal("Controlling", Assert.Single(read.Teams).Name);
            }

            // A team added while editing is dropped on cancel.
            SettingsScreens.ExecuteWithItsListView(costtragers, "EditCommand");
            ChangeTeam(removedTeamId, "AddTeamToCosttragerCommand");
            SettingsScreens.Get<ICommand>(costtragers, "CancelCommand").Execute(null);
            // After the cancel the listed cost bearer still has only Controlling, so the added
            // team was not kept.
            Assert.Equal("Controlling", Assert.Single(SettingsScreens.Get<CosttragerModel>(costtragers, "SelectedCosttragerModel").Teams).Name);

            // An update that the database refuses is reported, and the list keeps the stored values.
            var refusing = new TestDouble<WorkOrganizer.BusinessLayout.Database.Interfaces.IManageDatabase>()
                .Answer("GetTeams", arguments => _screens.ManageDatabase.GetTeams())
                .Answer("GetCosttragersAsync", arguments => _screens.ManageDatabase.GetCosttragersAsync())
                .Answer("GetCosttragerAsync", arguments => System.Threading.Tasks.Task.FromResult(new Costtrager { ID = (long)arguments[0] }))
                .Answer("UpdateCosttragerAsync", arguments => System.Threading.Tasks.Task.FromResult(false));
            // The refusing manager reads teams and lists from the real one, answers a lookup with
            // an empty cost bearer carrying the asked ID, and returns false from every update.
            object refused = _screens.Create("InformationPanels.InformationPanelMaintain.CosttragersVM", new TestDouble<MvvmDialogs.IDialogService>().Object, refusing.Object);
            SettingsScreens.Set(refused, "SelectedCosttragerModel", Assert.Single(SettingsScreens.Get<IEnumerable<CosttragerModel>>(refused, "CosttragerModels")));
            SettingsScreens.ExecuteWithItsListView(refused, "EditCommand");
            SettingsScreens.Get<CosttragerModel>(refused, "CosttragerModel").Name = "Trucks";
            SettingsScreens.ExecuteWithItsListView(refused, "SaveCommand");
            // The list still shows the stored name, not Trucks, because the refused update is not
            // applied to it.
            Assert.Equal("Fleet and trucks", Assert.Single(SettingsScreens.Get<IEnumerable<CosttragerModel>>(refused, "CosttragerModels")).Name);
            // The refusal is the last logged message, and it is logged as an error.
            Assert.StartsWith("Error", _screens.Logged.Last());

            // Runs on the first view model, whose selection from before the edits is still the one
            // stored cost bearer.
            SettingsScreens.Get<ICommand>(costtragers, "DeleteCommand").Execute(null);
            Assert.Empty(_screens.ManageDatabase.GetCosttragersAsync().Result);
        }

    }
}
