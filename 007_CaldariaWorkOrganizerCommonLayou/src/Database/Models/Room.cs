/*
 * Entity for the Rooms table: a bookable room with a capacity, contact data, a remote meeting link
 * and the meetings held in it. The constructor creates an empty Meetings set, so a new room can
 * take meetings before it is saved.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Rooms")]
    public class Room : BaseModel
    {
        public Room() : base()
        {
            Meetings = new HashSet<Meeting>();
        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Capacity")]
        public int Capacity { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Stored as a plain flag; this class runs no overlap check between bookings.
        /// </summary>
        [Column("CanBookParallel")]
        public bool CanBookParallel { get; set; }

        [Column("IsInactive")]
        public bool IsInactive { get; set; }

        [Column("Key")]
        public string Key { get; set; }

        [Column("Phone")]
        public string Phone { get; set; }

        [Column("Email")]
        public string Email { get; set; }

        [Column("RoomMeetingRemoteLink")]
        public string RoomMeetingRemoteLink { get; set; }



        public virtual ICollection<Meeting> Meetings { get; set; }
    }
}
