/*
 * Maps a row of BinderRequests: a user's request for a permission type on a binder, together with
 * a decision type and the users it belongs to. The constructor stamps UpdatedDate with the local
 * time and starts BelongsToUsers empty. BinderResponsibles is not initialized, so it is null on a
 * new instance until it is assigned or loaded.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("BinderRequests")]
    public class BinderRequest : BaseModel
    {
        public BinderRequest()
        {
            UpdatedDate = DateTime.Now;
            BelongsToUsers = new HashSet<User>();
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        [Column("UpdatedDate")] public DateTime UpdatedDate { get; set; }

        [Column("RequestedBy")]
        public virtual User RequestedBy { get; set; }

        [Column("DecisionType")]
        public DecisionType DecisionType { get; set; }

        [Column("Binder")]
        public virtual Binder Binder { get; set; }

        [Column("PermissionType")]
        public PermissionType PermissionType { get; set; }

        [Column("CopiedForUser")]
        public virtual User CopiedForUser { get; set; }

        [Column("IsCopy")]
        public bool IsCopy { get; set; }

        /// <summary>
        /// This flag is nullable here, unlike the flag on Binder, so a request can leave the public
        /// or private choice unset.
        /// </summary>
        [Column("IsPublicBinder")]
        public bool? IsPublicBinder { get; set; }

        public virtual ICollection<User> BelongsToUsers { get; set; }

        /// <summary>
        /// The other side of this link is the BinderRequestId and BinderRequest pair on
        /// BinderResponsible.
        /// </summary>
        public virtual ICollection<BinderResponsible> BinderResponsibles { get; set; }
    }
}
