using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.Data;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Email
{
    /// <summary>
    /// The e-mail settings jobs through the database manager of the program's start, called as
    /// their view models call it and with the values they pass (the view models need WPF).
    /// </summary>
    public class EmailSettingsJobsTests : IDisposable
    {
        private readonly ProgramStart _start = new ProgramStart();

        private IManageDatabase ManageDatabase => _start.ManageDatabase;

        public void Dispose() => _start.Dispose();

        [Fact]
        public void AnAccountGetsASignatureAndAPermissionThatTheMailClientReads()
        {
            long ownerId = _start.AddUser("anna");
            long colleagueId = _start.AddUser("bob");
            long accountId = EmailAccountOfTheSettings.Save(ManageDatabase, ownerId, "pop.example.org", 995, "secret");
            EmailAccount account = ManageDatabase.GetEmailAccountAsync(accountId).Result;

            // As EmailSignatureSettingsVM and EmailAccountPermissionsVM save them.
            ManageDatabase.AddEmailAccountSignatureAsync(new EmailAccountSignature()
            {
                Name = "Short", Text = "Anna Berg", EmailSignatureDefaultType = EmailSignatureDefaultType.IsFirstDefault,
                EmailAccount = account, EmailAccountId = account.ID, GUID = Guid.NewGuid()
            }).Wait();
            ManageDatabase.AddEmailAccountPermissionAsync(new EmailAccountPermission()
            {
                User = ManageDatabase.GetUserAsync(colleagueId).Result, EmailPermissionType = EmailPermissionType.Read,
                EmailAccount = account, EmailAccountId = account.ID, GUID = Guid.NewGuid()
            }).Wait();

            // EmailVM.InitializeSignatures offers the signatures of the account the mail is sent from.
            EmailAccount listed = EmailAccountOfTheSettings.Read(ManageDatabase, ownerId, accountId);
            var signature = Assert.Single(listed.Signatures);
            Assert.Equal("Anna Berg", signature.Text);
            Assert.Equal(EmailSignatureDefaultType.IsFirstDefault, signature.EmailSignatureDefaultType);
            var permission = Assert.Single(listed.Permissions);
            Assert.Equal(colleagueId, permission.User.ID);
            Assert.Equal(EmailPermissionType.Read, permission.EmailPermissionType);
        }

        [Fact]
        public void AContactIsSavedForTheLoggedUser()
        {
            long ownerId = _start.AddUser("anna");
            // As EmailContactsVM saves a new contact.
            long contactId = ManageDatabase.AddContactAsync(new Contact()
            {
                ContactType = ContactType.Group, Name = "Suppliers", Email = "orders@example.org", Phone = "+41 44 000 00 00",
                IsPublic = true, Emails = "a@example.org;b@example.org", Description = "all suppliers", CurrentUserId = ownerId, GUID = Guid.NewGuid()
            }).Result;

            // EmailContactsVM lists the public groups and persons.
            Contact contact = ManageDatabase.GetContactsAsync(true).Result.Single(x => x.ID == contactId);
            Assert.Equal("Suppliers", contact.Name);
            Assert.Equal(ContactType.Group, contact.ContactType);
            Assert.Equal("a@example.org;b@example.org", contact.Emails);
        }

        [Fact]
        public void TheEmailFoldersOfTheGeneralSettingsAreStoredWithTheUser()
        {
            long userId = _start.AddUser("anna");
            // As EmailGeneralSettingsVM saves the three folders; EmailVM reads them when it is created.
            UserSettings settings = SaveUserSettings(userId, userSettings =>
            {
                userSettings.EmailArchivPath = "/mail/archiv";
                userSettings.EmailDownloadPath = "/mail/download";
                userSettings.EmailCachePath = "/mail/cache";
            });

            Assert.Equal("/mail/archiv", settings.EmailArchivPath);
            Assert.Equal("/mail/download", settings.EmailDownloadPath);
            Assert.Equal("/mail/cache", settings.EmailCachePath);
        }

        [Fact]
        public void ARuleIsKeptEncryptedInTheUserSettingsAndReadBackForTheIncomingMail()
        {
            long userId = _start.AddUser("anna");
            // As EmailRulesSettingsVM.AddSaveTaskFilterCommandExecute saves a rule; EmailVM reads
            // the rules when it is created and applies them to each fetched mail.
            UserSettings settings = SaveUserSettings(userId, userSettings => userSettings.SetEmailFilterIncomingRulesSettings(new List<Rule>()
            {
                new Rule() { FilterName = "Newsletters", FindTextEmailFromBox = "news@example.org", EmailRulesFolderFilterType = EmailFolderType.Spam, EmailAccountID = 7 }
            }));

            Assert.DoesNotContain("news@example.org", settings.EmailFilterIncomingRulesSettingsJSON);
            Rule rule = Assert.Single(settings.GetEmailFilterIncomingRulesSettings<Rule>());
            Assert.Equal("Newsletters", rule.FilterName);
            Assert.Equal("news@example.org", rule.FindTextEmailFromBox);
            Assert.Equal(EmailFolderType.Spam, rule.EmailRulesFolderFilterType);
            Assert.Equal(7, rule.EmailAccountID);
        }

        /// <summary>
        /// As the settings view models save the user's settings: changed, put back on the user and
        /// written through UpdateUser. Returns them as they are read anew.
        /// </summary>
        private UserSettings SaveUserSettings(long userId, Action<UserSettings> change)
        {
            User user = ManageDatabase.GetUserAsync(userId).Result;
            UserSettings userSettings = user.GetUserSettings();
            change(userSettings);
            user.SetUserSettings(userSettings);
            Assert.True(ManageDatabase.UpdateUser(user));
            return ManageDatabase.GetUserAsync(userId, true).Result.GetUserSettings();
        }

        /// <summary>
        /// The members of the e-mail filter that a rule sets and the incoming mail reads (the
        /// filter's own type holds a WPF brush, which Mono can't load).
        /// </summary>
        private sealed class Rule
        {
            public string FilterName { get; set; }

            public string FindTextEmailFromBox { get; set; }

            public EmailFolderType? EmailRulesFolderFilterType { get; set; }

            public long EmailAccountID { get; set; }
        }
    }
}
