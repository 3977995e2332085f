/*
 * Drives the binder screens' view models end to end, as the views would, and checks the result in
 * the database. Each test adds its users and binders through SettingsScreens and a data layer
 * client. It builds view models for a chosen current user through Create and runs their commands
 * by name. It then reads the stored state back on a fresh client, or reads the view models' lists
 * again. MyBinders and AddDocument wait on static fields of the my-binders view model, because
 * that model refreshes its last updated documents in the background; without those waits, the next
 * command would race that refresh. RecordingLog is a panel log that keeps info messages and throws
 * on warnings and errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.BinderRequestModel;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder.DialogWindows;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Binder
{
    /// <summary>
    /// The binder jobs through the binder view models as the UI container makes them: each test
    /// runs the commands and properties that the views bind and reads the result back on a data
    /// layer client of its own or through the view models. No view model adds binders, so each
    /// test writes its binder through the data layer, as ProgramStart.AddUser writes users.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class BinderJobsTests : IDisposable
    {
        /// <summary>
        /// Owns the data layer used by every test: users, database clients, view model creation,
        /// the application agent double and the list of logged messages. Dispose releases it.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();
        /// <summary>
        /// The navigation double keeps the navigation parameter in _navigationParameter, so a
        /// parameter set by one view model can be read by the next.
        /// </summary>
        private readonly TestDouble<INavigationManager> _navigationManager = new TestDouble<INavigationManager>();
        /// <summary>
        /// Every custom dialog answers true, so any confirmation a command asks for, such as
        /// leaving a binder, is accepted without a window.
        /// </summary>
        private readonly TestDouble<MvvmDialogs.IDialogService> _dialogs = new TestDouble<MvvmDialogs.IDialogService>().Answer("ShowCustomDialog", arguments => (bool?)true);
        /// <summary>
        /// Handed out as the application's common lock, so all view models built in one test share
        /// this one object.
        /// </summary>
        private readonly object _commonLock = new object();
        /// <summary>
        /// Set when a view model stores a navigation parameter. MyBinders waits for the background
        /// document refresh only while this is not null.
        /// </summary>
        private object _navigationParameter;

        public BinderJobsTests()
        {
            // Binder folders go under a "Binders" directory in the working directory. A folder's
            // name is "Binder" followed by the first argument, so an argument of 7 gives
            // "Binder7".
            _screens.ApplicationAgent.Answer("get_CommonLock", arguments => _commonLock)
                .Answer("PathToBindersMainDirectoryName", arguments => Path.Combine(Environment.CurrentDirectory, "Binders"))
                .Answer("BinderFolderName", arguments => "Binder" + arguments[0]);
            // The setter stores its first argument and returns null for the void call. The getter
            // hands back whatever was stored last.
            _navigationManager.Answer("set_NavigationParameter", arguments => { _navigationParameter = arguments[0]; return null; })
                .Answer("get_NavigationParameter", arguments => _navigationParameter);
        }

        /// <summary>
        /// Disposing the screens ends the test's data layer, which the working directory collection
        /// shares from test to test.
        /// </summary>
        public void Dispose() => _screens.Dispose();

        /// <summary>
        /// The public binder is the only one whose membership changes. The private binder is there
        /// to show that the list offers both kinds.
        /// </summary>
        [Fact]
        public void APublicBinderOpenedFromTheBindersListIsJoinedAndFollowed()
        {
            long ownerId = _screens.AddUser("owner");
            long memberId = _screens.AddUser("member");
            long binderId = AddBinder("Offers", ownerId, BinderType.Public);
            AddBinder("Contracts", ownerId, BinderType.Private);

            object bindersBinders = Create("BindersBindersVM", memberId);
            SettingsScreens.Execute(bindersBinders, "ViewLoadedCommand");
            var binders = SettingsScreens.Get<IList<CommonLayout.Database.Models.Binder>>(bindersBinders, "Binders");
            // The names are sorted before comparing, so the test does not depend on the order of
            // the list.
            Assert.Equal(new[] { "Contracts", "Offers" }, binders.Select(binder => binder.Name).OrderBy(name => name));
            // The binder is opened from the binders list before the member's my-binders view model
            // is built, as a user would navigate.
            SettingsScreens.Execute(bindersBinders, "OpenBinderCommand", binders.Single(binder => binder.ID == binderId));
            object myBinders = MyBinders(memberId);
            // Both commands take the view model itself as their parameter. The first joins the
            // binder and the second follows it.
            SettingsScreens.Execute(myBinders, "AddOrRemoveUserFromBinderCommand", myBinders);
            SettingsScreens.Execute(myBinders, "UserFollowsOrUnfollowsBinderCommand", myBinders);

            // A new client reads what was stored, not what the view model still holds in memory.
            using (IDatabaseClient client = _screens.NewClient())
            {
                var stored = client.GetBinderAsync(binderId).Result;
                // Only the member is expected. For a public binder, AddBinder puts the owner in
                // Owners and not among the public members.
                Assert.Equal(new[] { memberId }, stored.PublicMembers.Select(user => user.ID));
                Assert.Equal(new[] { memberId }, stored.PublicFollowers.Select(user => user.ID));
            }
        }

        /// <summary>
        /// Each requester asks to join through the same path a user takes: open the binder from the
        /// list, then toggle membership in my binders.
        /// </summary>
        [Fact]
        public void ARequestToJoinAPrivateBinderIsAcceptedOrDeclinedByItsOwner()
        {
            long ownerId = _screens.AddUser("owner");
            long binderId = AddBinder("Contracts", ownerId, BinderType.Private);
            var requesterIds = new[] { _screens.AddUser("anna"), _screens.AddUser("bob") };
            foreach (long requesterId in requesterIds)
            {
                object bindersBinders = Create("BindersBindersVM", requesterId);
                SettingsScreens.Execute(bindersBinders, "ViewLoadedCommand");
                // The requester is not a member of the private binder, so this list shows exactly
                // one binder, the one the test made.
                SettingsScreens.Execute(bindersBinders, "OpenBinderCommand", SettingsScreens.Get<IList<CommonLayout.Database.Models.Binder>>(bindersBinders, "Binders").Single());
                object myBinders = MyBinders(requesterId);
                SettingsScreens.Execute(myBinders, "AddOrRemoveUserFromBinderCommand", myBinders);
            }

            object requestsToMe = Create("BindersRequestsToMeVM", ownerId);
            var requests = Requests(requestsToMe);
            // One request per requester reaches the owner.
            Assert.Equal(2, requests.Count);
            // The requests are picked by requester, so accepting Anna and declining Bob does not
            // depend on the order of the list.
            SettingsScreens.Execute(requestsToMe, "AcceptCommand", requests.Single(request => request.RequestedByUser.ID == requesterIds[0]));
            SettingsScreens.Execute(requestsToMe, "DeclineCommand", requests.Single(request => request.RequestedByUser.ID == requesterIds[1]));

            using (IDatabaseClient client = _screens.NewClient())
            {
                // Only the accepted requester joins the owner, who was already a private member.
                Assert.Equal(new[] { ownerId, requesterIds[0] }, client.GetBinderAsync(binderId).Result.PrivateMembers.Select(user => user.ID).OrderBy(id => id));
            }
            // The requesters' own lists of requests show the owner's answers.
            Assert.Equal(new[] { DecisionType.Accepted, DecisionType.NoDecision },
                requesterIds.Select(requesterId => Assert.Single(Requests(Create("BindersRequestsVM", requesterId))).DecisionType).ToArray());

            // Anna, now a member, asks for editor rights: the owner's copy asks for them too, and
            // the owner's answer makes her an editor.
            object annasBinders = MyBinders(requesterIds[0]);
            // Anna asks for editor rights from her own my-binders view model, again passing the
            // view model as the parameter.
            SettingsScreens.Execute(annasBinders, "AddUserToEditorsCommand", annasBinders);
            using (IDatabaseClient client = _screens.NewClient())
            {
                // Filtering on NotDecidedYet leaves out the two join requests that were already
                // answered.
                Assert.Equal(new[] { PermissionType.Edit, PermissionType.Edit }, client.GetBinderRequestsAsync().Result.Where(request => request.DecisionType == DecisionType.NotDecidedYet).Select(request => request.PermissionType).ToArray());
            }
            // A new requests-to-me view model is built, so its list is loaded after Anna's edit
            // request was written.
            requestsToMe = Create("BindersRequestsToMeVM", ownerId);
            SettingsScreens.Execute(requestsToMe, "AcceptCommand", Requests(requestsToMe).Single(request => request.DecisionType == DecisionType.NotDecidedYet));
            using (IDatabaseClient client = _screens.NewClient())
            {
                // Accepting the edit request adds only Anna to the private editors.
                Assert.Equal(new[] { requesterIds[0] }, client.GetBinderAsync(binderId).Result.PrivateEditors.Select(user => user.ID));
            }

            // Anna leaves, confirming it, and asks twice to join again: her owner gets one request.
            annasBinders = MyBinders(requesterIds[0]);
            // Leaving needs a dialog confirmation, which the dialog double answers with true.
            SettingsScreens.Execute(annasBinders, "AddOrRemoveUserFromBinderCommand", annasBinders);
            // A fresh view model is built after Anna leaves, so the two join toggles start from
            // her stored state as a non-member.
            annasBinders = MyBinders(requesterIds[0]);
            SettingsScreens.Execute(annasBinders, "AddOrRemoveUserFromBinderCommand", annasBinders);
            SettingsScreens.Execute(annasBinders, "AddOrRemoveUserFromBinderCommand", annasBinders);
            // Single fails if the second toggle added a second undecided request.
            Assert.Equal(requesterIds[0], Requests(Create("BindersRequestsToMeVM", ownerId)).Single(request => request.DecisionType == DecisionType.NotDecidedYet).RequestedByUser.ID);
        }

        [Fact]
        public void ADocumentIsKeptWithItsPasswordVersionAttachmentAndCommentAndItsAttachmentIsPublishedAsNews()
        {
            long userId = _screens.AddUser("editor");
            AddBinder("Contracts", userId, BinderType.Private);
            object myBinders = MyBinders(userId);
            // A password is given so the test can check later that it is not stored as typed, yet
            // shown as typed in the tree.
            DocumentItemModel document = AddDocument(myBinders, "Offer", "open sesame");

            // The version commands take a WPF ListView as their parameter. The version model is
            // reached through dynamic, and its name is set between the add and the save.
            SettingsScreens.Execute(myBinders, "AddVersionCommand", new ListView());
            SettingsScreens.Get<dynamic>(myBinders, "CurrentVersionModel").VersionName = "1.0";
            SettingsScreens.Execute(myBinders, "SaveVersionCommand", new ListView());
            // The attachment's source file is written to the working directory, so its stored copy
            // can be checked against the text "the offer".
            string file = Path.Combine(Environment.CurrentDirectory, "offer.pdf");
            File.WriteAllText(file, "the offer");
            // AddAttachmentCommand creates CurrentAttachmentModel. Its name, type and path are
            // filled in before SaveAttachmentCommand stores it.
            SettingsScreens.Execute(myBinders, "AddAttachmentCommand");
            var attachment = SettingsScreens.Get<AttachmentModel>(myBinders, "CurrentAttachmentModel");
            attachment.Name = "offer.pdf";
            attachment.FileType = FileType.PDF;
            attachment.Path = file;
            SettingsScreens.Execute(myBinders, "SaveAttachmentCommand");
            // The comment text is set first, and the next command stores it as a comment on the
            // current document.
            SettingsScreens.Set(myBinders, "CommentText", "Please check the prices");
            SettingsScreens.Execute(myBinders, "AddNewDocumentCommentCommand");
            // Clicking the current document in the tree loads the attachments shown for it.
            SettingsScreens.Execute(myBinders, "SelectedTreeViewItemClickedCommand", SettingsScreens.Get<DocumentItemModel>(myBinders, "CurrentDocumentItemModel"));
            AttachmentModel shown = SettingsScreens.Get<IEnumerable<AttachmentModel>>(myBinders, "AtachmentModelsOfCurrentDocument").Single();
            // The shown attachment's AbsolutePath must lead to a file with the same contents as
            // the source.
            Assert.Equal("the offer", File.ReadAllText(shown.AbsolutePath));
            // Selecting the attachment first gives AddNewNewsCommand the attachment that it
            // publishes.
            SettingsScreens.Execute(myBinders, "SelectedAttachmentOfCurrentDocumentChangedCommand", shown);
            SettingsScreens.Execute(myBinders, "AddNewNewsCommand");

            using (IDatabaseClient client = _screens.NewClient())
            {
                // Each kind of data hung on the document is checked to be stored once.
                var stored = client.GetDocumentAsync(document.ID, false).Result;
                // The stored password must differ from the text typed in.
                Assert.NotEqual("open sesame", stored.Password);
                Assert.Equal("1.0", Assert.Single(stored.Versions).VersionName);
                Assert.Equal("offer.pdf", Assert.Single(stored.Attachments).Name);
                Assert.Equal("Please check the prices", Assert.Single(stored.Comments).What);
            }
            // A version renamed in the form to another version's name is refused, and once the
            // edit is cancelled the list shows the names as they are stored.
            SettingsScreens.Execute(myBinders, "AddVersionCommand", new ListView());
            // A second version, 1.1, is saved first, so that renaming 1.0 to 1.1 collides with it.
            SettingsScreens.Get<dynamic>(myBinders, "CurrentVersionModel").VersionName = "1.1";
            SettingsScreens.Execute(myBinders, "SaveVersionCommand", new ListView());
            SettingsScreens.Execute(myBinders, "EditVersionCommand", SettingsScreens.Get<IEnumerable<dynamic>>(myBinders, "VersionModels").Single(version => version.VersionName == "1.0"));
            SettingsScreens.Get<dynamic>(myBinders, "CurrentVersionModel").VersionName = "1.1";
            SettingsScreens.Execute(myBinders, "SaveVersionCommand", new ListView());
            // The exact message is compared, trailing space included.
            Assert.Equal("Error: The version 1.1 exist yet ", _screens.Logged.Last());
            SettingsScreens.Execute(myBinders, "CancelVersionCommand");
            // The view lists the later version, 1.1, first. The stored check below sorts by name
            // instead.
            Assert.Equal(new[] { "1.1", "1.0" }, SettingsScreens.Get<IEnumerable<dynamic>>(myBinders, "VersionModels").Select(version => (string)version.VersionName));
            using (IDatabaseClient client = _screens.NewClient())
            {
                Assert.Equal(new[] { "1.0", "1.1" }, client.GetDocumentAsync(document.ID, false).Result.Versions.Select(version => version.VersionName).OrderBy(name => name));
            }
            // A version another user deleted meanwhile is reported as not saved when it is
            // edited, and its delete is reported as failed, not as done, and keeps the entry.
            dynamic gone = SettingsScreens.Get<IEnumerable<dynamic>>(myBinders, "VersionModels").Single(version => version.VersionName == "1.1");
            using (IDatabaseClient client = _screens.NewClient())
            {
                // The version is deleted through a client of its own, so the view model still
                // holds it.
                client.DeleteVersionAsync((long)gone.ID).Wait();
            }
            SettingsScreens.Execute(myBinders, "EditVersionCommand", gone);
            SettingsScreens.Get<dynamic>(myBinders, "CurrentVersionModel").VersionName = "1.2";
            SettingsScreens.Execute(myBinders, "SaveVersionCommand", new ListView());
            // Saving the edit of a version that no longer exists logs an error naming the new
            // version name.
            Assert.Equal("Error: The version 1.2 was not saved", _screens.Logged.Last());
            SettingsScreens.Execute(myBinders, "CancelVersionCommand");
            SettingsScreens.Execute(myBinders, "DeleteVersionCommand", gone);
            // Only the error prefix is checked, not the rest of the message.
            Assert.StartsWith("Error: ", _screens.Logged.Last());
            // The entry is still in the list after the failed delete.
            Assert.Contains(gone, SettingsScreens.Get<IEnumerable<dynamic>>(myBinders, "VersionModels"));
            // The document tree shows the password as it was typed.
            Assert.Equal("open sesame", SettingsScreens.Get<DocumentItemModel>(MyBinders(userId), "RootDocumentItemModel").Children.Single().Password);
            // The news view model is built for the same user and loads its binder news on view
            // load.
            object news = Create("NewsVM", userId);
            SettingsScreens.Execute(news, "ViewLoadedCommand");
            // The news entry is named after the document and the attachment, joined by " / ".
            Assert.Equal("Offer / offer.pdf", Assert.Single(SettingsScreens.Get<IList<BinderNew>>(news, "BinderNews")).Name);
        }

        [Fact]
        public void TwoFilesDroppedOntoTheAttachmentListOfAFreshlyChosenDocumentAreBothStoredWithIt()
        {
            // Only the user's own private binder exists, so its tree holds only the new document.
            long userId = _screens.AddUser("editor");
            AddBinder("Contracts", userId, BinderType.Private);
            object myBinders = MyBinders(userId);
            DocumentItemModel document = AddDocument(myBinders, "Offer", string.Empty);
            // Selecting the document in the tree makes it the target of the files dropped next.
            SettingsScreens.Execute(myBinders, "SelectedTreeViewItemClickedCommand", document);

            // The two files are dropped by name onto the view model.
            SettingsScreens.Drop(myBinders, "prices.txt", "terms.txt");

            using (IDatabaseClient client = _screens.NewClient())
            {
                // The stored attachment names are expected without their ".txt" extension.
                Assert.Equal(new[] { "prices", "terms" }, client.GetDocumentAsync(document.ID, false).Result.Attachments.Select(attachment => attachment.Name).OrderBy(name => name));
            }
        }

        [Fact]
        public void TheLastUpdatedDocumentsShowTheDocumentsSavedInMyBinders()
        {
            long userId = _screens.AddUser("editor");
            AddBinder("Contracts", userId, BinderType.Private);
            object myBinders = MyBinders(userId);

            // AddDocument waits for each save's background refresh, so both documents are in the
            // list once the loop ends.
            foreach (string name in new[] { "Offer", "Invoice" })
            {
                AddDocument(myBinders, name, string.Empty);
            }

            Assert.Equal(new[] { "Invoice", "Offer" }, LastUpdatedDocuments(myBinders).OrderBy(name => name));
            // The user saved both, so the list of documents updated by me shows them too.
            Assert.Equal(new[] { "Invoice", "Offer" }, LastUpdatedDocuments(myBinders, "LastUpdatedByMeDocumentsItemModels").OrderBy(name => name));
        }

        [Fact]
        public void TheBinderSettingsKeepTheCacheAndDownloadPaths()
        {
            long userId = _screens.AddUser("editor");
            // The settings view model loads the current values on view load before they are
            // changed.
            object settings = Create("BinderSettingsVM", userId);
            SettingsScreens.Execute(settings, "ViewLoadedCommand");
            SettingsScreens.Set(settings, "CachePathTextBox", "/tmp/binders/cache");
            SettingsScreens.Set(settings, "DownloadPathTextBox", "/tmp/binders/download");
            // SaveCommand stores both paths.
            SettingsScreens.Execute(settings, "SaveCommand");

            // A new view model is built, so the asserted paths come from storage and not from the
            // first instance.
            settings = Create("BinderSettingsVM", userId);
            SettingsScreens.Execute(settings, "ViewLoadedCommand");
            Assert.Equal("/tmp/binders/cache", SettingsScreens.Get<string>(settings, "CachePathTextBox"));
            Assert.Equal("/tmp/binders/download", SettingsScreens.Get<string>(settings, "DownloadPathTextBox"));
        }

        [Fact]
        public void TheAdditionalMenuOfABinderShowsTheBinderMenuPlugin()
        {
            long userId = _screens.AddUser("editor");
            AddBinder("Contracts", userId, BinderType.Private);

            SettingsScreens.Execute(MyBinders(userId), "ShowAdditionalMenuInBinderCommand");

            // The plugin reports through the panel log as an info message containing "reserved for
            // developers". Other logged messages do not matter here.
            Assert.Contains(_screens.Logged, message => message.StartsWith("Info: ") && message.Contains("reserved for developers"));
        }

        private object Create(string viewModel, long userId)
        {
            // The application agent reports this user as the current user before the view model is
            // created.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            // The short name is prefixed with the binder panel's namespace, so
            // "BindersMyBindersVM" becomes
            // "InformationPanels.InformationPanelBinder.BindersMyBindersVM". The navigation and
            // dialog doubles are passed on to the creation.
            return _screens.Create("InformationPanels.InformationPanelBinder." + viewModel, _navigationManager.Object, _dialogs.Object);
        }

        /// <summary>
        /// My binders as its view shows it: the view reads the responsible users it binds, then
        /// runs the load command. Opened from the binders list, it reads the last updated
        /// documents in the background, on the database context that the next command uses; the
        /// test waits for that task, as a user waits for the list.
        /// </summary>
        private object MyBinders(long userId)
        {
            object myBinders = Create("BindersMyBindersVM", userId);
            // The value read here is discarded. The read stands in for the view binding the
            // property before the load command runs.
            SettingsScreens.Get<object>(myBinders, "DocumentResponsibleUsers");
            // The task field is static. Clearing it stops the wait below from seeing a task left
            // by an earlier view model.
            FieldInfo lastUpdatedDocumentsTask = Field(myBinders, "_lastUpdatedDocumentsTask");
            lastUpdatedDocumentsTask.SetValue(null, null);
            SettingsScreens.Execute(myBinders, "ViewLoadedCommand");
            // With no navigation parameter there is nothing to wait for. Otherwise a null task
            // yields null, which is not true, so the wait goes on until a task is set and has
            // completed.
            WaitUntil(() => _navigationParameter == null || ((Task)lastUpdatedDocumentsTask.GetValue(null))?.IsCompleted == true);
            return myBinders;
        }

        /// <summary>
        /// A new document below the root of the binder's tree, saved with its name, index and
        /// password. Saving refreshes the last updated documents in the background, which the
        /// view model marks as finished in a flag (its ViewUnloaded waits for it too); the test
        /// waits for it before the next command.
        /// </summary>
        private static DocumentItemModel AddDocument(object myBinders, string name, string password)
        {
            // Adding below the root makes the new, still unsaved document current. The test then
            // fills it in through CurrentDocumentItemModel.
            SettingsScreens.Execute(myBinders, "AddNewDocumentCommand", SettingsScreens.Get<DocumentItemModel>(myBinders, "RootDocumentItemModel"));
            var document = SettingsScreens.Get<DocumentItemModel>(myBinders, "CurrentDocumentItemModel");
            document.Name = name;
            // The index is set to the document's name.
            document.Index = name;
            document.Password = password;
            FieldInfo refreshFinished = Field(myBinders, "_lastUpdatedDocumentsTaskFinished");
            // The static flag is reset just before the save. Without this, a true left by an
            // earlier save would end the wait before this save's refresh has run.
            refreshFinished.SetValue(null, false);
            SettingsScreens.Execute(myBinders, "SaveDocumentCommand");
            WaitUntil(() => (bool)refreshFinished.GetValue(null));
            return document;
        }

        /// <summary>
        /// The requests as a requests view shows them: it binds the list, then runs the load command.
        /// </summary>
        private static ObservableCollection<BinderRequestModel> Requests(object requests)
        {
            // The first read stands in for the view binding the list. The list is read again after
            // the load command and returned.
            SettingsScreens.Get<object>(requests, "BinderRequestModels");
            SettingsScreens.Execute(requests, "ViewLoadedCommand");
            return SettingsScreens.Get<ObservableCollection<BinderRequestModel>>(requests, "BinderRequestModels");
        }

        /// <summary>
        /// Only static non-public fields are found. For any other name, GetField returns null, and
        /// the caller's SetValue or GetValue then throws.
        /// </summary>
        private static FieldInfo Field(object viewModel, string name) => viewModel.GetType().GetField(name, BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Polls the condition every 20 ms for at most 10000 ms, which is about 500 checks. It
        /// returns quietly on timeout and leaves the failure to the asserts that follow.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            var stopwatch = Stopwatch.StartNew();
            while (!condition() && stopwatch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// By default this reads the last updated documents list. Any other list of document item
        /// models can be named, and the document names are returned in list order.
        /// </summary>
        private static string[] LastUpdatedDocuments(object myBinders, string list = "LastUpdatedDocumentsItemModels") =>
            SettingsScreens.Get<ObservableCollection<DocumentItemModel>>(myBinders, list).Select(document => document.Name).ToArray();

        /// <summary>
        /// A binder with its owner (a private member too of a private binder) and the root "*" of
        /// its document tree.
        /// </summary>
        private long AddBinder(string name, long ownerId, BinderType binderType)
        {
            using (IDatabaseClient client = _screens.NewClient())
            {
                // The owner is read on this client, so the binder refers to a user that this
                // client tracks.
                User owner = client.GetUserAsync(ownerId).Result;
                // IsPublicBinder is kept in step with BinderType, and a new GUID is made on each
                // call.
                var binder = new CommonLayout.Database.Models.Binder { Name = name, GUID = Guid.NewGuid(), BinderType = binderType, IsPublicBinder = binderType == BinderType.Public, LastUpdatedDate = DateTime.Now };
                binder.Owners.Add(owner);
                // Only a private binder gets its owner as a private member. A public binder gets
                // none from here.
                if (binderType == BinderType.Private)
                {
                    binder.PrivateMembers.Add(owner);
                }
                // The binder is added first, and its ID from the add is the value returned.
                long binderId = client.AddBinderAsync(binder).Result;
                // The root document "*" is attached only after the add. The update below stores
                // it, and the update must report true.
                binder.Document = new Document { Name = "*", GUID = Guid.NewGuid(), Binder = binder, IsEnabled = true, CreatedDate = DateTime.Now };
                Assert.True(client.UpdateBinderAsync(binder).Result);
                return binderId;
            }
        }

        [Fact]
        public void AFolderAttachmentSavedAgainKeepsTheFilesPutIntoItsFolder()
        {
            // The folder attachment is saved once, then edited and saved again under a new name.
            long userId = _screens.AddUser("editor");
            AddBinder("Contracts", userId, BinderType.Private);
            object myBinders = MyBinders(userId);
            AddDocument(myBinders, "Offer", string.Empty);
            SettingsScreens.Execute(myBinders, "AddAttachmentCommand");
            var attachment = SettingsScreens.Get<AttachmentModel>(myBinders, "CurrentAttachmentModel");
            attachment.Name = "Drafts";
            // A FolderCommander attachment is given no path. The saved model's Path below is then
            // used as a folder to write into.
            attachment.FileType = FileType.FolderCommander;
            SettingsScreens.Execute(myBinders, "SaveAttachmentCommand");
            AttachmentModel folder = SettingsScreens.Get<ObservableCollection<AttachmentModel>>(myBinders, "AttachmentModels").Single();
            // The file is put into the folder behind the view model's back, so the second save
            // knows nothing of it.
            string draft = Path.Combine(folder.Path, "draft.txt");
            File.WriteAllText(draft, "first draft");

            // Editing reuses the attachment model from the list and renames it before the second
            // save.
            SettingsScreens.Execute(myBinders, "EditAttachmentCommand", folder);
            folder.Name = "Drafts 2024";
            SettingsScreens.Execute(myBinders, "SaveAttachmentCommand");

            // The file must still be there with its text after the rename is saved.
            Assert.Equal("first draft", File.ReadAllText(draft));
        }

        [Fact]
        public void AnImportedFolderKeepsAllItsFilesAndReadsTheMainFileMarkOfTheExport()
        {
            object myBinders = MyBinders(_screens.AddUser("editor"));
            // The import works on a folder in the working directory. Its files' names carry
            // "__True" or "__False" marks before the extension.
            string folder = Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "Offers__2")).FullName;
            foreach (string file in new[] { "Plan__True.pdf", "Prices__False.pdf", "Terms.pdf" })
            {
                File.WriteAllText(Path.Combine(folder, file), file);
            }

            // What the import dialog hands on: the folder read with no filter of extensions.
            myBinders.GetType().GetField("_dialogResult", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(myBinders, new DialogResultW());
            // DirSearch is called by reflection with the folder's full path, and its result is
            // cast to FileImport.
            var imported = (FileImport)myBinders.GetType().GetMethod("DirSearch").Invoke(myBinders, new object[] { folder });

            // A marked file loses both its mark and its extension, so "Plan__True.pdf" becomes
            // "Plan". The unmarked "Terms.pdf" keeps its full name.
            Assert.Equal(new[] { "Plan", "Prices", "Terms.pdf" }, imported.ChildrenFiles.Select(file => file.Name).OrderBy(name => name));
            // Only the file marked "__True" becomes the main file.
            Assert.Equal(new[] { "Plan" }, imported.ChildrenFiles.Where(file => file.IsMainFile).Select(file => file.Name));
        }

        [Fact]
        public void TheDocumentSearchFiltersByAMonthWithoutAYear()
        {
            long userId = _screens.AddUser("editor");
            AddBinder("Contracts", userId, BinderType.Private);
            object myBinders = MyBinders(userId);
            AddDocument(myBinders, "Offer", string.Empty);
            // An empty search text leaves the month as the only filter.
            SettingsScreens.Set(myBinders, "FindTextBox", string.Empty);
            // The document was just saved, so the current month matches it, whatever the year.
            SettingsScreens.Set(myBinders, "DocumentMonthFilter", new MonthType { MonthNumber = DateTime.Now.Month });
            SettingsScreens.Execute(myBinders, "FindDocumentsCommand");
            Assert.Contains("Offer", SettingsScreens.Get<ObservableCollection<DocumentItemModel>>(myBinders, "FilteredDocumentItemModels").Select(document => document.Name));

            // AddMonths wraps the year, so in December this filters on January, a month with no
            // saved document.
            SettingsScreens.Set(myBinders, "DocumentMonthFilter", new MonthType { MonthNumber = DateTime.Now.AddMonths(1).Month });
            SettingsScreens.Execute(myBinders, "FindDocumentsCommand");
            Assert.Empty(SettingsScreens.Get<ObservableCollection<DocumentItemModel>>(myBinders, "FilteredDocumentItemModels"));
        }

        [Fact]
        public void AServiceUserStaysAMemberOfAPublicBinderHeTriesToLeave()
        {
            // The second user is made with the Service role.
            var userIds = new[] { _screens.AddUser("owner"), _screens.AddUser("service", UserRole.Service) };
            long binderId = AddBinder("Offers", userIds[0], BinderType.Public);
            // After the loop, this holds the service user's view model, since that user comes last
            // in the list.
            object myBinders = null;
            // The owner joins too, because AddBinder puts no one among a public binder's members.
            foreach (long userId in userIds)
            {
                object bindersBinders = Create("BindersBindersVM", userId);
                SettingsScreens.Execute(bindersBinders, "ViewLoadedCommand");
                SettingsScreens.Execute(bindersBinders, "OpenBinderCommand", SettingsScreens.Get<IList<CommonLayout.Database.Models.Binder>>(bindersBinders, "Binders").Single());
                myBinders = MyBinders(userId);
                SettingsScreens.Execute(myBinders, "AddOrRemoveUserFromBinderCommand", myBinders);
            }

            // The service user toggles again, which would make an ordinary member leave.
            SettingsScreens.Execute(myBinders, "AddOrRemoveUserFromBinderCommand", myBinders);

            using (IDatabaseClient client = _screens.NewClient())
            {
                // Both users stay public members. The sorted IDs are compared with the users in
                // the order they were made.
                Assert.Equal(userIds, client.GetBinderAsync(binderId).Result.PublicMembers.Select(user => user.ID).OrderBy(id => id));
            }
        }
    }

    /// <summary>
    /// Records what a plugin logs to the panel.
    /// </summary>
    internal sealed class RecordingLog : IPanelLog
    {
        /// <summary>
        /// Each entry keeps the message and whether it was to be shown in the title panel.
        /// </summary>
        public List<Tuple<string, bool>> Infos { get; } = new List<Tuple<string, bool>>();

        /// <summary>
        /// The exception passed in is not recorded, only the message and the flag.
        /// </summary>
        public void Info(string message, Exception exception = null, bool isShownInTitlePanel = false) => Infos.Add(Tuple.Create(message, isShownInTitlePanel));

        public void Info(string message, bool isShownInTitlePanel = false) => Infos.Add(Tuple.Create(message, isShownInTitlePanel));

        /// <summary>
        /// Any warning or error throws with its message, so a plugin that logs one fails the
        /// calling test.
        /// </summary>
        public void Warning(string message, Exception exception = null, bool isShownInTitlePanel = false) => throw new InvalidOperationException(message);

        public void Warning(string message, bool isShownInTitlePanel = false) => throw new InvalidOperationException(message);

        public void Error(string message, Exception exception = null, bool isShownInTitlePanel = false) => throw new InvalidOperationException(message);

        public void Error(string message, bool isShownInTitlePanel = false) => throw new InvalidOperationException(message);
    }
}
