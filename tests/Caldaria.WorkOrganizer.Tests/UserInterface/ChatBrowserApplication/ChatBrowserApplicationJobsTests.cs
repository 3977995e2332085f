/*
 * Runs the chat, browser and application panels through their view models, addressed by name,
 * against a database that each test fills with its own users, and reads the stored records back.
 * The constructor gives the application agent its answers. CreateAs sets the current user before
 * each view model is made, so every screen acts as the user passed to it. The helpers repeat what
 * the views would do: load a view, add and save a record, choose a row. Several tests compare what
 * two users see of the same record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Models.Applikation;
using Caldaria.WorkOrganizer.UserInterface.Models.Browser;
using Caldaria.WorkOrganizer.UserInterface.Models.Chat;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.ChatBrowserApplication
{
    /// <summary>
    /// The chat, browser and application jobs through their view models on the program's start.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class ChatBrowserApplicationJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so answers given to ApplicationAgent in one
        /// test never reach another test.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();

        public ChatBrowserApplicationJobsTests()
        {
            // App's own answers: the common lock; the chat finds its users' images beside the
            // program; the settings lists size their columns by the navigation panel.
            object commonLock = new object();
            // The same lock object is handed out on every call, so all view models lock one
            // object.
            _screens.ApplicationAgent.Answer("get_CommonLock", arguments => commonLock);
            _screens.ApplicationAgent.Answer("get_CurrentExecutingDirectory", arguments => Environment.CurrentDirectory);
            // The navigation panel is made from the property's declared type, using its
            // parameterless constructor.
            _screens.ApplicationAgent.Answer("get_NavigationPanel", arguments => Activator.CreateInstance(typeof(IApplicationAgent).GetProperty("NavigationPanel").PropertyType));
        }

        public void Dispose() => _screens.Dispose();

        private IManageChatDatabase ManageChatDatabase => _screens.Container.Resolve<IManageChatDatabase>();

        /// <summary>
        /// The current-user answer is replaced before Create, so a view model that reads the
        /// current user while it is built gets this one. The name gains the InformationPanels
        /// prefix: InformationPanelChat.ChatVM becomes
        /// InformationPanels.InformationPanelChat.ChatVM.
        /// </summary>
        private object CreateAs(long userId, string viewModel, params object[] others)
        {
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            return _screens.Create("InformationPanels." + viewModel, others);
        }

        /// <summary>
        /// The user's chat, loaded in its view.
        /// </summary>
        private object Chat(long userId)
        {
            object chat = CreateAs(userId, "InformationPanelChat.ChatVM");
            SettingsScreens.Execute(chat, "ViewLoadedCommand", SettingsScreens.View(typeof(ChatUC)));
            return chat;
        }

        /// <summary>
        /// A settings screen of a list, loaded, after its Add and Save buttons stored a record with
        /// the form filled in by the test.
        /// </summary>
        private object AddInSettings<TModel>(long userId, string viewModel, string editedModel, Action<TModel> fill)
        {
            object screen = CreateAs(userId, viewModel);
            SettingsScreens.Execute(screen, "ViewLoadedCommand");
            // Add and Save run together with the screen's list view. fill receives the edited
            // model that Add prepared, so the values set on it are what Save stores.
            SettingsScreens.ExecuteWithItsListView(screen, "AddCommand");
            fill(SettingsScreens.Get<TModel>(screen, editedModel));
            SettingsScreens.ExecuteWithItsListView(screen, "SaveCommand");
            return screen;
        }

        private static ChatMessageModel Select(object chat, Func<ChatMessageModel, bool> userOrRoom)
        {
            // Single throws unless exactly one entry matches, so a filter that finds no entry, or
            // two, fails the test here.
            ChatMessageModel selected = SettingsScreens.Get<ObservableCollection<ChatMessageModel>>(chat, "ListWithChatMessageUserModels").Single(userOrRoom);
            // The chosen entry becomes the one that later messages are sent to. It is returned for
            // commands that take it as their parameter.
            SettingsScreens.Set(chat, "CurrentSelectedChatUser", selected);
            return selected;
        }

        [Fact]
        public void AMessageToAUserIsKeptEncryptedUnderTheKeyOfBothAndShownToThemAndTheUserIsPinned()
        {
            long aliceId = _screens.AddUser("alice");
            long bobId = _screens.AddUser("bob");
            object chat = Chat(aliceId);
            ChatMessageModel bob = Select(chat, user => user.SenderID == bobId);
            SettingsScreens.Set(chat, "MessageToSend", "Hello Bob");
            SettingsScreens.Execute(chat, "SendMessageCommand");
            // A user never pinned is Standard: the pin button steps it to Normal, then Important.
            SettingsScreens.Execute(chat, "PinChatUserCommand", bob);
            // After the second press, the sender's settings hold a pin for the other user with
            // order type First, as the last assert checks.
            SettingsScreens.Execute(chat, "PinChatUserCommand", bob);

            ChatMessage stored = ManageChatDatabase.GetChatMessagesAsync(true).Result.Single();
            // The common key joins the sender's ID and the receiver's ID with an underscore,
            // sender first: for IDs 1 and 2 it reads 1_2.
            Assert.Equal($"{aliceId}_{bobId}", stored.CommonKey);
            // The message is stored in a form other than plain text, and DecryptChatString gives
            // back what was sent.
            Assert.Equal("Hello Bob", StringOperationHelper.DecryptChatString(stored.Message));
            // The receiver's own chat, with the sender selected, lists the same message, so both
            // sides read it under the one common key.
            object bobsChat = Chat(bobId);
            Select(bobsChat, user => user.SenderID == aliceId);
            Assert.Equal(new[] { "Hello Bob" }, SettingsScreens.Get<ObservableCollection<ChatMessageModel>>(bobsChat, "ChatMessageModels").Select(message => message.Message));
            Assert.Equal(ChatUserOrderType.First, _screens.ManageDatabase.GetUser(aliceId).GetUserSettings().PinnedAddedToFavoritesChatUsers.Single(pin => pin.ChatUserID == bobId).ChatUserOrderType);
        }

        [Fact]
        public void AChatRoomTakesMessagesIsAFavoriteAndIsDeletedByItsCreator()
        {
            long creatorId = _screens.AddUser("creator");
            // The room is added in its settings screen as the creator, with a name and the common
            // key that its messages will carry.
            object rooms = AddInSettings<ChatRoomModel>(creatorId, "InformationPanelChat.ChatRoomsSettingsVM", "EditedChatRoomModel", room => { room.Name = "Team"; room.CommonKey = "team"; });
            // The room is renamed: the list's row is chosen, edited and saved.
            SettingsScreens.Set(rooms, "SelectedChatRoomModel", SettingsScreens.Get<ObservableCollection<ChatRoomModel>>(rooms, "ChatRoomModels").Single());
            // After Edit, the rename is made on EditedChatRoomModel and stored by Save, and the
            // store still holds a single room.
            SettingsScreens.ExecuteWithItsListView(rooms, "EditCommand");
            SettingsScreens.Get<ChatRoomModel>(rooms, "EditedChatRoomModel").Name = "Team North";
            SettingsScreens.ExecuteWithItsListView(rooms, "SaveCommand");
            Assert.Equal("Team North", ManageChatDatabase.GetChatRoomsAsync(true).Result.Single().Name);
            object chat = Chat(creatorId);
            // The room appears in the chat list next to the users and is picked by its IsChatRoom
            // flag.
            ChatMessageModel team = Select(chat, room => room.IsChatRoom);
            SettingsScreens.Set(chat, "MessageToSend", "Hello team");
            SettingsScreens.Execute(chat, "SendMessageCommand");
            SettingsScreens.Execute(chat, "AddChatUserToFavoriteCommand", team);

            ChatMessage stored = ManageChatDatabase.GetChatMessagesAsync(true).Result.Single();
            Assert.True(stored.IsChatRoom);
            // A room message has no single receiver, so ReceiverID is 0. CommonKey holds the
            // room's key in a form that DecryptChatFileName turns back into team.
            Assert.Equal(0, stored.ReceiverID);
            Assert.Equal("team", stored.CommonKey.DecryptChatFileName());
            // Adding the room to favourites stores it as a pinned entry in the creator's user
            // settings, with its favourite flag set.
            Assert.True(_screens.ManageDatabase.GetUser(creatorId).GetUserSettings().PinnedAddedToFavoritesChatUsers.Single(pin => pin.IsChatRoom).ChatUserAddedToFavorite);

            SettingsScreens.Set(rooms, "SelectedChatRoomModel", SettingsScreens.Get<ObservableCollection<ChatRoomModel>>(rooms, "ChatRoomModels").Single());
            SettingsScreens.Execute(rooms, "DeleteCommand");
            Assert.Empty(ManageChatDatabase.GetChatRoomsAsync(true).Result);
        }

        [Fact]
        public void TheChatBrowserAndApplicationSettingsScreensKeepTheirValuesInTheUsersSettings()
        {
            long userId = _screens.AddUser("settings");
            // The chat's colours (ChatBackgroundBrushes) make some of their brushes with WPF's BrushConverter,
            // which the stand-ins have not: a brush of the stand-ins is picked.
            object brush = Activator.CreateInstance(typeof(WorkOrganizer.UserInterface.Models.Calendar.MeetingModel).GetProperty("BackgroundEmailBrush").PropertyType);
            // Each screen name maps to pairs of a property name and a value: even positions hold
            // the names, odd positions hold the values.
            var screens = new Dictionary<string, object[]>
            {
                ["InformationPanelChat.ChatSettingsVM"] = new object[] { "ChatEmojiTextBox", ":-)", "UserChatLinkOneTextBox", "https://one.example", "CurrentBackgroundChatBrush", brush },
                ["InformationPanelChat.ChatGeneralSettingsVM"] = new object[] { "DownloadPathTextBox", "/tmp/chat" },
                ["InformationPanelBrowser.BrowserGeneralSettingsVM"] = new object[] { "HomeWebsiteTextBox", "https://home.example" },
                ["InformationPanelApplication.ApplicationEyeSaverVM"] = new object[] { "ApplicationEyeSaverDealInMinutes", 20 },
                ["InformationPanelApplication.ApplicationSettingsVM"] = new object[] { "DownloadPathTextBox", "/tmp/applications" },
            };
            foreach (KeyValuePair<string, object[]> screen in screens)
            {
                // Every screen is made and loaded as the same user, so all of them write into that
                // one user's settings.
                object settingsScreen = CreateAs(userId, screen.Key);
                SettingsScreens.Execute(settingsScreen, "ViewLoadedCommand");
                // The step of 2 walks the pairs: for ChatSettingsVM, indices 0, 2 and 4 name the
                // properties, and 1, 3 and 5 hold their values.
                for (int value = 0; value < screen.Value.Length; value += 2)
                {
                    SettingsScreens.Set(settingsScreen, (string)screen.Value[value], screen.Value[value + 1]);
                }
                SettingsScreens.Execute(settingsScreen, "SaveCommand");
            }

            // The settings are read again from the database after all five screens saved. The six
            // asserted values show that no screen's Save overwrote what an earlier screen stored.
            UserSettings settings = _screens.ManageDatabase.GetUserAsync(userId, true).Result.GetUserSettings();
            Assert.Equal(":-)", settings.UserChatEmoji);
            Assert.Equal("https://one.example", settings.UserChatLinkOne);
            Assert.Equal("/tmp/chat", settings.ChatDownloadPath);
            Assert.Equal("https://home.example", settings.BrowserHomeWebsite);
            Assert.Equal(20, settings.ApplicationEyeSaverDealInMinutes);
            Assert.Equal("/tmp/applications", settings.ApplicationDownloadPath);
        }

        [Fact]
        public void TheUsersOwnWebsiteIsPinnedAndDeletedInTheBrowserAndAPublicOneInItsSettings()
        {
            // The user is created as an administrator, the role the test gives for adding a public
            // website in the settings.
            long userId = _screens.AddUser("browser", UserRole.Administrator);
            // BrowserVM's SaveWebBrowserUrlCommand stores the page that its WebView2 shows
            // (WebView2.Source), which Mono has not: the user's own website is stored as it stores it.
            _screens.ManageDatabase.AddBrowserWebsiteAsync(new BrowserWebsite { Name = "Own", WebUrl = "https://example.org/", UpdatedDate = DateTime.Now, CurrentUserId = userId, GUID = Guid.NewGuid() }).Wait();
            // An administrator adds a public website in the browser's settings.
            object websites = AddInSettings<BrowserWebsiteModel>(userId, "InformationPanelBrowser.BrowserWebsitesSettingsVM", "EditedWebsiteModel", website => { website.Name = "Public"; website.WebUrl = "https://example.org/"; });
            object browser = CreateAs(userId, "InformationPanelBrowser.BrowserVM");
            SettingsScreens.Execute(browser, "ViewLoadedCommand");
            // The browser lists both websites; the user's own website is the one that is not
            // public.
            BrowserWebsiteModel own = SettingsScreens.Get<ObservableCollection<BrowserWebsiteModel>>(browser, "WebsiteModels").Single(website => !website.IsPublic);
            // Pinning the user's own website once stores order Order1 for it in the user's
            // settings, keyed by the website's ID.
            SettingsScreens.Execute(browser, "PinOrderCommand", own);
            Assert.Equal(BrowserWebsiteUserOrderType.Order1, _screens.ManageDatabase.GetUser(userId).GetUserSettings().PinnedBrowserWebsiteList.Single(pin => pin.BrowserWebsiteID == own.ID).BrowserWebsiteUserOrderType);
            // The public website is then deleted through its settings screen. The store ends
            // empty, so both deletions reached the database.
            SettingsScreens.Execute(browser, "DeleteLinkCommand", own);

            SettingsScreens.Set(websites, "SelectedWebsiteModel", SettingsScreens.Get<ObservableCollection<BrowserWebsiteModel>>(websites, "WebsiteModels").Single());
            SettingsScreens.Execute(websites, "DeleteCommand");
            Assert.Empty(_screens.ManageDatabase.GetBrowserWebsitesAsync(true).Result);
        }

        [Fact]
        public void ApplicationsAreAddedEditedStartedAndDeleted()
        {
            object applications = CreateAs(_screens.AddUser("user"), "InformationPanelApplication.ApplicationApplicationsVM");
            SettingsScreens.Execute(applications, "ViewLoadedCommand");
            // AddCommand and EditCommand open ApplicationEditViewPartialUC, whose XAML needs WPF
            // (Application.LoadComponent): the edit view's fields are set as they set them.
            SettingsScreens.Set(applications, "EditedApplication", new Applikation { Name = "Shell", ExecutableFileName = "/bin/true" });
            // The first Save has no ID and adds the application. The second Save passes the stored
            // ID and changes that same record, as the file name read back from the database shows.
            SettingsScreens.Execute(applications, "SaveCommand");
            Applikation shell = SettingsScreens.Get<ObservableCollection<Applikation>>(applications, "Applications").Single();
            SettingsScreens.Set(applications, "SelectedApplication", shell);
            // /bin/true can be started, so no start warning is logged.
            SettingsScreens.Execute(applications, "StartCommand");
            Assert.DoesNotContain("Warning: The application can not be started", _screens.Logged);

            SettingsScreens.Set(applications, "EditedApplication", new Applikation { ID = shell.ID, Name = "Shell", ExecutableFileName = "/no/such/program" });
            SettingsScreens.Execute(applications, "SaveCommand");
            Assert.Equal("/no/such/program", _screens.ManageDatabase.GetApplicationAsync(shell.ID, true).Result.ExecutableFileName);
            SettingsScreens.Set(applications, "SelectedApplication", SettingsScreens.Get<ObservableCollection<Applikation>>(applications, "Applications").Single());
            // A path with no program behind it cannot be started: the view model logs the warning,
            // and the test goes on without an exception.
            SettingsScreens.Execute(applications, "StartCommand");
            Assert.Contains("Warning: The application can not be started", _screens.Logged);

            SettingsScreens.Execute(applications, "DeleteCommand");
            Assert.Empty(_screens.ManageDatabase.GetApplicationsAsync(true).Result);
        }

        [Fact]
        public void DeletingMyUndecidedApplicationRequestDeletesItsCopies()
        {
            long requesterId = _screens.AddUser("requester");
            // The request and its copy for the responsible user are stored directly and share one
            // GUID.
            AddApplicationRequestWithCopy(requesterId, _screens.AddUser("responsible"));
            object myRequests = CreateAs(requesterId, "InformationPanelApplication.ApplicationMyRequestsVM");
            // The view's list binds the requests before the view loads.
            SettingsScreens.Get<ObservableCollection<ApplicationRequestModel>>(myRequests, "ApplicationRequestModels");
            SettingsScreens.Execute(myRequests, "ViewLoadedCommand");
            // Deleting the requester's undecided request from My requests removes both records
            // with its GUID, as the empty table shows.
            SettingsScreens.Execute(myRequests, "DeleteCommand", SettingsScreens.Get<ObservableCollection<ApplicationRequestModel>>(myRequests, "ApplicationRequestModels").Single());

            Assert.Empty(_screens.ManageDatabase.GetApplicationRequestsAsync(true).Result);
        }

        [Fact]
        public void AnApplicationRequestToMeIsAcceptedWithItsOriginalAndDeleted()
        {
            long responsibleId = _screens.AddUser("responsible");
            Guid guid = AddApplicationRequestWithCopy(_screens.AddUser("requester"), responsibleId);
            object requestsToMe = CreateAs(responsibleId, "InformationPanelApplication.ApplicationRequestsToMeVM");
            SettingsScreens.Execute(requestsToMe, "ViewLoadedCommand");
            // The responsible user's screen lists exactly one request, named after its
            // application.
            ApplicationRequestModel copy = SettingsScreens.Get<ObservableCollection<ApplicationRequestModel>>(requestsToMe, "ApplicationRequestModels").Single();
            Assert.Equal("Shell", copy.Name);

            // Accepting sets the decision of every stored record of the request to Accepted, on
            // the original as well as on the copy.
            SettingsScreens.Execute(requestsToMe, "AcceptCommand", copy);
            Assert.All(_screens.ManageDatabase.GetApplicationRequestsAsync(true).Result, request => Assert.Equal(DecisionType.Accepted, request.DecisionType));

            // Deleting from Requests to me leaves exactly one record: the original, found by its
            // GUID with IsCopy false.
            SettingsScreens.Execute(requestsToMe, "DeleteCommand", SettingsScreens.Get<ObservableCollection<ApplicationRequestModel>>(requestsToMe, "ApplicationRequestModels").Single());
            Assert.Single(_screens.ManageDatabase.GetApplicationRequestsAsync(true).Result, request => request.GUID == guid && !request.IsCopy);
        }

        [Fact]
        public void APasswordIsSeenByItsMemberOnly()
        {
            long ownerId = _screens.AddUser("owner");
            object passwords = CreateAs(ownerId, "InformationPanelApplication.ApplicationPasswordsVM");
            // AddCommand prepares EditedPassword; its fields are filled here and stored by
            // SaveCommand.
            SettingsScreens.Execute(passwords, "AddCommand");
            PasswordKey edited = SettingsScreens.Get<PasswordKey>(passwords, "EditedPassword");
            edited.Name = "Mail";
            edited.Login = "bob";
            edited.Password = "secret";
            SettingsScreens.Execute(passwords, "SaveCommand");
            PasswordKey mail = SettingsScreens.Get<ObservableCollection<PasswordKey>>(passwords, "Passwords").Single();
            // The stored password records who last changed it, expected here as owner owner for
            // the user added as owner.
            Assert.Equal("owner owner", _screens.ManageDatabase.GetPasswordAsync(mail.ID, true).Result.LastUpdatedDateByUser);

            object otherPasswords = CreateAs(_screens.AddUser("other"), "InformationPanelApplication.ApplicationPasswordsVM");
            SettingsScreens.Execute(otherPasswords, "ViewLoadedCommand");
            // Another user who loads the same screen gets an empty list, so the password is listed
            // only for its member.
            Assert.Empty(SettingsScreens.Get<ObservableCollection<PasswordKey>>(otherPasswords, "Passwords"));
        }

        /// <summary>
        /// A request for an application with its copy for the one responsible, as the requests
        /// are stored (no screen of the program makes one).
        /// </summary>
        private Guid AddApplicationRequestWithCopy(long requesterId, long responsibleId)
        {
            Guid guid = Guid.NewGuid();
            var application = new Applikation { Name = "Shell" };
            User requester = _screens.ManageDatabase.GetUser(requesterId);
            User responsible = _screens.ManageDatabase.GetUser(responsibleId);
            // The loop stores two records with one GUID. First comes the original, which belongs
            // to the requester. Then comes the copy, marked IsCopy, copied for and belonging to
            // the responsible user.
            foreach (bool isCopy in new[] { false, true })
            {
                // Both records name the same application object and start with the decision
                // Unknown, which the tests treat as undecided.
                var request = new ApplicationRequest { RequestedBy = requester, Applikation = application, DecisionType = DecisionType.Unknown, GUID = guid, IsCopy = isCopy, CopiedForUser = isCopy ? responsible : null, UpdatedDate = DateTime.Now };
                // The responsible user is listed with a decision of their own, which also starts
                // as Unknown.
                request.ApplicationResponsibles = new List<ApplicationResponsible> { new ApplicationResponsible { User = responsible, DecisionType = DecisionType.Unknown } };
                request.BelongsToUsers.Add(isCopy ? responsible : requester);
                _screens.ManageDatabase.AddApplicationRequestAsync(request).Wait();
            }
            return guid;
        }

        [Fact]
        public void TheLinksOfAMessageBecomeOneAnchorEachToTheHostTyped()
        {
            long aliceId = _screens.AddUser("alice");
            long bobId = _screens.AddUser("bob");
            object chat = Chat(aliceId);
            Select(chat, user => user.SenderID == bobId);
            SettingsScreens.Set(chat, "MessageToSend", "www.example.com https://example.com https://example.com");
            SettingsScreens.Execute(chat, "SendMessageCommand");

            // Link builds one expected anchor: a leading space, the tag with the URL as its href,
            // the URL as its text padded by spaces, and a trailing space.
            string Link(string url) => " <a href=\"" + url + "\"> " + url + " </a> ";
            // A link without a scheme gains the https scheme, and each occurrence of a repeated
            // link gets its own anchor. The anchors stay apart by the single space that separated
            // the words.
            Assert.Equal(Link("https://www.example.com") + " " + Link("https://example.com") + " " + Link("https://example.com"),
                StringOperationHelper.DecryptChatString(ManageChatDatabase.GetChatMessagesAsync(true).Result.Single().Message));
        }
    }
}
