/*
 * Data-access operations on the shared Entity Framework context for year reports, absence
 * requests, absence and presence time bookings, binders, binder requests, documents, versions,
 * attachments, document histories and document comments. The entity sets share one pattern: Add
 * saves and returns the ID, Get finds a row by ID with FirstOrDefault, the list methods call
 * ToList, Update copies values onto the tracked row, and Delete finds the row and removes it.
 * Every method is declared async but awaits nothing, so each one runs to the end synchronously and
 * returns a task that has already finished. All methods share this context's change tracker, so a
 * SaveChanges in any of them also writes changes left pending by earlier calls.
 */
using MySql.Data.EntityFramework;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    internal partial class DatabaseContext : DbContext
    {
        #region YearReports

        public async Task<YearReport> GetUserYearReportAsync(long userYearReportId)
        {
            // This queries the database. If a row with this ID is already tracked, the tracked
            // instance is returned with its in-memory values and is not refreshed. The result is
            // null when no row matches.
            YearReport userYearReport = YearReports.FirstOrDefault(u => u.ID == userYearReportId);

            return userYearReport;
        }

        public async Task<IList<YearReport>> GetUserYearReportsAsync()
        {
            // Returns every year report row. There is no reload option here, so rows tracked
            // earlier keep the values they already had in memory.
            List<YearReport> userYearReports = YearReports.ToList();

            return userYearReports;
        }

        public async Task<bool> UpdateUserYearReportAsync(YearReport yearReport)
        {
            try
            {
                // The lookup attaches the stored row to the tracker, so the values copied below
                // are compared against it when saving.
                YearReport currentUserYearReport = YearReports.FirstOrDefault(u => u.ID == yearReport.ID);
                if (currentUserYearReport != null)
                {
                    // SetValues copies the passed object's scalar properties onto the tracked
                    // entity by property name. It marks only those that differ as modified, so the
                    // UPDATE touches changed columns only. Navigation properties are not copied.
                    Entry(currentUserYearReport).CurrentValues.SetValues(yearReport);
                }
                else
                {
                    // For an unknown ID nothing is saved and false is returned.
                    return false;
                }

                // This also writes any other changes pending in this context, not only this
                // report.
                SaveChanges();
                return true;
            }
            catch
            {
                // Any exception from the query, the copy or the save becomes false, so a caller
                // cannot tell a missing row from a save that threw.
                return false;
            }
        }

        #endregion YearReports

        #region AbsenceRequests

        public async Task<long> AddAbsenceRequestAsync(AbsenceRequest absenceRequest)
        {
            // Add only marks the entity as Added; no row exists until SaveChanges runs.
            AbsenceRequests.Add(absenceRequest);
            SaveChanges();
            // This is read after SaveChanges, so a key the database generates on insert is the
            // value returned.
            return absenceRequest.ID;
        }

        public async Task<bool> DeleteAbsenceRequestAsync(long absenceRequestId)
        {
            // Reading .Result does not block here, because the getter awaits nothing and its task
            // has already finished. There is no try/catch, so an exception from the lookup, Remove
            // or SaveChanges reaches the caller. True therefore means the row was deleted.
            AbsenceRequests.Remove(GetAbsenceRequestAsync(absenceRequestId).Result);
            SaveChanges();
            return true;
        }

        public async Task<AbsenceRequest> GetAbsenceRequestAsync(long absenceRequestId)
        {
            AbsenceRequest absenceRequest = AbsenceRequests.FirstOrDefault(u => u.ID == absenceRequestId);

            return absenceRequest;
        }

        public async Task<IList<AbsenceRequest>> GetAbsenceRequestsAsync(bool reload = false)
        {
            List<AbsenceRequest> absenceRequests = AbsenceRequests.ToList();
            // Saving right after loading writes this context's pending edits first, so the Reload
            // below does not throw them away.
            SaveChanges();

            if (reload)
            {
                foreach (AbsenceRequest absenceRequest in absenceRequests)
                {
                    // Reload re-reads the row and overwrites the tracked values. Without it, rows
                    // tracked earlier keep stale values, because the query does not refresh
                    // entities it already tracks. It costs one extra query per row.
                    Entry(absenceRequest).Reload();
                }
            }

            return absenceRequests;
        }

        public async Task<bool> UpdateAbsenceRequestAsync(AbsenceRequest absenceRequest)
        {
            try
            {
                AbsenceRequest currentAbsenceRequest = AbsenceRequests.FirstOrDefault(u => u.ID == absenceRequest.ID);
                if (currentAbsenceRequest != null)
                {
                    // This uses the same SetValues copy as the other updates, so only the
                    // differing scalar columns are written.
                    Entry(currentAbsenceRequest).CurrentValues.SetValues(absenceRequest);
                }
                else
                {
                    return false;
                }

                SaveChanges();
                return true;
            }
            catch
            {
                // A missing row and a failed save both give false here.
                return false;
            }
        }

        #endregion AbsenceRequests

        #region AbsencePresenceTimeBookings

        public async Task<long> AddAbsencePresenceTimeBookingAsync(AbsencePresenceTimeBooking absencePresenceTimeBooking)
        {
            AbsencePresenceTimeBookings.Add(absencePresenceTimeBooking);
            // The ID is valid only after this save, which also flushes other pending changes.
            SaveChanges();
            return absencePresenceTimeBooking.ID;
        }

        public async Task<bool> DeleteAbsencePresenceTimeBookingAsync(long absencePresenceTimeBookingId)
        {
            // The outcome is the same as in the other deletes: it throws rather than returns false
            // when it cannot delete.
            AbsencePresenceTimeBookings.Remove(GetAbsencePresenceTimeBookingAsync(absencePresenceTimeBookingId).Result);
            SaveChanges();
            return true;
        }

        public async Task<AbsencePresenceTimeBooking> GetAbsencePresenceTimeBookingAsync(long absencePresenceTimeBookingId)
        {
            AbsencePresenceTimeBooking absencePresenceTimeBooking =
                AbsencePresenceTimeBookings.FirstOrDefault(u => u.ID == absencePresenceTimeBookingId);

            return absencePresenceTimeBooking;
        }

        /// <summary>
        /// This method has no SaveChanges call and no reload flag, so it returns tracked instances
        /// as they are.
        /// </summary>
        public async Task<IList<AbsencePresenceTimeBooking>> GetAbsencePresenceTimeBookingsAsync()
        {
            List<AbsencePresenceTimeBooking> absencePresenceTimeBookings = AbsencePresenceTimeBookings.ToList();

            return absencePresenceTimeBookings;
        }

        public async Task<bool> UpdateAbsencePresenceTimeBookingAsync(AbsencePresenceTimeBooking absencePresenceTimeBooking)
        {
            try
            {
                AbsencePresenceTimeBooking currentAbsencePresenceTimeBooking = AbsencePresenceTimeBookings.FirstOrDefault(u => u.ID == absencePresenceTimeBooking.ID);
                if (currentAbsencePresenceTimeBooking != null)
                {
                    // This copies the caller's scalar values onto the tracked booking.
                    Entry(currentAbsencePresenceTimeBooking).CurrentValues.SetValues(absencePresenceTimeBooking);
                }
                else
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

        #endregion AbsencePresenceTimeBookings

        #region Binders

        public async Task<long> AddBinderAsync(Binder binder)
        {
            // The date is set here in local time, so any CreatedDate the caller supplied is
            // overwritten.
            binder.CreatedDate = DateTime.Now;
            Binders.Add(binder);
            SaveChanges();
            return binder.ID;
        }

        /// <summary>
        /// Foreign key checks are switched off so the binder row can be removed while other rows
        /// still reference it. They are switched back on in the finally block, also when the
        /// lookup or SaveChanges throws.
        /// </summary>
        public async Task<bool> DeleteBinderAsync(long binderId)
        {
            // This must come before the try, so the finally block only switches checks back on
            // after they were switched off.
            SetForeignKeyChecks(false);
            try
            {
                // This blocks the calling thread for 500 ms while foreign key checks are already
                // off.
                System.Threading.Thread.Sleep(500);
                Binders.Remove(GetBinderAsync(binderId).Result);
                SaveChanges();
            }
            finally
            {
                SetForeignKeyChecks(true);
            }
            // This line is reached only when the remove and the save did not throw.
            return true;
        }

        public async Task<Binder> GetBinderAsync(long binderId)
        {
            Binder binder = Binders.FirstOrDefault(u => u.ID == binderId);

            return binder;
        }

        public async Task<IList<Binder>> GetBindersAsync(bool reload = false)
        {
            List<Binder> binders = Binders.ToList();
            
            // This flushes pending binder edits so the optional Reload below cannot discard them.
            SaveChanges();

            if (reload)
            {
                foreach (Binder binder in binders)
                {
                    // Each binder gets its own query to refresh values that an earlier load had
                    // cached.
                    Entry(binder).Reload();
                }
            }

            return binders;
        }

        public async Task<bool> UpdateBinderAsync(Binder binder)
        {
            try
            {
                Binder currentBinder = Binders.FirstOrDefault(u => u.ID == binder.ID);
                if (currentBinder != null)
                {
                    // Like the other updates, the caller's object itself is never attached; only
                    // its values are copied.
                    Entry(currentBinder).CurrentValues.SetValues(binder);
                }
                else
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

        #endregion Binders

        #region BinderRequests

        public async Task<long> AddBinderRequestAsync(BinderRequest binderRequest)
        {
            BinderRequests.Add(binderRequest);
            SaveChanges();
            return binderRequest.ID;
        }

        public async Task<bool> DeleteBinderRequestAsync(long binderRequestId)
        {
            // Unlike DeleteBinderAsync, foreign key checks stay on here, so a referenced row makes
            // SaveChanges throw to the caller.
            BinderRequests.Remove(GetBinderRequestAsync(binderRequestId).Result);
            SaveChanges();
            return true;
        }

        public async Task<BinderRequest> GetBinderRequestAsync(long binderRequestId)
        {
            BinderRequest binderRequest = BinderRequests.FirstOrDefault(u => u.ID == binderRequestId);

            return binderRequest;
        }

        public async Task<IList<BinderRequest>> GetBinderRequestsAsync(bool reload = false)
        {
            List<BinderRequest> binderRequests = BinderRequests.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (BinderRequest binderRequest in binderRequests)
                {
                    // Reload discards in-memory values, which is why SaveChanges runs first.
                    Entry(binderRequest).Reload();
                }
            }

            return binderRequests;
        }

        public async Task<bool> UpdateBinderRequestAsync(BinderRequest binderRequest)
        {
            try
            {
                BinderRequest currentBinderRequest = BinderRequests.FirstOrDefault(u => u.ID == binderRequest.ID);
                if (currentBinderRequest != null)
                {
                    // This copies the scalar properties of the passed binder request by name.
                    Entry(currentBinderRequest).CurrentValues.SetValues(binderRequest);
                }
                else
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

        #endregion BinderRequests

        #region Documents

        public async Task<long> AddDocumentAsync(Document document)
        {
            Documents.Add(document);
            SaveChanges();
            return document.ID;
        }

        public async Task<bool> DeleteDocumentAsync(long documentId)
        {
            // A document that other rows still reference can make SaveChanges throw, and that
            // exception reaches the caller.
            Documents.Remove(GetDocumentAsync(documentId).Result);
            SaveChanges();
            return true;
        }

        public async Task<Document> GetDocumentAsync(long documentId, bool reload = false)
        {
            Document document = Documents.FirstOrDefault(u => u.ID == documentId);

            if (reload)
            {
                // Reload requires the ID to exist, because Entry receives whatever FirstOrDefault
                // returned, including null.
                Entry(document).Reload();
            }

            return document;
        }

        public async Task<IList<Document>> GetDocumentsAsync(bool reload = false)
        {
            // With reload false, documents tracked earlier come back with their cached values.
            List<Document> documents = Documents.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (Document document in documents)
                {
                    Entry(document).Reload();
                }
            }

            return documents;
        }

        public async Task<bool> UpdateDocumentAsync(Document document)
        {
            try
            {
                Document currentDocument = Documents.FirstOrDefault(u => u.ID == document.ID);
                if (currentDocument != null)
                {
                    // Unlike the other updates, only Tags is assigned here, and every other
                    // property of the passed document is ignored. The change is picked up when
                    // SaveChanges detects the assignment.
                    currentDocument.Tags = document.Tags;
                }
                else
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

        #endregion Documents

        #region DocumentVersions

        /// <summary>
        /// The entity type is spelled Verssion and stored through the Versions set.
        /// </summary>
        public async Task<long> AddVersionAsync(Verssion version)
        {
            Versions.Add(version);
            SaveChanges();
            return version.ID;
        }

        public async Task<bool> DeleteVersionAsync(long versionId)
        {
            // The lookup runs with reload false, so this removes the tracked instance as it is.
            Versions.Remove(GetVersionAsync(versionId).Result);
            SaveChanges();
            return true;
        }

        public async Task<Verssion> GetVersionAsync(long versionId, bool reload = false)
        {
            Verssion version = Versions.FirstOrDefault(u => u.ID == versionId);
            if (reload)
            {
                // As with documents, a reload needs an existing ID.
                Entry(version).Reload();
            }

            return version;
        }

        public async Task<IList<Verssion>> GetVersionsAsync(bool reload = false)
        {
            List<Verssion> versions = Versions.ToList();
            // This saves pending changes before the optional per-row reload.
            SaveChanges();

            if (reload)
            {
                foreach (Verssion version in versions)
                {
                    Entry(version).Reload();
                }
            }

            return versions;
        }

        public async Task<bool> UpdateVersionAsync(Verssion version)
        {
            try
            {
                Verssion currentVersion = Versions.FirstOrDefault(u => u.ID == version.ID);
                // The missing-row check comes first here; it behaves the same as the if/else form
                // used above.
                if (currentVersion == null)
                {
                    return false;
                }

                // This copies scalar values, then saves in the same try, so a save error also
                // gives false.
                Entry(currentVersion).CurrentValues.SetValues(version);
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion DocumentVersions

        #region Attachments

        public async Task<long> AddAttachmentAsync(Attachment attachment)
        {
            // The attachment stays in Added state until the save on the next line.
            Attachments.Add(attachment);
            SaveChanges();
            return attachment.ID;
        }

        public async Task<bool> DeleteAttachmentAsync(long attachmentId)
        {
            // The result of the attachment lookup is removed directly; no foreign key handling
            // happens here.
            Attachments.Remove(GetAttachmentAsync(attachmentId).Result);
            SaveChanges();
            return true;
        }

        public async Task<Attachment> GetAttachmentAsync(long attachmentId, bool reload = false)
        {
            Attachment attachment = Attachments.FirstOrDefault(u => u.ID == attachmentId);

            if (reload)
            {
                // Reload needs a found attachment, because the entry is built from the lookup
                // result.
                Entry(attachment).Reload();
            }

            return attachment;
        }

        public async Task<IList<Attachment>> GetAttachmentsAsync(bool reload = false)
        {
            List<Attachment> attachments = Attachments.ToList();
            // This flushes pending changes so that Reload does not overwrite unsaved attachment
            // edits.
            SaveChanges();
            if (reload)
            {
                foreach (Attachment attachment in attachments)
                {
                    Entry(attachment).Reload();
                }
            }

            return attachments;
        }

        public async Task<bool> UpdateAttachmentAsync(Attachment attachment)
        {
            try
            {
                Attachment currentAttachment = Attachments.FirstOrDefault(u => u.ID == attachment.ID);
                if (currentAttachment == null)
                {
                    return false;
                }

                // This copies the differing scalar values onto the tracked attachment.
                Entry(currentAttachment).CurrentValues.SetValues(attachment);
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Attachments

        #region DocumentHistory

        public async Task<long> AddDocumentHistoryAsync(DocumentHistory documentHistory)
        {
            // History entries are added like every other entity; nothing here fills in a date or
            // an author.
            DocumentHistories.Add(documentHistory);
            SaveChanges();
            return documentHistory.ID;
        }

        public async Task<bool> DeleteDocumentHistoryAsync(long documentHistoryId)
        {
            // An exception from the lookup, Remove or SaveChanges reaches the caller, so true
            // means the entry was deleted.
            DocumentHistories.Remove(GetDocumentHistoryAsync(documentHistoryId).Result);
            SaveChanges();
            return true;
        }

        public async Task<DocumentHistory> GetDocumentHistoryAsync(long documentHistoryId, bool reload = false)
        {
            DocumentHistory documentHistory = DocumentHistories.FirstOrDefault(u => u.ID == documentHistoryId);

            if (reload)
            {
                // Reload re-reads the entry, and requires that the ID exists.
                Entry(documentHistory).Reload();
            }

            return documentHistory;
        }

        public async Task<IList<DocumentHistory>> GetDocumentHistoriesAsync(bool reload = false)
        {
            List<DocumentHistory> histories = DocumentHistories.ToList();

            // The save before the reload keeps pending history edits from being lost.
            SaveChanges();
            if (reload)
            {
                foreach (DocumentHistory history in histories)
                {
                    Entry(history).Reload();
                }
            }

            return histories;
        }

        public async Task<bool> UpdateDocumentHistoryAsync(DocumentHistory documentHistory)
        {
            try
            {
                DocumentHistory currentDocumentHistory = DocumentHistories.FirstOrDefault(u => u.ID == documentHistory.ID);
                if (currentDocumentHistory == null)
                {
                    return false;
                }

                // This copies the caller's scalar values onto the tracked history row.
                Entry(currentDocumentHistory).CurrentValues.SetValues(documentHistory);
                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion DocumentHistory

        #region DocumentComments

        public async Task<long> AddDocumentCommentAsync(DocumentComment documentComment)
        {
            // A comment's ID becomes available once the save on the next line has run.
            DocumentComments.Add(documentComment);
            SaveChanges();
            return documentComment.ID;
        }

        public async Task<bool> DeleteDocumentCommentAsync(long documentCommentId)
        {
            // This follows the same find-then-remove order as the other deletes.
            DocumentComments.Remove(GetDocumentCommentAsync(documentCommentId).Result);
            SaveChanges();
            return true;
        }

        public async Task<DocumentComment> GetDocumentCommentAsync(long documentCommentId, bool reload = false)
        {
            // Only comments offer no list or update method here; with reload set, the ID must
            // exist.
            DocumentComment documentComment = DocumentComments.FirstOrDefault(u => u.ID == documentCommentId);

            if (reload)
            {
                Entry(documentComment).Reload();
            }

            return documentComment;
        }

        #endregion DocumentComments
    }
}
