/*
 * Provides create, read, update and delete access on this context for Opinion, OpinionAnswer,
 * OpinionVotedMember, EmailAccount, EmailFolder, EmailAccountPermission, EmailMessage,
 * AttachmentEmail and EmailAccountSignature rows, and each entity follows the same pattern over
 * its DbSet. Every method works on the one shared change tracker and calls the synchronous
 * SaveChanges, so changes pending on any entity type are committed by whichever method saves next.
 * The methods are declared async, but the only await is in the Delete methods, which await the
 * matching Get, and that Get finishes synchronously, so each returned task is already complete.
 * Delete relies on Get to fetch the tracked instance it removes. The Update methods check that the
 * ID exists and then save whatever the context already tracks, without copying values from their
 * argument.
 */
using MySql.Data.EntityFramework;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

#pragma warning disable CS1591
namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    internal partial class DatabaseContext : DbContext
    {
        /// <summary>
        /// Looks up one opinion by ID and can refresh it from the database first.
        /// </summary>
        public async Task<Opinion> GetOpinionAsync(long opinionId, bool reload = false)
        {
            // Gives null when no row has this ID; if the entity is already tracked, the tracked
            // instance comes back with its in-memory values, not the stored ones.
            Opinion opinion = Opinions.FirstOrDefault(u => u.ID == opinionId);
            if (reload)
            {
                // Overwrites the tracked values with the database row and discards unsaved edits
                // on this instance; Entry needs a non-null entity, so this step only applies to an
                // ID that exists.
                Entry(opinion).Reload();
            }
            return opinion;
        }

        public async Task<IList<Opinion>> GetOpinionsAsync(bool reload = false)
        {
            // Runs the query at once and loads every opinion row, and an empty table gives an
            // empty list.
            List<Opinion> opinions = Opinions.ToList();
            // Commits pending changes for the whole context, not just opinions, before any reload,
            // so the reload below cannot throw those edits away.
            SaveChanges();
            if (reload)
            {
                // Each Reload is its own database query, so reloading 50 opinions costs 1 list
                // query plus 50 single-row queries.
                foreach (Opinion opinion in opinions)
                {
                    Entry(opinion).Reload();
                }
            }
            return opinions;
        }

        /// <summary>
        /// Returns false when no row has the ID or when anything throws, and true after a
        /// successful save.
        /// </summary>
        public async Task<bool> UpdateOpinionAsync(Opinion opinion)
        {
            try
            {
                // Confirms the row exists; if the caller passes the instance it got from this
                // context, the lookup returns that same tracked object.
                var currentOpinion = Opinions.FirstOrDefault(u => u.ID == opinion.ID);
                if (currentOpinion == null)
                {
                    return false;
                }
                // Saves every tracked change in the context, so the argument's edits persist only
                // if it is the tracked instance; a separate object with the same ID is never
                // attached here.
                SaveChanges();
                return true;
            }
            catch
            {
                // A failed lookup and a failed save both end up here as false, so the caller
                // cannot tell them apart.
                return false;
            }
        }

        /// <summary>
        /// Marks the answer as Added; the ID is read only after SaveChanges, because a key
        /// generated by the database is written back to the entity during the save.
        /// </summary>
        public async Task<long> AddOpinionAnswerAsync(OpinionAnswer opinionAnswer)
        {
            OpinionAnswers.Add(opinionAnswer);
            SaveChanges();
            return opinionAnswer.ID;
        }

        /// <summary>
        /// Returns true only if Remove and SaveChanges do not throw; an unknown ID makes Get return
        /// null, and Remove then gets null instead of a found row.
        /// </summary>
        public async Task<bool> DeleteOpinionAnswerAsync(long opinionAnswerId)
        {
            OpinionAnswers.Remove(await GetOpinionAnswerAsync(opinionAnswerId));
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Same lookup-and-optional-reload pattern as for opinions, applied to answers.
        /// </summary>
        public async Task<OpinionAnswer> GetOpinionAnswerAsync(long opinionAnswerId, bool reload = false)
        {
            OpinionAnswer opinion = OpinionAnswers.FirstOrDefault(u => u.ID == opinionAnswerId);
            if (reload)
            {
                Entry(opinion).Reload();
            }
            return opinion;
        }

        public async Task<IList<OpinionAnswer>> GetOpinionAnswersAsync(bool reload = false)
        {
            // Loads every answer; the list is a snapshot and does not follow later inserts.
            List<OpinionAnswer> opinions = OpinionAnswers.ToList();
            // Saving before the reload loop keeps pending edits, because Reload would otherwise
            // overwrite them with stored values.
            SaveChanges();
            if (reload)
            {
                foreach (OpinionAnswer opinion in opinions)
                {
                    Entry(opinion).Reload();
                }
            }
            return opinions;
        }

        public async Task<bool> UpdateOpinionAnswerAsync(OpinionAnswer opinionAnswer)
        {
            try
            {
                // Existence check only, since the values that get saved come from the change
                // tracker.
                var currentOpinionAnswer = OpinionAnswers.FirstOrDefault(u => u.ID == opinionAnswer.ID);
                if (currentOpinionAnswer == null)
                {
                    return false;
                }
                // Commits all tracked changes, including any on other entity types.
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The returned ID is the key after the insert; with a database-generated key it holds the
        /// default 0 until SaveChanges runs.
        /// </summary>
        public async Task<long> AddOpinionVotedMemberAsync(OpinionVotedMember opinionVotedMember)
        {
            OpinionVotedMembers.Add(opinionVotedMember);
            SaveChanges();
            return opinionVotedMember.ID;
        }

        /// <summary>
        /// Removes the voted-member row found by Get, and fails with an exception rather than
        /// returning false when no row matches.
        /// </summary>
        public async Task<bool> DeleteOpinionVotedMemberAsync(long opinionVotedMemberId)
        {
            OpinionVotedMembers.Remove(await GetOpinionVotedMemberAsync(opinionVotedMemberId));
            SaveChanges();
            return true;
        }

        public async Task<OpinionVotedMember> GetOpinionVotedMemberAsync(long opinionVotedMemberId, bool reload = false)
        {
            // Returns the tracked voted member or null, with no reload unless asked for.
            OpinionVotedMember opinion = OpinionVotedMembers.FirstOrDefault(u => u.ID == opinionVotedMemberId);
            if (reload)
            {
                Entry(opinion).Reload();
            }
            return opinion;
        }

        public async Task<IList<OpinionVotedMember>> GetOpinionVotedMembersAsync(bool reload = false)
        {
            List<OpinionVotedMember> opinions = OpinionVotedMembers.ToList();
            // Flushes pending context-wide changes before the optional per-row reload.
            SaveChanges();
            if (reload)
            {
                foreach (OpinionVotedMember opinion in opinions)
                {
                    Entry(opinion).Reload();
                }
            }
            return opinions;
        }

        public async Task<bool> UpdateOpinionVotedMemberAsync(OpinionVotedMember opinionVotedMember)
        {
            try
            {
                // Finds the existing voted member by ID before saving.
                var currentOpinionVotedMember = OpinionVotedMembers.FirstOrDefault(u => u.ID == opinionVotedMember.ID);
                if (currentOpinionVotedMember == null)
                {
                    return false;
                }
                // Persists whatever changes the tracker detects at this point.
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a new email account and returns its key once the insert has been committed.
        /// </summary>
        public async Task<long> AddEmailAccountAsync(EmailAccount emailAccounts)
        {
            EmailAccounts.Add(emailAccounts);
            SaveChanges();
            return emailAccounts.ID;
        }

        public async Task<bool> DeleteEmailAccountAsync(long emailAccountId)
        {
            // Deletes through the tracked instance returned by Get, so the entity is known to the
            // context before Remove.
            EmailAccounts.Remove(await GetEmailAccountAsync(emailAccountId));
            SaveChanges();
            return true;
        }

        public async Task<EmailAccount> GetEmailAccountAsync(long emailAccountId, bool reload = false)
        {
            // Null for an unknown ID, or else the tracked account, which may hold unsaved
            // in-memory values.
            EmailAccount emailAccount = EmailAccounts.FirstOrDefault(u => u.ID == emailAccountId);
            if (reload)
            {
                Entry(emailAccount).Reload();
            }
            return emailAccount;
        }

        public async Task<IList<EmailAccount>> GetEmailAccountsAsync(bool reload = false)
        {
            // Loads all email accounts in one query.
            List<EmailAccount> emailAccounts = EmailAccounts.ToList();
            // Saving first means reloading cannot lose edits made earlier through this context.
            SaveChanges();
            if (reload)
            {
                foreach (EmailAccount emailAccount in emailAccounts)
                {
                    Entry(emailAccount).Reload();
                }
            }
            return emailAccounts;
        }

        public async Task<bool> UpdateEmailAccountAsync(EmailAccount emailAccount)
        {
            try
            {
                // Checks that the email account exists; the lookup does not merge in the
                // argument's values.
                var currentEmailAccount = EmailAccounts.FirstOrDefault(u => u.ID == emailAccount.ID);
                if (currentEmailAccount == null)
                {
                    return false;
                }
                // Writes the tracked changes; an exception during the save is caught and becomes
                // false.
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Inserts the folder and reads back its key after the save.
        /// </summary>
        public async Task<long> AddEmailFolderAsync(EmailFolder emailFolder)
        {
            EmailFolders.Add(emailFolder);
            SaveChanges();
            return emailFolder.ID;
        }

        public async Task<bool> DeleteEmailFolderAsync(long emailFolderId)
        {
            // Any exception from the lookup, Remove or SaveChanges reaches the caller, because
            // Delete has no try block.
            EmailFolders.Remove(await GetEmailFolderAsync(emailFolderId));
            SaveChanges();
            return true;
        }

        public async Task<EmailFolder> GetEmailFolderAsync(long emailFolderId, bool reload = false)
        {
            // Finds the folder by ID in the database, keeping the tracked copy if there is one.
            EmailFolder emailFolder = EmailFolders.FirstOrDefault(u => u.ID == emailFolderId);
            if (reload)
            {
                Entry(emailFolder).Reload();
            }
            return emailFolder;
        }

        public async Task<IList<EmailFolder>> GetEmailFoldersAsync(bool reload = false)
        {
            // Loads every folder, and the list is empty when none exist.
            List<EmailFolder> emailFolders = EmailFolders.ToList();
            // Commits pending changes so the per-folder reload below starts from saved state.
            SaveChanges();
            if (reload)
            {
                foreach (EmailFolder emailFolder in emailFolders)
                {
                    Entry(emailFolder).Reload();
                }
            }
            return emailFolders;
        }

        public async Task<bool> UpdateEmailFolderAsync(EmailFolder emailFolder)
        {
            try
            {
                // Existence check for the folder before saving.
                var currentEmailFolder = EmailFolders.FirstOrDefault(u => u.ID == emailFolder.ID);
                if (currentEmailFolder == null)
                {
                    return false;
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a permission row and returns its key after the commit.
        /// </summary>
        public async Task<long> AddEmailAccountPermissionAsync(EmailAccountPermission emailAccountPermission)
        {
            EmailAccountPermissions.Add(emailAccountPermission);
            SaveChanges();
            return emailAccountPermission.ID;
        }

        public async Task<bool> DeleteEmailAccountPermissionAsync(long emailAccountPermissionId)
        {
            // Removes the permission that Get found and then commits that single deletion together
            // with any other pending changes.
            EmailAccountPermissions.Remove(await GetEmailAccountPermissionAsync(emailAccountPermissionId));
            SaveChanges();
            return true;
        }

        public async Task<EmailAccountPermission> GetEmailAccountPermissionAsync(long emailAccountPermissionId, bool reload = false)
        {
            // Permission lookup; reload re-reads the stored values over the tracked ones.
            EmailAccountPermission emailAccountPermission = EmailAccountPermissions.FirstOrDefault(u => u.ID == emailAccountPermissionId);
            if (reload)
            {
                Entry(emailAccountPermission).Reload();
            }
            return emailAccountPermission;
        }

        public async Task<IList<EmailAccountPermission>> GetEmailAccountPermissionsAsync(bool reload = false)
        {
            // Loads all permission rows before saving and optionally reloading them.
            List<EmailAccountPermission> emailAccountPermissions = EmailAccountPermissions.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (EmailAccountPermission emailAccountPermission in emailAccountPermissions)
                {
                    Entry(emailAccountPermission).Reload();
                }
            }
            return emailAccountPermissions;
        }

        public async Task<bool> UpdateEmailAccountPermissionAsync(EmailAccountPermission emailAccountPermission)
        {
            try
            {
                // Returns false when no permission has this ID.
                var currentEmailAccountPermission = EmailAccountPermissions.FirstOrDefault(u => u.ID == emailAccountPermission.ID);
                if (currentEmailAccountPermission == null)
                {
                    return false;
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Inserts the message, and its ID is valid only after SaveChanges returns.
        /// </summary>
        public async Task<long> AddEmailMessageAsync(EmailMessage emailMessage)
        {
            EmailMessages.Add(emailMessage);
            SaveChanges();
            return emailMessage.ID;
        }

        public async Task<bool> DeleteEmailMessageAsync(long emailMessageId)
        {
            // A missing message ID sends null to Remove, so the call throws instead of returning
            // false.
            EmailMessages.Remove(await GetEmailMessageAsync(emailMessageId));
            SaveChanges();
            return true;
        }

        public async Task<EmailMessage> GetEmailMessageAsync(long emailMessageId, bool reload = false)
        {
            // Message lookup by ID, optionally refreshed from the database.
            EmailMessage emailMessage = EmailMessages.FirstOrDefault(u => u.ID == emailMessageId);
            if (reload)
            {
                Entry(emailMessage).Reload();
            }
            return emailMessage;
        }

        public async Task<IList<EmailMessage>> GetEmailMessagesAsync(bool reload = false)
        {
            // Loads every message; with reload this costs one extra query per message.
            List<EmailMessage> emailMessages = EmailMessages.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (EmailMessage emailMessage in emailMessages)
                {
                    Entry(emailMessage).Reload();
                }
            }
            return emailMessages;
        }

        public async Task<bool> UpdateEmailMessageAsync(EmailMessage emailMessage)
        {
            try
            {
                // Confirms the message exists before committing tracked changes.
                var currentEmailMessage = EmailMessages.FirstOrDefault(u => u.ID == emailMessage.ID);
                if (currentEmailMessage == null)
                {
                    return false;
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds an attachment row and returns the key assigned on save.
        /// </summary>
        public async Task<long> AddAttachmentEmailAsync(AttachmentEmail attachmentEmail)
        {
            AttachmentEmails.Add(attachmentEmail);
            SaveChanges();
            return attachmentEmail.ID;
        }

        public async Task<bool> DeleteAttachmentEmailAsync(long attachmentEmailId)
        {
            // Deletes the attachment found by Get and commits right away.
            AttachmentEmails.Remove(await GetAttachmentEmailAsync(attachmentEmailId));
            SaveChanges();
            return true;
        }

        public async Task<AttachmentEmail> GetAttachmentEmailAsync(long attachmentEmailId, bool reload = false)
        {
            // Attachment lookup; without reload, a tracked instance keeps its in-memory values.
            AttachmentEmail attachmentEmail = AttachmentEmails.FirstOrDefault(u => u.ID == attachmentEmailId);
            if (reload)
            {
                Entry(attachmentEmail).Reload();
            }
            return attachmentEmail;
        }

        public async Task<IList<AttachmentEmail>> GetAttachmentEmailsAsync(bool reload = false)
        {
            // Loads all attachments and saves pending changes before the optional reload.
            List<AttachmentEmail> attachmentEmails = AttachmentEmails.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (AttachmentEmail attachmentEmail in attachmentEmails)
                {
                    Entry(attachmentEmail).Reload();
                }
            }
            return attachmentEmails;
        }

        public async Task<bool> UpdateAttachmentEmailAsync(AttachmentEmail attachmentEmail)
        {
            try
            {
                // Existence check for the attachment; the catch below turns any failure into
                // false.
                var currentAttachmentEmail = AttachmentEmails.FirstOrDefault(u => u.ID == attachmentEmail.ID);
                if (currentAttachmentEmail == null)
                {
                    return false;
                }
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a signature and returns its key after the insert is committed.
        /// </summary>
        public async Task<long> AddEmailAccountSignatureAsync(EmailAccountSignature emailAccountSignature)
        {
            EmailAccountSignatures.Add(emailAccountSignature);
            SaveChanges();
            return emailAccountSignature.ID;
        }

        public async Task<bool> DeleteEmailAccountSignatureAsync(long emailAccountSignatureId)
        {
            // Removes the signature found by Get; an unknown ID throws rather than returning
            // false.
            EmailAccountSignatures.Remove(await GetEmailAccountSignatureAsync(emailAccountSignatureId));
            SaveChanges();
            return true;
        }

        public async Task<EmailAccountSignature> GetEmailAccountSignatureAsync(long emailAccountSignatureId, bool reload = false)
        {
            // Signature lookup by ID, with the same null-on-missing result as the other Get
            // methods.
            EmailAccountSignature emailAccountSignature = EmailAccountSignatures.FirstOrDefault(u => u.ID == emailAccountSignatureId);
            if (reload)
            {
                Entry(emailAccountSignature).Reload();
            }
            return emailAccountSignature;
        }

        public async Task<IList<EmailAccountSignature>> GetEmailAccountSignaturesAsync(bool reload = false)
        {
            // Loads all signatures and then commits pending context changes before any reload.
            List<EmailAccountSignature> emailAccountSignatures = EmailAccountSignatures.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (EmailAccountSignature emailAccountSignature in emailAccountSignatures)
                {
                    Entry(emailAccountSignature).Reload();
                }
            }
            return emailAccountSignatures;
        }
    }
}
#pragma warning restore CS1591
