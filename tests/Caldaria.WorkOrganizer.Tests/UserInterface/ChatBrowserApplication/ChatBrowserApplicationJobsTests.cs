using System;
using System.IO;
using System.Linq;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.Common.ChatInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.Data;
using ChatLink;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.ChatBrowserApplication
{
    /// <summary>
    /// The chat, browser and application jobs through the database clients the business layer
    /// hands them to, on SQLite files, with the values their view models pass (the view models
    /// hold WPF types and do not load under Mono). Each step runs on a new client, as each view
    /// reads the database anew.
    /// </summary>
    public class ChatBrowserApplicationJobsTests : IDisposable
    {
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void ChatMessagesOfAConversationAndOfARoomAreKeptEncryptedUnderTheirCommonKey()
        {
            // ChatVM: a direct message has the other user as receiver and the key of both IDs,
            // a room message has receiver 0 and the room's key.
            AddChatMessage("Hello Bob", 7, 3, "3_7", false);
            AddChatMessage("Hello team", 7, 0, "team", true);

            IChatDatabaseClient chatClient = _databases.NewChatClient();
            using ((IDisposable)chatClient)
            {
                var conversation = chatClient.GetChatMessagesAsync(true).Result.Where(x => x.CommonKey == "3_7").ToList();
                Assert.Equal(new[] { "Hello Bob" }, conversation.Select(x => StringOperationHelper.DecryptChatString(x.Message)));
                Assert.NotEqual("Hello Bob", conversation[0].Message);
                Assert.Equal(3, conversation[0].ReceiverID);
                var room = chatClient.GetChatMessagesAsync(true).Result.Single(x => x.CommonKey == "team");
                Assert.True(room.IsChatRoom);
                Assert.Equal(0, room.ReceiverID);
            }
        }

        [Fact]
        public void TheChatLinkPluginTextIsAddedToTheMessageSent()
        {
            // ChatVM.GetChatLinks: the classes of the plugin assemblies that implement
            // IAddTextToChatMessage; the one of the pressed button adds its text.
            IAddTextToChatMessage chatLink = typeof(ChatLinkOne).Assembly.GetTypes()
                .Where(type => typeof(IAddTextToChatMessage).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                .Select(type => (IAddTextToChatMessage)Activator.CreateInstance(type))
                .Single(x => x.ButtonNumber.ToString() == ChatMessageLinkButtonType.NoButton.ToString());
            try
            {
                File.WriteAllText("ChatLinkOne.txt", " https://chat.example");
                AddChatMessage("See" + chatLink.ReturnTextTForChatMesage(), 7, 3, "3_7", false);
            }
            finally
            {
                File.Delete("ChatLinkOne.txt");
            }

            IChatDatabaseClient chatClient = _databases.NewChatClient();
            using ((IDisposable)chatClient)
            {
                Assert.Equal("See https://chat.example", StringOperationHelper.DecryptChatString(chatClient.GetChatMessagesAsync(true).Result.Single().Message));
            }
        }

        [Fact]
        public void ChatRoomsAreAddedRenamedAndDeletedByTheirCreator()
        {
            long roomId;
            IChatDatabaseClient chatClient = _databases.NewChatClient();
            using ((IDisposable)chatClient)
            {
                // ChatRoomsSettingsVM stores the key encrypted and the creator, by whom it counts rooms.
                roomId = chatClient.AddChatRoomAsync(new ChatRoom { Name = "Team", CommonKey = "team".EncryptChatFileName(), CreatedDate = DateTime.Now, CreatorUserID = 7, GUID = Guid.NewGuid() }).Result;
            }

            chatClient = _databases.NewChatClient();
            using ((IDisposable)chatClient)
            {
                Assert.Single(chatClient.GetChatRoomsAsync(false).Result, x => x.CreatorUserID == 7);
                ChatRoom chatRoom = chatClient.GetChatRoomAsync(roomId, false).Result;
                Assert.Equal("team".EncryptChatFileName(), chatRoom.CommonKey);
                chatRoom.Name = "Developers";
                Assert.True(chatClient.UpdateChatRoomAsync(chatRoom).Result);
            }

            chatClient = _databases.NewChatClient();
            using ((IDisposable)chatClient)
            {
                Assert.Equal("Developers", chatClient.GetChatRoomAsync(roomId, true).Result.Name);
                Assert.True(chatClient.DeleteChatRoomAsync(roomId).Result);
                Assert.Empty(chatClient.GetChatRoomsAsync(true).Result);
            }
        }

        [Fact]
        public void TheSettingsScreensAndThePinsKeepTheirValuesInTheUserSettings()
        {
            long userId = _databases.AddUser("settings");
            using (IDatabaseClient client = _databases.NewClient())
            {
                User user = client.GetUserAsync(userId).Result;
                UserSettings settings = user.GetUserSettings();
                // Chat settings, chat general settings, browser general settings, eye saver and
                // application settings each write their fields and UpdateUser.
                settings.UserChatBackgrounColorType = ChatBackgrounColorType.Lavender;
                settings.UserChatLinkOne = "https://one.example";
                settings.ChatDownloadPath = "/tmp/chat";
                settings.BrowserHomeWebsite = "https://home.example";
                settings.ApplicationEyeSaverDealInMinutes = 20;
                settings.ApplicationEyeSaverIsOn = true;
                settings.ApplicationDownloadPath = "/tmp/applications";
                // ChatVM pins a user and marks a room as favorite; BrowserVM pins a website; an
                // application is pinned the same way.
                settings.PinnedAddedToFavoritesChatUsers = new[] { new PinnedChatUser(3, ChatUserOrderType.First, true), new PinnedChatUser(0, ChatUserOrderType.Undefinied, true, true, "team") }.ToList();
                settings.PinnedBrowserWebsiteList = new[] { new PinnedBrowserWebsite(5, BrowserWebsiteUserOrderType.Order2) }.ToList();
                settings.PinnedApplicationsList = new[] { new PinnedApplication(9, ApplicationUserOrderType.Important) }.ToList();
                user.SetUserSettings(settings);
                Assert.True(client.UpdateUser(user));
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                UserSettings settings = client.GetUserAsync(userId, true).Result.GetUserSettings();
                Assert.Equal(ChatBackgrounColorType.Lavender, settings.UserChatBackgrounColorType);
                Assert.Equal("https://one.example", settings.UserChatLinkOne);
                Assert.Equal("/tmp/chat", settings.ChatDownloadPath);
                Assert.Equal("https://home.example", settings.BrowserHomeWebsite);
                Assert.Equal(20, settings.ApplicationEyeSaverDealInMinutes);
                Assert.True(settings.ApplicationEyeSaverIsOn);
                Assert.Equal("/tmp/applications", settings.ApplicationDownloadPath);
                Assert.Equal(ChatUserOrderType.First, settings.PinnedAddedToFavoritesChatUsers.Single(x => x.ChatUserID == 3).ChatUserOrderType);
                Assert.True(settings.PinnedAddedToFavoritesChatUsers.Single(x => x.IsChatRoom && x.CommonKey == "team").ChatUserAddedToFavorite);
                Assert.Equal(BrowserWebsiteUserOrderType.Order2, settings.PinnedBrowserWebsiteList.Single(x => x.BrowserWebsiteID == 5).BrowserWebsiteUserOrderType);
                Assert.Equal(ApplicationUserOrderType.Important, settings.PinnedApplicationsList.Single(x => x.ApplicationID == 9).ApplicationUserOrderType);
            }
        }

        [Fact]
        public void BrowserWebsitesAreKeptForTheirUserAndDeleted()
        {
            long userId = _databases.AddUser("browser");
            long websiteId;
            using (IDatabaseClient client = _databases.NewClient())
            {
                // BrowserVM saves the shown page under the typed name.
                websiteId = client.AddBrowserWebsiteAsync(new BrowserWebsite { Name = "Example", WebUrl = "https://example.org/", IsPublic = false, IsHistory = false, UpdatedDate = DateTime.Now, CurrentUserId = userId, GUID = Guid.NewGuid() }).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                BrowserWebsite website = client.GetBrowserWebsitesAsync(true).Result.Single(x => x.CurrentUserId == userId);
                Assert.Equal("https://example.org/", website.WebUrl);
                Assert.True(client.DeleteBrowserWebsiteAsync(websiteId).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Empty(client.GetBrowserWebsitesAsync(true).Result);
            }
        }

        [Fact]
        public void ApplicationsAreKeptAndStartedThroughManageProcess()
        {
            using (IDatabaseClient client = _databases.NewClient())
            {
                client.AddApplicationAsync(new Applikation { Name = "Shell", Index = "1", ExecutableFileName = "/bin/true", CreatedDate = DateTime.Now }).Wait();
            }

            string executable;
            using (IDatabaseClient client = _databases.NewClient())
            {
                executable = client.GetApplicationsAsync(true).Result.Single().ExecutableFileName;
            }

            var containerBuilder = new ContainerBuilder();
            WorkOrganizer.BusinessLayout.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.Process.Installer.Register(containerBuilder);
            using (IContainer container = containerBuilder.Build())
            {
                IManageProcess manageProcess = container.Resolve<IManageProcess>();
                Assert.True(manageProcess.ProcessStart(executable));
                Assert.False(manageProcess.ProcessStart("/no/such/program"));
            }
        }

        [Fact]
        public void ApplicationRequestsAreMineWhenIAskedAndToMeWhenCopiedForMeAndGoWithTheirCopies()
        {
            long requesterId = _databases.AddUser("requester");
            long responsibleId = _databases.AddUser("responsible");
            Guid guid = Guid.NewGuid();
            using (IDatabaseClient client = _databases.NewClient())
            {
                Applikation application = new Applikation { Name = "Shell", CreatedDate = DateTime.Now };
                User requester = client.GetUserAsync(requesterId).Result;
                client.AddApplicationRequestAsync(new ApplicationRequest { RequestedBy = requester, Applikation = application, DecisionType = DecisionType.Unknown, GUID = guid }).Wait();
                client.AddApplicationRequestAsync(new ApplicationRequest { RequestedBy = requester, Applikation = application, DecisionType = DecisionType.Unknown, GUID = guid, IsCopy = true, CopiedForUser = client.GetUserAsync(responsibleId).Result }).Wait();
            }

            ApplicationRequest mine;
            using (IDatabaseClient client = _databases.NewClient())
            {
                var requests = client.GetApplicationRequestsAsync(true).Result;
                // ApplicationMyRequestsVM: my own requests that are not copies.
                mine = requests.Single(x => x.RequestedBy.ID == requesterId && !x.IsCopy);
                Assert.Equal("Shell", mine.Applikation.Name);
                Assert.Equal(responsibleId, requests.Single(x => x.IsCopy).CopiedForUser.ID);

                // Deleting an undecided request deletes its copies, found by the GUID.
                foreach (var copy in requests.Where(x => x.GUID == guid && x.IsCopy).ToList())
                {
                    Assert.True(client.DeleteApplicationRequestAsync(copy.ID).Result);
                }
                Assert.True(client.DeleteApplicationRequestAsync(mine.ID).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Empty(client.GetApplicationRequestsAsync(true).Result);
            }
        }

        [Fact]
        public void ApplicationPasswordsAreKept()
        {
            long passwordId;
            using (IDatabaseClient client = _databases.NewClient())
            {
                passwordId = client.AddPasswordAsync(new PasswordKey { Name = "Mail", Login = "bob", Password = "secret", PathToApplicationOrWww = "https://mail.example", CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now }).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                PasswordKey password = client.GetPasswordAsync(passwordId, true).Result;
                Assert.Equal("bob", password.Login);
                Assert.Equal("https://mail.example", password.PathToApplicationOrWww);
            }
        }

        private void AddChatMessage(string text, long senderId, long receiverId, string commonKey, bool isChatRoom)
        {
            IChatDatabaseClient chatClient = _databases.NewChatClient();
            using ((IDisposable)chatClient)
            {
                chatClient.AddChatMessageAsync(new ChatMessage { Message = StringOperationHelper.EncryptChatString(text), SenderID = senderId, ReceiverID = receiverId, CommonKey = commonKey, IsChatRoom = isChatRoom, CreatedDate = DateTime.Now, WasRead = false }).Wait();
            }
        }

    }
}
