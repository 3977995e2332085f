using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Collections.Generic;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.Threading.Tasks;
using System;
using Caldaria.WorkOrganizer.Common.Plugins;

namespace Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces
{
    public interface IManageDatabase : IManageSimpleDatabase
    {
        #region database via new query

        #region User

        /// <summary>
        /// This method returns a user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        User GetUser(long userId);

        /// <summary>
        /// This method returns all users
        /// </summary>
        /// <returns></returns>
        IList<User> GetUsers();

        /// <summary>
        /// This method returns a team
        /// </summary>
        /// <param name="teamId"></param>
        /// <returns></returns>
        Team GetTeam(long? teamId);

        /// <summary>
        /// This method returns all teams
        /// </summary>
        /// <returns></returns>
        IList<Team> GetTeams();

        /// <summary>
        /// This method saves all changes in the database.
        /// </summary>
        /// <returns></returns>
        Task<bool> SaveDatabaseChangesAsync();

        /// <summary>
        /// This method disables the tracking for a contact.
        /// </summary>
        /// <param name="contactID"></param>
        /// <returns></returns>
        Task<bool> NoTrackingForContact(long contactID);

        /// <summary>
        /// This method reloads the data context.
        /// </summary>
        /// <returns>returns true</returns>
        bool ReloadContext();

        /// <summary>
        /// This method returns the alles users id in a list.
        /// Every list entry has the format for example : [0]Firstname Lastname
        /// </summary>
        /// <returns></returns>
        IList<string> GetAllUsersIdWithName();

        /// <summary>
        /// This method returns the user.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="reload"></param>
        /// <returns></returns>
        Task<User> GetUserAsync(long userId, bool reload = false);

        /// <summary>
        /// This method returns tthe user id for a login. If no userId is found then it returns null.
        /// </summary>
        /// <param name="login"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        long? Login(string login, string password);

        /// <summary>
        /// Ths method returns all users.
        /// </summary>
        /// <param name="reload"></param>
        /// <returns></returns>
        Task<IList<User>> GetUsersAsync(bool reload = false);

        /// <summary>
        /// This method adds a new user to the database.
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        bool AddUser(User user);

        #endregion


        #endregion



        /// <summary>
        /// This ethod returns the current database version
        /// </summary>
        /// <returns></returns>
        System.Version CurrentDatabaseVersion { get; }

        /// <summary>
        /// This method returns the max count of allowed licence users
        /// </summary>
        long MaxCountOfAllowesLicenceUsers { get; set; }

        /// <summary>
        /// This method executes an sqlQuery
        /// </summary>
        /// <param name="sqlQuery"></param>
        /// <returns></returns>
        IList<Dictionary<string, object>> SQLiteDataReader(string sqlQuery);
        

        #region Administration

        /// <summary>
        /// This method sets the settings for a user.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userSettings"></param>
        /// <returns></returns>
        bool SetUserSettings(long userId, UserSettings userSettings);

        /// <summary>
        /// This method deletes a user.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        bool DeleteUser(long userId);


        /// <summary>
        /// This method updates a user.
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        bool UpdateUser(User user);

        /// <summary>
        /// This method returns all permissions for the user management.
        /// </summary>
        /// <returns></returns>
        IList<Permission> GetPermissions();

        /// <summary>
        /// This method sets the permissions for a user role.
        /// </summary>
        /// <param name="permissionId"></param>
        /// <param name="permissionSettings"></param>
        /// <returns></returns>
        bool SetPermission(long permissionId, Dictionary<UserRole, Dictionary<UserPermission, bool>> permissionSettings);

        /// <summary>
        /// Diese Methode fügt einen neuen Setting ein.
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        bool AddSetting(Setting setting);

        /// <summary>
        /// Diese Methode gibt die Settings zurück.
        /// </summary>
        /// <returns></returns>
        IList<Setting> GetSettings(bool newDbContext = false);

        /// <summary>
        /// This method updates the setting by the setting id.
        /// </summary>
        /// <param name="settingId"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        bool UpdateSetting(long settingId, Dictionary<SettingType, string> settings);

        /// <summary>
        /// Diese Methode aktualisiert einen Eintrag
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        bool UpdateSetting(Setting setting);

        #endregion

        #region Work

        #region alarm

        /// <summary>
        /// Diese Methode fügt einen Alarm asynchron hinzu.
        /// </summary>
        /// <param name="alarm"></param>
        /// <returns></returns>
        Task<long> AddAlarmAsync(Alarm alarm);

        /// <summary>
        /// Diese Methode löscht ein Alarm.
        /// </summary>
        /// <param name="alarmId"></param>
        /// <returns></returns>
        bool DeleteAlarm(long alarmId);

        /// <summary>
        /// Diese Methode gibt ein Alarm zurück.
        /// </summary>
        /// <param name="alarmId"></param>
        /// <returns></returns>
        Alarm GetAlarm(long? alarmId);

        /// <summary>
        /// Diese Methode gibt alle Alarme zurück.
        /// </summary>
        /// <returns></returns>
        Task<IList<Alarm>> GetAlarmsAsync(bool reload = false);

        #endregion

        #region team

        /// <summary>
        /// Diese Methode fügt ein Team für Arbeitszeiten hinzu.
        /// </summary>
        /// <param name="team"></param>
        /// <returns></returns>
        long AddTeam(Team team);

        /// <summary>
        /// Diese Methode löscht ein Team für Arbeitszeiten.
        /// </summary>
        /// <param name="teamId"></param>
        /// <returns></returns>
        bool DeleteTeam(long teamId);
        
        /// <summary>
        /// Diese Methode aktualisiert ein Team für Arbeitszeiten.
        /// </summary>
        /// <param name="team"></param>
        /// <returns></returns>
        bool UpdateTeam(Team team);

        #endregion

        #region Arbeitszeitbuchungen

        /// <summary>
        /// This method returns the presence time booking by date.
        /// </summary>
        /// <param name="dateWithoutTime"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        Task<PresenceTimeBooking> GetPresenceTimeBookingAsync(DateTime dateWithoutTime, long userID);

        /// <summary>
        /// This method gets the presence time bookings for a date range.
        /// </summary>
        /// <param name="fromDateWithoutTime"></param>
        /// <param name="toDateWithoutTime"></param>
        /// <returns></returns>
        Task<IList<PresenceTimeBooking>> GetPresenceTimeBookingsAsync(DateTime fromDateWithoutTime, DateTime toDateWithoutTime, long userID);

        /// <summary>
        /// This mehthod updates a presence time booking.
        /// </summary>
        /// <param name="presenceTimeBooking"></param>
        /// <returns></returns>
        Task<bool> UpdatePresenceTimeBookingAsync(PresenceTimeBooking presenceTimeBooking, long userID);

        /// <summary>
        /// This method adds or updates the presence time booking.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="dateTimeToday"></param>
        /// <returns></returns>
        Task<bool> AddOrUpdatePresenceTimeBookingCurrentDateToday(long userID, DateTime dateTimeToday);

        /// <summary>
        /// This method adds a new pressence time booking.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="dateTimeToday"></param>
        /// <param name="wasPresent"></param>
        /// <param name="presenceType"></param>
        /// <param name="activeTimeInMinutes"></param>
        /// <returns></returns>
        Task<long> AddPresenceTimeBooking(long userID, DateTime dateTimeToday, bool wasPresent, PresenceType presenceType, long activeTimeInMinutes);

        /// <summary>
        /// This method adds a new presence time booking.
        /// </summary>
        /// <param name="presenceTimeBooking"></param>
        /// <returns></returns>
        Task<long> AddPresenceTimeBooking(PresenceTimeBooking presenceTimeBooking);

        /// <summary>
        /// This method gets a presence time booking with a special id.
        /// </summary>
        /// <param name="presenceTimeBookingID"></param>
        /// <returns></returns>
        Task<PresenceTimeBooking> GetPresenceTimeBookingAsync(long presenceTimeBookingID);

        #endregion

        #region Freetag

        /// <summary>
        /// This method returns the free days from all years.
        /// </summary>
        /// <returns></returns>
        Task<IList<FreeDay>> GetFreeDaysAsync();

        /// <summary>
        /// This method returns the fre days from a year.
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        Task<IList<FreeDay>> GetFreeDaysAsync(int year);

        /// <summary>
        /// This method adds a new free day.
        /// </summary>
        /// <param name="freeDay"></param>
        /// <returns></returns>
        Task<long> AddFreeDayAsync(FreeDay freeDay);

