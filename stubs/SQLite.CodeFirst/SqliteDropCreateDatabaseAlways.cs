// Stand-in for SQLite.CodeFirst.SqliteDropCreateDatabaseAlways<TContext> (package SQLite.CodeFirst, not served here).
namespace SQLite.CodeFirst
{
    using System.Data.Entity;
    using System.IO;

    /// <summary>
    /// Deletes the database file and creates the database and its tables anew every time.
    /// </summary>
    /// <typeparam name="TContext">The type of the context.</typeparam>
    public class SqliteDropCreateDatabaseAlways<TContext> : SqliteInitializerBase<TContext> where TContext : DbContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteDropCreateDatabaseAlways{TContext}"/> class.
        /// </summary>
        /// <param name="modelBuilder">The model builder of the context.</param>
        public SqliteDropCreateDatabaseAlways(DbModelBuilder modelBuilder) : base(modelBuilder)
        {
        }

        /// <summary>
        /// Deletes the database file, then creates and seeds the database.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void InitializeDatabase(TContext context)
        {
            string databaseFilePath = GetDatabasePathFromContext(context);
            context.Database.Connection.Close();

            if (File.Exists(databaseFilePath))
            {
                File.Delete(databaseFilePath);
            }

            base.InitializeDatabase(context);
        }
    }
}
