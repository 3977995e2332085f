/*
 * Maps a row of Costtragers: a numbered, named record with a description and an Inactive flag that
 * links to many teams and presence work-time bookings. The constructor starts Teams empty, but
 * PresenceWorkTimeBookings stays null on a new instance until it is assigned or loaded.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Costtragers")]
    public class Costtrager : BaseModel
    {
        public Costtrager()
        {
            Teams = new HashSet<Team>();
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)] public long ID { get; set; }
        [Column("Number")] public int Number { get; set; }
        [Column("Name")] public string Name { get; set; }
        [Column("Description")] public string Description { get; set; }
        [Column("Inactive")] public bool Inactive { get; set; }
        public virtual ICollection<PresenceWorkTimeBooking> PresenceWorkTimeBookings { get; set; }

        public virtual ICollection<Team> Teams { get; set; }
    }
}
