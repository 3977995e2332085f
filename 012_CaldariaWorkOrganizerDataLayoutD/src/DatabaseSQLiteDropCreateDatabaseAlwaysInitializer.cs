using System.Data.Entity;
using Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL;
using SQLite.CodeFirst;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    /// <summary>
    /// Deletes the database file and creates it with every table of the model on each
    /// initialization, so all data is lost each time, then adds the users.
    /// </summary>
    internal sealed class DatabaseSQLiteDropCreateDatabaseAlwaysInitializer : SqliteDropCreateDatabaseAlways<DatabaseSQLiteContext>
    {
        public DatabaseSQLiteDropCreateDatabaseAlwaysInitializer(DbModelBuilder modelBuilder) : base(modelBuilder)
        {
        }

        /// <summary>
        /// The users are those of the MySQL initializer, reached through its static member only: an
        /// instance of it would make Entity Framework load the MySQL configuration.
        /// </summary>
        protected override void Seed(DatabaseSQLiteContext context)
        {
            DatabaseMySQLDropCreateDatabaseAlwaysInitializer.AddUsers(context);
        }
    }
}
