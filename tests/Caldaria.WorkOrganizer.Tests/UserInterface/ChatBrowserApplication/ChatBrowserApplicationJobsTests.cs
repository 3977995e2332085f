using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Models.Applikation;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.ChatBrowserApplication
{
    /// <summary>
    /// The chat, browser and application jobs on the program's start: through the view model
    /// where it loads without WPF, else through the managers it calls, with the values it passes.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class ChatBrowserApplicationJobsTests : IDisposable
    {
        private readonly SettingsScreens _screens = new SettingsScreens();

        public void Dispose() => _screens.Dispose();

        private IManageChatDatabase ManageChatDatabase => _screens.Container.Resolve<IManageChatDatabase>();

        private object CreateAs(long userId, string viewModel, params object[] others)
        {
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            return _screens.Create(viewModel, others);
        }

        [Fact]
        public void ChatMessagesOfAConversationAndOfARoomAreKeptEncryptedUnderTheirCommonKey()
        {
            // ChatVM sends a direct message to the other user under the key of both IDs, a room
            // message to receiver 0 under the room's key, and shows them by key.
            ManageChatDatabase.AddChatMessageAsync(new ChatMessage { Message = StringOperationHelper.EncryptChatString("Hello Bob"), SenderID = 7, ReceiverID = 3, CommonKey = "3_7", CreatedDate = DateTime.Now }).Wait();
            ManageChatDatabase.AddChatMessageAsync(new ChatMessage { Message = StringOperationHelper.EncryptChatString("Hello team"), SenderID = 7, ReceiverID = 0, CommonKey = "team", IsChatRoom = true, CreatedDate = DateTime.Now }).Wait();

            var messages = ManageChatDatabase.GetChatMessagesAsync(true).Result;
            ChatMessage direct = messages.Single(x => x.CommonKey == "3_7");
            Assert.Equal("Hello Bob", StringOperationHelper.DecryptChatString(direct.Message));
            Assert.NotEqual("Hello Bob", direct.Message);
            Assert.True(messages.Single(x => x.CommonKey == "team").IsChatRoom);
        }

        [Fact]
        public void ChatRoomsAreAddedRenamedAndDeletedByTheirCreator()
        {
            // ChatRoomsSettingsVM stores the key encrypted and the creator, by whom it counts rooms.
            long roomId = ManageChatDatabase.AddChatRoomAsync(new ChatRoom { Name = "Team", CommonKey = "team".EncryptChatFileName(), CreatedDate = DateTime.Now, CreatorUserID = 7, GUID = Guid.NewGuid() }).Result;
            Assert.Single(ManageChatDatabase.GetChatRoomsAsync(false).Result, x => x.CreatorUserID == 7);

            ChatRoom chatRoom = ManageChatDatabase.GetChatRoomAsync(roomId, false).Result;
            chatRoom.Name = "Developers";
            Assert.True(ManageChatDatabase.UpdateChatRoomAsync(chatRoom).Result);
            Assert.Equal("Developers", ManageChatDatabase.GetChatRoomAsync(roomId, true).Result.Name);
            Assert.Equal("team", ManageChatDatabase.GetChatRoomAsync(roomId, false).Result.CommonKey.DecryptChatFileName());

            Assert.True(ManageChatDatabase.DeleteChatRoomAsync(roomId).Result);
            Assert.Empty(ManageChatDatabase.GetChatRoomsAsync(true).Result);
        }

        [Fact]
        public void TheSettingsScreensAndThePinsKeepTheirValuesInTheUserSettings()
        {
            long userId = _screens.AddUser("settings");
            User user = _screens.ManageDatabase.GetUser(userId);
            UserSettings settings = user.GetUserSettings();
            // Chat settings, chat general settings, browser general settings, eye saver and
            // application settings each write their fields and UpdateUser; ChatVM pins a user and
            // marks a room as favorite; BrowserVM pins a website.
            settings.UserChatBackgrounColorType = ChatBackgrounColorType.Lavender;
            settings.ChatDownloadPath = "/tmp/chat";
            settings.BrowserHomeWebsite = "https://home.example";
            settings.ApplicationEyeSaverDealInMinutes = 20;
            settings.ApplicationDownloadPath = "/tmp/applications";
            settings.PinnedAddedToFavoritesChatUsers = new[] { new PinnedChatUser(3, ChatUserOrderType.First, true), new PinnedChatUser(0, ChatUserOrderType.Undefinied, true, true, "team") }.ToList();
            settings.PinnedBrowserWebsiteList = new[] { new PinnedBrowserWebsite(5, BrowserWebsiteUserOrderType.Order2) }.ToList();
            user.SetUserSettings(settings);
            Assert.True(_screens.ManageDatabase.UpdateUser(user));

            using (var client = _screens.NewClient())
            {
                settings = client.GetUserAsync(userId, true).Result.GetUserSettings();
            }
            Assert.Equal(ChatBackgrounColorType.Lavender, settings.UserChatBackgrounColorType);
            Assert.Equal("/tmp/chat", settings.ChatDownloadPath);
            Assert.Equal("https://home.example", settings.BrowserHomeWebsite);
            Assert.Equal(20, settings.ApplicationEyeSaverDealInMinutes);
            Assert.Equal("/tmp/applications", settings.ApplicationDownloadPath);
            Assert.Equal(ChatUserOrderType.First, settings.PinnedAddedToFavoritesChatUsers.Single(x => x.ChatUserID == 3).ChatUserOrderType);
            Assert.True(settings.PinnedAddedToFavoritesChatUsers.Single(x => x.IsChatRoom && x.CommonKey == "team").ChatUserAddedToFavorite);
            Assert.Equal(BrowserWebsiteUserOrderType.Order2, settings.PinnedBrowserWebsiteList.Single(x => x.BrowserWebsiteID == 5).BrowserWebsiteUserOrderType);
        }

        [Fact]
        public void BrowserWebsitesAreKeptForTheirUserAndDeleted()
        {
            long userId = _screens.AddUser("browser");
            // BrowserVM saves the shown page under the typed name and lists the user's own links.
            long websiteId = _screens.ManageDatabase.AddBrowserWebsiteAsync(new BrowserWebsite { Name = "Example", WebUrl = "https://example.org/", UpdatedDate = DateTime.Now, CurrentUserId = userId, GUID = Guid.NewGuid() }).Result;
            Assert.Equal("https://example.org/", _screens.ManageDatabase.GetUserAsync(userId, true).Result.BrowserWebsites.Single().WebUrl);

            Assert.True(_screens.ManageDatabase.DeleteBrowserWebsiteAsync(websiteId).Result);
            Assert.Empty(_screens.ManageDatabase.GetBrowserWebsitesAsync(true).Result);
        }

        [Fact]
        public void ApplicationsAreAddedEditedStartedAndDeleted()
        {
            object applications = _screens.Create("InformationPanels.InformationPanelApplication.ApplicationApplicationsVM");
            SettingsScreens.Set(applications, "EditedApplication", new Applikation { Name = "Shell", ExecutableFileName = "/bin/true" });
            SettingsScreens.Run(applications, "SaveCommandExecute");
            Applikation shell = SettingsScreens.Get<ObservableCollection<Applikation>>(applications, "Applications").Single();
            SettingsScreens.Set(applications, "SelectedApplication", shell);
            SettingsScreens.Run(applications, "StartCommandExecute");
            Assert.DoesNotContain("Warning: The application can not be started", _screens.Logged);

            // The edit view holds a copy of the selected application; Save writes it back.
            SettingsScreens.Set(applications, "EditedApplication", new Applikation { ID = shell.ID, Name = "Shell", ExecutableFileName = "/no/such/program" });
            SettingsScreens.Run(applications, "SaveCommandExecute");
            Assert.Equal("/no/such/program", _screens.ManageDatabase.GetApplicationAsync(shell.ID, true).Result.ExecutableFileName);
            SettingsScreens.Run(applications, "StartCommandExecute");
            Assert.Contains("Warning: The application can not be started", _screens.Logged);

            SettingsScreens.Run(applications, "DeleteCommandExecute");
            Assert.Empty(_screens.ManageDatabase.GetApplicationsAsync(true).Result);
        }

        [Fact]
        public void DeletingMyUndecidedApplicationRequestDeletesItsCopies()
        {
            long requesterId = _screens.AddUser("requester");
            long responsibleId = _screens.AddUser("responsible");
            AddApplicationRequestWithCopy(requesterId, responsibleId);

            // ApplicationMyRequestsVM: the copies of an undecided request go with it, by the GUID.
            var requests = _screens.ManageDatabase.GetApplicationRequestsAsync(false).Result;
            ApplicationRequest mine = requests.Single(x => x.RequestedBy.ID == requesterId && !x.IsCopy);
            foreach (ApplicationRequest copy in requests.Where(x => x.GUID == mine.GUID && x.IsCopy).ToList())
            {
                Assert.True(_screens.ManageDatabase.DeleteApplicationRequestAsync(copy.ID).Result);
            }
            Assert.True(_screens.ManageDatabase.DeleteApplicationRequestAsync(mine.ID).Result);

            Assert.Empty(_screens.ManageDatabase.GetApplicationRequestsAsync(true).Result);
        }

        [Fact]
        public void AnApplicationRequestToMeIsAcceptedWithItsOriginalAndDeleted()
        {
            long requesterId = _screens.AddUser("requester");
            long responsibleId = _screens.AddUser("responsible");
            Guid guid = AddApplicationRequestWithCopy(requesterId, responsibleId);
            object requestsToMe = CreateAs(responsibleId, "InformationPanels.InformationPanelApplication.ApplicationRequestsToMeVM");

            SettingsScreens.Run(requestsToMe, "InitializeApplicationRequestModels");
            ApplicationRequestModel copy = SettingsScreens.Get<ObservableCollection<ApplicationRequestModel>>(requestsToMe, "ApplicationRequestModels").Single();
            Assert.Equal("Shell", copy.Name);

            SettingsScreens.Run(requestsToMe, "AcceptCommandExecute", copy);
            Assert.All(_screens.ManageDatabase.GetApplicationRequestsAsync(true).Result, request => Assert.Equal(DecisionType.Accepted, request.DecisionType));

            SettingsScreens.Run(requestsToMe, "DeleteCommandExecute", copy);
            Assert.Single(_screens.ManageDatabase.GetApplicationRequestsAsync(true).Result, request => request.GUID == guid && !request.IsCopy);
        }

        [Fact]
        public void APasswordIsSeenByItsMemberOnly()
        {
            long ownerId = _screens.AddUser("owner");
            object passwords = CreateAs(ownerId, "InformationPanels.InformationPanelApplication.ApplicationPasswordsVM");
            SettingsScreens.Set(passwords, "EditedPassword", new PasswordKey { Name = "Mail", Login = "bob", Password = "secret" });
            SettingsScreens.Run(passwords, "SaveCommandExecute");
            PasswordKey mail = SettingsScreens.Get<ObservableCollection<PasswordKey>>(passwords, "Passwords").Single();
            Assert.Equal("owner owner", _screens.ManageDatabase.GetPasswordAsync(mail.ID, true).Result.LastUpdatedDateByUser);

            object otherPasswords = CreateAs(_screens.AddUser("other"), "InformationPanels.InformationPanelApplication.ApplicationPasswordsVM");
            SettingsScreens.Run(otherPasswords, "LoadPasswords");
            Assert.Empty(SettingsScreens.Get<ObservableCollection<PasswordKey>>(otherPasswords, "Passwords"));
        }

        /// <summary>
        /// A request for an application with its copy for the one responsible, as the requests
        /// are stored.
        /// </summary>
        private Guid AddApplicationRequestWithCopy(long requesterId, long responsibleId)
        {
            Guid guid = Guid.NewGuid();
            var application = new Applikation { Name = "Shell" };
            User requester = _screens.ManageDatabase.GetUser(requesterId);
            User responsible = _screens.ManageDatabase.GetUser(responsibleId);
            foreach (bool isCopy in new[] { false, true })
            {
                var request = new ApplicationRequest { RequestedBy = requester, Applikation = application, DecisionType = DecisionType.Unknown, GUID = guid, IsCopy = isCopy, CopiedForUser = isCopy ? responsible : null };
                request.ApplicationResponsibles = new List<ApplicationResponsible> { new ApplicationResponsible { User = responsible, DecisionType = DecisionType.Unknown } };
                _screens.ManageDatabase.AddApplicationRequestAsync(request).Wait();
            }
            return guid;
        }
    }
}
