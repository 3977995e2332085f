/*
 * Maps one guest's participation in a meeting to the MeetingGuests table: the user, their
 * decision, display colors, read state, reminder and reply text. MeetingId and the Meeting
 * navigation tie the row to its Meeting, whose Guests collection holds these rows. UserID is a
 * plain number with no navigation property. Meeting.Guestsss carries a serialized copy of the same
 * fields, kept apart from these rows.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("MeetingGuests")]
    public class MeetingGuest : BaseModel
    {
        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("UserID")]
        public long UserID { get; set; }

        [Column("DecisionType")]
        public MeetingDecisionType DecisionType { get; set; }

        [Column("MeetingForegroundColorType")]
        public MeetingColorType MeetingForegroundColorType { get; set; }

        [Column("BackgroundMeetingBrush")]
        public MeetingColorBackgroundColorType BackgroundMeetingBrush { get; set; }

        [Column("WasRead")]
        public bool WasRead { get; set; }

        [Column("ReminderInMinutes")]
        public int ReminderInMinutes { get; set; }

        [Column("AnswerToOrganizator")]
        public string AnswerToOrganizator { get; set; }

        [Column("MeetingId")]
        public long? MeetingId { get; set; }

        [Column("Meeting")]
        public Meeting Meeting { get; set; }
    }
}
