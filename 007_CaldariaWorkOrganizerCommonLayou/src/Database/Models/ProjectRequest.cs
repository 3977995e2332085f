/*
 * Stores a request concerning a project in ProjectRequests: who asked, for which project, the
 * permission type, a decision state, and whether the row is a copy made for another user. It also
 * records whether the project is public. Users attach through BelongsToUsers, and
 * ProjectResponsible rows point back through ProjectRequestId, each carrying its own decision.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ProjectRequests")]
    public class ProjectRequest : BaseModel
    {
        public ProjectRequest()
        {
            UpdatedDate = DateTime.Now;
            // ProjectResponsibles is not created here, so unlike BelongsToUsers it stays null on a
            // new request until assigned.
            BelongsToUsers = new HashSet<User>();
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

        [Column("Project")]
        public virtual Project Project { get; set; }

        [Column("PermissionType")]
        public PermissionType PermissionType { get; set; }

        [Column("CopiedForUser")]
        public virtual User CopiedForUser { get; set; }

        [Column("IsCopy")]
        public bool IsCopy { get; set; }

        /// <summary>
        /// Nullable bool, so null is a third state distinct from false.
        /// </summary>
        [Column("IsPublicProject")]
        public bool? IsPublicProject { get; set; }


        public virtual ICollection<User> BelongsToUsers { get; set; }
        public virtual ICollection<ProjectResponsible> ProjectResponsibles { get; set; }

    }

}