        /// <summary>
        /// This method updates a freeday
        /// </summary>
        /// <param name="freeDay"></param>
        /// <returns></returns>
        Task<bool> UpdateFreeDayAsync(FreeDay freeDay);

        /// <summary>
        /// This method returns a free day.
        /// </summary>
        /// <param name="freeDayID"></param>
        /// <returns></returns>
        Task<FreeDay> GetFreeDayAsync(long freeDayID);

        /// <summary>
        /// This method deletes a free day.
        /// </summary>
        /// <param name="freeDayID"></param>
        /// <returns></returns>
        Task<bool> DeleteFreeDayAsync(long freeDayID);

        #endregion

        #region WorkOrganizer

        /// <summary>
        /// This method adds a worktime template.
        /// </summary>
        /// <param name="workTimeTemplate"></param>
        /// <returns></returns>
        Task<long> AddWorkTimeTemplateAsync(WorkTimeTemplate workTimeTemplate);

        /// <summary>
        /// This method gets the default time template.
        /// </summary>
        /// <returns></returns>
        Task<WorkTimeTemplate> GetDefaultWorkTimeTemplateAsync();

        /// <summary>
        /// This method updates a default worktime template.
        /// </summary>
        /// <param name="workTimeTemplate"></param>
        /// <returns></returns>
        Task<bool> UpdateDefaultWorkTimeTemplateAsync(WorkTimeTemplate workTimeTemplate);

        #endregion

        #region Pressence worktime booking

        /// <summary>
        /// This method adds a pressence worktime booking.
        /// </summary>
        /// <param name="presenceWorkTimeBooking"></param>
        /// <returns></returns>
        Task<long> AddPresenceWorkTimeBookingAsync(PresenceWorkTimeBooking presenceWorkTimeBooking);

        /// <summary>
        /// This method returns a presence worktime booking.
        /// </summary>
        /// <param name="presenceWorkTimeBookingID"></param>
        /// <returns></returns>
        Task<PresenceWorkTimeBooking> GetPresenceWorkTimeBookingAsync(long presenceWorkTimeBookingID);

        /// <summary>
        /// This method deletes a pressence worktime booking.
        /// </summary>
        /// <param name="presenceWorkTimeBookingID"></param>
        /// <returns></returns>
        Task<bool> DeletePresenceWorkTimeBookingAsync(long presenceWorkTimeBookingID);

        /// <summary>
        /// This method updates a pressence worktime booking.
        /// </summary>
        /// <param name="presenceWorkTimeBooking"></param>
        /// <returns></returns>
        Task<bool> UpdatePresenceWorkTimeBookingAsync(PresenceWorkTimeBooking presenceWorkTimeBooking);

        #endregion

        #region Costtrager

        /// <summary>
        /// Diese Methode fügt einen neuen costtrager ein.
        /// </summary>
        /// <param name="costtrager"></param>
        /// <returns></returns>
        Task<long> AddCosttragerAsync(Costtrager costtrager);

        /// <summary>
        /// Diese Methode löscht einen costtrager-
        /// </summary>
        /// <param name="costtragerId"></param>
        /// <returns></returns>
        Task<bool> DeleteCosttragerAsync(long costtragerId);

        /// <summary>
        /// Diese Methode gibt einen costtrager zurück.
        /// </summary>
        /// <param name="costtragerId"></param>
        /// <returns></returns>
        Task<Costtrager> GetCosttragerAsync(long costtragerId);

        /// <summary>
        /// Diese Methode gibt alle costtrager zurück.
        /// </summary>
        /// <returns></returns>
        Task<IList<Costtrager>> GetCosttragersAsync();

        /// <summary>
        /// Diese Methode aktualisiert einen Costtrager in der Datenbank.
        /// </summary>
        /// <param name="costtrager"></param>
        /// <returns></returns>
        Task<bool> UpdateCosttragerAsync(Costtrager costtrager);

        #endregion

        #region MonthReport

        /// <summary>
        /// Diese Methode fügt einen neuen Monatsbericht ein.
        /// </summary>
        /// <param name="monthReport"></param>
        /// <returns></returns>
        Task<long> AddMonthReportAsync(MonthReport monthReport);

        /// <summary>
        /// Diese Methode löscht einen monthReport.
        /// </summary>
        /// <param name="monthReportId"></param>
        /// <returns></returns>
        Task<bool> DeleteMonthReportAsync(long monthReportId);

        /// <summary>
        /// Diese Methode gibt einen MonthReport zurück.
        /// </summary>
        /// <param name="monthReportId"></param>
        /// <returns></returns>
        Task<MonthReport> GetMonthReportAsync(long monthReportId);

        /// <summary>
        /// Diese Methode gibt alle monthReports zurück.
        /// </summary>
        /// <returns></returns>
        Task<IList<MonthReport>> GetMonthReportsAsync();

        /// <summary>
        /// Diese Methode aktualisiert einen Monatsbericht in der Datenbank.
        /// </summary>
        /// <param name="monthReport"></param>
        /// <returns></returns>
        Task<bool> UpdateMonthReportAsync(MonthReport monthReport);

        #endregion

        #region User freeday

        /// <summary>
        /// Diese Methode fügt einen neuen freeday ein.
        /// </summary>
        /// <param name="userFreeDay"></param>
        /// <returns></returns>
        Task<long> AddUserFreeDayAsync(UserFreeDay userFreeDay);

        /// <summary>
        /// Diese Methode löscht einen freeday.
        /// </summary>
        /// <param name="userFreeDayId"></param>
        /// <returns></returns>
        Task<bool> DeleteUserFreeDayAsync(long userFreeDayId);

        /// <summary>
        /// Diese Methode gibt einen freeday zurück.
        /// </summary>
        /// <param name="userFreeDayId"></param>
        /// <returns></returns>
        Task<UserFreeDay> GetUserFreeDayAsync(long userFreeDayId);

        /// <summary>
        /// Diese Methode gibt alle freetage zurück.
        /// </summary>
        /// <returns></returns>
        Task<IList<UserFreeDay>> GetUserFreeDaysAsync();

        /// <summary>
        /// Diese Methode aktualisiert einen Freetag in der Datenbank.
        /// </summary>
        /// <param name="userFreeDay"></param>
        /// <returns></returns>
        Task<bool> UpdateUserFreeDayAsync(UserFreeDay userFreeDay);

        #endregion

        #region Yearreport

        /// <summary>
        /// Diese Methode fügt einen neuen Jahresbericht ein.
        /// </summary>
        /// <param name="yearReport"></param>
        /// <returns></returns>
        Task<long> AddUserYearReportAsync(YearReport yearReport);

        /// <summary>
        /// Diese Methode löscht einen YearReport.
        /// </summary>
        /// <param name="userYearReportId"></param>
        /// <returns></returns>
        Task<bool> DeleteUserYearReportAsync(long userYearReportId);

        /// <summary>
        /// Diese Methode gibt einen YearReport zurück.
        /// </summary>
        /// <param name="userYearReportId"></param>
        /// <returns></returns>
        Task<YearReport> GetUserYearReportAsync(long userYearReportId);

        /// <summary>
        /// Diese Methode gibt alle userYearReports zurück.
        /// </summary>
        /// <returns></returns>
        Task<IList<YearReport>> GetUserYearReportsAsync();

        /// <summary>
        /// Diese Methode aktualisiert einen Jahresbericht in der Datenbank.
        /// </summary>
        /// <param name="yearReport"></param>
        /// <returns></returns>
        Task<bool> UpdateUserYearReportAsync(YearReport yearReport);

        #endregion

        #region Absencerequest

        /// <summary>
        /// Diese Methode fügt einen neuen Antrag ein.
        /// </summary>
        /// <param name="absenceRequest"></param>
        /// <returns></returns>
        Task<long> AddAbsenceRequestAsync(AbsenceRequest absenceRequest);

        /// <summary>
        /// Diese Methode löscht einen AbsenceRequest.
        /// </summary>
        /// <param name="absenceRequestId"></param>
        /// <returns></returns>
        Task<bool> DeleteAbsenceRequestAsync(long absenceRequestId);

        /// <summary>
        /// Diese Methode gibt einen AbsenceRequest zurück.
        /// </summary>
        /// <param name="absenceRequestId"></param>
        /// <returns></returns>
        Task<AbsenceRequest> GetAbsenceRequestAsync(long absenceRequestId);

        /// <summary>
        /// Diese Methode gibt alle AbsenceRequests zurück.
        /// </summary>
        /// <returns></returns>
        Task<IList<AbsenceRequest>> GetAbsenceRequestsAsync(bool reload = false);

