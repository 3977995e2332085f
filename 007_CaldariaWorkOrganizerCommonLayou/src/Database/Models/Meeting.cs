/*
 * Maps a calendar meeting to the Meetings table, together with the small types it serializes.
 * Guests appear twice: as MeetingGuest rows in the Guests relationship, and as a GuestMeeting list
 * in Guestsss stored as indented JSON in GuestOfMeetingListString. Nothing in this class keeps the
 * two in step. Task links use the same list-plus-JSON-string pattern, while Rooms, Attachments and
 * BelongsToUsers are relationships. The constructor makes every collection non-null.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Meetings")]
    public class Meeting : BaseModel
    {
        public Meeting()
        {
            this.Guestsss = new List<GuestMeeting>();
            TaskRelations = new List<TaskRelationOfMeeting>();
            this.Attachments = new HashSet<AttachmentMeeting>();
            this.Guests = new HashSet<MeetingGuest>();
            this.BelongsToUsers = new HashSet<User>();
            this.Rooms = new HashSet<Room>();

            // The chained assignment reads DateTime.Now once, so all four dates hold the same
            // instant. A new meeting therefore starts with From equal to To, a zero length.
            CreatedDate = UpdatedDate = From = To = DateTime.Now;
        }

        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("From")]
        public DateTime From { get; set; }

        [Column("To")]
        public DateTime To { get; set; }


        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [Column("UpdatedDate")]
        public DateTime UpdatedDate { get; set; }

        [Column("Subject")]
        public string Subject { get; set; }

      
        [Column("Description")]
        public string Description { get; set; }

        [Column("ToEmails")]
        public string ToEmails { get; set; }

        [Column("RoomOrLocation")]
        public string RoomOrLocation { get; set; }

        [Column("ToListGuestsString")]
        public string ToListGuestsString { get; set; }

        [Column("MeetingPriority")]
        public MeetingPriority MeetingPriority { get; set; }

        [Column("HasAttachments")]
        public bool HasAttachments { get; set; }

        [Column("MessageType")]
        public MeetingMessageType MessageType { get; set; }

        [Column("Private")]
        public bool Private { get; set; }

        [Column("IsRemoteMeeting")]
        public bool IsRemoteMeeting { get; set; }

        [Column("AllDay")]
        public bool AllDay { get; set; }

        [Column("DeletedDate")]
        public DateTime? DeletedDate { get; set; }

        [Column("DeleteReason")]
        public string DeleteReason { get; set; }

        [Column("HasRecurringness")]
        public bool HasRecurringness { get; set; }

        [Column("IsDeletedRecurrence")]
        public bool IsDeletedRecurrence { get; set; }

        /// <summary>
        /// Organizer is a navigation to User, not a key column; no foreign-key id property is
        /// declared for it.
        /// </summary>
        [Column("Organizer")]
        public virtual User Organizer { get; set; }

        [Column("ReminderInMinutes")]
        public int ReminderInMinutes { get; set; }

        public virtual ICollection<MeetingGuest> Guests { get; set; }

        [NotMapped]
        public List<GuestMeeting> Guestsss { get; set; }
        /// <summary>
        /// Serializes Guestsss on each read and replaces it on each write, so edits to that list
        /// are saved only through this string. They are not saved through the Guests rows.
        /// </summary>
        [Column("GuestOfMeetingListString")]
        public string GuestOfMeetingListString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString(Guestsss, Formatting.Indented);
            }
            set
            {
                Guestsss = StringOperationHelper.DeserializeFromJSONString<List<GuestMeeting>>(value);
            }
        }

        [NotMapped]
        public List<TaskRelationOfMeeting> TaskRelations { get; set; }
        /// <summary>
        /// Uses the same JSON round trip as the guest list, with TaskRelationOfMeeting elements.
        /// </summary>
        [Column("TaskRelationsAsString")]
        public string TaskRelationsAsString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString(TaskRelations, Formatting.Indented);
            }
            set
            {
                TaskRelations = StringOperationHelper.DeserializeFromJSONString<List<TaskRelationOfMeeting>>(value);
            }
        }

        public virtual ICollection<Room> Rooms { get; set; }
        public virtual ICollection<AttachmentMeeting> Attachments { get; set; }

        /// <summary>
        /// Users the meeting is linked to, held as a relationship separate from Organizer and from
        /// both guest collections.
        /// </summary>
        public virtual ICollection<User> BelongsToUsers { get; set; }
    }

    // for reference
    // [{  "TaskID":1,  "TaskName":"Projekt A" }, {  "TaskID":2,  "TaskName":"Projekt B" }]
    [NotMapped]
    public class TaskRelationOfMeeting
    {
        public TaskRelationOfMeeting()
        {
        }

        /// <summary>
        /// Has the same two fields as TaskRelationOfEmail, kept as a separate type for the meeting
        /// JSON.
        /// </summary>
        public long TaskID { get; set; }
        public string TaskName { get; set; }
    }

    /// <summary>
    /// Element type of the Guestsss JSON. It repeats the MeetingGuest fields without the Meeting
    /// navigation and adds IsBusinessTravel, which MeetingGuest does not have.
    /// </summary>
    [NotMapped]
    public class GuestMeeting
    {
        public GuestMeeting()
        {
        }

        public long ID { get; set; }
        public long UserID { get; set; }
        public MeetingDecisionType DecisionType { get; set; }
        public MeetingColorType MeetingForegroundColorType { get; set; }
        public MeetingColorBackgroundColorType BackgroundMeetingBrush { get; set; }
        public bool WasRead { get; set; }
        public bool IsBusinessTravel { get; set; }
        public int ReminderInMinutes { get; set; }
        public string AnswerToOrganizator { get; set; }
        public long? MeetingId { get; set; }
    }
}
