using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.Common.BinderInterface;
using Caldaria.WorkOrganizer.Common.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.Data;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Binder
{
    /// <summary>
    /// The binder jobs through the database client the business layer hands them to, on a SQLite
    /// file, with the values the binder view models pass. Each step runs on a new client, as each
    /// view reads the database anew.
    /// </summary>
    public class BinderJobsTests : IDisposable
    {
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void ABinderIsCreatedEditedAndDeletedWithItsResponsibles()
        {
            long ownerId = _databases.AddUser("owner");
            long memberId = _databases.AddUser("member");
            long binderId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                var binder = new CommonLayout.Database.Models.Binder { Name = "Contracts", Index = "1", BinderType = BinderType.Private, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now };
                binder.Owners.Add(client.GetUserAsync(ownerId).Result);
                binder.PrivateMembers.Add(client.GetUserAsync(ownerId).Result);
                binder.PrivateMembers.Add(client.GetUserAsync(memberId).Result);
                binderId = client.AddBinderAsync(binder).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var binder = client.GetBinderAsync(binderId).Result;
                Assert.Equal(new[] { ownerId }, binder.Owners.Select(user => user.ID));
                Assert.Equal(new[] { memberId, ownerId }, binder.PrivateMembers.Select(user => user.ID).OrderByDescending(id => id == memberId));

                // Editing renames the binder and makes the member a second responsible.
                binder.Name = "Agreements";
                binder.Owners.Add(binder.PrivateMembers.Single(user => user.ID == memberId));
                Assert.True(client.UpdateBinderAsync(binder).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var binder = client.GetBinderAsync(binderId).Result;
                Assert.Equal("Agreements", binder.Name);
                Assert.Equal(2, binder.Owners.Count);
                Assert.True(client.DeleteBinderAsync(binderId).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.Null(client.GetBinderAsync(binderId).Result);
                Assert.NotNull(client.GetUserAsync(ownerId).Result);
                Assert.NotNull(client.GetUserAsync(memberId).Result);
            }
        }

        [Fact]
        public void MyBindersKeepADocumentWithItsVersionAttachmentCommentAndHistory()
        {
            long userId = _databases.AddUser("editor");
            long binderId = AddBinder("Contracts", userId);
            long documentId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                var user = client.GetUserAsync(userId).Result;
                documentId = client.AddDocumentAsync(new Document
                {
                    Name = "Offer", Index = "1.1", Binder = client.GetBinderAsync(binderId).Result, IsEnabled = true,
                    CreatedBy = user, LastUpdatedBy = user, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now, Version = string.Empty
                }).Result;
                var document = client.GetDocumentAsync(documentId, false).Result;
                client.AddVersionAsync(new Verssion { VersionName = "1.0", Document = document }).Wait();
                client.AddAttachmentAsync(new Attachment { Name = "offer.pdf", FileType = FileType.PDF, Path = "offer.pdf", IsEnabled = true, CreatedBy = user, UpdateddBy = user, CreatedDate = DateTime.Now, UpdatedDate = DateTime.Now, CurrentDocument = document }).Wait();
                client.AddDocumentCommentAsync(new DocumentComment { Who = user, What = "Please check the prices", When = DateTime.Now, Binder = document.Binder, CurrentDocument = document }).Wait();
                client.AddDocumentHistoryAsync(new DocumentHistory { Who = user, What = "In the document Offer (1.1) the attachment /offer.pdf/ was uploaded and refreshed ", When = DateTime.Now, Binder = document.Binder, CurrentDocument = document }).Wait();
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var document = client.GetDocumentAsync(documentId, false).Result;
                Assert.Equal("1.0", Assert.Single(document.Versions).VersionName);
                Assert.Equal("offer.pdf", Assert.Single(document.Attachments).Name);
                DocumentComment comment = Assert.Single(document.Comments);
                Assert.Equal("Please check the prices", comment.What);
                Assert.Equal(binderId, comment.Binder.ID);
                Assert.Equal(userId, Assert.Single(document.Histories).Who.ID);
            }
        }

        [Fact]
        public void ARequestToAPrivateBinderIsGrantedByItsResponsible()
        {
            long ownerId = _databases.AddUser("owner");
            long requesterId = _databases.AddUser("requester");
            long binderId = AddBinder("Contracts", ownerId);
            Guid guid = AskForAccess(binderId, requesterId, ownerId);

            // AcceptCommandExecute: the responsible's answer on the copy and on the original, then
            // AcceptPermissionForUser makes the requester a private member.
            using (IDatabaseClient client = _databases.NewClient())
            {
                foreach (var request in client.GetBinderRequestsAsync().Result.Where(request => request.GUID == guid))
                {
                    request.BinderResponsibles.Single(responsible => responsible.User.ID == ownerId).DecisionType = DecisionType.Accepted;
                    request.DecisionType = DecisionType.Accepted;
                    Assert.True(client.UpdateBinderRequestAsync(request).Result);
                }
                var original = client.GetBinderRequestsAsync().Result.Single(request => request.GUID == guid && !request.IsCopy);
                var binder = client.GetBinderAsync(original.Binder.ID).Result;
                binder.PrivateMembers.Add(original.RequestedBy);
                Assert.True(client.UpdateBinderAsync(binder).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Assert.All(client.GetBinderRequestsAsync().Result, request => Assert.Equal(DecisionType.Accepted, request.DecisionType));
                Assert.Contains(requesterId, client.GetBinderAsync(binderId).Result.PrivateMembers.Select(user => user.ID));
            }
        }

        [Fact]
        public void ARefusedRequestLeavesTheBinderClosed()
        {
            long ownerId = _databases.AddUser("owner");
            long requesterId = _databases.AddUser("requester");
            long binderId = AddBinder("Contracts", ownerId);
            Guid guid = AskForAccess(binderId, requesterId, ownerId);

            // DeclineCommandExecute marks the responsible's answer and the requests as NoDecision.
            using (IDatabaseClient client = _databases.NewClient())
            {
                foreach (var request in client.GetBinderRequestsAsync().Result.Where(request => request.GUID == guid))
                {
                    request.BinderResponsibles.Single(responsible => responsible.User.ID == ownerId).DecisionType = DecisionType.NoDecision;
                    request.DecisionType = DecisionType.NoDecision;
                    Assert.True(client.UpdateBinderRequestAsync(request).Result);
                }
            }

            using (IDatabaseClient client = _databases.NewClient())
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
            long userId = _databases.AddUser("editor");

            // SaveCommandExecute of BinderSettingsVM.
            UserSettings userSettings = UserSettingsSteps.SaveAndReadAgain(_databases, userId, settings =>
            {
                settings.BinderCachePath = "/tmp/binders/cache";
                settings.BinderDownloadPath = "/tmp/binders/download";
            });

            Assert.Equal("/tmp/binders/cache", userSettings.BinderCachePath);
            Assert.Equal("/tmp/binders/download", userSettings.BinderDownloadPath);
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


        private long AddBinder(string name, long ownerId)
        {
            using (IDatabaseClient client = _databases.NewClient())
            {
                var binder = new CommonLayout.Database.Models.Binder { Name = name, BinderType = BinderType.Private, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now };
                binder.Owners.Add(client.GetUserAsync(ownerId).Result);
                binder.PrivateMembers.Add(client.GetUserAsync(ownerId).Result);
                return client.AddBinderAsync(binder).Result;
            }
        }

        /// <summary>
        /// The request to join a private binder as BindersMyBindersVM stores it: the requester's
        /// original and one copy for the responsible, sharing one GUID.
        /// </summary>
        private Guid AskForAccess(long binderId, long requesterId, long ownerId)
        {
            Guid guid = Guid.NewGuid();

            using (IDatabaseClient client = _databases.NewClient())
            {
                var binder = client.GetBinderAsync(binderId).Result;
                var requester = client.GetUserAsync(requesterId).Result;
                var owner = client.GetUserAsync(ownerId).Result;

                foreach (bool isCopy in new[] { true, false })
                {
                    var request = new BinderRequest
                    {
                        DecisionType = DecisionType.NotDecidedYet, IsCopy = isCopy, GUID = guid, RequestedBy = requester,
                        UpdatedDate = DateTime.Now, Binder = binder, PermissionType = PermissionType.Read, CopiedForUser = isCopy ? owner : null
                    };
                    request.BelongsToUsers.Add(owner);
                    request.BelongsToUsers.Add(requester);
                    request.BinderResponsibles = new[] { new BinderResponsible { User = owner, DecisionType = DecisionType.NotDecidedYet } }.ToList();
                    Assert.NotEqual(0, client.AddBinderRequestAsync(request).Result);
                }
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
