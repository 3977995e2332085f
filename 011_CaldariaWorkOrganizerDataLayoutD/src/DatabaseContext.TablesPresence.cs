/*
 * Declares the Entity Framework sets this context exposes, and implements data access for work
 * time templates, presence work time bookings, free days and presence time bookings, plus a few
 * general helpers. Every add, update and delete method here changes the tracked set and then calls
 * SaveChanges, so each call commits on its own. The methods marked async contain no await, so they
 * run synchronously and return completed tasks; this is why the .Result reads in the delete
 * methods return at once. Update methods share one pattern: find the tracked row by ID, copy the
 * caller's values onto it with SetValues, then save.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    partial class DatabaseContext : DbContext
    {
        /// <summary>
        /// Each DbSet maps one entity type to a table. Code in this file uses only Users,
        /// WorkTimeTemplates, PresenceWorkTimeBookings, FreeDays and PresenceTimeBookings.
        /// </summary>
        public DbSet<User> Users { get; set; }
        public DbSet<Alarm> Alarms { get; set; }
        public DbSet<Team> Teams { get; set; }
        public DbSet<Log> Logs { get; set; }
        public DbSet<Permission> Permissions { get; set; }
        public DbSet<Setting> Settings { get; set; }
        public DbSet<PresenceTimeBooking> PresenceTimeBookings { get; set; }
        public DbSet<FreeDay> FreeDays { get; set; }
        public DbSet<WorkTimeTemplate> WorkTimeTemplates { get; set; }
        public DbSet<PresenceWorkTimeBooking> PresenceWorkTimeBookings { get; set; }
        public DbSet<Costtrager> Costtragers { get; set; }
        public DbSet<MonthReport> MonthReports { get; set; }
        public DbSet<UserFreeDay> UserFreeDays { get; set; }
        public DbSet<YearReport> YearReports { get; set; }
        public DbSet<AbsenceRequest> AbsenceRequests { get; set; }
        public DbSet<AbsenceResponsible> AbsenceResponsibles { get; set; }
        public DbSet<AbsencePresenceTimeBooking> AbsencePresenceTimeBookings { get; set; }
        public DbSet<BinderRequest> BinderRequests { get; set; }
        public DbSet<BinderResponsible> BinderResponsibles { get; set; }
        public DbSet<ApplicationRequest> ApplicationRequests { get; set; }
        public DbSet<ApplicationResponsible> ApplicationResponsibles { get; set; }
        public DbSet<Binder> Binders { get; set; }
        public DbSet<Document> Documents { get; set; }
        public DbSet<Verssion> Versions { get; set; }
        public DbSet<Attachment> Attachments { get; set; }
        public DbSet<AttachmentTask> AttachmentTasks { get; set; }
        public DbSet<DocumentHistory> DocumentHistories { get; set; }
        public DbSet<DocumentComment> DocumentComments { get; set; }
        public DbSet<BinderNew> BinderNews { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ProjectRequest> ProjectRequests { get; set; }
        public DbSet<ProjectResponsible> ProjectResponsibles { get; set; }
        public DbSet<SupportLabel> SupportLabels { get; set; }
        public DbSet<Taask> Tasks { get; set; }
        public DbSet<TaskComment> TaskComments { get; set; }
        public DbSet<TaskRelation> TaskRelations { get; set; }
        public DbSet<TaskAcceptanceCriteria> TaskAcceptanceCriterias { get; set; }
        public DbSet<ProjectVersion> ProjectVersions { get; set; }
        public DbSet<ProjectSprint> ProjectSprints { get; set; }
        public DbSet<ProjectHistory> ProjectHistory { get; set; }
        public DbSet<TaskHistory> TaskHistory { get; set; }
        public DbSet<ProjectClick> ProjectClicks { get; set; }
        public DbSet<ProjectReport> ProjectReports { get; set; }
        public DbSet<CalenderNote> CalenderNotes { get; set; }
        public DbSet<OpinionPoll> OpinionPolls { get; set; }
        public DbSet<Opinion> Opinions { get; set; }
        public DbSet<OpinionAnswer> OpinionAnswers { get; set; }
        public DbSet<OpinionVotedMember> OpinionVotedMembers { get; set; }
        public DbSet<EmailAccount> EmailAccounts { get; set; }
        public DbSet<EmailFolder> EmailFolders { get; set; }
        public DbSet<EmailAccountPermission> EmailAccountPermissions { get; set; }
        public DbSet<EmailAccountSignature> EmailAccountSignatures { get; set; }
        public DbSet<EmailMessage> EmailMessages { get; set; }
        public DbSet<AttachmentEmail> AttachmentEmails { get; set; }
        public DbSet<Contact> Contacts { get; set; }
        public DbSet<Meeting> Meetings { get; set; }
        public DbSet<MeetingGuest> MeetingGuests { get; set; }
        public DbSet<CalendarPermission> CalendarPermissions { get; set; }
        public DbSet<Room> Rooms { get; set; }
        public DbSet<AttachmentMeeting> AttachmentMeetings { get; set; }
        public DbSet<Applikation> Applications { get; set; }
        public DbSet<PasswordKey> Passwords { get; set; }
        public DbSet<BrowserWebsite> BrowserWebsites { get; set; }
        public DbSet<DatabasePath> DatabasePaths { get; set; }
        public DbSet<ChatMessage> ChatMessages { get; set; }
        public DbSet<ChatAttachment> ChatAttachments { get; set; }
        public DbSet<ChatRoom> ChatRooms { get; set; }

        /// <summary>
        /// Refreshes every entity the change tracker currently holds with its values from the
        /// database. It returns the constant 1 whatever the number of entries.
        /// </summary>
        public int Reload()
        {
            foreach (DbEntityEntry entry in this.ChangeTracker.Entries())
            {
                if (entry == null) continue;

                // Reload overwrites the entity's in-memory values with the stored row, so any
                // unsaved edits on that entity are lost.
                entry.Reload();
            }
            return 1;
        }

        /// <summary>
        /// Builds and returns a fixed list of ten strings in code without querying the database, so
        /// the result never reflects the Users table.
        /// </summary>
        public IList<string> GetAllUsersIdWithName()
        {
            return new List<string> {
                 "anna_111" ,
                 "bert_222"  ,
                 "carl_333"   ,
                 "dora_444"    ,
                 "emil_555"    ,
                 "fynn_666"   ,
                 "gina_777"  ,
                 "hugo_888"  ,
                 "hugo_999"    ,
                 "ida_000"

            };
        }
        /// <summary>
        /// ExecuteSqlCommand runs the text against the database with the given parameters bound and
        /// returns the number of rows affected.
        /// </summary>
        public int ExecuteSqlQuery(string sqlQuery, params object[] parameters)
        {
            return this.Database.ExecuteSqlCommand(sqlQuery, parameters);
        }
        /// <summary>
        /// Runs the same command synchronously and discards the affected-row count, so the caller
        /// gets nothing back.
        /// </summary>
        public void ExecuteSqlQueryAsync(string sqlQuery, params object[] parameters)
        {
            this.Database.ExecuteSqlCommand(sqlQuery, parameters);
        }
        public IList<Dictionary<string, object>> SQLiteDataReader(string sqlQuery)
        {
            return null;
        }
        /// <summary>
        /// The filter is translated to SQL, so whether login and password comparisons are case
        /// sensitive depends on the column collation. Returns the first matching user's ID, or null
        /// when no row matches both.
        /// </summary>
        public long? Login(string login, string password)
        {
            User user = Users.FirstOrDefault(u => u.Login == login && u.Password == password);
            if (user != null)
            {
                return user.ID;
            }

            return null;
        }
       
        //WorkTimeTemplate
        public async Task<long> AddWorkTimeTemplateAsync(WorkTimeTemplate workTimeTemplate)
        {
            // If the key is generated by the database, EF writes it back into the entity during
            // SaveChanges, so the ID is read only after saving.
            WorkTimeTemplates.Add(workTimeTemplate);
            SaveChanges();
            return workTimeTemplate.ID;
        }

        public async Task<WorkTimeTemplate> GetDefaultWorkTimeTemplateAsync()
        {
            // Returns the first row flagged IsTemplate, or null if none is flagged; with several
            // flagged rows and no ordering, which one comes first is not fixed.
            return WorkTimeTemplates.FirstOrDefault(x => x.IsTemplate == true);
        }

        public async Task<bool> UpdateDefaultWorkTimeTemplateAsync(WorkTimeTemplate workTimeTemplate)
        {
            try
            {
                // Loads the tracked row with the same ID. SetValues then copies the incoming
                // object's property values onto it, and SaveChanges writes only the properties
                // that changed. Returns false when no row has that ID or when anything in the
                // block throws.
                WorkTimeTemplate currentWorkTimeTemplate = WorkTimeTemplates.FirstOrDefault(u => u.ID == workTimeTemplate.ID);
                if (currentWorkTimeTemplate != null)
                    this.Entry(currentWorkTimeTemplate).CurrentValues.SetValues(workTimeTemplate);
                else return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        //PresenceWorkTimeBooking
        public async Task<long> AddPresenceWorkTimeBookingAsync(PresenceWorkTimeBooking presenceWorkTimeBooking)
        {
            // The returned ID is read after SaveChanges, so it holds the key as it stands once the
            // row is saved.
            PresenceWorkTimeBookings.Add(presenceWorkTimeBooking);
            SaveChanges();
            return presenceWorkTimeBooking.ID;
        }
        public async Task<PresenceWorkTimeBooking> GetPresenceWorkTimeBookingAsync(long presenceWorkTimeBookingID)
        {
            // Returns null when no booking has the given ID.
            return PresenceWorkTimeBookings.FirstOrDefault(u => u.ID == presenceWorkTimeBookingID);
        }

        public async Task<bool> DeletePresenceWorkTimeBookingAsync(long presenceWorkTimeBookingID)
        {
            // GetPresenceWorkTimeBookingAsync has already finished, so .Result does not block. The
            // booking it finds is marked deleted and removed by SaveChanges.
            PresenceWorkTimeBookings.Remove(GetPresenceWorkTimeBookingAsync(presenceWorkTimeBookingID).Result);
            SaveChanges();
            return true;
        }
        public async Task<bool> UpdatePresenceWorkTimeBookingAsync(PresenceWorkTimeBooking presenceWorkTimeBooking)
        {
            try
            {
                // Same find, copy and save pattern as the other update methods; false means no row
                // had the ID or saving threw.
                PresenceWorkTimeBooking currentPresenceWorkTimeBooking = PresenceWorkTimeBookings.FirstOrDefault(u => u.ID == presenceWorkTimeBooking.ID);
                if (currentPresenceWorkTimeBooking != null)
                    this.Entry(currentPresenceWorkTimeBooking).CurrentValues.SetValues(presenceWorkTimeBooking);
                else return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        //FreeDay
        public async Task<IList<FreeDay>> GetFreeDaysAsync()
        {
            // Loads every free day of every year into memory.
            return FreeDays.ToList();
        }
        public async Task<IList<FreeDay>> GetFreeDaysAsync(int year)
        {
            // Matches on the stored Year property, so a free day is included only if that field
            // equals the argument.
            return FreeDays
                .Where(fd => fd.Year == year)
                .ToList();
        }

        public async Task<long> AddFreeDayAsync(FreeDay freeDay)
        {
            FreeDays.Add(freeDay);
            SaveChanges();
            return freeDay.ID;
        }

        public async Task<FreeDay> GetFreeDayAsync(long freeDayID)
        {
            // Returns null when the ID is unknown.
            return FreeDays.FirstOrDefault(u => u.ID == freeDayID);
        }

        public async Task<bool> DeleteFreeDayAsync(long freeDayID)
        {
            // Deletes the row found by GetFreeDayAsync, whose task is already complete when
            // .Result is read.
            FreeDays.Remove(GetFreeDayAsync(freeDayID).Result);
            SaveChanges();
            return true;
        }
        public async Task<bool> UpdateFreeDayAsync(FreeDay freeDay)
        {
            try
            {
                // Copies the caller's values onto the tracked free day with the same ID and saves;
                // false covers both a missing row and any exception.
                FreeDay currentFreeDay = FreeDays.FirstOrDefault(u => u.ID == freeDay.ID);
                if (currentFreeDay != null)
                    this.Entry(currentFreeDay).CurrentValues.SetValues(freeDay);
                else return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public async Task<PresenceTimeBooking> GetPresenceTimeBookingAsync(DateTime dateWithoutTime, long userID)
        {
            // Only the date part of the argument is compared, so 14:30 and 08:00 on the same day
            // find the same booking. Returns the first booking of that user on that day, or null.
            return PresenceTimeBookings.FirstOrDefault(ptb => ptb.UserId == userID && ptb.DateToday.CompareTo(dateWithoutTime.Date) == 0);
        }

        public async Task<IList<PresenceTimeBooking>> GetPresenceTimeBookingsAsync(DateTime fromDateWithoutTime,
            DateTime toDateWithoutTime, long userID)
        {
            // Both bounds are truncated to midnight and both ends are inclusive, so asking from
            // Monday 09:00 to Wednesday 17:00 returns bookings dated Monday, Tuesday and
            // Wednesday.
            List<PresenceTimeBooking> presenceTimeBookings = PresenceTimeBookings.Where
                (ptb => ptb.UserId == userID && ptb.DateToday >= fromDateWithoutTime.Date && ptb.DateToday <= toDateWithoutTime.Date).ToList();

            // A query returns instances the context already tracks without refreshing their
            // values, so each booking is reloaded to pick up changes saved elsewhere. This costs
            // one extra database round trip per booking.
            foreach (PresenceTimeBooking presenceTimeBooking in presenceTimeBookings)
            {
                Entry(presenceTimeBooking).Reload();
            }
            return presenceTimeBookings;
        }

        public async Task<bool> UpdatePresenceTimeBooking(PresenceTimeBooking presenceTimeBooking, long userID)
        {
            try
            {
                // The row must match both the booking ID and the user ID, so an update aimed at
                // another user's booking returns false and changes nothing.
                PresenceTimeBooking currentPresenceTimeBooking = PresenceTimeBookings.FirstOrDefault(u => u.ID == presenceTimeBooking.ID && u.UserId == userID);
                if (currentPresenceTimeBooking != null)
                {
                    this.Entry(currentPresenceTimeBooking).CurrentValues.SetValues(presenceTimeBooking);
                }
                else return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public async Task<long> AddPresenceTimeBooking(long userID, DateTime dateTimeToday, bool wasPresent, PresenceType presenceType, long activeTimeInMinutes = 0)
        {
            // Creates a booking for the given day. FirstActiveDateTime and LastActiveDateTime both
            // start at the local current time, and the day is stored without its time part.
            PresenceTimeBooking newPresenceTimeBooking = new PresenceTimeBooking();
            newPresenceTimeBooking.FirstActiveDateTime = DateTime.Now;
            newPresenceTimeBooking.LastActiveDateTime = DateTime.Now;
            newPresenceTimeBooking.DateToday = dateTimeToday.Date;
            newPresenceTimeBooking.PresenceType = presenceType;
            newPresenceTimeBooking.WasPresent = wasPresent;
            newPresenceTimeBooking.ActiveTimeInMinutes = activeTimeInMinutes;
            newPresenceTimeBooking.UserId = userID;
            // IsFreeDay is called with the truncated date, so the flag is decided for the calendar
            // day and not the time of the call.
            newPresenceTimeBooking.IsFreeDay = IsFreeDay(newPresenceTimeBooking.DateToday, userID);

            PresenceTimeBookings.Add(newPresenceTimeBooking);
            SaveChanges();
            // The new booking's ID is returned after SaveChanges has inserted the row.
            return newPresenceTimeBooking.ID;
        }

        public async Task<long> AddPresenceTimeBooking(PresenceTimeBooking presenceTimeBooking)
        {
            // Unlike the overload above, the booking is saved exactly as given, with no defaults
            // set and no free-day check.
            PresenceTimeBookings.Add(presenceTimeBooking);
            SaveChanges();
            return presenceTimeBooking.ID;
        }

        public async Task<PresenceTimeBooking> GetPresenceTimeBookingAsync(long presenceTimeBookingID)
        {
            // Returns null when no booking has the given ID.
            return PresenceTimeBookings.FirstOrDefault(u => u.ID == presenceTimeBookingID);
        }
    }
}
