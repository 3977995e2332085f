using System.Data.Entity;
using Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL;
using SQLite.CodeFirst;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Creates the database file and every table of the model when the file does not exist yet (or
    /// is empty), then adds the default rows. An existing database is first migrated from the
    /// recorded database version to the application's, as the MySQL and chat initializers do.
    /// </summary>
    internal sealed class DatabaseSQLiteCreateDatabaseIfNotExistsInitializer : SqliteCreateDatabaseIfNotExists<DatabaseSQLiteContext>
    {
        private readonly System.Version _applicationVersion;
        private readonly System.Version _databaseVersion;

        public DatabaseSQLiteCreateDatabaseIfNotExistsInitializer(DbModelBuilder modelBuilder, System.Version applicationVersion, System.Version databaseVersion) : base(modelBuilder)
        {
            _applicationVersion = applicationVersion;
            _databaseVersion = databaseVersion;
        }

        /// <summary>
        /// The migration scripts run only on an existing database; a new one is built from the
        /// model by the base call.
        /// </summary>
        public override void InitializeDatabase(DatabaseSQLiteContext context)
        {
            if (context.Database.Exists())
            {
                DatabaseMySQLCreateDatabaseIfNotExistsInitializer.Migrate(context, _applicationVersion, _databaseVersion);
            }

            base.InitializeDatabase(context);
        }

        /// <summary>
        /// The default rows and the migration are those of the MySQL initializer. It is reached
        /// through its static members only: an instance of it would make Entity Framework load the
        /// MySQL configuration.
        /// </summary>
        protected override void Seed(DatabaseSQLiteContext context)
        {
            DatabaseMySQLCreateDatabaseIfNotExistsInitializer.AddDefaults(context);
        }
    }
}
