/*
 * Maps the ApplicationRequests table: a user's request for a permission type on one Applikation,
 * with its decision state and flags. As with absence requests, a row can be a copy made for
 * another user, and ApplicationResponsible rows hold the per-user decisions on it.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ApplicationRequests")]
    public class ApplicationRequest : BaseModel
    {
        /// <summary>
        /// The update stamp starts at the local construction time; only BelongsToUsers is created,
        /// and ApplicationResponsibles stays null until assigned or loaded.
        /// </summary>
        public ApplicationRequest()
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

        [Column("RequestedBy")]
        public virtual User RequestedBy { get; set; }

        [Column("DecisionType")]
        public DecisionType DecisionType { get; set; }

        [Column("Applikation")]
        public virtual Applikation Applikation { get; set; }



        [Column("PermissionType")]
        public PermissionType PermissionType { get; set; }
        [Column("IsPermissionNeeded")]
        public bool IsPermissionNeeded { get; set; }

        [Column("CopiedForUser")]
        public virtual User CopiedForUser { get; set; }

        [Column("IsCopy")]
        public bool IsCopy { get; set; }

        /// <summary>
        /// Nullable, so it holds three states: true, false, or not set.
        /// </summary>
        [Column("IsPublicBinder")]
        public bool? IsPublicBinder { get; set; }


        public virtual ICollection<User> BelongsToUsers { get; set; }
        public virtual ICollection<ApplicationResponsible> ApplicationResponsibles { get; set; }
    }
}
