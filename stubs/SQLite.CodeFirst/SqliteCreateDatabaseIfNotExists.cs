// Stand-in for SQLite.CodeFirst.SqliteCreateDatabaseIfNotExists<TContext> (package SQLite.CodeFirst, not served here).
namespace SQLite.CodeFirst
{
    using System.Data.Entity;
    using System.IO;

    /// <summary>
    /// Creates the database and its tables only when the database file does not exist yet (or is empty).
    /// </summary>
    /// <typeparam name="TContext">The type of the context.</typeparam>
    public class SqliteCreateDatabaseIfNotExists<TContext> : SqliteInitializerBase<TContext> where TContext : DbContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteCreateDatabaseIfNotExists{TContext}"/> class.
        /// </summary>
        /// <param name="modelBuilder">The model builder of the context.</param>
        public SqliteCreateDatabaseIfNotExists(DbModelBuilder modelBuilder) : base(modelBuilder)
        {
        }

        /// <summary>
        /// Creates and seeds the database when its file does not exist yet.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void InitializeDatabase(TContext context)
        {
            FileInfo databaseFile = new FileInfo(GetDatabasePathFromContext(context));

            if (databaseFile.Exists && databaseFile.Length > 0)
            {
                return;
            }

            base.InitializeDatabase(context);
        }
    }
}
