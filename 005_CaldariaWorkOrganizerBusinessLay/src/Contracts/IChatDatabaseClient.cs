using System.Collections.Generic;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

namespace Caldaria.WorkOrganizer.BusinessLayout.Contracts
{
    /// <summary>
    /// The chat database client that ManageChatDatabase works through. The chat SQLite context
    /// implements it, and so do the MySQL and SQL Server contexts, which hold the chat tables too.
    /// </summary>
    public interface IChatDatabaseClient
    {
        int Reload();
        Task<bool> NoTrackingForContact(long contactID);
        Task<long> AddChatMessageAsync(ChatMessage chatMessage);
        Task<bool> DeleteChatMessageAsync(long chatMessageId);
        Task<ChatMessage> GetChatMessageAsync(long chatMessageId, bool reload = false);
        Task<IList<ChatMessage>> GetChatMessagesAsync(bool reload = false);
        Task<bool> UpdateChatMessageAsync(ChatMessage chatMessage);
        Task<long> AddChatAttachmentAsync(ChatAttachment chatAttachment);
        Task<bool> DeleteChatAttachmentAsync(long chatAttachmentId);
        Task<ChatAttachment> GetChatAttachmentAsync(long chatAttachmentId, bool reload = false);
        Task<IList<ChatAttachment>> GetChatAttachmentsAsync(bool reload = false);
        Task<bool> UpdateChatAttachmentAsync(ChatAttachment chatAttachment);
        Task<long> AddChatRoomAsync(ChatRoom chatRoom);
        Task<bool> DeleteChatRoomAsync(long chatRoomId);
        Task<ChatRoom> GetChatRoomAsync(long chatRoomId, bool reload = false);
        Task<IList<ChatRoom>> GetChatRoomsAsync(bool reload = false);
        Task<bool> UpdateChatRoomAsync(ChatRoom chatRoom);
        Task<bool> SaveDatabaseChangesAsync();
    }
}
