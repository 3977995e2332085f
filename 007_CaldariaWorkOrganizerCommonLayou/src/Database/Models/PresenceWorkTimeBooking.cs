/*
 * Records one portion of booked work time in minutes, with a description, booking type, team and
 * optional work system. Nullable keys link it to a parent PresenceTimeBooking and to a Costtrager.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("PresenceWorkTimeBookings")]
    public class PresenceWorkTimeBooking : BaseModel
    {
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        
        [Column("DurationInMinutes")]
        public long DurationInMinutes { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("BookingTimeType")]
        public BookingTimeType BookingTimeType { get; set; }

        [Column("Team")]
        public Team Team { get; set; }

        /// <summary>
        /// Nullable enum, so "no work system" is a value distinct from the enum's default member.
        /// </summary>
        [Column("WorkSystem")]
        public WorkSystemType? WorkSystem { get; set; }

        /// <summary>
        /// Nullable, so a work booking may exist without a parent presence record. It pairs with
        /// the PresenceTimeBooking navigation below.
        /// </summary>
        [Column("PresenceTimeBookingId")]
        public long? PresenceTimeBookingId { get; set; }
        public PresenceTimeBooking PresenceTimeBooking { get; set; }

        [Column("CosttragerId")]
        public long? CosttragerId { get; set; }
        public Costtrager Costtrager { get; set; }
    }

}
