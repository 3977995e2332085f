using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces
{
    /// <summary>
    /// Interface for the chat database manager.
    /// <para> Accessed with registered service: <see cref="CommonLayout.DependencyInjection.DependencyInjectionContainer"/>.<see cref="CommonLayout.DependencyInjection.DependencyInjectionContainer.ServiceProvider">ServiceProvider</see>.
    /// <see cref="IManageChatDatabase">GetRequiredService</see></para>
    /// </summary>
    public interface IManageChatDatabase
    {
        /// <summary>
        /// Saves the <see cref="IChatDatabaseClient"/> changes.
        /// </summary>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        Task<bool> SaveDatabaseChangesAsync();

        /// <summary>
        /// Fixes a issue where selecting a specific contact is not returning the updated current data. 
        /// </summary>
        /// <param name="contactID">Provide identifier from the target contact.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        Task<bool> NoTrackingForContact(long contactID);

        /// <summary>
        /// Reloads the <see cref="IChatDatabaseClient"/> and therefore updates the data.
        /// </summary>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        bool ReloadContext();

        #region chatMessage

        /// <summary>
        /// Adds a <see cref="ChatMessage"/> to the wanted <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatMessage">The new <see cref="ChatMessage"/></param>
        /// <returns>Returns the Identifier of the new created <see cref="ChatMessage"/>. If not successful returns -1.</returns>
        Task<long> AddChatMessageAsync(ChatMessage chatMessage);

        /// <summary>
        /// Deletes a <see cref="ChatMessage"/> from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatMessageId">Provide the <see cref="ChatMessage.Id"/> from the <see cref="ChatMessage"/> for deleting.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        Task<bool> DeleteChatMessageAsync(long chatMessageId);

        /// <summary>
        /// Selects a <see cref="ChatMessage"/> from the <see cref="IChatDatabaseClient"/> by <see cref="ChatMessage.ID"/>.
        /// </summary>
        /// <param name="chatMessageId">Provide the <see cref="ChatMessage.Id"/> of the target <see cref="ChatMessage"/>.</param>
        /// <param name="reload">If the <see cref="ChatMessage"/> needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns the target <see cref="ChatMessage"/>. If operation was not successful returns <see langword="null"/>.</returns>
        Task<ChatMessage> GetChatMessageAsync(long chatMessageId, bool reload = false);

        /// <summary>
        /// Selects <see cref="ChatMessage"/>(s) from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="reload">If the <see cref="ChatMessage"/>(s) needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns <see cref="List{T}">List&lt;ChatMessage&gt;</see> with <see cref="ChatMessage"/>(s). If operation was not successful returns <see langword="null"/>.</returns>
        Task<IList<ChatMessage>> GetChatMessagesAsync(bool reload = false);

        /// <summary>
        /// Updates a <see cref="ChatMessage"/> form the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatMessage">The target <see cref="ChatMessage"/> for changes.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        Task<bool> UpdateChatMessageAsync(ChatMessage chatMessage);

        #endregion

        #region chatAttachment

        /// <summary>
        /// Adds a <see cref="ChatAttachment"/> to the wanted <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatAttachment">The new <see cref="ChatAttachment"/></param>
        /// <returns>Returns the Identifier of the new created <see cref="ChatAttachment"/>. If not successful returns -1.</returns>
        Task<long> AddChatAttachmentAsync(ChatAttachment chatAttachment);

        /// <summary>
        /// Deletes a <see cref="ChatAttachment"/> from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatAttachmentId">Provide the <see cref="ChatAttachment.Id"/> from the <see cref="ChatAttachment"/> for deleting.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        Task<bool> DeleteChatAttachmentAsync(long chatAttachmentId);

        /// <summary>
        /// Selects a <see cref="ChatAttachment"/> from the <see cref="IChatDatabaseClient"/> by <see cref="ChatAttachment.ID"/>.
        /// </summary>
        /// <param name="chatAttachmentId">Provide the <see cref="ChatAttachment.Id"/> of the target <see cref="ChatAttachment"/>.</param>
        /// <param name="reload">If the <see cref="ChatAttachment"/> needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns the target <see cref="ChatAttachment"/>. If operation was not successful returns <see langword="null"/>.</returns>
        Task<ChatAttachment> GetChatAttachmentAsync(long chatAttachmentId, bool reload = false);

        /// <summary>
        /// Selects <see cref="ChatAttachment"/>(s) from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="reload">If the <see cref="ChatAttachment"/>(s) needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns <see cref="List{T}">List&lt;ChatAttachment&gt;</see> with <see cref="ChatAttachment"/>(s). If operation was not successful returns <see langword="null"/>.</returns>
        Task<IList<ChatAttachment>> GetChatAttachmentsAsync(bool reload = false);

        /// <summary>
        /// Updates a <see cref="ChatAttachment"/> form the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatAttachment">The target <see cref="ChatAttachment"/> for changes.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        Task<bool> UpdateChatAttachmentAsync(ChatAttachment chatAttachment);

        #endregion

        #region chatRoom

        /// <summary>
        /// Adds a <see cref="ChatRoom"/> to the wanted <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatRoom">The new <see cref="ChatRoom"/></param>
        /// <returns>Returns the Identifier of the new created <see cref="ChatRoom"/>. If not successful returns -1.</returns>
        Task<long> AddChatRoomAsync(ChatRoom chatRoom);

        /// <summary>
        /// Deletes a <see cref="ChatRoom"/> from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatRoomId">Provide the <see cref="ChatRoom.Id"/> from the <see cref="ChatRoom"/> for deleting.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        Task<bool> DeleteChatRoomAsync(long chatRoomId);

        /// <summary>
        /// Selects a <see cref="ChatRoom"/> from the <see cref="IChatDatabaseClient"/> by <see cref="ChatRoom.ID"/>.
        /// </summary>
        /// <param name="chatRoomId">Provide the <see cref="ChatRoom.Id"/> of the target <see cref="ChatRoom"/>.</param>
        /// <param name="reload">If the <see cref="ChatRoom"/> needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns the target <see cref="ChatRoom"/>. If operation was not successful returns <see langword="null"/>.</returns>
        Task<ChatRoom> GetChatRoomAsync(long chatRoomId, bool reload = false);

        /// <summary>
        /// Selects <see cref="ChatRoom"/>(s) from the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="reload">If the <see cref="ChatRoom"/>(s) needs reloading, set the parameter to <see langword="true"/>; otherwise <see langword="false"/>.</param>
        /// <returns>Returns <see cref="List{T}">List&lt;ChatRoom&gt;</see> with <see cref="ChatRoom"/>(s). If operation was not successful returns <see langword="null"/>.</returns>
        Task<IList<ChatRoom>> GetChatRoomsAsync(bool reload = false);

        /// <summary>
        /// Updates a <see cref="ChatRoom"/> form the <see cref="IChatDatabaseClient"/>.
        /// </summary>
        /// <param name="chatRoom">The target <see cref="ChatRoom"/> for changes.</param>
        /// <returns>Returns <see langword="true"/> if operation was successful; otherwise <see langword="false"/>.</returns>
        Task<bool> UpdateChatRoomAsync(ChatRoom chatRoom);
        #endregion
    }
}
