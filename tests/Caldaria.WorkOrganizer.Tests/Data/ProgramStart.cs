using System;
using System.Data.SQLite;
using System.IO;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Data
{
    /// <summary>
    /// The program's start as App makes it: one container from every part's Installer, in a new
    /// temporary working directory; the user interface's Installer with the application agent
    /// that the test hands in, else the parts below the user interface alone (a new application
    /// domain of a test loads no WPF type). The tests run one at a time
    /// (xunit.runner.json), so each start may own the working directory.
    /// </summary>
    public sealed class ProgramStart : IDisposable
    {
        private readonly string _previousWorkingDirectory = Environment.CurrentDirectory;

        /// <summary>
        /// Entity Framework creates the tables of a connection string once a process, so each start
        /// but the default one keeps its databases in its own folder, which Configuration.xml names
        /// as the database settings write it.
        /// </summary>
        public ProgramStart(bool withConfiguration = true, IApplicationAgent applicationAgent = null)
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            var containerBuilder = new ContainerBuilder();
            WorkOrganizer.BusinessLayout.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.ChatDatabaseSQLite.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.Configuration.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseMsSQL.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseMySQL.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseSQLite.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.Log4net.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.Process.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.SimpleSynchonizationClient.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.SynchronizationClient.Installer.Register(containerBuilder);
            if (applicationAgent != null)
            {
                containerBuilder.RegisterInstance(applicationAgent).As<IApplicationAgent>();
                WorkOrganizer.UserInterface.Installer.Register(containerBuilder);
                // The navigation manager keeps its regions and history in static fields, which the
                // program fills once a process; each start here shares one that navigates nowhere.
                containerBuilder.RegisterInstance(new TestDouble<INavigationManager>().Object).As<INavigationManager>();
            }
            Container = containerBuilder.Build();
            if (withConfiguration)
            {
                int[] checksums = { 135748, 1748, 28448, 138578, 1444874, 955785 };
                Container.Resolve<IManageConfiguration>().SetConfiguration(new ApplicationConfiguration
                {
                    PathToDatabase = StringOperationHelper.EncryptPathToDatabase(Path.Combine(Folder, "Database", "CaldariaDatabase.db"), checksums),
                    PathToChatDatabase = StringOperationHelper.EncryptPathToDatabase(Path.Combine(Folder, "ChatDatabase", "CaldariaDatabase.db"), checksums)
                });
            }
        }

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "caldaria-start-" + Guid.NewGuid().ToString("N"));

        public IContainer Container { get; }

        /// <summary>
        /// The one database manager that every view model of the program shares.
        /// </summary>
        public IManageDatabase ManageDatabase => Container.Resolve<IManageDatabase>();

        /// <summary>
        /// Writes a user behind the licence, through the data layer's client of the default
        /// database, with the password in the form that ManageUsersVM stores; returns its new ID.
        /// </summary>
        public long AddUser(string login, string password = null, UserRole role = UserRole.Simple)
        {
            using (IDatabaseClient client = NewClient())
            {
                var user = new User
                {
                    Login = login,
                    FirstName = login,
                    LastName = login,
                    Role = role,
                    CreatedDate = DateTime.Now,
                    Password = password == null ? null : StringOperationHelper.Encrypt(password, login + StringOperationHelper.PRIVATE_KEY_FOR_PASSWORD, 135748, 1748, 28448, 138578, 1444874, 955785)
                };
                Assert.True(client.AddUser(user));
                return user.ID;
            }
        }

        /// <summary>
        /// A data layer client of the default database, beside the manager's own.
        /// </summary>
        public IDatabaseClient NewClient() => Container.Resolve<Func<IDatabaseConfiguration, IDatabaseClient>>()(
            new DatabaseConfiguration(StringOperationHelper.DecryptPathToDatabase(Container.Resolve<IManageConfiguration>().PathToDatabase, 135748, 1748, 28448, 138578, 1444874, 955785), DatabaseInitializer.CreateDatabaseIfNotExists, null, null));

        public void Dispose()
        {
            Container.Dispose();
            SQLiteConnection.ClearAllPools();
            Environment.CurrentDirectory = _previousWorkingDirectory;
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
                // log4net may still hold the database open until its next flush.
            }
        }
    }
}
