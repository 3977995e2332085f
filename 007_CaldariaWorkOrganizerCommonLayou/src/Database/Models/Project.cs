/*
 * Stores a project in Projects with descriptive text, contact data, behaviour flags, an optional
 * Team and its creator. Users relate to it through seven separate collections: owners, private and
 * public members, private and public editors, and private and public followers. Child entities
 * hang off it: support labels, tasks, binders, versions, sprints, history entries, click counters
 * and reports. ProjectClick, ProjectHistory and ProjectReport point back to it through
 * CurrentProjectId.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Projects")]
    public class Project : BaseModel
    {

        /// <summary>
        /// All fifteen collections start as empty HashSets, so items can be added to a new project
        /// before it is saved. Adding the same instance twice keeps a single entry.
        /// </summary>
        public Project()
        {
            Owners = new HashSet<User>();
            PrivateMembers = new HashSet<User>();
            PublicMembers = new HashSet<User>();
            PrivateEditors = new HashSet<User>();
            PublicEditors = new HashSet<User>();
            PrivateFollowers = new HashSet<User>();
            PublicFollowers = new HashSet<User>();
            SupportLabels = new HashSet<SupportLabel>();
            Tasks = new HashSet<Taask>();
            Binders = new HashSet<Binder>();
            Versions = new HashSet<ProjectVersion>();
            Sprints = new HashSet<ProjectSprint>();
            History = new HashSet<ProjectHistory>();
            Clicks = new HashSet<ProjectClick>();
            Reports = new HashSet<ProjectReport>();

        }
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        /// <summary>
        /// Not set by the constructor, so CreatedDate and LastUpdatedDate stay DateTime.MinValue
        /// until assigned. This differs from ProjectClick and ProjectHistory, which stamp their
        /// dates on construction.
        /// </summary>
        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Stored separately and not derived from CreatedDate anywhere in this class.
        /// </summary>
        [Column("Year")]
        public int Year { get; set; }

        [Column("LastUpdatedDate")]
        public DateTime LastUpdatedDate { get; set; }

        [Column("Name")]
        public string Name { get; set; }
        
        [Column("Index")]
        public string Index { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Tags")]
        public string Tags { get; set; }

        /// <summary>
        /// A separate number from the generated ID key; nothing here assigns it.
        /// </summary>
        [Column("IdNumber")]
        public long IdNumber { get; set; }      

        [Column("LogoPath")]
        public string LogoPath { get; set; }

        [Column("PathToMainFolder")]
        public string PathToMainFolder { get; set; }

        [Column("Email")]
        public string Email { get; set; }

        [Column("PhoneNumber")]
        public string PhoneNumber { get; set; }

        [Column("IsArchived")]
        public bool IsArchived { get; set; }

        [Column("IsAlamNotificationOn")]
        public bool IsAlamNotificationOn { get; set; }

        [Column("IsVisibleOnlyForMembers")]
        public bool IsVisibleOnlyForMembers { get; set; }

        [Column("IsStructureNumeric")]
        public bool IsStructureNumeric { get; set; }

        [Column("IsPublicBinder")]
        public bool IsPublicBinder { get; set; }

        [Column("SupportIsEnabled")]
        public bool SupportIsEnabled { get; set; }

        [Column("ProjectType")]
        public ProjectType ProjectType { get; set; }

        [Column("ColorProjectType")]
        public ColorProjectType ColorProjectType { get; set; }

        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }


        /// <summary>
        /// The seven user collections are independent, so one user can sit in several of them at
        /// once. Nothing in this class keeps them exclusive.
        /// </summary>
        public virtual ICollection<User> Owners { get; set; }

        public virtual ICollection<User> PrivateMembers { get; set; }

        public virtual ICollection<User> PublicMembers { get; set; }

        public virtual ICollection<User> PrivateEditors { get; set; }

        public virtual ICollection<User> PublicEditors { get; set; }

        public virtual ICollection<User> PrivateFollowers { get; set; }

        public virtual ICollection<User> PublicFollowers { get; set; }
                
        /// <summary>
        /// Nullable, so a project may have no team. It pairs with the Team navigation below.
        /// </summary>
        [Column("TeamId")]
        public long? TeamId { get; set; }
        [Column("Team")]
        public Team Team { get; set; }

        public virtual ICollection<SupportLabel> SupportLabels { get; set; }

        public virtual ICollection<Taask> Tasks { get; set; }

        public virtual ICollection<Binder> Binders { get; set; }

        public virtual ICollection<ProjectVersion> Versions { get; set; }

        public virtual ICollection<ProjectSprint> Sprints { get; set; }
        public virtual ICollection<ProjectHistory> History { get; set; }
        public virtual ICollection<ProjectClick> Clicks { get; set; }
        public virtual ICollection<ProjectReport> Reports { get; set; }
    }

}
