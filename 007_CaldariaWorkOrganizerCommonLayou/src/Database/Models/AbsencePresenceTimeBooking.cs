/*
 * Maps one row of the AbsencePresenceTimeBooking table through data annotations: a dated record of
 * a user's presence type, whether they were present, whether the day was free and whether an
 * absence was confirmed. Each booking can point to one User by nullable key and to up to two
 * AbsenceRequest rows, one through the Original key pair and one through the Requested key pair.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("AbsencePresenceTimeBooking")]
    public class AbsencePresenceTimeBooking : BaseModel
    {
        /// <summary>
        /// Both dates start at the local time of construction, so a new booking is stamped with the
        /// moment it was created unless the caller overwrites them.
        /// </summary>
        public AbsencePresenceTimeBooking()
        {
            LastActiveDateTime = DateTime.Now;
            DateToday = DateTime.Now;
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("DateToday")]
        public DateTime DateToday { get; set; }

        [Column("LastActiveDateTime")]
        public DateTime LastActiveDateTime { get; set; }

        [Column("PresenceType")]
        public PresenceType PresenceType { get; set; }

        [Column("WasPresent")]
        public bool WasPresent { get; set; }

        [Column("IsFreeDay")]
        public bool IsFreeDay { get; set; }

        [Column("AbsenceIsConfirmed")]
        public bool AbsenceIsConfirmed { get; set; }

        [Column("UserId")]
        public long? UserId { get; set; }

        [Column("User")]
        public User User { get; set; }


        /// <summary>
        /// Both request keys are nullable, so a booking can exist without either request.
        /// </summary>
        [Column("OriginalAbsenceRequestId")]
        public long? OriginalAbsenceRequestId { get; set; }
        [Column("OriginalAbsenceRequest")]
        public AbsenceRequest OriginalAbsenceRequest { get; set; }


        [Column("RequestedAbsenceRequestId")]
        public long? RequestedAbsenceRequestId { get; set; }
        [Column("RequestedAbsenceRequest")]
        public AbsenceRequest RequestedAbsenceRequest { get; set; }
    }
}
