/*
 * Provides create, read, update and delete operations over the year-report, absence, binder,
 * document, Verssion, attachment, history and comment sets of one Entity Framework context, and
 * exposes them through IDatabaseClient. Every method is marked async but awaits nothing, so the
 * work runs synchronously on the caller's thread and the returned task is already complete. All
 * methods share the context's change tracker: adds, edits and removes are staged there and written
 * by SaveChanges. The add, delete and update methods call SaveChanges, and so do several list
 * readers. Because the tracker is shared, an update whose save fails leaves its copied values
 * staged, and the next method that saves will write them.
 */
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using SQLite.CodeFirst;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseSQLite
{
    partial class DatabaseSQLiteContext : DatabaseMySQL.DatabaseContext, IDatabaseClient
    {
        #region YearReports
        /// <summary>
        /// Queries the database by primary key through FirstOrDefault; an unknown ID yields null
        /// rather than an exception.
        /// </summary>
        public async Task<YearReport> GetUserYearReportAsync(long userYearReportId)
        {
            return YearReports.FirstOrDefault(u => u.ID.Equals(userYearReportId));
        }
        public async Task<IList<YearReport>> GetUserYearReportsAsync()
        {
            // Loads the whole set in one query with no save and no reload, so rows this context
            // already tracks come back with their cached in-memory values.
            return YearReports.ToList();
        }
        public async Task<bool> UpdateUserYearReportAsync(YearReport yearReport)
        {
            // Any exception, whether from the lookup, the value copy or the save, becomes false
            // and carries no detail to the caller.
            try
            {
                // The stored row is fetched so its values can be overwritten in place; the
                // argument is never attached, so a detached or newly built object that carries an
                // existing ID is enough.
                YearReport currentUserYearReport = YearReports.FirstOrDefault(u => u.ID.Equals(yearReport.ID));
                if (currentUserYearReport != null)
                {
                    // SetValues copies each property of the argument whose name matches a scalar
                    // property of the tracked row and marks only changed ones as modified;
                    // navigation properties are not copied, so related rows stay as they are.
                    this.Entry(currentUserYearReport).CurrentValues.SetValues(yearReport);
                }
                else
                {
                    return false;
                }
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region AbsenceRequest
        /// <summary>
        /// The entity is added and saved at once. ID is read only after SaveChanges, so any key the
        /// database generated on insert has already been written back to the object.
        /// </summary>
        public async Task<long> AddAbsenceRequestAsync(AbsenceRequest absenceRequest)
        {
            this.AbsenceRequests.Add(absenceRequest);
            this.SaveChanges();
            return absenceRequest.ID;
        }
        public async Task<bool> DeleteAbsenceRequestAsync(long absenceRequestId)
        {
            // The lookup task is already complete because GetAbsenceRequestAsync awaits nothing,
            // so .Result does not block. When no row has the ID, null is passed to Remove and the
            // resulting exception reaches the caller instead of a false result; true follows only
            // a successful save.
            this.AbsenceRequests.Remove(this.GetAbsenceRequestAsync(absenceRequestId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<AbsenceRequest> GetAbsenceRequestAsync(long absenceRequestId)
        {
            return AbsenceRequests.FirstOrDefault(u => u.ID.Equals(absenceRequestId));
        }
        public async Task<IList<AbsenceRequest>> GetAbsenceRequestsAsync(bool reload = false)
        {
            // Rows are read first, then SaveChanges writes anything staged in the shared context,
            // such as values left by an earlier update whose save failed. Saving before any reload
            // matters, because Reload would otherwise replace those pending edits with database
            // values.
            List<AbsenceRequest> absenceRequests = AbsenceRequests.ToList();
            this.SaveChanges();
            if (reload)
            {
                foreach (var absenceRequest in absenceRequests)
                {
                    // Reload is needed because a query returns the instance this context already
                    // tracks without refreshing its values, so changes written by another context
                    // or process would stay invisible without it.
                    this.Entry(absenceRequest).Reload();
                }
            }
            return absenceRequests;
        }
        public async Task<bool> UpdateAbsenceRequestAsync(AbsenceRequest absenceRequest)
        {
            try
            {
                AbsenceRequest currentAbsenceRequest = AbsenceRequests.FirstOrDefault(u => u.ID.Equals(absenceRequest.ID));
                if (currentAbsenceRequest != null)
                {
                    this.Entry(currentAbsenceRequest).CurrentValues.SetValues(absenceRequest);
                }
                else
                {
                    return false;
                }
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region AbsencePresenceTimeBooking
        public async Task<long> AddAbsencePresenceTimeBookingAsync(AbsencePresenceTimeBooking absencePresenceTimeBooking)
        {
            // As with the other add methods, the ID returned is the one present on the object
            // after the save.
            this.AbsencePresenceTimeBookings.Add(absencePresenceTimeBooking);
            this.SaveChanges();
            return absencePresenceTimeBooking.ID;
        }
        public async Task<bool> DeleteAbsencePresenceTimeBookingAsync(long absencePresenceTimeBookingId)
        {
            // Same flow as the other deletes: an unknown ID passes null to Remove, which throws
            // instead of returning false.
            this.AbsencePresenceTimeBookings.Remove(this.GetAbsencePresenceTimeBookingAsync(absencePresenceTimeBookingId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<AbsencePresenceTimeBooking> GetAbsencePresenceTimeBookingAsync(long absencePresenceTimeBookingId)
        {
            return AbsencePresenceTimeBookings.FirstOrDefault(u => u.ID.Equals(absencePresenceTimeBookingId));
        }
        public async Task<IList<AbsencePresenceTimeBooking>> GetAbsencePresenceTimeBookingsAsync()
        {
            // This reader neither saves nor reloads, so tracked bookings keep their cached values,
            // and staged edits remain unsaved after it returns.
            return AbsencePresenceTimeBookings.ToList();
        }
        public async Task<bool> UpdateAbsencePresenceTimeBookingAsync(AbsencePresenceTimeBooking absencePresenceTimeBooking)
        {
            try
            {
                // A missing row ends in false before anything is copied or saved.
                AbsencePresenceTimeBooking currentAbsencePresenceTimeBooking = AbsencePresenceTimeBookings.FirstOrDefault(u => u.ID.Equals(absencePresenceTimeBooking.ID));
                if (currentAbsencePresenceTimeBooking != null)
                {
                    this.Entry(currentAbsencePresenceTimeBooking).CurrentValues.SetValues(absencePresenceTimeBooking);
                }
                else
                {
                    return false;
                }
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region Binder
        public async Task<long> AddBinderAsync(Binder binder)
        {
            // CreatedDate is stamped with local time on every add and overwrites any value the
            // caller set. Later updates through UpdateBinderAsync copy whatever CreatedDate the
            // argument carries, so callers must keep the stored value on the object they pass.
            binder.CreatedDate = System.DateTime.Now;
            this.Binders.Add(binder);
            this.SaveChanges();
            return binder.ID;
        }
        public async Task<bool> DeleteBinderAsync(long binderId)
        {
            this.Binders.Remove(this.GetBinderAsync(binderId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<Binder> GetBinderAsync(long binderId)
        {
            return Binders.FirstOrDefault(u => u.ID.Equals(binderId));
        }
        public async Task<IList<Binder>> GetBindersAsync(bool reload = false)
        {
            // Same read, save, then optional reload sequence as the absence request reader.
            List<Binder> binders = Binders.ToList();
            this.SaveChanges();
            if (reload)
            {
                foreach (var binder in binders)
                {
                    this.Entry(binder).Reload();
                }
            }
            return binders;
        }
        public async Task<bool> UpdateBinderAsync(Binder binder)
        {
            try
            {
                Binder currentBinder = Binders.FirstOrDefault(u => u.ID.Equals(binder.ID));
                if (currentBinder != null)
                {
                    // The argument's CreatedDate is copied here along with every other matching
                    // scalar value.
                    this.Entry(currentBinder).CurrentValues.SetValues(binder);
                }
                else
                {
                    return false;
                }
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region BinderRequest
        public async Task<long> AddBinderRequestAsync(BinderRequest binderRequest)
        {
            this.BinderRequests.Add(binderRequest);
            this.SaveChanges();
            return binderRequest.ID;
        }
        public async Task<bool> DeleteBinderRequestAsync(long binderRequestId)
        {
            // Relies on GetBinderRequestAsync finishing synchronously so that .Result returns at
            // once.
            this.BinderRequests.Remove(this.GetBinderRequestAsync(binderRequestId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<BinderRequest> GetBinderRequestAsync(long binderRequestId)
        {
            return BinderRequests.FirstOrDefault(u => u.ID.Equals(binderRequestId));
        }
        public async Task<IList<BinderRequest>> GetBinderRequestsAsync(bool reload = false)
        {
            // Saving before the optional reload keeps staged edits from being discarded by Reload.
            List<BinderRequest> binderRequests = BinderRequests.ToList();
            this.SaveChanges();
            if (reload)
            {
                foreach (var binderRequest in binderRequests)
                {
                    this.Entry(binderRequest).Reload();
                }
            }
            return binderRequests;
        }
        public async Task<bool> UpdateBinderRequestAsync(BinderRequest binderRequest)
        {
            try
            {
                // Matches on ID only; when no row has that ID, the method returns false without
                // saving.
                BinderRequest currentBinderRequest = BinderRequests.FirstOrDefault(u => u.ID.Equals(binderRequest.ID));
                if (currentBinderRequest != null)
                {
                    this.Entry(currentBinderRequest).CurrentValues.SetValues(binderRequest);
                }
                else
                {
                    return false;
                }
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region Document
        public async Task<long> AddDocumentAsync(Document document)
        {
            // The new document's ID is read after the save so that a generated key is present.
            this.Documents.Add(document);
            this.SaveChanges();
            return document.ID;
        }
        public async Task<bool> DeleteDocumentAsync(long documentId)
        {
            // The lookup runs without reload, so the row removed is the tracked instance, whatever
            // its cached values are.
            this.Documents.Remove(this.GetDocumentAsync(documentId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<Document> GetDocumentAsync(long documentId, bool reload = false)
        {
            // Without reload, an unknown ID returns null. With reload set, that null reaches
            // Entry, which throws, so reload is only usable for IDs known to exist.
            Document document = Documents.FirstOrDefault(u => u.ID.Equals(documentId));
            if (reload)
            {
                this.Entry(document).Reload();
            }
            return document;
        }
        public async Task<IList<Document>> GetDocumentsAsync(bool reload = false)
        {
            // Returns null, not an empty list, when the set has no rows, so callers must check for
            // null before iterating. Any and ToList each send their own query, so the result
            // reflects the table as it was at the second query.
            if (Documents != null && Documents.Any())
            {
                var documents = Documents?.ToList();
                // Reached only when rows exist; an empty set returns before this save, so staged
                // edits are not written on that path.
                this.SaveChanges();
                if (reload)
                {
                    foreach (var document in documents)
                    {
                        // Each reload replaces the tracked document's values with the database
                        // row, after the save above has written any pending edits.
                        this.Entry(document).Reload();
                    }
                }
                return documents;
            }
            return null;
        }
        public async Task<bool> UpdateDocumentAsync(Document document)
        {
            try
            {
                // A missing document ends in false and saves nothing.
                Document currentDocument = Documents.FirstOrDefault(u => u.ID.Equals(document.ID));
                if (currentDocument != null)
                {
                    // Only Tags is copied onto the stored document, and every other property of
                    // the argument is ignored. This differs from the other update methods, which
                    // copy all matching values.
                    currentDocument.Tags = document.Tags;
                }
                else
                {
                    return false;
                }
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region Version
        public async Task<long> AddVersionAsync(Verssion version)
        {
            // After the save, the returned ID is the key held by the Verssion object.
            this.Versions.Add(version);
            this.SaveChanges();
            return version.ID;
        }
        public async Task<bool> DeleteVersionAsync(long versionId)
        {
            // An unknown ID gives Remove a null argument, and the exception propagates instead of
            // a false result.
            this.Versions.Remove(this.GetVersionAsync(versionId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<Verssion> GetVersionAsync(long versionId, bool reload = false)
        {
            // Single lookup by key; with reload set, a missing row makes Entry throw instead of
            // returning null.
            Verssion version = Versions.FirstOrDefault(u => u.ID.Equals(versionId));
            if (reload)
            {
                this.Entry(version).Reload();
            }
            return version;
        }
        public async Task<IList<Verssion>> GetVersionsAsync(bool reload = false)
        {
            // Reads all rows, saves any staged changes in the shared context, then optionally
            // refreshes each row from the database.
            List<Verssion> versions = Versions.ToList();
            this.SaveChanges();
            if (reload)
            {
                foreach (var version in versions)
                {
                    this.Entry(version).Reload();
                }
            }
            return versions;
        }
        /// <summary>
        /// Returns false when no row has the given ID. Otherwise the argument's values are copied
        /// onto the stored row and saved.
        /// </summary>
        public async Task<bool> UpdateVersionAsync(Verssion version)
        {
            // A failing save also ends in false, and the values already copied stay staged for the
            // next save made through this context.
            try
            {
                Verssion currentVersion = Versions.FirstOrDefault(u => u.ID.Equals(version.ID));
                if (currentVersion == null)
                {
                    return false;
                }
                this.Entry(currentVersion).CurrentValues.SetValues(version);
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region Attachment
        public async Task<long> AddAttachmentAsync(Attachment attachment)
        {
            // Saving right after the add makes the returned ID reflect the stored row.
            this.Attachments.Add(attachment);
            this.SaveChanges();
            return attachment.ID;
        }
        public async Task<bool> DeleteAttachmentAsync(long attachmentId)
        {
            // Removal saves immediately; a missing ID makes Remove throw rather than return false.
            this.Attachments.Remove(this.GetAttachmentAsync(attachmentId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<Attachment> GetAttachmentAsync(long attachmentId, bool reload = false)
        {
            // With reload set, the tracked attachment is refreshed from the database, and a
            // missing row makes Entry throw.
            Attachment attachment = Attachments.FirstOrDefault(u => u.ID.Equals(attachmentId));
            if (reload)
            {
                this.Entry(attachment).Reload();
            }
            return attachment;
        }
        public async Task<IList<Attachment>> GetAttachmentsAsync(bool reload = false)
        {
            // The save between the read and the reload writes pending edits so that Reload cannot
            // discard them.
            List<Attachment> attachments = Attachments.ToList();
            this.SaveChanges();
            if (reload)
            {
                foreach (var attachment in attachments)
                {
                    this.Entry(attachment).Reload();
                }
            }
            return attachments;
        }
        /// <summary>
        /// Returns false when no row has the given ID. Otherwise the argument's values are copied
        /// onto the stored row and saved.
        /// </summary>
        public async Task<bool> UpdateAttachmentAsync(Attachment attachment)
        {
            // When the save throws, the copied values remain staged in the context and are written
            // by its next successful SaveChanges.
            try
            {
                Attachment currentAttachment = Attachments.FirstOrDefault(u => u.ID.Equals(attachment.ID));
                if (currentAttachment == null)
                {
                    return false;
                }
                this.Entry(currentAttachment).CurrentValues.SetValues(attachment);
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region DocumentHistory
        public async Task<long> AddDocumentHistoryAsync(DocumentHistory documentHistory)
        {
            // History entries are saved as soon as they are added, and the returned ID is read
            // after that save.
            this.DocumentHistories.Add(documentHistory);
            this.SaveChanges();
            return documentHistory.ID;
        }
        public async Task<bool> DeleteDocumentHistoryAsync(long documentHistoryId)
        {
            // Depends on the synchronous lookup; an unknown ID throws from Remove instead of
            // returning false.
            this.DocumentHistories.Remove(this.GetDocumentHistoryAsync(documentHistoryId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<DocumentHistory> GetDocumentHistoryAsync(long documentHistoryId, bool reload = false)
        {
            // Passing reload for an ID with no row makes Entry throw; without reload the result is
            // simply null.
            DocumentHistory documentHistory = DocumentHistories.FirstOrDefault(u => u.ID.Equals(documentHistoryId));
            if (reload)
            {
                this.Entry(documentHistory).Reload();
            }
            return documentHistory;
        }
        public async Task<IList<DocumentHistory>> GetDocumentHistoriesAsync(bool reload = false)
        {
            // Same read, save, then optional reload order as the other list readers with a reload
            // flag.
            List<DocumentHistory> histories = DocumentHistories.ToList();
            this.SaveChanges();
            if (reload)
            {
                foreach (var history in histories)
                {
                    this.Entry(history).Reload();
                }
            }
            return histories;
        }
        /// <summary>
        /// Returns false when no row has the given ID. Otherwise the argument's values are copied
        /// onto the stored row and saved.
        /// </summary>
        public async Task<bool> UpdateDocumentHistoryAsync(DocumentHistory documentHistory)
        {
            // A false result can mean either that no row has the ID or that an exception occurred,
            // and the caller cannot tell which.
            try
            {
                DocumentHistory currentDocumentHistory = DocumentHistories.FirstOrDefault(u => u.ID.Equals(documentHistory.ID));
                if (currentDocumentHistory == null)
                {
                    return false;
                }
                this.Entry(currentDocumentHistory).CurrentValues.SetValues(documentHistory);
                this.SaveChanges();
                return true;
            }
            catch { return false; }
        }
        #endregion
        #region DocumentComments
        public async Task<long> AddDocumentCommentAsync(DocumentComment documentComment)
        {
            // The comment is saved immediately, and its ID is read after that save.
            this.DocumentComments.Add(documentComment);
            this.SaveChanges();
            return documentComment.ID;
        }
        public async Task<bool> DeleteDocumentCommentAsync(long documentCommentId)
        {
            // Null from an unknown ID reaches Remove and throws; true is returned only after the
            // save succeeds.
            this.DocumentComments.Remove(this.GetDocumentCommentAsync(documentCommentId).Result);
            this.SaveChanges();
            return true;
        }
        public async Task<DocumentComment> GetDocumentCommentAsync(long documentCommentId, bool reload = false)
        {
            // With reload set, the tracked comment takes the database values, so edits made
            // outside this context become visible; a missing row then makes Entry throw.
            DocumentComment documentComment = DocumentComments.FirstOrDefault(u => u.ID.Equals(documentCommentId));
            if (reload)
            {
                this.Entry(documentComment).Reload();
            }
            return documentComment;
        }
        #endregion
    }
}
