using System;
using System.Data.SQLite;
using System.IO;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Data
{
    /// <summary>
    /// The main SQLite database over several starts of the program. Entity Framework initializes a
    /// database once a process, with the versions of the start that built its model, so each start
    /// runs in an application domain of its own, as a new process of the program would.
    /// </summary>
    public class DatabaseSQLiteUpgradeTests
    {
        [Fact]
        public void AScriptOfTheMigrationFolderRunsOnceOnTheNextStartOfAnExistingDatabase()
        {
            string pathToDatabase = Install(out string folder);
            File.WriteAllText(Path.Combine(folder, "migrations", "up", "1.0.0.0_migrated.sql"), "CREATE TABLE IF NOT EXISTS Migrated (ID INTEGER); INSERT INTO Migrated VALUES (1);");

            try
            {
                // This process starts the program in its own domain first, as the other tests do:
                // Mono keeps for each assembly the WPF stand-ins that it found first, and every
                // domain finds this domain's.
                using (var start = new ProgramStart())
                {
                    Assert.NotEmpty(start.ManageDatabase.GetTeams());
                }
                // The first start creates the database; the second finds it and migrates it; the
                // third finds the version that the second recorded.
                Start(folder);
                Start(folder);
                Start(folder);

                using (var connection = new SQLiteConnection("Data Source=" + pathToDatabase))
                {
                    connection.Open();
                    Assert.Equal(1L, new SQLiteCommand("SELECT COUNT(*) FROM Migrated", connection).ExecuteScalar());
                }
                Assert.Equal("1.0.0.0", StringOperationHelper.DeserializeFromXmlFile<ApplicationConfiguration>(Path.Combine(folder, "Configuration.xml")).CurrentDatabaseVersion);
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheScriptsOfAnUpgradeRunInTheOrderOfTheirVersions()
        {
            string pathToDatabase = Install(out string folder);
            File.WriteAllText(Path.Combine(folder, "migrations", "up", "0.0.0.9_table.sql"), "CREATE TABLE Migrated (ID INTEGER);");
            File.WriteAllText(Path.Combine(folder, "migrations", "up", "0.0.0.10_row.sql"), "INSERT INTO Migrated VALUES (1);");

            try
            {
                using (var start = new ProgramStart())
                {
                    Assert.NotEmpty(start.ManageDatabase.GetTeams());
                }
                // The first start creates the database, the second migrates it.
                Start(folder);
                Start(folder);

                using (var connection = new SQLiteConnection("Data Source=" + pathToDatabase))
                {
                    connection.Open();
                    Assert.Equal(1L, new SQLiteCommand("SELECT COUNT(*) FROM Migrated", connection).ExecuteScalar());
                }
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A new folder with an empty migrations/up folder and the configuration of application
        /// 1.0.0.0 over a database of version 0.0.0.4; gives the path of its database.
        /// </summary>
        private static string Install(out string folder)
        {
            folder = Path.Combine(Path.GetTempPath(), "caldaria-upgrade-" + Guid.NewGuid().ToString("N"));
            string pathToDatabase = Path.Combine(folder, "Database", "CaldariaDatabase.db");
            Directory.CreateDirectory(Path.Combine(folder, "migrations", "up"));
            StringOperationHelper.SerializeToXmlFile(new ApplicationConfiguration
            {
                PathToDatabase = StringOperationHelper.EncryptPathToDatabase(pathToDatabase, 135748, 1748, 28448, 138578, 1444874, 955785),
                ApplicationVersion = new Version(1, 0, 0, 0),
                DatabaseVersion = new Version(0, 0, 0, 4)
            }, Path.Combine(folder, "Configuration.xml"), false);
            return pathToDatabase;
        }

        /// <summary>
        /// Mono cannot build the model in a new domain once a domain was unloaded, so each start's
        /// domain stays until the test run ends.
        /// </summary>
        private static void Start(string folder)
        {
            AppDomain domain = AppDomain.CreateDomain("Start", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("folder", folder);
            domain.DoCallBack(OpenDatabase);
        }

        /// <summary>
        /// The program's container in the folder of the database, which reads its first rows.
        /// </summary>
        private static void OpenDatabase()
        {
            using (var start = new ProgramStart(false))
            {
                Environment.CurrentDirectory = (string)AppDomain.CurrentDomain.GetData("folder");
                Assert.NotEmpty(start.ManageDatabase.GetTeams());
            }
        }
    }
}