        /// <summary>
        /// Diese Methode aktualisiert einen Antrag in der Datenbank.
        /// </summary>
        /// <param name="absenceRequest"></param>
        /// <returns></returns>
        Task<bool> UpdateAbsenceRequestAsync(AbsenceRequest absenceRequest);

        #endregion

        #region Absencepressencetimebooking

        /// <summary>
        /// Diese Methode fügt einen neuen Antrag ein.
        /// </summary>
        /// <param name="absencePresenceTimeBooking"></param>
        /// <returns></returns>
        Task<long> AddAbsencePresenceTimeBookingAsync(AbsencePresenceTimeBooking absencePresenceTimeBooking);

        /// <summary>
        /// Diese Methode löscht einen AbsencePresenceTimeBooking.
        /// </summary>
        /// <param name="absencePresenceTimeBookingId"></param>
        /// <returns></returns>
        Task<bool> DeleteAbsencePresenceTimeBookingAsync(long absencePresenceTimeBookingId);

        /// <summary>
        /// Diese Methode gibt einen AbsencePresenceTimeBooking zurück.
        /// </summary>
        /// <param name="absencePresenceTimeBookingId"></param>
        /// <returns></returns>
        Task<AbsencePresenceTimeBooking> GetAbsencePresenceTimeBookingAsync(long absencePresenceTimeBookingId);

        /// <summary>
        /// Diese Methode gibt alle AbsencePresenceTimeBookings zurück.
        /// </summary>
        /// <returns></returns>
        Task<IList<AbsencePresenceTimeBooking>> GetAbsencePresenceTimeBookingsAsync();

        /// <summary>
        /// Diese Methode aktualisiert einen Abwesenheitsbericht in der Datenbank.
        /// </summary>
        /// <param name="absencePresenceTimeBooking"></param>
        /// <returns></returns>
        Task<bool> UpdateAbsencePresenceTimeBookingAsync(AbsencePresenceTimeBooking absencePresenceTimeBooking);

        #endregion

        #endregion

        #region binder

        /// <summary>
        /// This method adds a new Binder.
        /// </summary>
        /// <param name="binder"></param>
        /// <returns></returns>
        Task<long> AddBinderAsync(Binder binder);



        /// <summary>
        /// This method deletes a Binder.
        /// </summary>
        /// <param name="binderId"></param>
        /// <returns></returns>
        Task<bool> DeleteBinderAsync(long binderId);


        /// <summary>
        /// This method returns a Binder.
        /// </summary>
        /// <param name="binderId"></param>
        /// <returns></returns>
        Task<Binder> GetBinderAsync(long binderId);

        /// <summary>
        /// This method returns all Binders.
        /// </summary>
        /// <returns></returns>
        Task<IList<Binder>> GetBindersAsync(bool reload = false);

        /// <summary>
        /// This method updates a binder.
        /// </summary>
        /// <param name="binder"></param>
        /// <returns></returns>
        Task<bool> UpdateBinderAsync(Binder binder);

        #endregion

        #region binderRequest

        /// <summary>
        /// Diese Methode fügt einen neuen Document binded Request ein.
        /// </summary>
        /// <param name="binderRequest"></param>
        /// <returns></returns>
        Task<long> AddBinderRequestAsync(BinderRequest binderRequest);

        /// <summary>
        /// Diese Methode löscht einen Document binded Request.
        /// </summary>
        /// <param name="binderRequestId"></param>
        /// <returns></returns>
        Task<bool> DeleteBinderRequestAsync(long binderRequestId);

        /// <summary>
        /// Diese Methode gibt einen BinderRequest zurück.
        /// </summary>
        /// <param name="binderRequestId"></param>
        /// <returns></returns>
        Task<BinderRequest> GetBinderRequestAsync(long binderRequestId);

        /// <summary>
        /// Diese Methode gibt alle DocumentBindedRequests zurück.
        /// </summary>
        /// <returns></returns>
        Task<IList<BinderRequest>> GetBinderRequestsAsync(bool reload = false);

        /// <summary>
        /// Diese Methode aktualisiert einen Document binded Request in der Datenbank.
        /// </summary>
        /// <param name="binderRequest"></param>
        /// <returns></returns>
        Task<bool> UpdateBinderRequestAsync(BinderRequest binderRequest);

        #endregion

        #region dokument

        /// <summary>
        /// This method adds a new Document.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        Task<long> AddDocumentAsync(Document document);

        /// <summary>
        /// This method deletes a document.
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        Task<bool> DeleteDocumentAsync(long documentId);

        /// <summary>
        /// This method returns a document.
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        Task<Document> GetDocumentAsync(long documentId, bool reload = false);
        
        /// <summary>
        /// This method returns all Documents.
        /// </summary>
        /// <returns></returns>
        Task<IList<Document>> GetDocumentsAsync(bool reload = false);
        
        /// <summary>
        /// This method updates a document.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        Task<bool> UpdateDocumentAsync(Document document);
        
        #endregion

        #region Document verssion

        /// <summary>
        /// This method adds a new Document verssion.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        Task<long> AddVersionAsync(Verssion document);

        /// <summary>
        /// This method deletes a Document verssion.
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        Task<bool> DeleteVersionAsync(long versionId);

        /// <summary>
        /// This method returns a Document verssion.
        /// </summary>
        /// <param name="versionId"></param>
        /// <returns></returns>
        Task<Verssion> GetVersionAsync(long versionId, bool reload = false);

        /// <summary>
        /// This method returns all Document verssions.
        /// </summary>
        /// <returns></returns>
        Task<IList<Verssion>> GetVersionsAsync(bool reload = false);

        /// <summary>
        /// This method updates a Document verssion.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        Task<bool> UpdateVersionAsync(Verssion document);

        #endregion

        #region attchment

        /// <summary>
        /// This method adds a new DocumentAttachment.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        Task<long> AddAttachmentAsync(Attachment document);

        /// <summary>
        /// This method deletes a DocumentAttachment.
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        Task<bool> DeleteAttachmentAsync(long documentId);

        /// <summary>
        /// This method returns a DocumentAttachment.
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        Task<Attachment> GetAttachmentAsync(long documentId, bool reload = false);

        /// <summary>
        /// This method returns all DocumentAttachments.
        /// </summary>
        /// <returns></returns>
        Task<IList<Attachment>> GetAttachmentsAsync(bool reload = false);

        /// <summary>
        /// This method updates a DocumentAttachment.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        Task<bool> UpdateAttachmentAsync(Attachment document);
        #endregion

        #region document history

        /// <summary>
        /// This method adds a new DocumentHistory.
        /// </summary>
        /// <param name="documentHistory"></param>
        /// <returns></returns>
        Task<long> AddDocumentHistoryAsync(DocumentHistory documentHistory);

        /// <summary>
        /// This method deletes a DocumentHistory.
        /// </summary>
        /// <param name="documentHistoryId"></param>
        /// <returns></returns>
        Task<bool> DeleteDocumentHistoryAsync(long documentHistoryId);

        /// <summary>
        /// This method returns a DocumentHistory.
        /// </summary>
        /// <param name="documentHistoryId"></param>
        /// <returns></returns>
        Task<DocumentHistory> GetDocumentHistoryAsync(long documentHistoryId, bool reload = false);

        /// <summary>
        /// This method returns all DocumentHistories.
        /// </summary>
        /// <returns></returns>
        Task<IList<DocumentHistory>> GetDocumentHistoriesAsync(bool reload = false);

        /// <summary>
        /// This method updates a DocumentHistory.
        /// </summary>
        /// <param name="documentHistory"></param>
        /// <returns></returns>
        Task<bool> UpdateDocumentHistoryAsync(DocumentHistory documentHistory);

        #endregion

        #region dokumentcomment

        /// <summary>
        /// This method adds a new DocumentComment.
        /// </summary>
        /// <param name="documentComment"></param>
        /// <returns></returns>
        Task<long> AddDocumentCommentAsync(DocumentComment documentComment);

        /// <summary>
        /// This method deletes a DocumentComment.
        /// </summary>
        /// <param name="documentCommentId"></param>
        /// <returns></returns>
        Task<bool> DeleteDocumentCommentAsync(long documentCommentId);

        /// <summary>
        /// This method returns a DocumentComment.
        /// </summary>
        /// <param name="documentCommentId"></param>
        /// <returns></returns>
        Task<DocumentComment> GetDocumentCommentAsync(long documentCommentId, bool reload = false);

        /// <summary>
        /// This method returns all DocumentComments.
        /// </summary>
        /// <returns></returns>
        Task<IList<DocumentComment>> GetDocumentCommentsAsync(bool reload = false);

