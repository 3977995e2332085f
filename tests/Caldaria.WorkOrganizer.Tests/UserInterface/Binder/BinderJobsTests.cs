using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common.BinderInterface;
using Caldaria.WorkOrganizer.Common.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.Data;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Binder
{
    /// <summary>
    /// The binder jobs through the one IManageDatabase of the program's start, called as the binder
    /// view models call it and with the values they pass; what they store is read again on a data
    /// layer client of its own.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class BinderJobsTests : IDisposable
    {
        private readonly SettingsScreens _screens = new SettingsScreens();

        private IManageDatabase ManageDatabase => _screens.ManageDatabase;

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void AUserJoinsAndFollowsAPublicBinder()
        {
            long ownerId = _screens.AddUser("owner");
            long memberId = _screens.AddUser("member");
            long binderId = AddBinder("Offers", ownerId, BinderType.Public);
            User member = ManageDatabase.GetUserAsync(memberId, false).Result;

            // AddOrRemoveUserFromBinderCommandExecute and UserFollowsOrUnfollowsBinderCommandExecute
            // on a public binder: each reads the binders and updates the one shown.
            CommonLayout.Database.Models.Binder binder = ManageDatabase.GetBindersAsync(false).Result.Single(x => x.ID == binderId);
            binder.PublicMembers.Add(member);
            Assert.True(ManageDatabase.UpdateBinderAsync(binder).Result);
            binder = ManageDatabase.GetBindersAsync(false).Result.Single(x => x.ID == binderId);
            binder.PublicFollowers.Add(member);
            Assert.True(ManageDatabase.UpdateBinderAsync(binder).Result);

            using (IDatabaseClient client = _screens.NewClient())
            {
                var stored = client.GetBinderAsync(binderId).Result;
                Assert.Equal(new[] { ownerId }, stored.Owners.Select(user => user.ID));
                Assert.Equal(new[] { memberId }, stored.PublicMembers.Select(user => user.ID));
                Assert.Equal(new[] { memberId }, stored.PublicFollowers.Select(user => user.ID));
            }
        }

        [Fact]
        public void MyBindersKeepADocumentWithItsVersionAttachmentCommentAndHistory()
        {
            long userId = _screens.AddUser("editor");
            long binderId = AddBinder("Contracts", userId, BinderType.Private);
            User user = ManageDatabase.GetUserAsync(userId, false).Result;
            long documentId = AddDocument(binderId, user);

            // SaveVersionCommandExecute, SaveAttachmentCommandExecute, OnAddNewDocumentCommentCommandExecute
            // and the history entry of the uploads, each on the document read again.
            Document document = ManageDatabase.GetDocumentAsync(documentId, false).Result;
            ManageDatabase.AddVersionAsync(new Verssion { VersionName = "1.0", Document = document }).Wait();
            ManageDatabase.AddAttachmentAsync(new Attachment { Name = "offer.pdf", FileType = FileType.PDF, Path = "offer.pdf", IsEnabled = true, CreatedBy = user, UpdateddBy = user, CreatedDate = DateTime.Now, UpdatedDate = DateTime.Now, CurrentDocument = document }).Wait();
            ManageDatabase.AddDocumentCommentAsync(new DocumentComment { Who = user, What = "Please check the prices", When = DateTime.Now, Binder = document.Binder, CurrentDocument = document }).Wait();
            ManageDatabase.AddDocumentHistoryAsync(new DocumentHistory { Who = user, What = "In the document Offer (1.1) the attachment /offer.pdf/ was uploaded and refreshed ", When = DateTime.Now, Binder = document.Binder, CurrentDocument = document }).Wait();

            using (IDatabaseClient client = _screens.NewClient())
            {
                var stored = client.GetDocumentAsync(documentId, false).Result;
                Assert.Equal("1.0", Assert.Single(stored.Versions).VersionName);
                Assert.Equal("offer.pdf", Assert.Single(stored.Attachments).Name);
                DocumentComment comment = Assert.Single(stored.Comments);
                Assert.Equal("Please check the prices", comment.What);
                Assert.Equal(binderId, comment.Binder.ID);
                Assert.Equal(userId, Assert.Single(stored.Histories).Who.ID);
            }
        }

        [Fact]
        public void ADocumentPasswordIsStoredEncryptedAndReadBackAsTyped()
        {
            long userId = _screens.AddUser("editor");
            User user = ManageDatabase.GetUserAsync(userId, false).Result;
            long documentId = AddDocument(AddBinder("Contracts", userId, BinderType.Private), user);
            int[] checksums = { 135748, 1748, 28448, 138578, 1444874, 955785 };

            // MapUpdateDocument (BindersMyBindersVM.10) stores the typed password encrypted.
            Document document = ManageDatabase.GetDocumentAsync(documentId, false).Result;
            document.Password = "open sesame".EncryptWithDefaultPublicKey(checksums);
            Assert.True(ManageDatabase.UpdateDocumentAsync(document).Result);

            using (IDatabaseClient client = _screens.NewClient())
            {
                string stored = client.GetDocumentAsync(documentId, false).Result.Password;
                Assert.NotEqual("open sesame", stored);
                // GetDecryptedPassword (BindersMyBindersVM.9) as the document tree reads it.
                Assert.Equal("open sesame", StringOperationHelper.DecryptWithDefaultPublicKey(stored, checksums));
            }
        }

        [Fact]
        public void ARequestToAPrivateBinderIsGrantedByItsResponsible()
        {
            long ownerId = _screens.AddUser("owner");
            long requesterId = _screens.AddUser("requester");
            long binderId = AddBinder("Contracts", ownerId, BinderType.Private);
            Guid guid = AskForAccess(binderId, requesterId, ownerId);

            // AcceptCommandExecute: the responsible's answer on the copy and on the original, then
            // AcceptPermissionForUser makes the requester a private member.
            foreach (var request in ManageDatabase.GetBinderRequestsAsync().Result.Where(request => request.GUID == guid))
            {
                request.BinderResponsibles.Single(responsible => responsible.User.ID == ownerId).DecisionType = DecisionType.Accepted;
                request.DecisionType = DecisionType.Accepted;
                Assert.True(ManageDatabase.UpdateBinderRequestAsync(request).Result);
            }
            var original = ManageDatabase.GetBinderRequestsAsync().Result.Single(request => request.GUID == guid && !request.IsCopy);
            var binder = ManageDatabase.GetBinderAsync(original.Binder.ID).Result;
            binder.PrivateMembers.Add(original.RequestedBy);
            Assert.True(ManageDatabase.UpdateBinderAsync(binder).Result);

            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.All(client.GetBinderRequestsAsync().Result, request => Assert.Equal(DecisionType.Accepted, request.DecisionType));
                Assert.Contains(requesterId, client.GetBinderAsync(binderId).Result.PrivateMembers.Select(user => user.ID));
            }
        }

        [Fact]
        public void ARefusedRequestLeavesTheBinderClosed()
        {
            long ownerId = _screens.AddUser("owner");
            long requesterId = _screens.AddUser("requester");
            long binderId = AddBinder("Contracts", ownerId, BinderType.Private);
            Guid guid = AskForAccess(binderId, requesterId, ownerId);

            // DeclineCommandExecute marks the responsible's answer and the requests as NoDecision.
            foreach (var request in ManageDatabase.GetBinderRequestsAsync().Result.Where(request => request.GUID == guid))
            {
                request.BinderResponsibles.Single(responsible => responsible.User.ID == ownerId).DecisionType = DecisionType.NoDecision;
                request.DecisionType = DecisionType.NoDecision;
                Assert.True(ManageDatabase.UpdateBinderRequestAsync(request).Result);
            }

            using (IDatabaseClient client = _screens.NewClient())
            {
                var requests = client.GetBinderRequestsAsync().Result;
                Assert.Equal(2, requests.Count);
                Assert.All(requests, request => Assert.Equal(DecisionType.NoDecision, request.DecisionType));
                Assert.Equal(ownerId, requests.Single(request => request.IsCopy).CopiedForUser.ID);
                Assert.DoesNotContain(requesterId, client.GetBinderAsync(binderId).Result.PrivateMembers.Select(user => user.ID));
            }
        }

        [Fact]
        public void TheBinderSettingsKeepTheCacheAndDownloadPathsOnTheUser()
        {
            long userId = _screens.AddUser("editor");

            // SaveCommandExecute of BinderSettingsVM on the user its constructor reads.
            User user = ManageDatabase.GetUserAsync(userId, false).Result;
            UserSettings settings = user.GetUserSettings();
            settings.BinderCachePath = "/tmp/binders/cache";
            settings.BinderDownloadPath = "/tmp/binders/download";
            Assert.True(user.SetUserSettings(settings));
            Assert.True(ManageDatabase.UpdateUser(user));

            using (IDatabaseClient client = _screens.NewClient())
            {
                UserSettings stored = client.GetUserAsync(userId).Result.GetUserSettings();
                Assert.Equal("/tmp/binders/cache", stored.BinderCachePath);
                Assert.Equal("/tmp/binders/download", stored.BinderDownloadPath);
            }
        }

        [Fact]
        public void TheBindersListShowsTheStoredBinders()
        {
            long ownerId = _screens.AddUser("owner");
            AddBinder("Contracts", ownerId, BinderType.Private);
            AddBinder("Offers", ownerId, BinderType.Public);
            object bindersBinders = _screens.Create("InformationPanels.InformationPanelBinder.BindersBindersVM",
                new TestDouble<WorkOrganizer.UserInterface.Common.Interfaces.INavigationManager>().Object,
                new TestDouble<WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder.ICommandPanelBinderVM>().Object);

            SettingsScreens.Run(bindersBinders, "ViewLoaded", (object)null);

            Assert.Equal(new[] { "Contracts", "Offers" }, SettingsScreens.Get<IList<CommonLayout.Database.Models.Binder>>(bindersBinders, "Binders").Select(binder => binder.Name).OrderBy(name => name));
        }

        [Fact]
        public void TheNewsShowTheNewsOfTheBinders()
        {
            long userId = _screens.AddUser("editor");
            User user = ManageDatabase.GetUserAsync(userId, false).Result;
            // AddNewNewsCommandExecute of BindersMyBindersVM.
            ManageDatabase.AddBinderNewAsync(new BinderNew { Name = "Offer / offer.pdf", BinderName = "Contracts", DocumentName = "Offer", Publisher = user, Responsible = user }).Wait();
            object news = _screens.Create("InformationPanels.InformationPanelBinder.NewsVM");

            SettingsScreens.Run(news, "ViewLoaded", (object)null);

            BinderNew shown = Assert.Single(SettingsScreens.Get<IList<BinderNew>>(news, "BinderNews"));
            Assert.Equal("Offer / offer.pdf", shown.Name);
            Assert.Equal(userId, shown.Publisher.ID);
        }

        [Fact]
        public void TheBinderMenuPluginShowsItsMenuFromABinder()
        {
            // BindersMyBindersVM takes the first plugin class that shows a menu in a binder and
            // hands it the log, the user and the binder's data before ShowMenu.
            Type pluginType = typeof(global::BinderMenu.BinderMenu).Assembly.GetTypes().First(type => typeof(IShowAdditionalMenuInBinder).IsAssignableFrom(type) && type.IsClass);
            var plugin = (IShowAdditionalMenuInBinder)Activator.CreateInstance(pluginType);
            var log = new RecordingLog();
            plugin.Log = log;
            plugin.CurrentLoggedUser = new PluginUser { UserID = 7, Login = "editor", Teams = new List<IPluginTeam>() };
            plugin.DataFromBinderAsJson = "BinderID:3;";

            plugin.ShowMenu();

            Assert.True(Assert.Single(log.Infos).Item2);
        }

        private long AddBinder(string name, long ownerId, BinderType binderType)
        {
            User owner = ManageDatabase.GetUserAsync(ownerId, false).Result;
            var binder = new CommonLayout.Database.Models.Binder { Name = name, BinderType = binderType, IsPublicBinder = binderType == BinderType.Public, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now };
            binder.Owners.Add(owner);
            if (binderType == BinderType.Private)
            {
                binder.PrivateMembers.Add(owner);
            }
            return ManageDatabase.AddBinderAsync(binder).Result;
        }

        /// <summary>
        /// A document as AddNewDocumentIntoDatabase stores it.
        /// </summary>
        private long AddDocument(long binderId, User user)
        {
            return ManageDatabase.AddDocumentAsync(new Document
            {
                Name = "Offer", Index = "1.1", Binder = ManageDatabase.GetBinderAsync(binderId).Result, IsEnabled = true,
                CreatedBy = user, LastUpdatedBy = user, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now, Version = string.Empty
            }).Result;
        }

        /// <summary>
        /// The request to join a private binder as AddOrRemoveUserFromBinderCommandExecute stores
        /// it: one copy for the responsible, then the requester's original, sharing one GUID.
        /// </summary>
        private Guid AskForAccess(long binderId, long requesterId, long ownerId)
        {
            Guid guid = Guid.NewGuid();
            var binder = ManageDatabase.GetBindersAsync(false).Result.Single(x => x.ID == binderId);
            User requester = ManageDatabase.GetUserAsync(requesterId, false).Result;
            User owner = ManageDatabase.GetUserAsync(ownerId, false).Result;

            foreach (bool isCopy in new[] { true, false })
            {
                var request = new BinderRequest
                {
                    DecisionType = DecisionType.NotDecidedYet, IsCopy = isCopy, GUID = guid, RequestedBy = requester,
                    UpdatedDate = DateTime.Now, Binder = binder, PermissionType = PermissionType.Read, CopiedForUser = isCopy ? owner : null
                };
                request.BelongsToUsers.Add(owner);
                request.BelongsToUsers.Add(requester);
                request.BinderResponsibles = new List<BinderResponsible> { new BinderResponsible { User = owner, DecisionType = DecisionType.NotDecidedYet } };
                Assert.NotEqual(0, ManageDatabase.AddBinderRequestAsync(request).Result);
            }

            return guid;
        }
    }

    /// <summary>
    /// The user-settings step the binder and project settings views share.
    /// </summary>
    internal static class UserSettingsSteps
    {
        /// <summary>
        /// Changes the user's settings and stores them as a settings view's SaveCommandExecute
        /// does, then reads them again on a new client.
        /// </summary>
        public static UserSettings SaveAndReadAgain(SQLiteDatabases databases, long userId, Action<UserSettings> change)
        {
            using (IDatabaseClient client = databases.NewClient())
            {
                var user = client.GetUserAsync(userId).Result;
                UserSettings userSettings = user.GetUserSettings();
                change(userSettings);
                Assert.True(user.SetUserSettings(userSettings));
                Assert.True(client.UpdateUser(user));
            }

            using (IDatabaseClient client = databases.NewClient())
            {
                return client.GetUserAsync(userId).Result.GetUserSettings();
            }
        }
    }

    /// <summary>
    /// Records what a plugin logs to the panel.
    /// </summary>
    internal sealed class RecordingLog : IPanelLog
    {
        public List<Tuple<string, bool>> Infos { get; } = new List<Tuple<string, bool>>();

        public void Info(string message, Exception exception = null, bool isShownInTitlePanel = false) => Infos.Add(Tuple.Create(message, isShownInTitlePanel));

        public void Info(string message, bool isShownInTitlePanel = false) => Infos.Add(Tuple.Create(message, isShownInTitlePanel));

        public void Warning(string message, Exception exception = null, bool isShownInTitlePanel = false) => throw new InvalidOperationException(message);

        public void Warning(string message, bool isShownInTitlePanel = false) => throw new InvalidOperationException(message);

        public void Error(string message, Exception exception = null, bool isShownInTitlePanel = false) => throw new InvalidOperationException(message);

        public void Error(string message, bool isShownInTitlePanel = false) => throw new InvalidOperationException(message);
    }
}
