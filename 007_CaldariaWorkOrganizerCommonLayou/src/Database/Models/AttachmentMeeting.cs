/*
 * Maps the AttachmentMeetings table: a file attached to a Meeting, with its name, type, path and
 * optional dates, linked by a nullable key and its navigation property.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("AttachmentMeetings")]
    public class AttachmentMeeting : BaseModel
    {
        /// <summary>
        /// Sets nothing, so both dates begin as null.
        /// </summary>
        public AttachmentMeeting()
        {
        }


        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("FileType")]
        public FileType FileType { get; set; }


        [Column("Path")]
        public string Path { get; set; }

        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Nullable key, so an attachment can exist without a meeting.
        /// </summary>
        [Column("CurrentMeetingId")]
        public long? CurrentMeetingId { get; set; }

        [Column("CurrentMeeting")]
        public Meeting CurrentMeeting { get; set; }
    }
}