        /// <summary>
        /// This method updates a DocumentComment.
        /// </summary>
        /// <param name="documentComment"></param>
        /// <returns></returns>
        Task<bool> UpdateDocumentCommentAsync(DocumentComment documentComment);

        #endregion

        #region Binder tables

        #region binder new
        /// <summary>
        /// This method adds a new BinderNew.
        /// </summary>
        /// <param name="binderNew"></param>
        /// <returns></returns>
        Task<long> AddBinderNewAsync(BinderNew binderNew);

        /// <summary>
        /// This method deletes a BinderNew.
        /// </summary>
        /// <param name="binderNewId"></param>
        /// <returns></returns>
        Task<bool> DeleteBinderNewAsync(long binderNewId);

        /// <summary>
        /// This method returns a BinderNew.
        /// </summary>
        /// <param name="binderNewId"></param>
        /// <returns></returns>
        Task<BinderNew> GetBinderNewAsync(long binderNewId, bool reload = false);

        /// <summary>
        /// This method returns all BinderNews.
        /// </summary>
        /// <returns></returns>
        Task<IList<BinderNew>> GetBinderNewsAsync(bool reload = false);

        /// <summary>
        /// This method updates a BinderNew.
        /// </summary>
        /// <param name="binderNew"></param>
        /// <returns></returns>
        Task<bool> UpdateBinderNewAsync(BinderNew binderNew);
        #endregion

        #endregion

        #region aufträge

        #region projekt

        /// <summary>
        /// This method adds a new Project.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        Task<long> AddProjectAsync(Project project);



        /// <summary>
        /// This method deletes a project.
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        Task<bool> DeleteProjectAsync(long projectId);



        /// <summary>
        /// This method returns a project.
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        Task<Project> GetProjectAsync(long projectId, bool reload = false);



        /// <summary>
        /// This method returns all projects.
        /// </summary>
        /// <returns></returns>
        Task<IList<Project>> GetProjectsAsync(bool reload = false);



        /// <summary>
        /// This method updates a project.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        Task<bool> UpdateProjectAsync(Project project);

        #endregion

        #region projekt antrag

        /// <summary>
        /// This method adds a new projekt Request.
        /// </summary>
        /// <param name="projectRequest"></param>
        /// <returns></returns>
        Task<long> AddProjectRequestAsync(ProjectRequest projectRequest);

        /// <summary>
        /// This method deletes a projekt Request.
        /// </summary>
        /// <param name="projectRequestId"></param>
        /// <returns></returns>
        Task<bool> DeleteProjectRequestAsync(long projectRequestId);

        /// <summary>
        /// This method returns a projekt Request.
        /// </summary>
        /// <param name="projectRequestId"></param>
        /// <returns></returns>
        Task<ProjectRequest> GetProjectRequestAsync(long projectRequestId);

        /// <summary>
        /// This method returns all projekt Requests.
        /// </summary>
        /// <returns></returns>
        Task<IList<ProjectRequest>> GetProjectRequestsAsync(bool reload = false);

        /// <summary>
        /// This method updates a projekt Request.
        /// </summary>
        /// <param name="projectRequest"></param>
        /// <returns></returns>
        Task<bool> UpdateProjectRequestAsync(ProjectRequest projectRequest);

        #endregion

        #region supportlabele

        /// <summary>
        /// This method adds a new SupportLabel.
        /// </summary>
        /// <param name="supportLabel"></param>
        /// <returns></returns>
        Task<long> AddSupportLabelAsync(SupportLabel supportLabel);

        /// <summary>
        /// This method deletes a SupportLabel.
        /// </summary>
        /// <param name="supportLabelId"></param>
        /// <returns></returns>
        Task<bool> DeleteSupportLabelAsync(long supportLabelId);

        /// <summary>
        /// This method returns a SupportLabel.
        /// </summary>
        /// <param name="supportLabelId"></param>
        /// <returns></returns>
        Task<SupportLabel> GetSupportLabelAsync(long supportLabelId, bool reload = false);

        /// <summary>
        /// This method returns all SupportLabels.
        /// </summary>
        /// <returns></returns>
        Task<IList<SupportLabel>> GetSupportLabelsAsync(bool reload = false);

        /// <summary>
        /// This method updates a SupportLabel.
        /// </summary>
        /// <param name="supportLabel"></param>
        /// <returns></returns>
        Task<bool> UpdateSupportLabelAsync(SupportLabel supportLabel);

        #endregion

        #region Task

        /// <summary>
        /// This method adds a new Task.
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        Task<long> AddTaskAsync(Taask task);

        /// <summary>
        /// This method deletes a Task.
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        Task<bool> DeleteTaskAsync(long taskId);

        /// <summary>
        /// This method returns a Task.
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        Task<Taask> GetTaskAsync(long taskId, bool reload = false);

        /// <summary>
        /// This method returns all Tasks.
        /// </summary>
        /// <returns></returns>
        Task<IList<Taask>> GetTasksAsync(bool reload = false);

        /// <summary>
        /// This method updates a Task.
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        Task<bool> UpdateTaskAsync(Taask task);

        #endregion

        #region task attchment

        /// <summary>
        /// This method adds a new TaskAttachment.
        /// </summary>
        /// <param name="attachment"></param>
        /// <returns></returns>
        Task<long> AddTaskAttachmentAsync(AttachmentTask attachment);

        /// <summary>
        /// This method deletes a TaskAttachment.
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <returns></returns>
        Task<bool> DeleteTaskAttachmentAsync(long attachmentId);

        /// <summary>
        /// This method returns a TaskAttachment.
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <returns></returns>
        Task<AttachmentTask> GetTaskAttachmentAsync(long attachmentId, bool reload = false);

        /// <summary>
        /// This method returns all TaskAttachments.
        /// </summary>
        /// <returns></returns>
        Task<IList<AttachmentTask>> GetTaskAttachmentsAsync(bool reload = false);

        /// <summary>
        /// This method updates a TaskAttachment.
        /// </summary>
        /// <param name="attachment"></param>
        /// <returns></returns>
        Task<bool> UpdateTaskAttachmentAsync(AttachmentTask attachment);
        #endregion

        #region task comment

        /// <summary>
        /// This method adds a new TaskComment.
        /// </summary>
        /// <param name="comment"></param>
        /// <returns></returns>
        Task<long> AddTaskCommentAsync(TaskComment comment);

        /// <summary>
        /// This method deletes a TaskComment.
        /// </summary>
        /// <param name="taskCommentId"></param>
        /// <returns></returns>
        Task<bool> DeleteTaskCommentAsync(long taskCommentId);

        /// <summary>
        /// This method returns a TaskComment.
        /// </summary>
        /// <param name="commentId"></param>
        /// <returns></returns>
        Task<TaskComment> GetTaskCommentAsync(long commentId, bool reload = false);

        /// <summary>
        /// This method returns all TaskComments.
        /// </summary>
        /// <returns></returns>
        Task<IList<TaskComment>> GetTaskCommentsAsync(bool reload = false);

        /// <summary>
        /// This method updates a TaskComment.
        /// </summary>
        /// <param name="comment"></param>
        /// <returns></returns>
        Task<bool> UpdateTaskCommentAsync(TaskComment comment);

        #endregion

        #region task relationship

        /// <summary>
        /// This method adds a new TaskRelation.
        /// </summary>
        /// <param name="taskRelation"></param>
        /// <returns></returns>
        Task<long> AddTaskRelationAsync(TaskRelation taskRelation);

        /// <summary>
        /// This method deletes a TaskRelation.
        /// </summary>
        /// <param name="taskRelationId"></param>
        /// <returns></returns>
        Task<bool> DeleteTaskRelationAsync(long taskRelationId);

        /// <summary>
        /// This method returns a TaskRelation.
        /// </summary>
        /// <param name="taskRelationId"></param>
        /// <returns></returns>
        Task<TaskRelation> GetTaskRelationAsync(long taskRelationId, bool reload = false);

        /// <summary>
        /// This method returns all TaskRelations.
        /// </summary>
        /// <returns></returns>
        Task<IList<TaskRelation>> GetTaskRelationsAsync(bool reload = false);

        /// <summary>
        /// This method updates a TaskRelation.
        /// </summary>
        /// <param name="taskRelation"></param>
        /// <returns></returns>
        Task<bool> UpdateTaskRelationAsync(TaskRelation taskRelation);

        #endregion

        #region taskacceptance criteria

        /// <summary>
        /// This method adds a new TaskAcceptanceCriteria.
        /// </summary>
        /// <param name="taskAcceptanceCriteria"></param>
        /// <returns></returns>
        Task<long> AddTaskAcceptanceCriteriaAsync(TaskAcceptanceCriteria taskAcceptanceCriteria);

