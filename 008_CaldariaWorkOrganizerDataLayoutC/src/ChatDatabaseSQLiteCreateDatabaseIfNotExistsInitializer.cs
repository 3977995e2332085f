namespace Caldaria.WorkOrganizer.DataLayout.ChatDatabaseSQLite
{
    #region Microsoft.NET

    using System;
    using System.Data.Entity;
    using System.IO;
    using System.Linq;

    #endregion Microsoft.NET

    #region Caldaria

    using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
    using Caldaria.WorkOrganizer.CommonLayout.Helpers;
    using Caldaria.WorkOrganizer.CommonLayout.Models;

    #endregion

    #region Third parties

    using SQLite.CodeFirst;

    #endregion

    /// <summary>
    /// The <see cref="ChatDatabaseSQLiteCreateDatabaseIfNotExistsInitializer"/> class. This class provides initializing the database (create).
    /// </summary>
    /// <seealso cref="SQLite.CodeFirst.SqliteCreateDatabaseIfNotExists{ChatDatabaseSQLiteContext}" />
    /// <seealso cref="System.Data.Entity.IDatabaseInitializer{ChatDatabaseSQLiteContext}" />
    internal sealed class ChatDatabaseSQLiteCreateDatabaseIfNotExistsInitializer : SqliteCreateDatabaseIfNotExists<ChatDatabaseSQLiteContext>, IDatabaseInitializer<ChatDatabaseSQLiteContext>
    {
        /// <summary>
        /// Relative path, so it resolves against the process working directory. The same goes for
        /// the migration folders.
        /// </summary>
        private const string APPLICATION_CONFIGURATION_PATH = @"Configuration.xml";
        private readonly System.Version _applicationVersion = new System.Version();
        private readonly System.Version _databaseVersion = new System.Version();

        /// <summary>
        /// Initializes a new instance of the <see cref="ChatDatabaseSQLiteCreateDatabaseIfNotExistsInitializer"/> class.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <param name="applicationVersion">The applcation version.</param>
        /// <param name="databaseVersion">The database version.</param>
        public ChatDatabaseSQLiteCreateDatabaseIfNotExistsInitializer(DbModelBuilder modelBuilder, System.Version applicationVersion, System.Version databaseVersion) : base(modelBuilder)
        {
            _applicationVersion = applicationVersion;
            _databaseVersion = databaseVersion;
        }

        /// <summary>
        /// Initializes the database. If the database already exists, it is seeded and migrated first;
        /// it will be created if it doesn't already exist.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        void IDatabaseInitializer<ChatDatabaseSQLiteContext>.InitializeDatabase(ChatDatabaseSQLiteContext context)
        {
            // Migrations run only on an existing file. A new database is built straight from the
            // model by the base call.
            if (context.Database.Exists())
            {
                base.Seed(context);
                Migrate(context);
            }

            // Runs after migration in both cases, so the schema is checked or created last.
            base.InitializeDatabase(context);
        }

        /// <summary>
        /// A method that should be overridden to actually add data to the context for seeding.
        /// The default implementation does nothing.
        /// </summary>
        /// <param name="context">The context to seed.</param>
        protected override void Seed(ChatDatabaseSQLiteContext context)
        {
            base.Seed(context);
        }

        /// <summary>
        /// Migrates the database context.
        /// </summary>
        /// <param name="context">The context.</param>
        private void Migrate(System.Data.Entity.DbContext context)
        {
            // The target version comes from the application version. The stored database version
            // is the starting point.
            System.Version properDatabaseVersion = DatabaseMigration.GetCurrentDatabaseVersion(_applicationVersion);

            if (Directory.Exists(@"chatmigrations/up/"))
            {
                if (properDatabaseVersion > _databaseVersion)
                {
                    ApplicationConfiguration applicationConfiguration = StringOperationHelper.DeserializeFromXmlFile<ApplicationConfiguration>(APPLICATION_CONFIGURATION_PATH);
                    // Clears the chat down list, which is checked below. A
                    // finished upgrade resets the record of earlier downgrades.
                    applicationConfiguration.ChatMigartionsDown.Clear();

                    foreach (string migrationFile in Directory.GetFiles(@"chatmigrations/up/", @"*.sql").OrderBy(f => System.Version.TryParse(Path.GetFileName(f).Split(char.ConvertFromUtf32(95)[0]).First(), out System.Version v) ? v : new System.Version()))
                    {
                        // The version is the file-name text before the first underscore. For
                        // example "1.2.0_rooms.sql" gives 1.2.0, and files that don't parse are
                        // skipped.
                        if (!System.Version.TryParse(Path.GetFileName(migrationFile).Split(new char[] { char.ConvertFromUtf32(95)[0] }).First(), out System.Version version))
                        {
                            continue;
                        }

                        // Applies only scripts above the current version and at or below the
                        // target. Going from 1.0 to 1.2 runs 1.1 and 1.2, but not 1.0.
                        if (version > properDatabaseVersion)
                        {
                            continue;
                        }

                        if (version <= _databaseVersion)
                        {
                            continue;
                        }

                        if (applicationConfiguration.ChatMigartionsUp.Contains(migrationFile))
                        {
                            continue;
                        }

                        // The file is marked as done before it runs, but it is saved only after it
                        // succeeds. A failed script is therefore not saved as done and runs again
                        // on the next start.
                        applicationConfiguration.ChatMigartionsUp.Add(migrationFile);
                        string migrationScript = File.ReadAllText(migrationFile);
                        ExecuteSqlCommand(context, migrationScript, migrationFile);

                        // The target version is written after every script, even before the last
                        // one has run.
                        SaveApplicationConfiguration(properDatabaseVersion, applicationConfiguration);
                    }
                }
            }

            if (Directory.Exists(@"chatmigrations/down/"))
            {
                if (properDatabaseVersion < _databaseVersion)
                {
                    ApplicationConfiguration applicationConfiguration = StringOperationHelper.DeserializeFromXmlFile<ApplicationConfiguration>(APPLICATION_CONFIGURATION_PATH);
                    // A downgrade resets the record of applied upgrades, so they can run again
                    // later.
                    applicationConfiguration.ChatMigartionsUp.Clear();

                    foreach (string migrationFile in Directory.GetFiles(@"chatmigrations/down/", @"*.sql").OrderByDescending(f => System.Version.TryParse(Path.GetFileName(f).Split(char.ConvertFromUtf32(95)[0]).First(), out System.Version v) ? v : new System.Version()))
                    {
                        if (!System.Version.TryParse(Path.GetFileName(migrationFile).Split(char.ConvertFromUtf32(95)[0]).First(), out System.Version version))
                        {
                            continue;
                        }

                        // Runs scripts at or above the target and below the current version. Going
                        // from 1.2 to 1.0 runs 1.0 and 1.1.
                        if (version < properDatabaseVersion)
                        {
                            continue;
                        }

                        if (version >= _databaseVersion)
                        {
                            continue;
                        }

                        if (applicationConfiguration.ChatMigartionsDown.Contains(migrationFile))
                        {
                            continue;
                        }

                        applicationConfiguration.ChatMigartionsDown.Add(migrationFile);
                        string migrationScript = File.ReadAllText(migrationFile);
                        ExecuteSqlCommand(context, migrationScript, migrationFile);

                        SaveApplicationConfiguration(properDatabaseVersion, applicationConfiguration);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the aplication configuration.
        /// </summary>
        /// <param name="properDatabaseVersion">The proper database version.</param>
        /// <param name="applicationConfiguration">The application configuration.</param>
        private static void SaveApplicationConfiguration(System.Version properDatabaseVersion, ApplicationConfiguration applicationConfiguration)
        {
            applicationConfiguration.CurrentChatDatabaseVersion = properDatabaseVersion.ToString();
            // Rewrites the whole configuration file each time.
            StringOperationHelper.SerializeToXmlFile<ApplicationConfiguration>(applicationConfiguration, APPLICATION_CONFIGURATION_PATH, false);
        }

        /// <summary>
        /// Executes the SQL command. If an exception comes up the whole migration will be newly tried in the next migration mid application start.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="migrationScript">The migration script.</param>
        /// <param name="migrationFile">The migration file.</param>
        private static void ExecuteSqlCommand(DbContext context, string migrationScript, string migrationFile)
        {
            try
            {
                context.Database.ExecuteSqlCommand(migrationScript);
            }
            catch (Exception exception)
            {
                // Only the message is kept; the inner exception and its stack trace are dropped.
                string errorMessage = "Migration for the /" + migrationFile + "/ could not be executed. Exception: /" + exception.Message + "/";
                throw new Exception(errorMessage);
            }
        }
    }
}
