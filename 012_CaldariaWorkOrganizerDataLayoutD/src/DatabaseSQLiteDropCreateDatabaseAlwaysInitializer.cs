using System.Data.Entity;
using Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL;
using SQLite.CodeFirst;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Deletes the database file and creates it anew on every initialization, seeded with the users
    /// of the MySQL initializer, which serves every database.
    /// </summary>
    internal sealed class DatabaseSQLiteDropCreateDatabaseAlwaysInitializer : SqliteDropCreateDatabaseAlways<DatabaseSQLiteContext>, IDatabaseInitializer<DatabaseSQLiteContext>
    {
        private readonly DatabaseMySQLDropCreateDatabaseAlwaysInitializer _databaseInitializer;

        public DatabaseSQLiteDropCreateDatabaseAlwaysInitializer(DbModelBuilder modelBuilder) : base(modelBuilder)
        {
            _databaseInitializer = new DatabaseMySQLDropCreateDatabaseAlwaysInitializer(modelBuilder);
        }

        void IDatabaseInitializer<DatabaseSQLiteContext>.InitializeDatabase(DatabaseSQLiteContext context)
        {
            base.InitializeDatabase(context);
        }

        protected override void Seed(DatabaseSQLiteContext context)
        {
            _databaseInitializer.SeedNewDatabase(context);
        }
    }
}
