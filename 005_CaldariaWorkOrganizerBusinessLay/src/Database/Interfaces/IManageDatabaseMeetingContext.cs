/*
 * Declares one data-access contract for meetings, their guests, meeting attachments and rooms,
 * each with the same five-call pattern: add returning a long id, delete and update returning a
 * bool, and get by id and list with an optional reload flag that defaults to false. Beside these
 * it offers user reads and a user update, contact, free-day and default work-time template reads,
 * and task creation, lookup and task-attachment add and update, so one interface reaches the
 * records around a meeting.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces
{
    public interface IManageDatabaseMeetingContext
    {
        /// <summary>
        /// ReloadContext is synchronous and takes no arguments, unlike the async entity calls
        /// below.
        /// </summary>
        bool ReloadContext();

        Task<long> AddMeetingAsync(Meeting meeting);
        Task<bool> DeleteMeetingAsync(long meetingId);
        Task<Meeting> GetMeetingAsync(long meetingId, bool reload = false);
        Task<IList<Meeting>> GetMeetingsAsync(bool reload = false);
        Task<bool> UpdateMeetingAsync(Meeting meeting);

        Task<long> AddMeetingGuestAsync(MeetingGuest meetingGuest);
        Task<bool> DeleteMeetingGuestAsync(long meetingGuestId);
        Task<MeetingGuest> GetMeetingGuestAsync(long meetingGuestId, bool reload = false);
        Task<IList<MeetingGuest>> GetMeetingGuestsAsync(bool reload = false);
        Task<bool> UpdateMeetingGuestAsync(MeetingGuest meetingGuest);

        Task<long> AddAttachmentMeetingAsync(AttachmentMeeting attachmentMeeting);
        Task<bool> DeleteAttachmentMeetingAsync(long attachmentMeetingId);
        Task<AttachmentMeeting> GetAttachmentMeetingAsync(long attachmentMeetingId, bool reload = false);
        Task<IList<AttachmentMeeting>> GetAttachmentMeetingsAsync(bool reload = false);
        Task<bool> UpdateAttachmentMeetingAsync(AttachmentMeeting attachmentMeeting);

        Task<long> AddRoomAsync(Room room);
        Task<bool> DeleteRoomAsync(long roomId);
        Task<Room> GetRoomAsync(long roomId, bool reload = false);
        Task<IList<Room>> GetRoomsAsync(bool reload = false);
        Task<bool> UpdateRoomAsync(Room room);

        Task<User> GetUserAsync(long userId, bool reload = false);
        /// <summary>
        /// User reads come in synchronous and async forms, and only the async ones take a reload
        /// flag.
        /// </summary>
        User GetUser(long userId);
        bool UpdateUser(User user);
        IList<User> GetUsers();
        Task<IList<User>> GetUsersAsync(bool reload = false);

        Task<IList<Contact>> GetContactsAsync(bool reload = false);

        /// <summary>
        /// GetFreeDaysAsync and GetDefaultWorkTimeTemplateAsync take no arguments and no reload
        /// flag, unlike the other reads.
        /// </summary>
        Task<IList<FreeDay>> GetFreeDaysAsync();

        Task<WorkTimeTemplate> GetDefaultWorkTimeTemplateAsync();

        Task<Taask> GetTaskAsync(long taskId, bool reload = false);
        Task<long> AddTaskAttachmentAsync(AttachmentTask attachment);
        Task<bool> UpdateTaskAttachmentAsync(AttachmentTask attachment);
        Task<long> AddTaskAsync(Taask task);
        /// <summary>
        /// GetTeam is synchronous and takes a nullable id.
        /// </summary>
        Team GetTeam(long? teamId);
    }
}
