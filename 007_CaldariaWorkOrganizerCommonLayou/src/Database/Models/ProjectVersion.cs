/*
 * Entity for the ProjectVersions table holding a project's named version, its description, an
 * active flag and the tasks targeted at it. Its task collection is the counterpart of
 * Taask.Versions.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ProjectVersions")]
    public class ProjectVersion : BaseModel
    {
        public ProjectVersion() : base()
        {
            BelongsToTasks = new HashSet<Taask>();
        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        /// <summary>
        /// Not stored but parsed from VersionName on every read. VersionName must be text that
        /// System.Version accepts, such as "2.1" (Major 2, Minor 1). Otherwise the getter throws:
        /// ArgumentNullException for null, FormatException or ArgumentException for bad text.
        /// </summary>
        [NotMapped]
        public System.Version Version { get { return new Version(VersionName); } }

        [Column("VersionName")]
        public string VersionName { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("IsActive")]
        public bool IsActive { get; set; }

        #region Project

        [Column("ProjectId")]
        public long? ProjectId { get; set; }

        [Column("Project")]
        public Project Project { get; set; }

        #endregion


        public virtual ICollection<Taask> BelongsToTasks { get; set; }
    }
}
