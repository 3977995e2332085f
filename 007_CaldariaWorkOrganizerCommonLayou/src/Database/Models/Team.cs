/*
 * Entity for the Teams table describing a team or department with its members, leaders and
 * deputies, vacation and sickness confirmators, child teams, Costtragers, binders and projects.
 * Teams nest through ParentTeamId, Parent and Children. Each leader role is a nullable key paired
 * with a User navigation, so any role may be empty.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Teams")]
    public class Team : BaseModel
    {
        public Team() : base()
        {
            // Every collection is filled here except Binders, which stays null until it is
            // assigned or loaded.
            Members = new HashSet<User>();
            VacationConfirmators = new HashSet<User>();
            SicknessConfirmators = new HashSet<User>();
            Children = new HashSet<Team>();
            Costtragers = new HashSet<Costtrager>();
            Projects = new HashSet<Project>();

            // CreatedDate and DataTimeValue1 to DataTimeValue3 all start at the local time of
            // construction.
            CreatedDate = DateTime.Now;
            DataTimeValue1 = DateTime.Now;
            DataTimeValue2 = DateTime.Now;
            DataTimeValue3 = DateTime.Now;
        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("LogoPath")]
        public string LogoPath { get; set; }

        [Column("DocumantationFolderPath")]
        public string DocumantationFolderPath { get; set; }

        [Column("IsEnabled")]
        public bool IsEnabled { get; set; }

        [Column("IsVirtual")]
        public bool IsVirtual { get; set; }

        [Column("IsDepartment")]
        public bool IsDepartment { get; set; }

        /// <summary>
        /// Null marks a top-level team; Parent and Children are the navigation ends of this key.
        /// </summary>
        [Column("ParentTeamId")]
        public long? ParentTeamId { get; set; }


        public virtual ICollection<User> Members { get; set; }

        #region Vertretungsregelung

        /// <summary>
        /// Vacation and sickness confirmators are kept as separate user sets, so a user may appear
        /// in one, both or neither.
        /// </summary>
        public virtual ICollection<User> VacationConfirmators { get; set; }
        public virtual ICollection<User> SicknessConfirmators { get; set; }

        #endregion

        #region Leaders

        /// <summary>
        /// Each role pairs an explicit nullable key with a navigation, so the role's user id can be
        /// read without loading the user.
        /// </summary>
        [Column("TeamLeaderId")]
        public long? TeamLeaderId { get; set; }

        public User TeamLeader { get; set; }


        [Column("TeamDeputyId")]
        public long? TeamDeputyId { get; set; }

        public User TeamDeputy { get; set; }


        [Column("DirectorId")]
        public long? DirectorId { get; set; }

        public User Director { get; set; }


        [Column("ViceDirectorId")]
        public long? ViceDirectorId { get; set; }

        public User ViceDirector { get; set; }

        #endregion

        public Team Parent { get; set; }

        public virtual HashSet<Team> Children { get; set; }

        public virtual ICollection<Costtrager> Costtragers { get; set; }

        public virtual ICollection<Binder> Binders { get; set; }

        public virtual ICollection<Project> Projects { get; set; }
    }
}
