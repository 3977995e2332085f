using System.Data.Entity;
using System.IO;
using Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL;
using SQLite.CodeFirst;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Creates the database file and its tables when the file is missing or empty. The default rows
    /// and the migrations are those of the MySQL initializer, which serves every database.
    /// </summary>
    internal sealed class DatabaseSQLiteCreateDatabaseIfNotExistsInitializer : SqliteCreateDatabaseIfNotExists<DatabaseSQLiteContext>, IDatabaseInitializer<DatabaseSQLiteContext>
    {
        private readonly DatabaseMySQLCreateDatabaseIfNotExistsInitializer _databaseInitializer;

        public DatabaseSQLiteCreateDatabaseIfNotExistsInitializer(DbModelBuilder modelBuilder, System.Version applicationVersion, System.Version databaseVersion) : base(modelBuilder)
        {
            _databaseInitializer = new DatabaseMySQLCreateDatabaseIfNotExistsInitializer(modelBuilder, applicationVersion, databaseVersion);
        }

        void IDatabaseInitializer<DatabaseSQLiteContext>.InitializeDatabase(DatabaseSQLiteContext context)
        {
            // An empty file counts as missing: opening a connection makes one.
            FileInfo databaseFile = new FileInfo(GetDatabasePathFromContext(context));

            if (databaseFile.Exists && databaseFile.Length > 0)
            {
                _databaseInitializer.SeedAndMigrateExistingDatabase(context);
            }

            base.InitializeDatabase(context);
        }

        protected override void Seed(DatabaseSQLiteContext context)
        {
            _databaseInitializer.SeedNewDatabase(context);
        }
    }
}
