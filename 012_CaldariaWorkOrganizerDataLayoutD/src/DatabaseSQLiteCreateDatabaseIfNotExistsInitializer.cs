using System.Data.Entity;
using Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL;
using SQLite.CodeFirst;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Creates the database file and every table of the model when the file does not exist yet (or
    /// is empty), then adds the default rows. The versions are not used: no migration scripts are
    /// run for the SQLite database.
    /// </summary>
    internal sealed class DatabaseSQLiteCreateDatabaseIfNotExistsInitializer : SqliteCreateDatabaseIfNotExists<DatabaseSQLiteContext>
    {
        public DatabaseSQLiteCreateDatabaseIfNotExistsInitializer(DbModelBuilder modelBuilder, System.Version applicationVersion, System.Version databaseVersion) : base(modelBuilder)
        {
        }

        /// <summary>
        /// The default rows are those of the MySQL initializer. It is reached through its static
        /// member only: an instance of it would make Entity Framework load the MySQL configuration.
        /// </summary>
        protected override void Seed(DatabaseSQLiteContext context)
        {
            DatabaseMySQLCreateDatabaseIfNotExistsInitializer.AddDefaults(context);
        }
    }
}
