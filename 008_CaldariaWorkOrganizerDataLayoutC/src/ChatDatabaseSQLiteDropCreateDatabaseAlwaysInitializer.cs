namespace Caldaria.WorkOrganizer.DataLayout.ChatDatabaseSQLite
{
    #region Microsoft

    using System.Data.Entity;

    #endregion Microsoft

    #region Third party

    using SQLite.CodeFirst;

    #endregion Third party

    /// <summary>
    /// The <see cref="ChatDatabaseSQLiteDropCreateDatabaseAlwaysInitializer"/> class. This class provides initializing the database (drop and create).
    /// </summary>
    /// <seealso cref="SQLite.CodeFirst.SqliteDropCreateDatabaseAlways{ChatDatabaseSQLiteContext}" />
    /// <seealso cref="System.Data.Entity.IDatabaseInitializer{ChatDatabaseSQLiteContext}" />
    internal sealed class ChatDatabaseSQLiteDropCreateDatabaseAlwaysInitializer : SqliteDropCreateDatabaseAlways<ChatDatabaseSQLiteContext>, IDatabaseInitializer<ChatDatabaseSQLiteContext>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChatDatabaseSQLiteDropCreateDatabaseAlwaysInitializer"/> class.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        public ChatDatabaseSQLiteDropCreateDatabaseAlwaysInitializer(DbModelBuilder modelBuilder) : base(modelBuilder)
        {
        }

        /// <summary>
        /// Initializes the database using a strategy that drops and re-creates the database every time.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        void IDatabaseInitializer<ChatDatabaseSQLiteContext>.InitializeDatabase(ChatDatabaseSQLiteContext context)
        {
            // Every start deletes the database file and rebuilds it from the model, so all chat
            // data is lost.
            base.InitializeDatabase(context);
        }

        /// <summary>
        /// A method that should be overridden to actually add data to the context for seeding.
        /// The default implementation does nothing.
        /// </summary>
        /// <param name="context">The context to seed.</param>
        protected override void Seed(ChatDatabaseSQLiteContext context)
        {
            // Adds no data, so the rebuilt database starts empty.
            base.Seed(context);
        }
    }
}
