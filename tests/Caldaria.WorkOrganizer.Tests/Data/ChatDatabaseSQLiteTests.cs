/*
 * Runs the chat database client against a temporary SQLite pair from SQLiteDatabases, which each
 * test instance owns and disposes. A room and a message written through one client are read back
 * through another. A room read through one client and changed after that client is disposed is
 * updated through a second one and checked through a third.
 */
using System;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Data
{
    public class ChatDatabaseSQLiteTests : IDisposable
    {
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void TheChatDatabaseKeepsARoomAndAMessage()
        {
            // Only the IDs pass from the writing client to the reading one, so the reads must come
            // from the database and not from a client's own state.
            long roomId, messageId;

            // The main database is opened first, as the program does; both use one DbConfiguration.
            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.NotEmpty(client.GetUsersAsync().Result);
            }

            IChatDatabaseClient chatClient = _databases.NewChatClient();

            // The cast throws InvalidCastException on a client that does not implement
            // IDisposable; disposing each client before the next one is made keeps one chat client
            // open at a time.
            using ((IDisposable)chatClient)
            {
                roomId = chatClient.AddChatRoomAsync(new ChatRoom { Name = "Team", CommonKey = "team" }).Result;
                messageId = chatClient.AddChatMessageAsync(new ChatMessage { Message = "Hello", CommonKey = "team", IsChatRoom = true, SenderID = 1 }).Result;
            }

            chatClient = _databases.NewChatClient();

            using ((IDisposable)chatClient)
            {
                Assert.Equal("Team", chatClient.GetChatRoomAsync(roomId).Result.Name);
                Assert.Equal("Hello", chatClient.GetChatMessageAsync(messageId).Result.Message);
            }
        }

        [Fact]
        public void ARoomReadThroughAnEarlierClientIsRenamed()
        {
            ChatRoom room;
            IChatDatabaseClient chatClient = _databases.NewChatClient();

            using ((IDisposable)chatClient)
            {
                // AddChatRoomAsync answers the new room's ID, which GetChatRoomAsync reads
                // straight back, so the room holds its ID for the later update and lookup.
                room = chatClient.GetChatRoomAsync(chatClient.AddChatRoomAsync(new ChatRoom { Name = "Team", CommonKey = "team" }).Result).Result;
            }

            // The room is changed after the client that read it was disposed, so the update has to
            // accept an object that no open client loaded.
            room.Name = "Board";
            chatClient = _databases.NewChatClient();

            using ((IDisposable)chatClient)
            {
                Assert.True(chatClient.UpdateChatRoomAsync(room).Result);
            }

            chatClient = _databases.NewChatClient();

            using ((IDisposable)chatClient)
            {
                Assert.Equal("Board", chatClient.GetChatRoomAsync(room.ID).Result.Name);
            }
        }
    }
}
