/*
 * Runs the e-mail settings view models by name through one SettingsScreens per test. Each test
 * adds users, makes a view model with Create, sets its bound properties and executes its commands,
 * then reads the result back through a view model made anew or through ManageDatabase. Create
 * registers the current user answer before making each view model, so a view model is made for the
 * user passed with it. Screens prepares the remaining application agent answers once per instance,
 * and AddAccount builds on Create to type in an account as its view would.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Email
{
    /// <summary>
    /// The e-mail settings jobs through their view models as the UI container makes them, each
    /// run with the commands and properties that its view binds and read back through a view model
    /// loaded anew or the database.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class EmailSettingsJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test gets its own
        /// screens, and Dispose releases them after that test.
        /// </summary>
        private readonly SettingsScreens _screens = Screens();

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void AnAccountIsSavedAsTypedWithItsPasswordsEncrypted()
        {
            long userId = _screens.AddUser("anna");
            AddAccount(_screens, userId, 110, 25, "secret");

            // The account is read through a newly made account settings view model, so the values
            // come back from storage and not from the view model that saved them; the password
            // shown there equals the typed text.
            EmailAccountModel shown = Assert.Single(SettingsScreens.Get<ObservableCollection<EmailAccountModel>>(Create(_screens, "EmailAccountSettingsVM", userId), "EmailAccountModels"));
            Assert.Equal("secret", shown.PasswordPop);
            Assert.Equal(110, shown.PopServerPort);
            // AddAccount sets no SSL flag, so both flags are expected to stay off after the round
            // trip.
            Assert.False(shown.PopServerSslIsEnabled);
            Assert.False(shown.SmtpServerSslIsEnabled);
            // Read straight from the database, the stored SMTP password differs from the typed
            // text, so it is not kept as typed; .Result blocks until the read is done.
            Assert.NotEqual("secret", _screens.ManageDatabase.GetEmailAccountAsync(shown.ID).Result.PasswordSmtp);
        }

        [Fact]
        public void AColleagueWithAReadPermissionSeesTheAccountButWritesNoMailFromIt()
        {
            long ownerId = _screens.AddUser("anna");
            long colleagueId = _screens.AddUser("bob");
            AddAccount(_screens, ownerId, 110, 25, "secret");
            object permissions = Create(_screens, "EmailAccountPermissionsVM", ownerId);
            SettingsScreens.Execute(permissions, "ViewLoadedCommand");
            // AddCommand and SaveCommand of these views take a new ListView as their parameter.
            SettingsScreens.Execute(permissions, "AddCommand", new ListView());
            var permission = SettingsScreens.Get<EmailAccountPermissionModel>(permissions, "EmailAccountPermissionModel");
            // SystemUsers holds members whose Value is a User, so the colleague is found by ID and
            // its Value is cast back to set the permission's user.
            permission.User = (User)SettingsScreens.Get<ObservableCollection<EnumEnumerationMember>>(permissions, "SystemUsers").Single(user => ((User)user.Value).ID == colleagueId).Value;
            permission.EmailPermissionType = EmailPermissionType.Read;
            SettingsScreens.Execute(permissions, "SaveCommand", new ListView());

            // Create answers the current user with the colleague, so the e-mail view loads as the
            // colleague sees it.
            object email = Create(_screens, "EmailVM", colleagueId);
            SettingsScreens.Execute(email, "ViewLoadedCommand");
            // Exactly one account is offered to the colleague, the owner's, shown by its address
            // in Description.
            Assert.Equal("anna@example.org", Assert.Single(SettingsScreens.Get<List<EnumEnumerationMember>>(email, "UserEmailAccountsList")).Description);
            // A Read permission is expected to leave mail writing off.
            Assert.False(SettingsScreens.Get<bool>(email, "UserCanEditMail"));
        }

        [Fact]
        public void AContactIsSavedAndListedAgain()
        {
            long userId = _screens.AddUser("anna");
            object contacts = Create(_screens, "EmailContactsVM", userId);
            // The view binds the owners before it loads.
            SettingsScreens.Get<object>(contacts, "OwnerModels");
            SettingsScreens.Execute(contacts, "ViewLoadedCommand");
            SettingsScreens.Execute(contacts, "AddCommand", new ListView());
            var contact = SettingsScreens.Get<ContactModel>(contacts, "ContactModel");
            contact.ContactType = ContactType.Group;
            contact.Name = "Suppliers";
            contact.Email = "orders@example.org";
            // A group contact carries its members in Emails as one text separated by semicolons.
            contact.Emails = "a@example.org;b@example.org";
            contact.IsPublic = true;
            SettingsScreens.Execute(contacts, "SaveCommand", new ListView());

            contacts = Create(_screens, "EmailContactsVM", userId);
            SettingsScreens.Execute(contacts, "ViewLoadedCommand");
            ContactModel shown = Assert.Single(SettingsScreens.Get<ObservableCollection<ContactModel>>(contacts, "ContactModels"));
            Assert.Equal("Suppliers", shown.Name);
            Assert.Equal(ContactType.Group, shown.ContactType);
            // Splitting on spaces and semicolons and dropping empty entries lets the check hold
            // whatever separator spacing the stored list comes back with.
            Assert.Equal(new[] { "a@example.org", "b@example.org" }, shown.Emails.Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void TheEmailFoldersOfTheGeneralSettingsAreKept()
        {
            long userId = _screens.AddUser("anna");
            object settings = Create(_screens, "EmailGeneralSettingsVM", userId);
            SettingsScreens.Execute(settings, "ViewLoadedCommand");
            // The folders are set through the text-box properties that the view binds; this
            // SaveCommand takes no parameter.
            SettingsScreens.Set(settings, "PathToEmailArchivTextBox", "/mail/archiv");
            SettingsScreens.Set(settings, "DownloadPathTextBox", "/mail/download");
            SettingsScreens.Set(settings, "CachePathTextBox", "/mail/cache");
            SettingsScreens.Execute(settings, "SaveCommand");

            // A new view model has to load the stored folders, so the check shows they were kept
            // and not just held in memory.
            settings = Create(_screens, "EmailGeneralSettingsVM", userId);
            SettingsScreens.Execute(settings, "ViewLoadedCommand");
            Assert.Equal("/mail/archiv", SettingsScreens.Get<string>(settings, "PathToEmailArchivTextBox"));
            Assert.Equal("/mail/download", SettingsScreens.Get<string>(settings, "DownloadPathTextBox"));
            Assert.Equal("/mail/cache", SettingsScreens.Get<string>(settings, "CachePathTextBox"));
        }

        [Fact]
        public void ARuleIsKeptEncryptedInTheUserSettingsAndListedAgain()
        {
            long userId = _screens.AddUser("anna");
            AddAccount(_screens, userId, 110, 25, "secret");
            object rules = Create(_screens, "EmailRulesSettingsVM", userId);
            SettingsScreens.Execute(rules, "ViewLoadedCommand");
            // CurrentEmailRulesFilter is read as dynamic, so FilterName and FindTextEmailFromBox
            // are bound at run time without naming the filter's type.
            dynamic rule = SettingsScreens.Get<object>(rules, "CurrentEmailRulesFilter");
            rule.FilterName = "Newsletters";
            rule.FindTextEmailFromBox = "news@example.org";
            SettingsScreens.Execute(rules, "AddSaveTaskFilterCommand");

            // The raw rules JSON in the user settings must not contain the typed sender text, so
            // the rule is not stored as plain text.
            Assert.DoesNotContain("news@example.org", _screens.ManageDatabase.GetUserAsync(userId, true).Result.GetUserSettings().EmailFilterIncomingRulesSettingsJSON);
            rules = Create(_screens, "EmailRulesSettingsVM", userId);
            SettingsScreens.Execute(rules, "ViewLoadedCommand");
            // A newly loaded rules view still lists the one rule by its name, so the stored form
            // can be read back.
            Assert.Equal("Newsletters", Assert.Single(SettingsScreens.Get<ObservableCollection<EmailFilterModel>>(rules, "EmailRuleFiltersModels")).FilterName);
        }

        /// <summary>
        /// The program's start for the e-mail view models: the application agent answers the
        /// common lock, the folders of the e-mail accounts under the working directory and a
        /// navigation panel.
        /// </summary>
        internal static SettingsScreens Screens()
        {
            var screens = new SettingsScreens();
            // One lock object is answered every time, so all view models made from these screens
            // share the same lock.
            object commonLock = new object();
            // The accounts folder is the current directory, the first argument and
            // "EmailAccounts": an argument "x" gives <current>/x/EmailAccounts; a null argument
            // becomes "", which Path.Combine skips instead of throwing, giving
            // <current>/EmailAccounts. An account folder name is "ea" followed by its argument,
            // e.g. 7 gives "ea7".
            screens.ApplicationAgent.Answer("get_CommonLock", arguments => commonLock)
                .Answer("get_NavigationPanel", arguments => new UserControl())
                .Answer("PathToEmailAccountsMainDirectoryName", arguments => Path.Combine(Environment.CurrentDirectory, (string)arguments[0] ?? "", "EmailAccounts"))
                .Answer("EmailAccountFolderName", arguments => "ea" + arguments[0]);
            return screens;
        }

        internal static object Create(SettingsScreens screens, string viewModel, long userId)
        {
            // The answer is registered before the view model is made, so the view model made next
            // sees this user.
            screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            // The name is completed under the e-mail panel's namespace, e.g. "EmailVM" becomes
            // "InformationPanels.InformationPanelEmail.EmailVM".
            return screens.Create("InformationPanels.InformationPanelEmail." + viewModel);
        }

        /// <summary>
        /// Adds an account of the user in the account settings, with POP3 and SMTP on 127.0.0.1
        /// and SSL off, as typed into its view.
        /// </summary>
        internal static void AddAccount(SettingsScreens screens, long userId, int popServerPort, int smtpServerPort, string password)
        {
            object settings = Create(screens, "EmailAccountSettingsVM", userId);
            // After AddCommand the form's EmailAccountModel is the one that SaveCommand stores, so
            // the fields are typed into it.
            SettingsScreens.Execute(settings, "AddCommand", new ListView());
            var account = SettingsScreens.Get<EmailAccountModel>(settings, "EmailAccountModel");
            // POP3 and SMTP get the same address, password and server; only the ports differ by
            // argument.
            account.EmailSmtp = account.EmailPop = "anna@example.org";
            account.PasswordSmtp = account.PasswordPop = password;
            account.SmtpServer = account.PopServer = "127.0.0.1";
            account.SmtpServerPort = smtpServerPort;
            account.PopServerPort = popServerPort;
            SettingsScreens.Execute(settings, "SaveCommand", new ListView());
        }

        [Fact]
        public void TheOwnersOfAContactHiddenByTheOwnerSearchAreKept()
        {
            long userId = _screens.AddUser("anna");
            // A second user gives the contact two owners to choose.
            _screens.AddUser("bob");
            object contacts = Create(_screens, "EmailContactsVM", userId);
            SettingsScreens.Get<object>(contacts, "OwnerModels");
            SettingsScreens.Execute(contacts, "ViewLoadedCommand");
            SettingsScreens.Execute(contacts, "AddCommand", new ListView());
            var contact = SettingsScreens.Get<ContactModel>(contacts, "ContactModel");
            contact.Name = "Suppliers";
            contact.Emails = "orders@example.org";
            // ToList copies the two chosen owners first, so the loop does not enumerate
            // OwnerModels while AddOwnerToBinderCommand runs.
            foreach (var owner in SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Models.User>>(contacts, "OwnerModels").Where(user => user.FirstName == "anna" || user.FirstName == "bob").ToList())
            {
                SettingsScreens.Execute(contacts, "AddOwnerToBinderCommand", owner);
            }
            // The owner search is typed after both owners are bound and matches only one of them;
            // the save is expected to keep both owners regardless.
            SettingsScreens.Set(contacts, "FindOwnerTextBox", "bob");
            SettingsScreens.Execute(contacts, "SaveCommand", new ListView());

            // Logins are ordered before comparing, so the order in which owners are stored does
            // not matter.
            Assert.Equal(new[] { "anna", "bob" }, _screens.ManageDatabase.GetContactsAsync(true).Result.Single().OwnsEmails.Select(user => user.Login).OrderBy(login => login));
        }
    }
}
