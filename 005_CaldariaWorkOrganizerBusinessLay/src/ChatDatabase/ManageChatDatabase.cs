using System;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Enums;

namespace Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase
{
    /// <summary>
    /// Forwards every chat store call to one client, chosen once in the constructor from the
    /// configured connection type.
    /// </summary>
    internal class ManageChatDatabase : BaseClass, IManageChatDatabase
    {
        private IChatDatabaseClient _databaseClient;

        #region Instantiation

        /// <summary>
        /// Parametered consturctor for DI.
        /// </summary>
        public ManageChatDatabase(System.Func<IDatabaseConfiguration, IChatDatabaseClient> databaseSQLiteFactory,
            IManageConfiguration manageConfiguration,
            Func<IDatabaseConfiguration, IDatabaseClientMySQL> databaseMySQLFactory,
            Func<IDatabaseConfiguration, IDatabaseClientMsSQL> databaseMsSQLFactory)
        {
            _manageConfiguration = manageConfiguration;

            // Only the factory for the selected backend is kept; the factory fields for the other
            // backends stay null.
            if (manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.SQLite)
            {
                _databaseSQLiteFactory = databaseSQLiteFactory;
                // For SQLite the main and chat database paths are stored encrypted in the
                // configuration and decrypted here with _pathEncryptionKey. The connection string
                // argument is empty because SQLite is opened by file path.
                _databaseConfiguration = new DatabaseConfiguration(
                    StringOperationHelper.DecryptPathToDatabase(_manageConfiguration.PathToDatabase, _pathEncryptionKey),
                    _manageConfiguration.DatabaseInitializer,
                    _manageConfiguration.ApplicationVersion,
                    _manageConfiguration.DatabaseVersion,
                    _manageConfiguration.ChatDatabaseVersion,
                    StringOperationHelper.DecryptPathToDatabase(_manageConfiguration.PathToChatDatabase, _pathEncryptionKey),
                    "");
                // The client is created once here and reused for the lifetime of this object. A
                // change of backend in the configuration takes effect only when a new instance is
                // built.
                _databaseClient = _databaseSQLiteFactory(_databaseConfiguration);
            }

            if (manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.MySQL)
            {
                _databaseMySQLFactory = databaseMySQLFactory;
                // MySQL is reached through the Entity Framework connection string, so the path
                // arguments and the chat database version are placeholders.
                _databaseConfiguration = new DatabaseConfiguration(
                    "MsSql no path top database ",
                    _manageConfiguration.DatabaseInitializer,
                    _manageConfiguration.ApplicationVersion,
                    _manageConfiguration.DatabaseVersion,
                    null,
                    "",
                    _manageConfiguration.DatabaseConnectionStringEntityFramework);
                _databaseClient = _databaseMySQLFactory(_databaseConfiguration);
            }

            if (manageConfiguration.DatabaseConnectionType == DatabaseConnectionType.MsSQL)
            {
                _databaseMsSQLFactory = databaseMsSQLFactory;
                // SQL Server uses the same argument layout as MySQL: the connection string comes
                // from the configuration and the path arguments are not used.
                _databaseConfiguration = new DatabaseConfiguration(
                    "MsSql no path top database ",
                    _manageConfiguration.DatabaseInitializer,
                    _manageConfiguration.ApplicationVersion,
                    _manageConfiguration.DatabaseVersion,
                    null,
                    "",
                    _manageConfiguration.DatabaseConnectionStringEntityFramework);
                _databaseClient = _databaseMsSQLFactory(_databaseConfiguration);
            }
        }

        /// <summary>
        /// Key used to decrypt the stored database paths.
        /// </summary>
        private static readonly int[] _pathEncryptionKey = { 135748, 1748, 28448, 138578, 1444874, 955785 };

        private readonly System.Func<IDatabaseConfiguration, IChatDatabaseClient> _databaseSQLiteFactory;
        private readonly System.Func<IDatabaseConfiguration, IDatabaseClientMySQL> _databaseMySQLFactory;
        private readonly System.Func<IDatabaseConfiguration, IDatabaseClientMsSQL> _databaseMsSQLFactory;

        private readonly IManageConfiguration _manageConfiguration;
        private readonly IDatabaseConfiguration _databaseConfiguration;

        #endregion

