using System;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Email
{
    /// <summary>
    /// An e-mail account as EmailAccountSettingsVM.SaveCommandExecute saves a new one, and as the
    /// e-mail view model reads it back.
    /// </summary>
    internal static class EmailAccountOfTheSettings
    {
        /// <summary>
        /// The checksums that EmailAccountSettingsVM encrypts the passwords with and EmailVM decrypts them with.
        /// </summary>
        public static readonly int[] Checksums = { 135748, 1748, 28448, 138578, 1444874, 955785 };

        public static long Save(IManageDatabase manageDatabase, long ownerId, string popServer, int popServerPort, string password)
        {
            User owner = manageDatabase.GetUserAsync(ownerId).Result;
            var emailAccount = new EmailAccount()
            {
                EmailSmtp = "anna@example.org", PasswordSmtp = StringOperationHelper.EncryptWithDefaultPublicKey(password, Checksums),
                EmailPop = "anna@example.org", PasswordPop = StringOperationHelper.EncryptWithDefaultPublicKey(password, Checksums),
                LastSynchronisedDate = DateTime.Now, CreatedBy = owner, CreatedDate = DateTime.Now,
                SmtpServer = "smtp.example.org", SmtpServerPort = 465, SmtpServerSslIsEnabled = true,
                PopServer = popServer, PopServerPort = popServerPort, PopServerSslIsEnabled = false, GUID = Guid.NewGuid()
            };
            emailAccount.BelongsToUsers.Add(owner);
            emailAccount.EmailFolder = new EmailFolder() { Name = "***", FolderGuid = Guid.NewGuid(), Parent = null, CreatedBy = owner };
            return manageDatabase.AddEmailAccountAsync(emailAccount).Result;
        }

        /// <summary>
        /// The account as EmailVM lists it: among the logged user's accounts, read anew.
        /// </summary>
        public static EmailAccount Read(IManageDatabase manageDatabase, long ownerId, long emailAccountId)
        {
            foreach (EmailAccount emailAccount in manageDatabase.GetUserAsync(ownerId, true).Result.EmailAccounts)
            {
                if (emailAccount.ID == emailAccountId)
                {
                    return emailAccount;
                }
            }

            return null;
        }
    }
}
