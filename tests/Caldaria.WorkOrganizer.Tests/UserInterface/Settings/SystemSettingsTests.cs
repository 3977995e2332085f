/*
 * Each test makes one view model of the system panel through SettingsScreens.Create, sets its
 * properties and runs its commands by reflection, then reads the result back from the
 * configuration, the database manager or a new database client. Create hands every view model the
 * same ApplicationAgent double, so tests that need a current user answer get_CurrentUserID before
 * they create the view model. Commands that work on a list take a ListView from
 * ExecuteWithItsListView, as the view passes one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.UserInterface.Models.DatabaseSettings;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Settings
{
    /// <summary>
    /// The jobs of the system panel through their view models, on the business layer's managers
    /// over a SQLite file.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class SystemSettingsTests : IDisposable
    {
        /// <summary>
        /// A new instance per test gives each test its own program start and database; Dispose
        /// releases it.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void TheDatabaseSettingsSwitchTheConnectionToMySqlWithAnEncryptedConnectionString()
        {
            object databaseSettings = _screens.Create("InformationPanels.InformationPanelSystem.DatabaseSettingsVM");
            SettingsScreens.Set(databaseSettings, "SelectedDatabaseConnectionType", DatabaseConnectionType.MySQL);
            SettingsScreens.Set(databaseSettings, "ConnectionString", "Server=127.0.0.1;Database=caldaria;Uid=caldaria");
            SettingsScreens.Get<ICommand>(databaseSettings, "SaveCommand").Execute(null);

            Assert.Equal(DatabaseConnectionType.MySQL, _screens.ManageConfiguration.DatabaseConnectionType);
            // The stored connection string must differ from the typed text, which shows that the
            // view model stores it encrypted.
            Assert.NotEqual("Server=127.0.0.1;Database=caldaria;Uid=caldaria", _screens.ManageConfiguration.DatabaseConnectionStringEntityFramework);
            // What the view shows the next time.
            object reopened = _screens.Create("InformationPanels.InformationPanelSystem.DatabaseSettingsVM");
            // A second view model that reads the configuration shows the plain text again, so the
            // saved value decrypts back to what was entered.
            Assert.Equal("Server=127.0.0.1;Database=caldaria;Uid=caldaria", SettingsScreens.Get<string>(reopened, "ConnectionString"));
        }

        [Fact]
        public void PersonaliseKeepsTheCompanyLogoAndAddressInTheConfiguration()
        {
            object personalise = _screens.Create("InformationPanels.InformationPanelSystem.PersonaliseVM");
            SettingsScreens.Set(personalise, "PathToCompanyLogo", "/tmp/logo.png");
            SettingsScreens.Set(personalise, "CompanyUri", "https://example.org");
            // SaveCommand writes straight into the configuration; the asserts read it from the
            // container that also supplied the view model's managers.
            SettingsScreens.Get<ICommand>(personalise, "SaveCommand").Execute(null);

            Assert.Equal("/tmp/logo.png", _screens.ManageConfiguration.PathToCompanyLogo);
            Assert.Equal("https://example.org", _screens.ManageConfiguration.CompanyUri);
        }

        [Fact]
        public void TheWorkTimeTemplateIsSavedAsTheDefault()
        {
            object workTimeTemplate = _screens.Create("InformationPanels.InformationPanelSystem.SettingsWorkTimeTemplateVM");
            // The load command runs first, as the view's Loaded would, so the template is read
            // before the two fields are changed.
            SettingsScreens.Get<ICommand>(workTimeTemplate, "ViewLoadedCommand").Execute(null);
            SettingsScreens.Set(workTimeTemplate, "MondayWorkTime", 420);
            SettingsScreens.Set(workTimeTemplate, "FridayPause", 45);
            SettingsScreens.Get<ICommand>(workTimeTemplate, "SaveCommand").Execute(null);

            using (var client = _screens.NewClient())
            {
                // A separate client reads the default template back; Result blocks until the async
                // read ends.
                WorkTimeTemplate saved = client.GetDefaultWorkTimeTemplateAsync().Result;
                Assert.Equal(420, saved.MondayWorkTime);
                Assert.Equal(45, saved.FridayPause);
            }
        }

        [Fact]
        public void TheGeneralSettingsAreStoredEncryptedInTheSettingsRow()
        {
            object settingsGeneral = _screens.Create("InformationPanels.InformationPanelSystem.SettingsGeneralVM");
            SettingsScreens.Get<ICommand>(settingsGeneral, "ViewLoadedCommand").Execute(null);
            SettingsScreens.Set(settingsGeneral, "CompanyWebsiteTextBox", "https://example.org");
            SettingsScreens.Set(settingsGeneral, "FireEscapeFolderPAthTextBox", "/tmp/fire");
            SettingsScreens.Get<ICommand>(settingsGeneral, "SaveCommand").Execute(null);

            // The view model's background worker stores the row, then reports its last step.
            Assert.True(SpinWait.SpinUntil(() => SettingsScreens.Get<double>(settingsGeneral, "ProgressBarValue") == 95, TimeSpan.FromSeconds(10)));
            Setting stored = _screens.ManageDatabase.GetSettings(true).First();
            // The raw JSON must not contain the entered host name, which shows it is encrypted;
            // GetSettings() below decodes it by setting type.
            Assert.DoesNotContain("example.org", stored.SettingsJSON);
            Assert.Equal("https://example.org", stored.GetSettings()[SettingType.BinderCompanyWebsite]);
            Assert.Equal("/tmp/fire", stored.GetSettings()[SettingType.BinderFireEscapePath]);
        }

        [Fact]
        public void TheDatabaseExportKeepsTheUsersScriptsByName()
        {
            long userId = _screens.AddUser("analyst");
            // The view model saves scripts into the current user's settings, so the agent reports
            // the added user's ID.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            // The dialog service and process manager doubles go in as extra arguments; Create
            // matches them to constructor parameters by type before it falls back to the
            // container.
            object databaseExport = _screens.Create("InformationPanels.InformationPanelSystem.DatabaseExportVM", new TestDouble<MvvmDialogs.IDialogService>().Object, new TestDouble<WorkOrganizer.BusinessLayout.Process.Interfaces.IManageProcess>().Object);
            SettingsScreens.Set(databaseExport, "ScriptName", "Users");
            SettingsScreens.Set(databaseExport, "Description", "SELECT Login FROM Users");
            SettingsScreens.Get<ICommand>(databaseExport, "SaveCommand").Execute(null);

            Assert.Equal("SELECT Login FROM Users", _screens.ManageDatabase.GetUser(userId).GetUserSettings().ScriptNameWithScriptValue["Users"]);
            // The script's name also appears in the list the view offers.
            Assert.Contains("Users", SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Common.Models.EnumEnumerationMember>>(databaseExport, "ScriptNameWithScripts").Select(member => member.Value));

            // Delete runs with no parameter and removes the script that was just saved from the
            // user's settings.
            SettingsScreens.Get<ICommand>(databaseExport, "DeleteCommand").Execute(null);
            Assert.False(_screens.ManageDatabase.GetUser(userId).GetUserSettings().ScriptNameWithScriptValue.ContainsKey("Users"));
        }

        [Fact]
        public void FreeDaysAreAddedMovedAndDeleted()
        {
            object freeDays = _screens.Create("InformationPanels.InformationPanelSystem.SettingsFreeDaysVM");
            // AddFreeDayCommand opens a blank form; the date and description are then set, and
            // SaveCommand stores them.
            SettingsScreens.ExecuteWithItsListView(freeDays, "AddFreeDayCommand");
            SettingsScreens.Set(freeDays, "SelectedFreeDayDate", new DateTime(2027, 12, 24));
            SettingsScreens.Set(freeDays, "Description", "Christmas Eve");
            SettingsScreens.ExecuteWithItsListView(freeDays, "SaveCommand");
            // Assert.Single fails unless exactly one free day is stored, and it returns that day.
            Assert.Equal("Christmas Eve", Assert.Single(_screens.ManageDatabase.GetFreeDaysAsync().Result).Description);

            // Selecting the listed model before EditCommand makes the next save change that day
            // instead of adding another.
            SettingsScreens.Set(freeDays, "SelectedFreeDayModel", Assert.Single(SettingsScreens.Get<IEnumerable<object>>(freeDays, "FreeDayModels")));
            SettingsScreens.ExecuteWithItsListView(freeDays, "EditCommand");
            SettingsScreens.Set(freeDays, "SelectedFreeDayDate", new DateTime(2027, 12, 31));
            SettingsScreens.Set(freeDays, "Description", "New Year's Eve");
            SettingsScreens.ExecuteWithItsListView(freeDays, "SaveCommand");
            // There is still a single row after the edit, so the day was moved, not copied.
            FreeDay stored = Assert.Single(_screens.ManageDatabase.GetFreeDaysAsync().Result);
            Assert.Equal(new DateTime(2027, 12, 31), stored.FreeDayDate);
            Assert.Equal("New Year's Eve", stored.Description);

            // With the edited day still selected, Delete takes no parameter and leaves no free
            // days.
            SettingsScreens.Get<ICommand>(freeDays, "DeleteCommand").Execute(null);
            Assert.Empty(_screens.ManageDatabase.GetFreeDaysAsync().Result);
        }

        [Fact]
        public void ADatabasePathIsKeptWithItsConnection()
        {
            // A Service-role user is made current through get_CurrentUserID before the view model
            // is created.
            long userId = _screens.AddUser("admin", UserRole.Service);
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object databasePaths = _screens.Create("InformationPanels.InformationPanelSystem.DatabasePathsVM");
            SettingsScreens.ExecuteWithItsListView(databasePaths, "AddCommand");
            var form = SettingsScreens.Get<DatabasePathModel>(databasePaths, "DatabasePathModel");
            // The form is the DatabasePathModel object the view model holds, so setting its fields
            // here does what a bound view would do.
            form.Name = "Branch office";
            form.SelecteDatabaseConnectionType = DatabaseConnectionType.MySQL;
            form.ConnectionStringEntityFramework = "Server=127.0.0.1;Database=branch";
            SettingsScreens.ExecuteWithItsListView(databasePaths, "SaveCommand");

            DatabasePath stored = Assert.Single(_screens.ManageDatabase.GetDatabasePathsAsync(true).Result);
            Assert.Equal(DatabaseConnectionType.MySQL, stored.DatabaseConnectionType);
            // The stored connection string is encrypted; StringOperationHelper.DecryptString must
            // return the entered text.
            Assert.Equal("Server=127.0.0.1;Database=branch", StringOperationHelper.DecryptString(stored.ConnectionStringEntityFramework));

            SettingsScreens.Set(databasePaths, "SelectedDatabasePathModel", Assert.Single(SettingsScreens.Get<ObservableCollection<DatabasePathModel>>(databasePaths, "DatabasePathModels")));
            SettingsScreens.ExecuteWithItsListView(databasePaths, "EditCommand");
            // Edit loads the selected path into the form; only its inactive flag changes before
            // the second save, and the stored row must carry it.
            SettingsScreens.Get<DatabasePathModel>(databasePaths, "DatabasePathModel").IsInactive = true;
            SettingsScreens.ExecuteWithItsListView(databasePaths, "SaveCommand");
            Assert.True(_screens.ManageDatabase.GetDatabasePathAsync(stored.ID, true).Result.Inactive);

            SettingsScreens.Get<ICommand>(databasePaths, "DeleteCommand").Execute(null);
            // Delete with no parameter removes the selected path and leaves none.
            Assert.Empty(_screens.ManageDatabase.GetDatabasePathsAsync(true).Result);
        }

        [Fact]
        public void TheLicenceViewShowsTheNumbersOfItsLicence()
        {
            // The licence double answers its property getters by their get_ accessor names, typed
            // as DateTime? and long to match the properties.
            var licence = new TestDouble<IManageLicence>()
                .Answer("get_LicenceFinishDate", arguments => (DateTime?)new DateTime(2027, 6, 30))
                .Answer("get_LeaftDaysToFinishLicence", arguments => 30L)
                .Answer("get_UsersAllowedToUseCount", arguments => 12L);
            // The licence double is passed as an extra argument, so Create uses it instead of
            // resolving a licence manager from the container.
            object licenceView = _screens.Create("InformationPanels.InformationPanelSystem.LicenceVM", new TestDouble<MvvmDialogs.IDialogService>().Object, licence.Object);

            // The expected text formats the DateTime with the current culture through
            // concatenation; the assert holds only when the view model formats it the same way.
            Assert.Equal("End date of licence: " + new DateTime(2027, 6, 30), SettingsScreens.Get<string>(licenceView, "EndDateOFLicence"));
            Assert.Equal("Licence will end in 30 days", SettingsScreens.Get<string>(licenceView, "LicenceWillEndInXDays"));
            Assert.Equal("12 users can use the application", SettingsScreens.Get<string>(licenceView, "XusersCanUseTheApplication"));
        }

        [Fact]
        public void AFreeDayIsNotMovedOntoAnotherFreeDay()
        {
            object freeDays = _screens.Create("InformationPanels.InformationPanelSystem.SettingsFreeDaysVM");
            // Two free days are added, each with its own Add and Save pass, so each is stored as a
            // separate row.
            foreach (int day in new[] { 24, 31 })
            {
                SettingsScreens.ExecuteWithItsListView(freeDays, "AddFreeDayCommand");
                SettingsScreens.Set(freeDays, "SelectedFreeDayDate", new DateTime(2027, 12, day));
                SettingsScreens.Set(freeDays, "Description", "Eve");
                SettingsScreens.ExecuteWithItsListView(freeDays, "SaveCommand");
            }

            // The later day is selected for editing and its date is set to the earlier day, which
            // is already a free day.
            SettingsScreens.Set(freeDays, "SelectedFreeDayModel", SettingsScreens.Get<IEnumerable<WorkOrganizer.UserInterface.Models.FreeDay.FreeDayModel>>(freeDays, "FreeDayModels").Single(x => x.FreeDayDate.Day == 31));
            SettingsScreens.ExecuteWithItsListView(freeDays, "EditCommand");
            SettingsScreens.Set(freeDays, "SelectedFreeDayDate", new DateTime(2027, 12, 24));
            SettingsScreens.ExecuteWithItsListView(freeDays, "SaveCommand");

            // Both days remain as they were, sorted for the compare: the save left the stored days
            // unchanged, and no day was lost.
            Assert.Equal(new[] { 24, 31 }, _screens.ManageDatabase.GetFreeDaysAsync().Result.Select(x => x.FreeDayDate.Day).OrderBy(x => x));
        }
    }
}
