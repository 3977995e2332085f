using System;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.Tests.Data;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Email
{
    /// <summary>
    /// The e-mail account, permission, signature and contact jobs through the database client the
    /// business layer hands them to, on a SQLite file, with the values their view models pass (the
    /// view models themselves need WPF).
    /// </summary>
    public class EmailSettingsJobsTests : IDisposable
    {
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void AnAccountIsSavedThenGetsASignatureAndAPermission()
        {
            long ownerId = _databases.AddUser("anna");
            long colleagueId = _databases.AddUser("bob");
            long accountId;
            using (IDatabaseClient client = _databases.NewClient())
            {
                // As EmailAccountSettingsVM saves a new account (its passwords are left out: the
                // view model encrypts them with a checksum array that StringOperationHelper rejects).
                User owner = client.GetUserAsync(ownerId).Result;
                var emailAccount = new EmailAccount()
                {
                    EmailSmtp = "anna@example.org", EmailPop = "anna@example.org",
                    CreatedBy = owner, CreatedDate = DateTime.Now, SmtpServer = "smtp.example.org", SmtpServerPort = 465, SmtpServerSslIsEnabled = true,
                    PopServer = "pop.example.org", PopServerPort = 995, PopServerSslIsEnabled = true, GUID = Guid.NewGuid()
                };
                emailAccount.BelongsToUsers.Add(owner);
                emailAccount.EmailFolder = new EmailFolder() { Name = "***", FolderGuid = Guid.NewGuid(), Parent = null, CreatedBy = owner };
                accountId = client.AddEmailAccountAsync(emailAccount).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                EmailAccount account = client.GetEmailAccountAsync(accountId).Result;
                // As EmailSignatureSettingsVM adds a signature and EmailAccountPermissionsVM a permission.
                client.AddEmailAccountSignatureAsync(new EmailAccountSignature()
                {
                    Name = "Short", Text = "Anna Berg", EmailSignatureDefaultType = EmailSignatureDefaultType.IsFirstDefault,
                    EmailAccount = account, EmailAccountId = account.ID, GUID = Guid.NewGuid()
                }).Wait();
                client.AddEmailAccountPermissionAsync(new EmailAccountPermission()
                {
                    User = client.GetUserAsync(colleagueId).Result, EmailPermissionType = EmailPermissionType.Read,
                    EmailAccount = account, EmailAccountId = account.ID, GUID = Guid.NewGuid()
                }).Wait();
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                EmailAccount account = client.GetEmailAccountAsync(accountId).Result;
                Assert.Equal("pop.example.org", account.PopServer);
                Assert.Equal(995, account.PopServerPort);
                Assert.Equal(ownerId, account.CreatedBy.ID);
                var signature = Assert.Single(client.GetEmailAccountSignaturesAsync().Result);
                Assert.Equal(accountId, signature.EmailAccountId);
                Assert.Equal(EmailSignatureDefaultType.IsFirstDefault, signature.EmailSignatureDefaultType);
                var permission = Assert.Single(account.Permissions);
                Assert.Equal(EmailPermissionType.Read, permission.EmailPermissionType);
            }
        }

        [Fact]
        public void AContactIsSavedForTheLoggedUser()
        {
            long ownerId = _databases.AddUser("anna");
            long contactId;
            using (IDatabaseClient client = _databases.NewClient())
            {
                // As EmailContactsVM saves a new contact.
                contactId = client.AddContactAsync(new Contact()
                {
                    ContactType = ContactType.Group, Name = "Suppliers", Email = "orders@example.org", Phone = "+41 44 000 00 00",
                    IsPublic = true, Emails = "a@example.org;b@example.org", Description = "all suppliers", CurrentUserId = ownerId, GUID = Guid.NewGuid()
                }).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                Contact contact = client.GetContactAsync(contactId).Result;
                Assert.Equal("Suppliers", contact.Name);
                Assert.Equal(ContactType.Group, contact.ContactType);
                Assert.Equal("a@example.org;b@example.org", contact.Emails);
                Assert.True(contact.IsPublic);
            }
        }

        [Fact]
        public void TheEmailFoldersOfTheGeneralSettingsAreStoredWithTheUser()
        {
            long userId = _databases.AddUser("anna");
            using (IDatabaseClient client = _databases.NewClient())
            {
                // As EmailGeneralSettingsVM saves the three folders.
                User user = client.GetUserAsync(userId).Result;
                var userSettings = user.GetUserSettings();
                userSettings.EmailArchivPath = "/mail/archiv";
                userSettings.EmailDownloadPath = "/mail/download";
                userSettings.EmailCachePath = "/mail/cache";
                user.SetUserSettings(userSettings);
                Assert.True(client.UpdateUser(user));
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                // EmailVM reads them back this way when it is created.
                var settings = client.GetUserAsync(userId, true).Result.GetUserSettings();
                Assert.Equal("/mail/archiv", settings.EmailArchivPath);
                Assert.Equal("/mail/download", settings.EmailDownloadPath);
                Assert.Equal("/mail/cache", settings.EmailCachePath);
            }
        }

    }
}
