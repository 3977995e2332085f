/*
 * Maps one row of the Binders table to an entity whose users are grouped into owners plus member,
 * editor and follower sets, each split into private and public. The constructor gives every user
 * collection an empty set and stamps the date fields with the local time, so a new binder can be
 * filled and saved without null checks. The team, document and project links each pair a nullable
 * id with a navigation property.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Binders")]
    public class Binder : BaseModel
    {
        /// <summary>
        /// Runs for every new instance. When an entity is loaded from the database, values read
        /// from the row replace these defaults.
        /// </summary>
        public Binder()
        {
            // Empty sets rather than null let callers add users straight away.
            Owners = new HashSet<User>();

            PrivateMembers = new HashSet<User>();
            PublicMembers = new HashSet<User>();

            PrivateEditors = new HashSet<User>();
            PublicEditors = new HashSet<User>();

            PrivateFollowers = new HashSet<User>();
            PublicFollowers = new HashSet<User>();

            // DateTime.Now gives local time, not UTC, so both timestamps follow the clock and zone
            // of the machine that creates the object.
            CreatedDate = DateTime.Now;
            LastUpdatedDate = DateTime.Now;

            // These three properties are not declared in this class, so they are inherited from
            // BaseModel. All three start with the creation time.
            DataTimeValue1 = DateTime.Now;
            DataTimeValue2 = DateTime.Now;
            DataTimeValue3 = DateTime.Now;
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)] public long ID { get; set; }
        [Column("CreatedDate")] public DateTime CreatedDate { get; set; }
        /// <summary>
        /// The constructor does not set Year, so it stays 0 until a caller assigns it.
        /// </summary>
        [Column("Year")] public int Year { get; set; }
        [Column("LastUpdatedDate")] public DateTime LastUpdatedDate { get; set; }
        [Column("Name")] public string Name { get; set; }
        [Column("Index")] public string Index { get; set; }
        [Column("Description")] public string Description { get; set; }
        [Column("Tags")] public string Tags { get; set; }
        [Column("IdNumber")] public long IdNumber { get; set; }
        [Column("LogoPath")] public string LogoPath { get; set; }
        [Column("PathToMainFolder")] public string PathToMainFolder { get; set; }
        [Column("Email")] public string Email { get; set; }
        [Column("PhoneNumber")] public string PhoneNumber { get; set; }
        [Column("IsArchived")] public bool IsArchived { get; set; }
        [Column("IsAlamNotificationOn")] public bool IsAlamNotificationOn { get; set; }
        [Column("IsVisibleOnlyForMembers")] public bool IsVisibleOnlyForMembers { get; set; }

        [Column("IsStructureNumeric")] public bool IsStructureNumeric { get; set; }

        [Column("IsPublicBinder")] public bool IsPublicBinder { get; set; }

        [Column("BinderType")]
        public BinderType BinderType { get; set; }
        [Column("ColorBinderType")]
        public ColorBinderType ColorBinderType { get; set; }

        /// <summary>
        /// CreatedBy is a navigation to a User, not a scalar. Being virtual lets Entity Framework
        /// use a lazy-loading proxy where that is enabled.
        /// </summary>
        [Column("CreatedBy")] public virtual User CreatedBy { get; set; }

        /// <summary>
        /// Owners and the six role sets below are separate collections, so one user can sit in
        /// several at once. Nothing in this class keeps them consistent.
        /// </summary>
        public virtual ICollection<User> Owners { get; set; }

        public virtual ICollection<User> PrivateMembers { get; set; }
        public virtual ICollection<User> PublicMembers { get; set; }

        public virtual ICollection<User> PrivateEditors { get; set; }
        public virtual ICollection<User> PublicEditors { get; set; }

        public virtual ICollection<User> PrivateFollowers { get; set; }
        public virtual ICollection<User> PublicFollowers { get; set; }

        /// <summary>
        /// The binders bound to this one; not stored.
        /// </summary>
        [NotMapped] public ICollection<Binder> BoundBinders { get; set; } = new HashSet<Binder>();

        /// <summary>
        /// The nullable TeamId matches the usual foreign-key naming for Team, so a binder may have
        /// no team. Document and Project repeat the pattern.
        /// </summary>
        [Column("TeamId")] public long? TeamId { get; set; }
        [Column("Team")] public Team Team { get; set; }

        [Column("DocumentId")] public long? DocumentId { get; set; }
        [Column("Document")] public Document Document { get; set; }

        [Column("ProjectId")] public long? ProjectId { get; set; }
        [Column("Project")] public Project Project { get; set; }
    }
}
