/*
 * Maps the AbsenceRequest table: one user's request for absence days, with its type, decision
 * state, day count and description. A row can be flagged as a copy made for another user through
 * IsCopy and CopiedForUser. The collections link the request to users, to bookings through the two
 * request keys on AbsencePresenceTimeBooking, and to AbsenceResponsible rows that carry per-user
 * decisions.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("AbsenceRequest")]
    public class AbsenceRequest : BaseModel
    {
        /// <summary>
        /// The update stamp starts at the local construction time. Only BelongsToUsers is created
        /// here; the other three collections stay null on a new instance until they are assigned or
        /// loaded.
        /// </summary>
        public AbsenceRequest()
        {
            this.UpdatedDate = DateTime.Now;

            this.BelongsToUsers = new HashSet<User>();
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("UpdatedDate")]
        public DateTime UpdatedDate { get; set; }

        [Column("AbsenceType")]
        public PresenceType AbsenceType { get; set; }

        [Column("AbsenceDecisionType")]
        public AbsenceDecisionType AbsenceDecisionType { get; set; }

        [Column("RequestedBy")]
        public virtual User RequestedBy { get; set; }

        /// <summary>
        /// A double allows partial days, for example 0.5 for a half day.
        /// </summary>
        [Column("AbsenceDaysCount")]
        public double AbsenceDaysCount { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("CopiedForUser")]
        public virtual User CopiedForUser { get; set; }

        [Column("IsCopy")]
        public bool IsCopy { get; set; }

        public virtual ICollection<User> BelongsToUsers { get; set; }
        public virtual ICollection<AbsencePresenceTimeBooking> RequestedAbsencePresenceTimeBookings { get; set; }
        public virtual ICollection<AbsencePresenceTimeBooking> OriginalAbsencePresenceTimeBookings { get; set; }
        public virtual ICollection<AbsenceResponsible> AbsenceResponsibles { get; set; }

    }
}