        /// <summary>
        /// This method deletes a TaskAcceptanceCriteria.
        /// </summary>
        /// <param name="taskAcceptanceCriteriaId"></param>
        /// <returns></returns>
        Task<bool> DeleteTaskAcceptanceCriteriaAsync(long taskAcceptanceCriteriaId);

        /// <summary>
        /// This method returns a TaskAcceptanceCriteria.
        /// </summary>
        /// <param name="taskAcceptanceCriteriaId"></param>
        /// <returns></returns>
        Task<TaskAcceptanceCriteria> GetTaskAcceptanceCriteriaAsync(long taskAcceptanceCriteriaId, bool reload = false);

        /// <summary>
        /// This method returns all TaskAcceptanceCriterias.
        /// </summary>
        /// <returns></returns>
        Task<IList<TaskAcceptanceCriteria>> GetTaskAcceptanceCriteriasAsync(bool reload = false);

        /// <summary>
        /// This method updates a TaskAcceptanceCriteria.
        /// </summary>
        /// <param name="taskAcceptanceCriteria"></param>
        /// <returns></returns>
        Task<bool> UpdateTaskAcceptanceCriteriaAsync(TaskAcceptanceCriteria taskAcceptanceCriteria);

        #endregion

        #region project verssion

        /// <summary>
        /// This method adds a new ProjectVersionTable.
        /// </summary>
        /// <param name="projectVersion"></param>
        /// <returns></returns>
        Task<long> AddProjectVersionAsync(ProjectVersion projectVersion);

        /// <summary>
        /// This method deletes a ProjectVersionTable.
        /// </summary>
        /// <param name="projectVersionId"></param>
        /// <returns></returns>
        Task<bool> DeleteProjectVersionAsync(long projectVersionId);

        /// <summary>
        /// This method returns a ProjectVersionTable.
        /// </summary>
        /// <param name="projectVersionId"></param>
        /// <returns></returns>
        Task<ProjectVersion> GetProjectVersionAsync(long projectVersionId, bool reload = false);

        /// <summary>
        /// This method returns all ProjectVersionTables.
        /// </summary>
        /// <returns></returns>
        Task<IList<ProjectVersion>> GetProjectVersionsAsync(bool reload = false);

        /// <summary>
        /// This method updates a ProjectVersionTable.
        /// </summary>
        /// <param name="projectVersion"></param>
        /// <returns></returns>
        Task<bool> UpdateProjectVersionAsync(ProjectVersion projectVersion);

        #endregion

        #region project sprint

        /// <summary>
        /// This method adds a new ProjectSprint.
        /// </summary>
        /// <param name="projectSprint"></param>
        /// <returns></returns>
        Task<long> AddProjectSprintAsync(ProjectSprint projectSprint);

        /// <summary>
        /// This method deletes a ProjectSprint.
        /// </summary>
        /// <param name="projectSprintId"></param>
        /// <returns></returns>
        Task<bool> DeleteProjectSprintAsync(long projectSprintId);

        /// <summary>
        /// This method returns a ProjectSprint.
        /// </summary>
        /// <param name="projectSprintId"></param>
        /// <returns></returns>
        Task<ProjectSprint> GetProjectSprintAsync(long projectSprintId, bool reload = false);

        /// <summary>
        /// This method returns all ProjectSprints.
        /// </summary>
        /// <returns></returns>
        Task<IList<ProjectSprint>> GetProjectSprintsAsync(bool reload = false);

        /// <summary>
        /// This method updates a ProjectSprint.
        /// </summary>
        /// <param name="projectSprint"></param>
        /// <returns></returns>
        Task<bool> UpdateProjectSprintAsync(ProjectSprint projectSprint);

        #endregion

        #region project change

        /// <summary>
        /// This method adds a new ProjectHistory.
        /// </summary>
        /// <param name="projectHistory"></param>
        /// <returns></returns>
        Task<long> AddProjectHistoryAsync(ProjectHistory projectHistory);

        /// <summary>
        /// This method deletes a ProjectHistory.
        /// </summary>
        /// <param name="projectHistoryId"></param>
        /// <returns></returns>
        Task<bool> DeleteProjectHistoryAsync(long projectHistoryId);

        /// <summary>
        /// This method returns a ProjectHistory.
        /// </summary>
        /// <param name="projectHistoryId"></param>
        /// <returns></returns>
        Task<ProjectHistory> GetProjectHistoryAsync(long projectHistoryId, bool reload = false);

        /// <summary>
        /// This method returns all ProjectHistorys.
        /// </summary>
        /// <returns></returns>
        Task<IList<ProjectHistory>> GetProjectHistorysAsync(bool reload = false);

        /// <summary>
        /// This method updates a ProjectHistory.
        /// </summary>
        /// <param name="projectHistory"></param>
        /// <returns></returns>
        Task<bool> UpdateProjectHistoryAsync(ProjectHistory projectHistory);

        #endregion

        #region task change

        /// <summary>
        /// This method adds a new TaskHistory.
        /// </summary>
        /// <param name="taskHistory"></param>
        /// <returns></returns>
        Task<long> AddTaskHistoryAsync(TaskHistory taskHistory);

        /// <summary>
        /// This method deletes a TaskHistory.
        /// </summary>
        /// <param name="taskHistoryId"></param>
        /// <returns></returns>
        Task<bool> DeleteTaskHistoryAsync(long taskHistoryId);

        /// <summary>
        /// This method returns a TaskHistory`.
        /// </summary>
        /// <param name="taskHistoryId"></param>
        /// <returns></returns>
        Task<TaskHistory> GetTaskHistoryAsync(long taskHistoryId, bool reload = false);

        /// <summary>
        /// This method returns all TaskHistorys.
        /// </summary>
        /// <returns></returns>
        Task<IList<TaskHistory>> GetTaskHistorysAsync(bool reload = false);

        /// <summary>
        /// This method updates a TaskHistory.
        /// </summary>
        /// <param name="taskHistory"></param>
        /// <returns></returns>
        Task<bool> UpdateTaskHistoryAsync(TaskHistory taskHistory);

        #endregion

        #region project clicked

        /// <summary>
        /// This method adds a new Project.
        /// </summary>
        /// <param name="projectClick"></param>
        /// <returns></returns>
        Task<long> AddProjectClickAsync(ProjectClick projectClick);

        /// <summary>
        /// This method deletes a Project.
        /// </summary>
        /// <param name="projectClickId"></param>
        /// <returns></returns>
        Task<bool> DeleteProjectClickAsync(long projectClickId);

        /// <summary>
        /// This method returns a Project.
        /// </summary>
        /// <param name="projectClickId"></param>
        /// <returns></returns>
        Task<ProjectClick> GetProjectClickAsync(long projectClickId, bool reload = false);

        /// <summary>
        /// This method returns all Projects.
        /// </summary>
        /// <returns></returns>
        Task<IList<ProjectClick>> GetProjectClicksAsync(bool reload = false);

        /// <summary>
        /// This method updates a Project.
        /// </summary>
        /// <param name="projectClick"></param>
        /// <returns></returns>
        Task<bool> UpdateProjectClickAsync(ProjectClick projectClick);

        #endregion

        #region project report

        /// <summary>
        /// This method adds a new ProjectReport.
        /// </summary>
        /// <param name="projectReport"></param>
        /// <returns></returns>
        Task<long> AddProjectReportAsync(ProjectReport projectReport);

        /// <summary>
        /// This method deletes a ProjectReport.
        /// </summary>
        /// <param name="projectReportId"></param>
        /// <returns></returns>
        Task<bool> DeleteProjectReportAsync(long projectReportId);

        /// <summary>
        /// This method returns a ProjectReport.
        /// </summary>
        /// <param name="projectReportId"></param>
        /// <returns></returns>
        Task<ProjectReport> GetProjectReportAsync(long projectReportId, bool reload = false);

        /// <summary>
        /// This method returns all ProjectReports.
        /// </summary>
        /// <returns></returns>
        Task<IList<ProjectReport>> GetProjectReportsAsync(bool reload = false);

        /// <summary>
        /// This method updates a ProjectReport.
        /// </summary>
        /// <param name="projectReport"></param>
        /// <returns></returns>
        Task<bool> UpdateProjectReportAsync(ProjectReport projectReport);

        #endregion
        #endregion

        #region Idea

        #region OpinionPoll

        /// <summary>
        /// This method adds a new OpinionPoll.
        /// </summary>
        /// <param name="opinion"></param>
        /// <returns></returns>
        Task<long> AddOpinionPollAsync(OpinionPoll opinion);

