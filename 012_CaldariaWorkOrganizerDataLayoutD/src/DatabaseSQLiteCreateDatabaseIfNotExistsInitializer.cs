using System.Data.Entity;
using SQLite.CodeFirst;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Creates the database file and every table of the model when the file does not exist yet (or
    /// is empty). The versions are not used: no migration scripts are run for the SQLite database.
    /// </summary>
    internal sealed class DatabaseSQLiteCreateDatabaseIfNotExistsInitializer : SqliteCreateDatabaseIfNotExists<DatabaseSQLiteContext>, IDatabaseInitializer<DatabaseSQLiteContext>
    {
        public DatabaseSQLiteCreateDatabaseIfNotExistsInitializer(DbModelBuilder modelBuilder, System.Version applicationVersion, System.Version databaseVersion) : base(modelBuilder)
        {
        }

        void IDatabaseInitializer<DatabaseSQLiteContext>.InitializeDatabase(DatabaseSQLiteContext context)
        {
            base.InitializeDatabase(context);
        }
    }
}
