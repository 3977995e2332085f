/*
 * Entity for the ProjectSprints table describing one sprint of a project: its name, start and end
 * dates, length in days, a current flag, an ordering value and the tasks scheduled into it. Its
 * task collection is the counterpart of the Sprints collection on Taask.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ProjectSprints")]
    public class ProjectSprint : BaseModel
    {
        /// <summary>
        /// Starts with an empty task set, so callers can add tasks without a null check. Both dates
        /// default to the current local time, so a new sprint has zero length until they are set.
        /// DurationInDays is stored on its own and is not derived from the two dates here.
        /// </summary>
        public ProjectSprint() : base()
        {
            BelongsToTasks = new HashSet<Taask>();
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        [Column("SprintName")]
        public string SprintName { get; set; }

        [Column("StartDate")]
        public DateTime StartDate { get; set; }

        [Column("DurationInDays")]
        public int DurationInDays { get; set; }

        [Column("IsCurrenSprint")]
        public bool IsCurrenSprint { get; set; }

        [Column("EndDate")]
        public DateTime EndDate { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("IsActive")]
        public bool IsActive { get; set; }

        [Column("Ordinal")]
        public int Ordinal { get; set; }

        #region Project

        [Column("ProjectId")]
        public long? ProjectId { get; set; }

        [Column("Project")]
        public Project Project { get; set; }

        #endregion


        public virtual ICollection<Taask> BelongsToTasks { get; set; }
    }
}