        /// <summary>
        /// This method deletes a OpinionPoll.
        /// </summary>
        /// <param name="opinionId"></param>
        /// <returns></returns>
        Task<bool> DeleteOpinionPollAsync(long opinionId);

        /// <summary>
        /// This method returns a OpinionPoll.
        /// </summary>
        /// <param name="opinionId"></param>
        /// <returns></returns>
        Task<OpinionPoll> GetOpinionPollAsync(long opinionId, bool reload = false);

        /// <summary>
        /// This method returns all OpinionPolls.
        /// </summary>
        /// <returns></returns>
        Task<IList<OpinionPoll>> GetOpinionPollsAsync(bool reload = false);

        /// <summary>
        /// This method updates a OpinionPoll.
        /// </summary>
        /// <param name="opinion"></param>
        /// <returns></returns>
        Task<bool> UpdateOpinionPollAsync(OpinionPoll opinion);

        #endregion

        #endregion

        #region Calender notes

        /// <summary>
        /// This method adds a new Calender Note.
        /// </summary>
        /// <param name="calenderNote"></param>
        /// <returns></returns>
        Task<long> AddCalenderNoteAsync(CalenderNote calenderNote);



        /// <summary>
        /// This method deletes a Calender note.
        /// </summary>
        /// <param name="calenderNoteId"></param>
        /// <returns></returns>
        Task<bool> DeleteCalenderNoteAsync(long calenderNoteId);

        /// <summary>
        /// This method returns a Calender note.
        /// </summary>
        /// <param name="calenderNoteId"></param>
        /// <returns></returns>
        Task<CalenderNote> GetCalenderNoteAsync(long calenderNoteId, bool reload = false);

        /// <summary>
        /// This method returns all Calender notes.
        /// </summary>
        /// <returns></returns>
        Task<IList<CalenderNote>> GetCalenderNotesAsync(bool reload = false);

        /// <summary>
        /// This method updates a Calender note.
        /// </summary>
        /// <param name="calenderNote"></param>
        /// <returns></returns>
        Task<bool> UpdateCalenderNoteAsync(CalenderNote calenderNote);

        #endregion

        #region Opinion

        /// <summary>
        /// This method adds a new Opinion.
        /// </summary>
        /// <param name="opinion"></param>
        /// <returns></returns>
        Task<long> AddOpinionAsync(Opinion opinion);

        /// <summary>
        /// This method deletes a Opinion.
        /// </summary>
        /// <param name="opinionId"></param>
        /// <returns></returns>
        Task<bool> DeleteOpinionAsync(long opinionId);

        /// <summary>
        /// This method returns a Opinion.
        /// </summary>
        /// <param name="opinionId"></param>
        /// <returns></returns>
        Task<Opinion> GetOpinionAsync(long opinionId, bool reload = false);

        /// <summary>
        /// This method returns all Opinions.
        /// </summary>
        /// <returns></returns>
        Task<IList<Opinion>> GetOpinionsAsync(bool reload = false);

        /// <summary>
        /// This method updates a Opinion.
        /// </summary>
        /// <param name="opinion"></param>
        /// <returns></returns>
        Task<bool> UpdateOpinionAsync(Opinion opinion);

        #endregion

        #region OpinionAnswer

        /// <summary>
        /// This method adds a new OpinionAnswer.
        /// </summary>
        /// <param name="opinionAnswer"></param>
        /// <returns></returns>
        Task<long> AddOpinionAnswerAsync(OpinionAnswer opinionAnswer);

        /// <summary>
        /// This method deletes a OpinionAnswer.
        /// </summary>
        /// <param name="opinionAnswerId"></param>
        /// <returns></returns>
        Task<bool> DeleteOpinionAnswerAsync(long opinionAnswerId);

        /// <summary>
        /// This method returns a OpinionAnswer.
        /// </summary>
        /// <param name="opinionAnswerId"></param>
        /// <returns></returns>
        Task<OpinionAnswer> GetOpinionAnswerAsync(long opinionAnswerId, bool reload = false);

        /// <summary>
        /// This method returns all OpinionAnswers.
        /// </summary>
        /// <returns></returns>
        Task<IList<OpinionAnswer>> GetOpinionAnswersAsync(bool reload = false);

        /// <summary>
        /// This method updates a OpinionAnswer.
        /// </summary>
        /// <param name="opinionAnswer"></param>
        /// <returns></returns>
        Task<bool> UpdateOpinionAnswerAsync(OpinionAnswer opinionAnswer);

        #endregion

        #region OpinionVotedMember

        /// <summary>
        /// This method adds a new OpinionVotedMember.
        /// </summary>
        /// <param name="opinionVotedMember"></param>
        /// <returns></returns>
        Task<long> AddOpinionVotedMemberAsync(OpinionVotedMember opinionVotedMember);

        /// <summary>
        /// This method deletes a OpinionVotedMember.
        /// </summary>
        /// <param name="opinionVotedMemberId"></param>
        /// <returns></returns>
        Task<bool> DeleteOpinionVotedMemberAsync(long opinionVotedMemberId);

        /// <summary>
        /// This method returns a OpinionVotedMember.
        /// </summary>
        /// <param name="opinionVotedMemberId"></param>
        /// <returns></returns>
        Task<OpinionVotedMember> GetOpinionVotedMemberAsync(long opinionVotedMemberId, bool reload = false);

        /// <summary>
        /// This method returns all OpinionVotedMembers.
        /// </summary>
        /// <returns></returns>
        Task<IList<OpinionVotedMember>> GetOpinionVotedMembersAsync(bool reload = false);

        /// <summary>
        /// This method updates a OpinionVotedMember.
        /// </summary>
        /// <param name="opinionVotedMember"></param>
        /// <returns></returns>
        Task<bool> UpdateOpinionVotedMemberAsync(OpinionVotedMember opinionVotedMember);

        #endregion

        #region Email

        #region EmailAccount

        /// <summary>
        /// This method adds a new EmailAccount.
        /// </summary>
        /// <param name="emailAccounts"></param>
        /// <returns></returns>
        Task<long> AddEmailAccountAsync(EmailAccount emailAccounts);

        /// <summary>
        /// This method deletes a EmailAccount.
        /// </summary>
        /// <param name="emailAccountId"></param>
        /// <returns></returns>
        Task<bool> DeleteEmailAccountAsync(long emailAccountId);

        /// <summary>
        /// This method returns a EmailAccount.
        /// </summary>
        /// <param name="emailAccountId"></param>
        /// <returns></returns>
        Task<EmailAccount> GetEmailAccountAsync(long emailAccountId, bool reload = false);

        /// <summary>
        /// This method returns all EmailAccounts.
        /// </summary>
        /// <returns></returns>
        Task<IList<EmailAccount>> GetEmailAccountsAsync(bool reload = false);

        /// <summary>
        /// This method updates a EmailAccount.
        /// </summary>
        /// <param name="emailAccount"></param>
        /// <returns></returns>
        Task<bool> UpdateEmailAccountAsync(EmailAccount emailAccount);
        #endregion

        #region EmailFolder

        /// <summary>
        /// This method adds a new EmailFolder.
        /// </summary>
        /// <param name="emailFolder"></param>
        /// <returns></returns>
        Task<long> AddEmailFolderAsync(EmailFolder emailFolder);

        /// <summary>
        /// This method deletes a EmailFolder.
        /// </summary>
        /// <param name="emailFolderId"></param>
        /// <returns></returns>
        Task<bool> DeleteEmailFolderAsync(long emailFolderId);

        /// <summary>
        /// This method returns a EmailFolder.
        /// </summary>
        /// <param name="emailFolderId"></param>
        /// <returns></returns>
        Task<EmailFolder> GetEmailFolderAsync(long emailFolderId, bool reload = false);

        /// <summary>
        /// This method returns all EmailFolders.
        /// </summary>
        /// <returns></returns>
        Task<IList<EmailFolder>> GetEmailFoldersAsync(bool reload = false);

        /// <summary>
        /// This method updates a EmailFolder.
        /// </summary>
        /// <param name="emailFolder"></param>
        /// <returns></returns>
        Task<bool> UpdateEmailFolderAsync(EmailFolder emailFolder);

        #endregion

        #region EmailPermission

        /// <summary>
        /// This method adds a new EmailPermission.
        /// </summary>
        /// <param name="emailAccountPermission"></param>
        /// <returns></returns>
        Task<long> AddEmailAccountPermissionAsync(EmailAccountPermission emailAccountPermission);