        /// <summary>
        /// Saves the <see cref="IChatDatabaseClient"/> changes.
        /// </summary>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public async Task<bool> SaveDatabaseChangesAsync()
        {
            // Each of the following members forwards to the selected client, so success values, -1
            // identifiers and null results come from that client unchanged.
            return await _databaseClient.SaveDatabaseChangesAsync();
        }

        /// <summary>
        /// Fixes a issue where selecting a specific contact is not returning the updated current data. 
        /// </summary>
        /// <param name="contactID">Provide identifier from the target contact.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public async Task<bool> NoTrackingForContact(long contactID)
        {
            // Lets the client serve the given contact without relying on data it has already
            // loaded, so a later read returns current values.
            return await _databaseClient.NoTrackingForContact(contactID);
        }

        /// <summary>
        /// Reloads the <see cref="IChatDatabaseClient"/> and therefore updates the data.
        /// </summary>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public bool ReloadContext()
        {
            // Returns false only if starting the reload throws synchronously.
            try
            {
                _databaseClient.Reload();
            }
            catch
            {
                return false;
            }
            return true;
        }

        #region ChatMessage

        /// <summary>
        /// Adds a <see cref="ChatMessage"/> to the wanted <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatMessage">The new <see cref="ChatMessage"/></param>
        /// <returns>Returns the Identifier of the new created <see cref="ChatMessage"/>. If not successful returns -1.</returns>
        public async Task<long> AddChatMessageAsync(ChatMessage chatMessage)
        {
            // A result of -1 means the message was not added; any other value is the new
            // identifier.
            return await _databaseClient.AddChatMessageAsync(chatMessage);
        }

        /// <summary>
        /// Deletes a <see cref="ChatMessage"/> from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatMessageId">Provide the <see cref="ChatMessage.Id"/> from the <see cref="ChatMessage"/> for deleting.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public async Task<bool> DeleteChatMessageAsync(long chatMessageId)
        {
            return await _databaseClient.DeleteChatMessageAsync(chatMessageId);
        }

        /// <summary>
        /// Selects a <see cref="ChatMessage"/> from the <see cref="IChatDatabaseClient"/> by <see cref="ChatMessage.ID"/>.
        /// </summary>
        /// <param name="chatMessageId">Provide the <see cref="ChatMessage.Id"/> of the target <see cref="ChatMessage"/>.</param>
        /// <param name="reload">If the <see cref="ChatMessage"/> needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns the target <see cref="ChatMessage"/>. If operation was not successful returns <see langword="null"/>.</returns>
        public async Task<ChatMessage> GetChatMessageAsync(long chatMessageId, bool reload = false)
        {
            return await _databaseClient.GetChatMessageAsync(chatMessageId, reload);
        }

        /// <summary>
        /// Selects <see cref="ChatMessage"/>(s) from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="reload">If the <see cref="ChatMessage"/>(s) needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns <see cref="List{T}">List&lt;ChatMessage&gt;</see> with <see cref="ChatMessage"/>(s). If operation was not successful returns <see langword="null"/>.</returns>
        public async Task<IList<ChatMessage>> GetChatMessagesAsync(bool reload = false)
        {
            // The reload argument asks the client to bypass already loaded entities so that the
            // list reflects the current database.
            return await _databaseClient.GetChatMessagesAsync(reload);
        }

        /// <summary>
        /// Updates a <see cref="ChatMessage"/> form the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatMessage">The target <see cref="ChatMessage"/> for changes.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public async Task<bool> UpdateChatMessageAsync(ChatMessage chatMessage)
        {
            return await _databaseClient.UpdateChatMessageAsync(chatMessage);
        }
        #endregion

        #region ChatAttachment

        /// <summary>
        /// Adds a <see cref="ChatAttachment"/> to the wanted <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatAttachment">The new <see cref="ChatAttachment"/></param>
        /// <returns>Returns the Identifier of the new created <see cref="ChatAttachment"/>. If not successful returns -1.</returns>
        public async Task<long> AddChatAttachmentAsync(ChatAttachment chatAttachment)
        {
            return await _databaseClient.AddChatAttachmentAsync(chatAttachment);
        }

