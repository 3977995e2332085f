/*
 * Holds one user presence record in PresenceTimeBooking: the day, first and last activity times,
 * start and end times, accumulated active minutes, a presence type, and flags for presence, free
 * day and confirmed absence. It links to its User through UserId. PresenceWorkTimeBooking rows
 * attach to it through their PresenceTimeBookingId.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("PresenceTimeBooking")]
    public class PresenceTimeBooking : BaseModel
    {

        public PresenceTimeBooking()
        {
            // The chained assignment reads DateTime.Now once, so all five fields get the identical
            // local timestamp. DateToday keeps the time part rather than midnight.
            EndDateTime = StartDateTime = LastActiveDateTime = FirstActiveDateTime = DateToday = DateTime.Now;
        }
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("FirstActiveDateTime")]
        public DateTime FirstActiveDateTime { get; set; }

        [Column("DateToday")]
        public DateTime DateToday { get; set; }

        [Column("ActiveTimeInMinutes")]
        public long ActiveTimeInMinutes { get; set; }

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

        [Column("StartDateTime")]
        public DateTime StartDateTime { get; set; }

        [Column("EndDateTime")]
        public DateTime EndDateTime { get; set; }

        [Column("UserId")]
        public long UserId { get; set; }
        [Column("User")]
        public User User { get; set; }

        /// <summary>
        /// Not initialized in the constructor, so it is null on a new object until it is assigned
        /// or loaded.
        /// </summary>
        public virtual ICollection<PresenceWorkTimeBooking> PresenceWorkTimeBookings { get; set; }

    }

}