        /// <summary>
        /// This method deletes a EmailPermission.
        /// </summary>
        /// <param name="emailAccountPermissionId"></param>
        /// <returns></returns>
        Task<bool> DeleteEmailAccountPermissionAsync(long emailAccountPermissionId);

        /// <summary>
        /// This method returns a EmailPermission.
        /// </summary>
        /// <param name="emailAccountPermissionId"></param>
        /// <returns></returns>
        Task<EmailAccountPermission> GetEmailAccountPermissionAsync(long emailAccountPermissionId, bool reload = false);

        /// <summary>
        /// This method returns all EmailPermissions.
        /// </summary>
        /// <returns></returns>
        Task<IList<EmailAccountPermission>> GetEmailAccountPermissionsAsync(bool reload = false);

        /// <summary>
        /// This method updates a EmailPermission.
        /// </summary>
        /// <param name="emailAccountPermission"></param>
        /// <returns></returns>
        Task<bool> UpdateEmailAccountPermissionAsync(EmailAccountPermission emailAccountPermission);

        #endregion

        #region EmailMessage

        /// <summary>
        /// This method adds a new EmailMessage.
        /// </summary>
        /// <param name="emailMessage"></param>
        /// <returns></returns>
        Task<long> AddEmailMessageAsync(EmailMessage emailMessage);

        /// <summary>
        /// This method deletes a EmailMessage.
        /// </summary>
        /// <param name="emailMessageId"></param>
        /// <returns></returns>
        Task<bool> DeleteEmailMessageAsync(long emailMessageId);

        /// <summary>
        /// This method returns a EmailMessage.
        /// </summary>
        /// <param name="emailMessageId"></param>
        /// <returns></returns>
        Task<EmailMessage> GetEmailMessageAsync(long emailMessageId, bool reload = false);

        /// <summary>
        /// This method returns all EmailMessages.
        /// </summary>
        /// <returns></returns>
        Task<IList<EmailMessage>> GetEmailMessagesAsync(bool reload = false);

        /// <summary>
        /// This method updates a EmailMessage.
        /// </summary>
        /// <param name="emailMessage"></param>
        /// <returns></returns>
        Task<bool> UpdateEmailMessageAsync(EmailMessage emailMessage);

        #endregion

        #region EmailAttachment

        /// <summary>
        /// This method adds a new EmailAttachment.
        /// </summary>
        /// <param name="attachmentEmail"></param>
        /// <returns></returns>
        Task<long> AddAttachmentEmailAsync(AttachmentEmail attachmentEmail);

        /// <summary>
        /// This method deletes a EmailAttachment.
        /// </summary>
        /// <param name="attachmentEmailId"></param>
        /// <returns></returns>
        Task<bool> DeleteAttachmentEmailAsync(long attachmentEmailId);

        /// <summary>
        /// This method returns a EmailAttachment.
        /// </summary>
        /// <param name="attachmentEmailId"></param>
        /// <returns></returns>
        Task<AttachmentEmail> GetAttachmentEmailAsync(long attachmentEmailId, bool reload = false);

        /// <summary>
        /// This method returns all EmailAttachments.
        /// </summary>
        /// <returns></returns>
        Task<IList<AttachmentEmail>> GetAttachmentEmailsAsync(bool reload = false);

        /// <summary>
        /// This method updates a EmailAttachment.
        /// </summary>
        /// <param name="attachmentEmail"></param>
        /// <returns></returns>
        Task<bool> UpdateAttachmentEmailAsync(AttachmentEmail attachmentEmail);

        #endregion

        #region Email signature

        /// <summary>
        /// This method adds a new EmailAccountSignature.
        /// </summary>
        /// <param name="emailAccountSignature"></param>
        /// <returns></returns>
        Task<long> AddEmailAccountSignatureAsync(EmailAccountSignature emailAccountSignature);

        /// <summary>
        /// This method deletes a EmailAccountSignature.
        /// </summary>
        /// <param name="emailAccountSignatureId"></param>
        /// <returns></returns>
        Task<bool> DeleteEmailAccountSignatureAsync(long emailAccountSignatureId);

        /// <summary>
        /// This method returns a EmailAccountSignature.
        /// </summary>
        /// <param name="emailAccountSignatureId"></param>
        /// <returns></returns>
        Task<EmailAccountSignature> GetEmailAccountSignatureAsync(long emailAccountSignatureId, bool reload = false);

        /// <summary>
        /// This method returns all EmailAccountSignatures.
        /// </summary>
        /// <returns></returns>
        Task<IList<EmailAccountSignature>> GetEmailAccountSignaturesAsync(bool reload = false);

        /// <summary>
        /// This method updates a EmailAccountSignature.
        /// </summary>
        /// <param name="emailAccountSignature"></param>
        /// <returns></returns>
        Task<bool> UpdateEmailAccountSignatureAsync(EmailAccountSignature emailAccountSignature);

        #endregion

        #region Contact

        /// <summary>
        /// This method adds a new Contact.
        /// </summary>
        /// <param name="contact"></param>
        /// <returns></returns>
        Task<long> AddContactAsync(Contact contact);

        /// <summary>
        /// This method deletes a Contact.
        /// </summary>
        /// <param name="contactId"></param>
        /// <returns></returns>
        Task<bool> DeleteContactAsync(long contactId);

        /// <summary>
        /// This method returns a Contact.
        /// </summary>
        /// <param name="contactId"></param>
        /// <returns></returns>
        Task<Contact> GetContactAsync(long contactId, bool reload = false);

        /// <summary>
        /// This method returns all Contacts.
        /// </summary>
        /// <returns></returns>
        Task<IList<Contact>> GetContactsAsync(bool reload = false);

        /// <summary>
        /// This method updates a Contact.
        /// </summary>
        /// <param name="contact"></param>
        /// <returns></returns>
        Task<bool> UpdateContactAsync(Contact contact);

        #endregion

        #endregion

        #region Calendar

        #region Meeting

        /// <summary>
        /// This method adds a new Meeting.
        /// </summary>
        /// <param name="meeting"></param>
        /// <returns></returns>
        Task<long> AddMeetingAsync(Meeting meeting);

        /// <summary>
        /// This method deletes a Meeting.
        /// </summary>
        /// <param name="meetingId"></param>
        /// <returns></returns>
        Task<bool> DeleteMeetingAsync(long meetingId);

        /// <summary>
        /// This method returns a meeting.
        /// </summary>
        /// <param name="meetingId"></param>
        /// <returns></returns>
        Task<Meeting> GetMeetingAsync(long meetingId, bool reload = false);

        /// <summary>
        /// This method returns all meetings.
        /// </summary>
        /// <returns></returns>
        Task<IList<Meeting>> GetMeetingsAsync(bool reload = false);

        /// <summary>
        /// This method updates a meeting.
        /// </summary>
        /// <param name="meeting"></param>
        /// <returns></returns>
        Task<bool> UpdateMeetingAsync(Meeting meeting);

        #endregion

        #region Meeting guest

        /// <summary>
        /// This method adds a new Meeting guest.
        /// </summary>
        /// <param name="meetingGuest"></param>
        /// <returns></returns>
        Task<long> AddMeetingGuestAsync(MeetingGuest meetingGuest);

        /// <summary>
        /// This method deletes a Meeting guest.
        /// </summary>
        /// <param name="meetingGuestId"></param>
        /// <returns></returns>
        Task<bool> DeleteMeetingGuestAsync(long meetingGuestId);

        /// <summary>
        /// This method returns a Meeting guest.
        /// </summary>
        /// <param name="meetingGuestId"></param>
        /// <returns></returns>
        Task<MeetingGuest> GetMeetingGuestAsync(long meetingGuestId, bool reload = false);

        /// <summary>
        /// This method returns all Meeting guests.
        /// </summary>
        /// <returns></returns>
        Task<IList<MeetingGuest>> GetMeetingGuestsAsync(bool reload = false);

        /// <summary>
        /// This method updates a Meeting guest.
        /// </summary>
        /// <param name="meetingGuest"></param>
        /// <returns></returns>
        Task<bool> UpdateMeetingGuestAsync(MeetingGuest meetingGuest);

        #endregion

        #region Calendar permission

        /// <summary>
        /// This method adds a new CalendarPermission.
        /// </summary>
        /// <param name="calendarPermission"></param>
        /// <returns></returns>
        Task<long> AddCalendarPermissionAsync(CalendarPermission calendarPermission);

        /// <summary>
        /// This method deletes a CalendarPermission.
        /// </summary>
        /// <param name="calendarPermissionId"></param>
        /// <returns></returns>
        Task<bool> DeleteCalendarPermissionAsync(long calendarPermissionId);

