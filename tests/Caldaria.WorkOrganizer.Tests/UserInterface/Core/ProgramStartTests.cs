/*
 * Runs the program's start-up on a fresh ProgramStart folder and checks what it leaves behind,
 * then checks that logging ends up in the database. The first test goes from a missing
 * configuration to written defaults, then to skins read from the shipped file, then to a fully
 * assembled main window view model. It finishes with two usable SQLite database files. The second
 * test reads the Logs table with a direct SQLite connection instead of the program's managers.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Log.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.Data;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class ProgramStartTests
    {
        [Fact]
        public void TheFirstStartWritesTheDefaultConfigurationReadsTheShippedSkinsAndCreatesBothDatabases()
        {
            // Passing withConfiguration: false means ConfigurationExist must still be false,
            // before SetConfiguration writes a default ApplicationConfiguration.
            using (var start = new ProgramStart(withConfiguration: false, applicationAgent: new TestDouble<IApplicationAgent>().Object))
            {
                // The steps of App.OnStartup after its container, in its order: App itself is a WPF
                // Application that shows a MainWindow, which Mono cannot load.
                var manageConfiguration = start.Container.Resolve<IManageConfiguration>();
                Assert.False(manageConfiguration.ConfigurationExist());
                manageConfiguration.SetConfiguration(new ApplicationConfiguration());
                var manageSkinsConfiguration = start.Container.Resolve<IManageSkinsConfiguration>();
                Assert.Equal(SkinType.One, manageSkinsConfiguration.DefaultSkinType);
                Assert.NotEmpty(manageSkinsConfiguration.GetString("BarBackground", SkinType.One));
                IMainWindowVM mainWindowVM = start.Container.Resolve<IMainWindowVM>();
                // Every property of IMainWindowVM is read by reflection from the resolved
                // instance, so any part the container fails to supply shows up here as a null.
                Assert.All(typeof(IMainWindowVM).GetProperties(), part => Assert.NotNull(part.GetValue(mainWindowVM)));

                // A default ApplicationConfiguration leads to standalone synchronization mode.
                Assert.True(manageConfiguration.SynchronizationConfiguration.StandaloneModus);
                // The seeded administrator, permission table and settings row.
                Assert.Contains("admin", start.ManageDatabase.GetUsers().Select(user => user.Login));
                Assert.Single(start.ManageDatabase.GetPermissions());
                Assert.Single(start.ManageDatabase.GetSettings());
                // PathToDatabase from a default DatabaseConfiguration is taken as relative to the
                // ProgramStart folder.
                Assert.True(File.Exists(Path.Combine(start.Folder, new DatabaseConfiguration().PathToDatabase)));

                var manageChatDatabase = start.Container.Resolve<IManageChatDatabase>();
                // The async chat calls are blocked on with Result. The returned ID then reads the
                // same message back, a round trip through the chat database.
                long messageId = manageChatDatabase.AddChatMessageAsync(new ChatMessage { Message = "hello", CreatedDate = DateTime.Now }).Result;
                Assert.Equal("hello", manageChatDatabase.GetChatMessageAsync(messageId).Result.Message);
                Assert.True(File.Exists(Path.Combine(start.Folder, new DatabaseConfiguration().PathToChatDatabase)));
            }
        }

        [Fact]
        public void WhatTheProgramLogsReachesTheLogsTable()
        {
            using (var start = new ProgramStart())
            {
                // The database and its Logs table exist before the log connects to them.
                Assert.NotNull(start.ManageDatabase.GetUsers());
                // The title panel is a double, so only the path from Log through IManageLog into
                // the database is checked here.
                var log = new global::Caldaria.WorkOrganizer.UserInterface.Common.Log.Log(new TestDouble<ITitlePanelVM>().Object, start.Container.Resolve<IManageLog>());

                log.Error("the disc is full", new IOException("no space left"));

                // The file path is spelled out here rather than taken from DatabaseConfiguration,
                // so it must match where the program puts the main database.
                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(start.Folder, "Database", "CaldariaDatabase.db")))
                {
                    connection.Open();
                    using (var reader = new SQLiteCommand("SELECT Level, Message, Exception FROM Logs", connection).ExecuteReader())
                    {
                        // Only the first row is read. The level is expected as the text ERROR, and
                        // the exception column must contain the IOException message.
                        Assert.True(reader.Read());
                        Assert.Equal("ERROR", reader.GetString(0));
                        Assert.Equal("the disc is full", reader.GetString(1));
                        Assert.Contains("no space left", reader.GetString(2));
                    }
                }
            }
        }
    }
}