        /// <summary>
        /// Deletes a <see cref="ChatAttachment"/> from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatAttachmentId">Provide the <see cref="ChatAttachment.Id"/> from the <see cref="ChatAttachment"/> for deleting.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public async Task<bool> DeleteChatAttachmentAsync(long chatAttachmentId)
        {
            return await _databaseClient.DeleteChatAttachmentAsync(chatAttachmentId);
        }

        /// <summary>
        /// Selects a <see cref="ChatAttachment"/> from the <see cref="IChatDatabaseClient"/> by <see cref="ChatAttachment.ID"/>.
        /// </summary>
        /// <param name="chatAttachmentId">Provide the <see cref="ChatAttachment.Id"/> of the target <see cref="ChatAttachment"/>.</param>
        /// <param name="reload">If the <see cref="ChatAttachment"/> needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns the target <see cref="ChatAttachment"/>. If operation was not successful returns <see langword="null"/>.</returns>
        public async Task<ChatAttachment> GetChatAttachmentAsync(long chatAttachmentId, bool reload = false)
        {
            return await _databaseClient.GetChatAttachmentAsync(chatAttachmentId, reload);
        }

        /// <summary>
        /// Selects <see cref="ChatAttachment"/>(s) from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="reload">If the <see cref="ChatAttachment"/>(s) needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns <see cref="List{T}">List&lt;ChatAttachment&gt;</see> with <see cref="ChatAttachment"/>(s). If operation was not successful returns <see langword="null"/>.</returns>
        public async Task<IList<ChatAttachment>> GetChatAttachmentsAsync(bool reload = false)
        {
            return await _databaseClient.GetChatAttachmentsAsync(reload);
        }

        /// <summary>
        /// Updates a <see cref="ChatAttachment"/> form the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatAttachment">The target <see cref="ChatAttachment"/> for changes.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public async Task<bool> UpdateChatAttachmentAsync(ChatAttachment chatAttachment)
        {
            return await _databaseClient.UpdateChatAttachmentAsync(chatAttachment);
        }
        #endregion

        #region ChatRoom

        /// <summary>
        /// Adds a <see cref="ChatRoom"/> to the wanted <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatRoom">The new <see cref="ChatRoom"/></param>
        /// <returns>Returns the Identifier of the new created <see cref="ChatRoom"/>. If not successful returns -1.</returns>
        public async Task<long> AddChatRoomAsync(ChatRoom chatRoom)
        {
            // As with messages, a result of -1 means the room was not created.
            return await _databaseClient.AddChatRoomAsync(chatRoom);
        }

        /// <summary>
        /// Deletes a <see cref="ChatRoom"/> from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatRoomId">Provide the <see cref="ChatRoom.Id"/> from the <see cref="ChatRoom"/> for deleting.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public async Task<bool> DeleteChatRoomAsync(long chatRoomId)
        {
            return await _databaseClient.DeleteChatRoomAsync(chatRoomId);
        }

        /// <summary>
        /// Selects a <see cref="ChatRoom"/> from the <see cref="IChatDatabaseClient"/> by <see cref="ChatRoom.ID"/>.
        /// </summary>
        /// <param name="chatRoomId">Provide the <see cref="ChatRoom.Id"/> of the target <see cref="ChatRoom"/>.</param>
        /// <param name="reload">If the <see cref="ChatRoom"/> needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns the target <see cref="ChatRoom"/>. If operation was not successful returns <see langword="null"/>.</returns>
        public async Task<ChatRoom> GetChatRoomAsync(long chatRoomId, bool reload = false)
        {
            return await _databaseClient.GetChatRoomAsync(chatRoomId, reload);
        }

        /// <summary>
        /// Selects <see cref="ChatRoom"/>(s) from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="reload">If the <see cref="ChatRoom"/>(s) needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns <see cref="List{T}">List&lt;ChatRoom&gt;</see> with <see cref="ChatRoom"/>(s). If operation was not successful returns <see langword="null"/>.</returns>
        public async Task<IList<ChatRoom>> GetChatRoomsAsync(bool reload = false)
        {
            return await _databaseClient.GetChatRoomsAsync(reload);
        }

        /// <summary>
        /// Updates a <see cref="ChatRoom"/> form the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatRoom">The target <see cref="ChatRoom"/> for changes.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        public async Task<bool> UpdateChatRoomAsync(ChatRoom chatRoom)
        {
            return await _databaseClient.UpdateChatRoomAsync(chatRoom);
        }
        #endregion
    }
}