        /// <summary>
        /// This method returns a CalendarPermission.
        /// </summary>
        /// <param name="calendarPermissionId"></param>
        /// <returns></returns>
        Task<CalendarPermission> GetCalendarPermissionAsync(long calendarPermissionId, bool reload = false);

        /// <summary>
        /// This method returns all CalendarPermissions.
        /// </summary>
        /// <returns></returns>
        Task<IList<CalendarPermission>> GetCalendarPermissionsAsync(bool reload = false);

        /// <summary>
        /// This method updates a CalendarPermission.
        /// </summary>
        /// <param name="calendarPermission"></param>
        /// <returns></returns>
        Task<bool> UpdateCalendarPermissionAsync(CalendarPermission calendarPermission);

        #endregion

        #region Room

        /// <summary>
        /// This method adds a new Room.
        /// </summary>
        /// <param name="room"></param>
        /// <returns></returns>
        Task<long> AddRoomAsync(Room room);



        /// <summary>
        /// This method deletes a Room.
        /// </summary>
        /// <param name="roomId"></param>
        /// <returns></returns>
        Task<bool> DeleteRoomAsync(long roomId);



        /// <summary>
        /// This method returns a Room.
        /// </summary>
        /// <param name="roomId"></param>
        /// <returns></returns>
        Task<Room> GetRoomAsync(long roomId, bool reload = false);



        /// <summary>
        /// This method returns all Rooms.
        /// </summary>
        /// <returns></returns>
        Task<IList<Room>> GetRoomsAsync(bool reload = false);



        /// <summary>
        /// This method updates a Room.
        /// </summary>
        /// <param name="room"></param>
        /// <returns></returns>
        Task<bool> UpdateRoomAsync(Room room);

        #endregion

        #region attachment

        /// <summary>
        /// This method adds a new MeetingAttachment.
        /// </summary>
        /// <param name="attachmentMeeting"></param>
        /// <returns></returns>
        Task<long> AddAttachmentMeetingAsync(AttachmentMeeting attachmentMeeting);

        /// <summary>
        /// This method deletes a MeetingAttachment.
        /// </summary>
        /// <param name="attachmentMeetingId"></param>
        /// <returns></returns>
        Task<bool> DeleteAttachmentMeetingAsync(long attachmentMeetingId);

        /// <summary>
        /// This method returns a MeetingAttachment.
        /// </summary>
        /// <param name="attachmentMeetingId"></param>
        /// <returns></returns>
        Task<AttachmentMeeting> GetAttachmentMeetingAsync(long attachmentMeetingId, bool reload = false);

        /// <summary>
        /// This method returns all MeetingAttachments.
        /// </summary>
        /// <returns></returns>
        Task<IList<AttachmentMeeting>> GetAttachmentMeetingsAsync(bool reload = false);

        /// <summary>
        /// This method updates a MeetingAttachment.
        /// </summary>
        /// <param name="attachmentMeeting"></param>
        /// <returns></returns>
        Task<bool> UpdateAttachmentMeetingAsync(AttachmentMeeting attachmentMeeting);
        #endregion

        #endregion

        #region Apllikationsprüfung

        #region Applikation

        /// <summary>
        /// This method adds a new Application.
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        Task<long> AddApplicationAsync(Applikation application);

        /// <summary>
        /// This method deletes a Application.
        /// </summary>
        /// <param name="applicationId"></param>
        /// <returns></returns>
        Task<bool> DeleteApplicationAsync(long applicationId);

        /// <summary>
        /// This method returns a Application.
        /// </summary>
        /// <param name="ApplicationId"></param>
        /// <returns></returns>
        Task<Applikation> GetApplicationAsync(long ApplicationId, bool reload = false);

        /// <summary>
        /// This method returns all Applications.
        /// </summary>
        /// <returns></returns>
        Task<IList<Applikation>> GetApplicationsAsync(bool reload = false);

        /// <summary>
        /// This method updates a Application.
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        Task<bool> UpdateApplicationAsync(Applikation application);

        #endregion

        #region Antrag auf Applikation

        /// <summary>
        /// This method adds a new application Request.
        /// </summary>
        /// <param name="applicationRequest"></param>
        /// <returns></returns>
        Task<long> AddApplicationRequestAsync(ApplicationRequest applicationRequest);

        /// <summary>
        /// This method deletes a application Request.
        /// </summary>
        /// <param name="applicationRequestId"></param>
        /// <returns></returns>
        Task<bool> DeleteApplicationRequestAsync(long applicationRequestId);

        /// <summary>
        /// This method returns a application Request.
        /// </summary>
        /// <param name="applicationRequestId"></param>
        /// <returns></returns>
        Task<ApplicationRequest> GetApplicationRequestAsync(long applicationRequestId);

        /// <summary>
        /// This method returns all application Requests.
        /// </summary>
        /// <returns></returns>
        Task<IList<ApplicationRequest>> GetApplicationRequestsAsync(bool reload = false);

        /// <summary>
        /// This method updates a application Request.
        /// </summary>
        /// <param name="applicationRequest"></param>
        /// <returns></returns>
        Task<bool> UpdateApplicationRequestAsync(ApplicationRequest applicationRequest);

        #endregion

        #region password

        /// <summary>
        /// This method adds a new PasswordKey.
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        Task<long> AddPasswordAsync(PasswordKey password);

        /// <summary>
        /// This method deletes a PasswordKey.
        /// </summary>
        /// <param name="passwordId"></param>
        /// <returns></returns>
        Task<bool> DeletePasswordAsync(long passwordId);

        /// <summary>
        /// This method returns a PasswordKey.
        /// </summary>
        /// <param name="passwordId"></param>
        /// <returns></returns>
        Task<PasswordKey> GetPasswordAsync(long passwordId, bool reload = false);

        /// <summary>
        /// This method returns all PasswordKeys.
        /// </summary>
        /// <returns></returns>
        Task<IList<PasswordKey>> GetPasswordsAsync(bool reload = false);

        /// <summary>
        /// This method updates a PasswordKey.
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        Task<bool> UpdatePasswordAsync(PasswordKey password);

        #endregion

        #region browserwebsite

        /// <summary>
        /// This method adds a new BrowserWebsite.
        /// </summary>
        /// <param name="browserWebsite"></param>
        /// <returns></returns>
        Task<long> AddBrowserWebsiteAsync(BrowserWebsite browserWebsite);

        /// <summary>
        /// This method deletes a BrowserWebsite.
        /// </summary>
        /// <param name="browserWebsiteId"></param>
        /// <returns></returns>
        Task<bool> DeleteBrowserWebsiteAsync(long browserWebsiteId);

        /// <summary>
        /// This method returns a BrowserWebsite.
        /// </summary>
        /// <param name="browserWebsiteId"></param>
        /// <returns></returns>
        Task<BrowserWebsite> GetBrowserWebsiteAsync(long browserWebsiteId, bool reload = false);

        /// <summary>
        /// This method returns all BrowserWebsites.
        /// </summary>
        /// <returns></returns>
        Task<IList<BrowserWebsite>> GetBrowserWebsitesAsync(bool reload = false);

        /// <summary>
        /// This method updates a BrowserWebsite.
        /// </summary>
        /// <param name="browserWebsite"></param>
        /// <returns></returns>
        Task<bool> UpdateBrowserWebsiteAsync(BrowserWebsite browserWebsite);

        #endregion

        #region databasepath

        /// <summary>
        /// This method adds a new DatabasePath.
        /// </summary>
        /// <param name="databasePath"></param>
        /// <returns></returns>
        Task<long> AddDatabasePathAsync(DatabasePath databasePath);

        /// <summary>
        /// This method deletes a DatabasePath.
        /// </summary>
        /// <param name="databasePathId"></param>
        /// <returns></returns>
        Task<bool> DeleteDatabasePathAsync(long databasePathId);

        /// <summary>
        /// This method returns a DatabasePath.
        /// </summary>
        /// <param name="databasePathId"></param>
        /// <returns></returns>
        Task<DatabasePath> GetDatabasePathAsync(long databasePathId, bool reload = false);

        /// <summary>
        /// This method returns all DatabasePaths.
        /// </summary>
        /// <returns></returns>
        Task<IList<DatabasePath>> GetDatabasePathsAsync(bool reload = false);

        /// <summary>
        /// This method updates a DatabasePath.
        /// </summary>
        /// <param name="databasePath"></param>
        /// <returns></returns>
        Task<bool> UpdateDatabasePathAsync(DatabasePath databasePath);

        #endregion

        #endregion
    }
}
