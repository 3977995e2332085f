using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Licence;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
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
        private readonly SettingsScreens _screens = new SettingsScreens();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void TheDatabaseSettingsSwitchTheConnectionToMySqlWithAnEncryptedConnectionString()
        {
            // SaveCommandExecute of DatabaseSettingsVM.
            var configuration = _screens.ManageConfiguration.GetConfiguration();
            configuration.DatabaseConnectionType = DatabaseConnectionType.MySQL;
            configuration.DatabaseConnectionStringEntityFramework = StringOperationHelper.EncryptString("Server=127.0.0.1;Database=caldaria;Uid=caldaria");
            _screens.ManageConfiguration.SetConfiguration(configuration);

            Assert.Equal(DatabaseConnectionType.MySQL, _screens.ManageConfiguration.DatabaseConnectionType);
            Assert.NotEqual("Server=127.0.0.1;Database=caldaria;Uid=caldaria", _screens.ManageConfiguration.DatabaseConnectionStringEntityFramework);
            // What InitializeSettings shows the next time.
            Assert.Equal("Server=127.0.0.1;Database=caldaria;Uid=caldaria", StringOperationHelper.DecryptString(_screens.ManageConfiguration.DatabaseConnectionStringEntityFramework));
        }

        [Fact]
        public void PersonaliseKeepsTheCompanyLogoAndAddressInTheConfiguration()
        {
            // SaveCommandExecute of PersonaliseVM.
            var configuration = _screens.ManageConfiguration.GetConfiguration();
            configuration.PathToCompanyLogo = "/tmp/logo.png";
            configuration.CompanyUri = "https://example.org";
            _screens.ManageConfiguration.SetConfiguration(configuration);

            Assert.Equal("/tmp/logo.png", _screens.ManageConfiguration.PathToCompanyLogo);
            Assert.Equal("https://example.org", _screens.ManageConfiguration.CompanyUri);
        }

        [Fact]
        public void TheWorkTimeTemplateIsSavedAsTheDefault()
        {
            // ViewLoaded and SaveCommandExecute of SettingsWorkTimeTemplateVM.
            WorkTimeTemplate template = _screens.ManageDatabase.GetDefaultWorkTimeTemplateAsync().Result;
            template.MondayWorkTime = 420;
            template.FridayPause = 45;
            Assert.True(_screens.ManageDatabase.UpdateDefaultWorkTimeTemplateAsync(template).Result);

            using (var client = _screens.NewClient())
            {
                WorkTimeTemplate saved = client.GetDefaultWorkTimeTemplateAsync().Result;
                Assert.Equal(420, saved.MondayWorkTime);
                Assert.Equal(45, saved.FridayPause);
            }
        }

        [Fact]
        public void TheGeneralSettingsAreStoredEncryptedInTheSettingsRow()
        {
            // BackgroundWorker_DoWork of SettingsGeneralVM reads the first settings row and writes
            // the company addresses and safety folders into it.
            Setting setting = _screens.ManageDatabase.GetSettings().First();
            var settings = setting.GetSettings();
            settings[SettingType.BinderCompanyWebsite] = "https://example.org";
            settings[SettingType.BinderFireEscapePath] = "/tmp/fire";
            Assert.True(_screens.ManageDatabase.UpdateSetting(setting.ID, settings));

            Setting stored = _screens.ManageDatabase.GetSettings(true).First();
            Assert.DoesNotContain("example.org", stored.SettingsJSON);
            Assert.Equal("https://example.org", stored.GetSettings()[SettingType.BinderCompanyWebsite]);
            Assert.Equal("/tmp/fire", stored.GetSettings()[SettingType.BinderFireEscapePath]);
        }

        [Fact]
        public void TheDatabaseExportKeepsTheUsersScriptsByName()
        {
            long userId = _screens.AddUser("analyst");
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            object databaseExport = _screens.Create("InformationPanels.InformationPanelSystem.DatabaseExportVM", new TestDouble<MvvmDialogs.IDialogService>().Object, new TestDouble<WorkOrganizer.BusinessLayout.Process.Interfaces.IManageProcess>().Object);
            SettingsScreens.Set(databaseExport, "ScriptName", "Users");
            SettingsScreens.Set(databaseExport, "Description", "SELECT Login FROM Users");
            SettingsScreens.Run(databaseExport, "SaveCommandExecute");

            Assert.Equal("SELECT Login FROM Users", _screens.ManageDatabase.GetUser(userId).GetUserSettings().ScriptNameWithScriptValue["Users"]);
            Assert.Contains("Users", SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Common.Models.EnumEnumerationMember>>(databaseExport, "ScriptNameWithScripts").Select(member => member.Value));

            SettingsScreens.Run(databaseExport, "DeleteCommandExecute");
            Assert.False(_screens.ManageDatabase.GetUser(userId).GetUserSettings().ScriptNameWithScriptValue.ContainsKey("Users"));
        }

        [Fact]
        public void FreeDaysAreAddedMovedAndDeleted()
        {
            // SaveCommandExecute of SettingsFreeDaysVM, whose list view keeps it from running here.
            var freeDay = new FreeDay { FreeDayDate = new DateTime(2027, 12, 24), Description = "Christmas Eve" };
            long freeDayId = _screens.ManageDatabase.AddFreeDayAsync(freeDay).Result;

            FreeDay stored = _screens.ManageDatabase.GetFreeDayAsync(freeDayId).Result;
            stored.FreeDayDate = new DateTime(2027, 12, 31);
            stored.Description = "New Year's Eve";
            Assert.True(_screens.ManageDatabase.UpdateFreeDayAsync(stored).Result);
            Assert.Equal(new DateTime(2027, 12, 31), Assert.Single(_screens.ManageDatabase.GetFreeDaysAsync().Result).FreeDayDate);

            Assert.True(_screens.ManageDatabase.DeleteFreeDayAsync(freeDayId).Result);
            Assert.Empty(_screens.ManageDatabase.GetFreeDaysAsync().Result);
        }

        [Fact]
        public void ADatabasePathIsKeptWithItsConnection()
        {
            // SaveCommandExecute of DatabasePathsVM for a MySQL record, whose list view keeps it
            // from running here.
            long databasePathId = _screens.ManageDatabase.AddDatabasePathAsync(new DatabasePath
            {
                Name = "Branch office",
                DatabaseConnectionType = DatabaseConnectionType.MySQL,
                ConnectionStringEntityFramework = StringOperationHelper.EncryptString("Server=127.0.0.1;Database=branch"),
                CreatedDate = DateTime.Now
            }).Result;

            DatabasePath stored = _screens.ManageDatabase.GetDatabasePathAsync(databasePathId, true).Result;
            stored.Inactive = true;
            Assert.True(_screens.ManageDatabase.UpdateDatabasePathAsync(stored).Result);

            stored = _screens.ManageDatabase.GetDatabasePathAsync(databasePathId, true).Result;
            Assert.Equal(DatabaseConnectionType.MySQL, stored.DatabaseConnectionType);
            Assert.Equal("Server=127.0.0.1;Database=branch", StringOperationHelper.DecryptString(stored.ConnectionStringEntityFramework));
            Assert.True(stored.Inactive);
            Assert.True(_screens.ManageDatabase.DeleteDatabasePathAsync(databasePathId).Result);
            Assert.Empty(_screens.ManageDatabase.GetDatabasePathsAsync(true).Result);
        }

        [Fact]
        public void TheLicenceViewShowsNoProductWithoutAKey()
        {
            // What LicenceVM reads from the licence manager the container gives it.
            var licence = new ManageLicence(_screens.ManageDatabase);

            Assert.False(licence.UnlockLicenceKey());
            Assert.Equal((long)LicenceType.NoLicence, licence.CurrentLicence);
            Assert.Equal(0, licence.UsersAllowedToUseCount);
            Assert.Null(licence.GetEncryptedFingerPrintToGeneratewNeLicenceKey());
            Assert.Equal(0, _screens.ManageDatabase.MaxCountOfAllowesLicenceUsers);
        }
    }
}
