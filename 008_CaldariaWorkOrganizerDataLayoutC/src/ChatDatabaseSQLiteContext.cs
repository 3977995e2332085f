namespace Caldaria.WorkOrganizer.DataLayout.ChatDatabaseSQLite
{
    #region System

    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.SQLite;
    using System.Linq;
    using System.Threading.Tasks;

    #endregion System

    #region Caldaria

    using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
    using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

    #endregion Caldaria

    #region User

    using SQLite.CodeFirst;
    using WorkOrganizer.DataLayout.DatabaseSQLite;

    #endregion User

    /// <summary>
    /// The <see cref="ChatDatabaseSQLiteContext"/> class. This class provides data context for chat databaseversion SQLite.
    /// </summary>
    [DbConfigurationType(typeof(DatabaseSQLiteConfiguration))]
    internal class ChatDatabaseSQLiteContext : DbContext, IChatDatabaseClient
    {
        #region Private Fields

        /// <summary>
        /// Variable for the database initializer.
        /// </summary>
        private readonly DatabaseInitializer _databaseInitializer;

        /// <summary>
        /// Variable for the application version.
        /// </summary>
        private readonly System.Version _applicationVersion;

        /// <summary>
        /// Variable for the database version.
        /// </summary>
        private readonly System.Version _databaseVersion;

        /// <summary>
        /// Variable for database configuration.
        /// </summary>
        private readonly IDatabaseConfiguration _databaseConfiguration;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChatDatabaseSQLiteContext"/> class.
        /// </summary>
        /// <param name="databaseConfiguration">The database configuration.</param>
        public ChatDatabaseSQLiteContext(IDatabaseConfiguration databaseConfiguration) : base(new SQLiteConnection()
        {
            ConnectionString = new SQLiteConnectionStringBuilder()
            {
                DataSource = databaseConfiguration.PathToChatDatabase,
                ForeignKeys = true
            }.ConnectionString
        }, contextOwnsConnection: true)
        {
            _databaseConfiguration = databaseConfiguration;
            _databaseInitializer = _databaseConfiguration.DatabaseInitializer;
            _applicationVersion = _databaseConfiguration.ApplicationVersion;
            _databaseVersion = _databaseConfiguration.ChatDatabaseVersion;

            // With the null initializer, EF is told to run no initializer for this context type.
            // This registration is per type, so it applies to every later instance, not just this
            // one.
            if (DatabaseInitializer.None == _databaseInitializer)
            {
                // Passing null turns database initialization off.
                Database.SetInitializer<ChatDatabaseSQLiteContext>(strategy: null);
            }
        }

        #endregion Public Constructors

        #region protected Methods

        /// <summary>
        /// Override from <see cref="DbContext.OnModelCreating(DbModelBuilder)"/>.
        /// </summary>
        /// <param name="modelBuilder"></param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Runs before the initializer is built, so any mapping added there would be part of
            // the model the initializer creates the schema from.
            ConfigureMapping(modelBuilder);
            SqliteInitializerBase<ChatDatabaseSQLiteContext> databaseContextInitializer;

            // The choice comes from the configuration passed to the constructor. Any value other
            // than drop-and-create falls through to create-if-not-exists; with the null
            // initializer it is not registered below.
            switch (_databaseInitializer)
            {
                case DatabaseInitializer.CreateDatabaseIfNotExists:
                    {
                        databaseContextInitializer = new ChatDatabaseSQLiteCreateDatabaseIfNotExistsInitializer(modelBuilder, _applicationVersion, _databaseVersion);
                    }
                    break;

                case DatabaseInitializer.DropCreateDatabaseAlways:
                    {
                        databaseContextInitializer = new ChatDatabaseSQLiteDropCreateDatabaseAlwaysInitializer(modelBuilder);
                    }
                    break;

                default:
                    {
                        databaseContextInitializer = new ChatDatabaseSQLiteCreateDatabaseIfNotExistsInitializer(modelBuilder, _applicationVersion, _databaseVersion);
                    }
                    break;
            }

            // Table names follow the entity class names as written, e.g. ChatMessage rather than
            // ChatMessages. Migration scripts depend on these names, so changing this convention
            // changes every table name.
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
            // EF builds the model once per context type, so this runs on first use of the type.
            // The initializer is registered for the type, not for this instance.
            if (DatabaseInitializer.None != _databaseInitializer)
            {
                Database.SetInitializer(databaseContextInitializer);
            }
            base.OnModelCreating(modelBuilder);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to perform model creation. No custom mapping is performed here.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        private void ConfigureMapping(DbModelBuilder modelBuilder)
        {
        }

        /// <summary>
        /// Gets or sets the <see cref="ChatMessage"/> table.
        /// </summary>
        /// <value>
        /// The chat message table.
        /// </value>
        public DbSet<ChatMessage> ChatMessages { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ChatAttachment"/> table.
        /// </summary>
        /// <value>
        /// The chat attachment table.
        /// </value>
        public DbSet<ChatAttachment> ChatAttachments { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ChatRoom"/> table.
        /// </summary>
        /// <value>
        /// The chat room table.
        /// </value>
        public DbSet<ChatRoom> ChatRooms { get; set; }

        /// <summary>
        /// Gets the reload async.
        /// </summary>
        /// <returns>For EntityFramework the insert, delete or update will be returned, for SQLite it's only reload completed</returns>
        public int Reload()
        {
            foreach (DbEntityEntry entry in ChangeTracker.Entries())
            {
                // Each entry is reloaded before the next one, so the reloads never overlap.
                entry.Reload();
            }

            // Always returns 1, whatever the number of entries reloaded.
            return 1;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Gets the users skills invert.
        /// </summary>
        /// <returns></returns>
        public IList<string> GetAllUsersIdWithName()
        {
            // A fixed list that is returned as is; the database is not read.
            return new List<string>() { "amber_111", "bruno_222", "cedric_333", "dorian_444", "elmar_555", "fabian_666", "gordon_777", "henrik_888", "henrik_999", "ivo_000", "jasper_-111", "konrad_-222", };
        }

        /// <summary>
        /// Executes the SQLQuery.
        /// </summary>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The number of rows affected.</returns>
        public int ExecuteSqlQuery(string sqlQuery, params object[] parameters)
        {
            // Parameters are handed to EF, which binds them as SQL parameters. Only values placed
            // in sqlQuery itself are inserted as text.
            return Database.ExecuteSqlCommand(sqlQuery, parameters);
        }

        /// <summary>
        /// Executes the SQLQuery in async.
        /// </summary>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <param name="parameters">The parameters.</param>
        public void ExecuteSqlQueryAsync(string sqlQuery, params object[] parameters)
        {
            // Runs to completion before returning, so errors reach the caller.
            Database.ExecuteSqlCommand(sqlQuery, parameters);
        }

        /// <summary>
        /// Executes the SQLiteDataReader.
        /// </summary>
        /// <param name="sqlQuery">The SQL query.</param>
        /// <returns>The list of Dictionary for the object (Column) and value.</returns>
        public IList<Dictionary<string, object>> SQLiteDataReader(string sqlQuery)
        {
            IList<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            // A second connection is opened on the same file. It runs outside the context's own
            // connection and outside any of its transactions.
            string connectionString = Database.Connection.ConnectionString;
            int count = 0;

            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            {
                connection.Open();

                using (SQLiteCommand sqLiteCommand = new SQLiteCommand(sqlQuery, connection))
                {
                    using (SQLiteDataReader sqLiteReader = sqLiteCommand.ExecuteReader())
                    {
                        while (sqLiteReader.Read())
                        {
                            // The column count is worked out once, on the first row, and reused
                            // for all later rows. If there are no rows it is never worked out and
                            // the result is an empty list.
                            if (0 == count)
                            {
                                count = GetCountOfColumns(sqLiteReader);
                            }

                            Dictionary<string, object> dictionaryReader = new Dictionary<string, object>();

                            for (int column = 0; column < count; column++)
                            {
                                // Duplicate column names in the query, e.g. two unaliased "ID"
                                // columns, make Add throw.
                                dictionaryReader.Add(sqLiteReader.GetName(column), sqLiteReader.GetValue(column));
                            }

                            result.Add(dictionaryReader);
                        }
                    }
                }

                connection.Close();
            }

            return result;
        }

        /// <summary>
        /// Gets the count of columns.
        /// </summary>
        /// <param name="sqLiteReader">The s qlite reader.</param>
        /// <returns>The count of columns as int</returns>
        private int GetCountOfColumns(SQLiteDataReader sqLiteReader)
        {
            int result = 0;

            // Probes columns by reading indexes until one throws, capped at 333. A row with 3
            // columns returns 3, because index 3 throws.
            while (333 > result)
            {
                try
                {
                    object value = sqLiteReader.GetValue(result);
                    result++;
                }
                catch
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Do not track the contact.
        /// </summary>
        /// <param name="contactID">The contact identifier.</param>
        /// <returns><see cref="bool"/>.</returns>
        public async Task<bool> NoTrackingForContact(long contactID)
        {
            try
            {
                // contactID is not used; this saves all pending changes and reports false on any
                // failure.
                await SaveChangesAsync();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Public Methods

        #region ChatMessage

        /// <summary>
        /// Adds the chat message asynchronous.
        /// </summary>
        /// <param name="chatMessage">The chat message.</param>
        /// <returns>id of <see cref="ChatMessage"/>.</returns>
        public async Task<long> AddChatMessageAsync(ChatMessage chatMessage)
        {
            ChatMessages.Add(chatMessage);
            // Saves synchronously. The ID is read after saving so that a database-generated key is
            // already filled in.
            SaveChanges();
            return chatMessage.ID;
        }

        /// <summary>
        /// Deletes the chat message asynchronous.
        /// </summary>
        /// <param name="chatMessageId">The chat message id.</param>
        /// <returns><see cref="bool"/>.</returns>
        public async Task<bool> DeleteChatMessageAsync(long chatMessageId)
        {
            // Awaits the lookup. If no message has that ID, Remove receives null and throws.
            ChatMessages.Remove(await GetChatMessageAsync(chatMessageId, reload: false));
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Gets the chat message asynchronous.
        /// </summary>
        /// <param name="chatMessageId">The chat message id.</param>
        /// <param name="reload">if set to <c>true</c> [reload].</param>
        /// <returns><see cref="ChatMessage"/>.</returns>
        public async Task<ChatMessage> GetChatMessageAsync(long chatMessageId, bool reload = false)
        {
            // Reload on a null result (ID not found) throws.
            ChatMessage chatMessage = await ChatMessages.FirstOrDefaultAsync(u => u.ID.Equals(chatMessageId));

            if (reload)
            {
                Entry(chatMessage).Reload();
            }

            return chatMessage;
        }

        /// <summary>
        /// Gets the chat messages asynchronous.
        /// </summary>
        /// <param name="reload">if set to <c>true</c> [reload].</param>
        /// <returns><see cref="IList{ChatMessage}"/>.</returns>
        public async Task<IList<ChatMessage>> GetChatMessagesAsync(bool reload = false)
        {
            List<ChatMessage> chatMessages = await ChatMessages.ToListAsync();
            // Saves any pending tracked changes as a side effect of reading.
            SaveChanges();

            if (reload)
            {
                foreach (var chatMessage in chatMessages)
                {
                    Entry(chatMessage).Reload();
                }
            }

            return chatMessages;
        }

        /// <summary>
        /// ByUpdates the chat message asynchronous.
        /// </summary>
        /// <param name="chatMessage">The chat message.</param>
        /// <returns><see cref="bool"/>.</returns>
        public async Task<bool> UpdateChatMessageAsync(ChatMessage chatMessage)
        {
            try
            {
                // Reading .Result blocks until the query finishes. The passed-in entity's values
                // are copied onto the stored entity before saving.
                Task<ChatMessage> currentChatMessage = ChatMessages.FirstOrDefaultAsync(u => u.ID.Equals(chatMessage.ID));

                if (currentChatMessage != null
                    && currentChatMessage.Result != null)
                {
                    ChatMessage ChatMessageResult = currentChatMessage.Result;
                    Entry(ChatMessageResult).CurrentValues.SetValues(chatMessage);
                }
                else
                {
                    return false;
                }

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion ChatMessage

        #region ChatAttachment

        /// <summary>
        /// Adds the ChatAttachment asynchronous.
        /// </summary>
        /// <param name="chatAttachment">The chat attachment.</param>
        /// <returns><see cref="ChatAttachment"/>.</returns>
        public async Task<long> AddChatAttachmentAsync(ChatAttachment chatAttachment)
        {
            ChatAttachments.Add(chatAttachment);
            SaveChanges();
            return chatAttachment.ID;
        }

        /// <summary>
        /// Deletes the ChatAttachment asynchronous.
        /// </summary>
        /// <param name="chatAttachmentId">The ChatAttachment id.</param>
        /// <returns><see cref="bool"/>.</returns>
        public async Task<bool> DeleteChatAttachmentAsync(long chatAttachmentId)
        {
            // Awaits the lookup. A missing ID passes null to Remove.
            ChatAttachments.Remove(await GetChatAttachmentAsync(chatAttachmentId, reload: false));
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Gets the ChatAttachment asynchronous.
        /// </summary>
        /// <param name="chatAttachmentId">The ChatAttachment id.</param>
        /// <param name="reload">if set to <c>true</c> [reload].</param>
        /// <returns><see cref="ChatAttachment"/>.</returns>
        public async Task<ChatAttachment> GetChatAttachmentAsync(long chatAttachmentId, bool reload = false)
        {
            // Reload on a null result (ID not found) throws.
            ChatAttachment chatAttachment = await ChatAttachments.FirstOrDefaultAsync(u => u.ID.Equals(chatAttachmentId));

            if (reload)
            {
                Entry(chatAttachment).Reload();
            }

            return chatAttachment;
        }

        /// <summary>
        /// Gets the ChatAttachments asynchronous.
        /// </summary>
        /// <param name="reload">if set to <c>true</c> [reload].</param>
        /// <returns><see cref="IList{ChatAttachment}"/>.</returns>
        public async Task<IList<ChatAttachment>> GetChatAttachmentsAsync(bool reload = false)
        {
            List<ChatAttachment> chatAttachments = await ChatAttachments.ToListAsync();
            // Saves any pending tracked changes as a side effect of reading.
            SaveChanges();

            if (reload)
            {
                foreach (var chatAttachment in chatAttachments)
                {
                    Entry(chatAttachment).Reload();
                }
            }

            return chatAttachments;
        }

        /// <summary>
        /// ByUpdates the ChatAttachment asynchronous.
        /// </summary>
        /// <param name="chatAttachment">The ChatAttachment.</param>
        /// <returns><see cref="bool"/>.</returns>
        public async Task<bool> UpdateChatAttachmentAsync(ChatAttachment chatAttachment)
        {
            try
            {
                // The passed-in attachment's values are copied onto the stored attachment before
                // saving.
                Task<ChatAttachment> currentChatAttachment = ChatAttachments.FirstOrDefaultAsync(u => u.ID.Equals(chatAttachment.ID));

                if (currentChatAttachment != null
                    && currentChatAttachment.Result != null)
                {
                    ChatAttachment ChatAttachmentResult = currentChatAttachment.Result;
                    Entry(ChatAttachmentResult).CurrentValues.SetValues(chatAttachment);
                }
                else
                {
                    return false;
                }

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion ChatAttachment

        #region ChatRoom

        /// <summary>
        /// Adds the ChatRoom asynchronous.
        /// </summary>
        /// <param name="chatRoom">The chat room.</param>
        /// <returns>id of <see cref="ChatRoom"/>.</returns>
        public async Task<long> AddChatRoomAsync(ChatRoom chatRoom)
        {
            ChatRooms.Add(chatRoom);
            SaveChanges();
            return chatRoom.ID;
        }

        /// <summary>
        /// Deletes the ChatRoom asynchronous.
        /// </summary>
        /// <param name="chatRoomId">The ChatRoom id.</param>
        /// <returns><see cref="bool"/>.</returns>
        public async Task<bool> DeleteChatRoomAsync(long chatRoomId)
        {
            // A missing ID passes null to Remove.
            ChatRooms.Remove(GetChatRoomAsync(chatRoomId, reload: false).Result);
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Gets the ChatRoom asynchronous.
        /// </summary>
        /// <param name="chatRoomId">The ChatRoom id.</param>
        /// <param name="reload">if set to <c>true</c> [reload].</param>
        /// <returns><see cref="ChatRoom"/>.</returns>
        public async Task<ChatRoom> GetChatRoomAsync(long chatRoomId, bool reload = false)
        {
            // Synchronous query; a null result with reload set throws.
            ChatRoom chatRoom = ChatRooms.FirstOrDefault(u => u.ID.Equals(chatRoomId));

            if (reload)
            {
                Entry(chatRoom).Reload();
            }

            return chatRoom;
        }

        /// <summary>
        /// Gets the ChatRooms asynchronous.
        /// </summary>
        /// <param name="reload">if set to <c>true</c> [reload].</param>
        /// <returns><see cref="IList{ChatRoom}"/>.</returns>
        public async Task<IList<ChatRoom>> GetChatRoomsAsync(bool reload = false)
        {
            List<ChatRoom> chatRooms = ChatRooms.ToList();
            // Saves any pending tracked changes as a side effect of reading.
            SaveChanges();

            if (reload)
            {
                foreach (var chatRoom in chatRooms)
                {
                    Entry(chatRoom).Reload();
                }
            }

            return chatRooms;
        }

        /// <summary>
        /// ByUpdates the ChatRoom asynchronous.
        /// </summary>
        /// <param name="chatRoom">The ChatRoom.</param>
        /// <returns><see cref="bool"/>.</returns>
        public async Task<bool> UpdateChatRoomAsync(ChatRoom chatRoom)
        {
            try
            {
                // Returns false when the ID is unknown. Otherwise it copies the passed values onto
                // the stored room and saves.
                ChatRoom currentChatRoom = ChatRooms.FirstOrDefault(u => u.ID.Equals(chatRoom.ID));

                if (currentChatRoom != null)
                {
                    Entry(currentChatRoom).CurrentValues.SetValues(chatRoom);
                }
                else
                {
                    return false;
                }

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion ChatRoom

        /// <summary>
        /// Saves the database changes asynchronous.
        /// </summary>
        /// <returns>.</returns>
        public async Task<bool> SaveDatabaseChangesAsync()
        {
            try
            {
                // Any failure is reduced to false and the exception detail is lost.
                await SaveChangesAsync();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
