using System.Data.Entity;
using SQLite.CodeFirst;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Deletes the database file and creates it with every table of the model on each
    /// initialization, so all data is lost each time.
    /// </summary>
    internal sealed class DatabaseSQLiteDropCreateDatabaseAlwaysInitializer : SqliteDropCreateDatabaseAlways<DatabaseSQLiteContext>, IDatabaseInitializer<DatabaseSQLiteContext>
    {
        public DatabaseSQLiteDropCreateDatabaseAlwaysInitializer(DbModelBuilder modelBuilder) : base(modelBuilder)
        {
        }

        void IDatabaseInitializer<DatabaseSQLiteContext>.InitializeDatabase(DatabaseSQLiteContext context)
        {
            base.InitializeDatabase(context);
        }
    }
}
