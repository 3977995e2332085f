/*
 * Holds a snapshot of one sprint's figures for a project, one row per report in ProjectReport. It
 * stores effort per day, total task effort, the members' maximum effort, member count, actual
 * sprint length in days, and task counts split by planned state, by type and by status. All values
 * are plain stored numbers that nothing here computes or checks. TasksInSprintWithStates is
 * persisted, while TasksInSprint is NotMapped.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ProjectReport")]
    public class ProjectReport : BaseModel
    {

        public ProjectReport()
        {
            // CreatedDate defaults to local time at construction. For a loaded report, the stored
            // value overwrites it when the property is populated.
            CreatedDate = DateTime.Now;
        }
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }

        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Sprint")]
        public ProjectSprint Sprint { get; set; }

        /// <summary>
        /// These effort figures are doubles, so fractional values such as 0.5 days are kept as
        /// given.
        /// </summary>
        [Column("EffortProOneDay")]
        public double EffortProOneDay { get; set; }

        [Column("EffortOfTasks")]
        public double EffortOfTasks { get; set; }

        [Column("MaxEffortOfAllProjectMembers")]
        public double MaxEffortOfAllProjectMembers { get; set; }

        [Column("CountOfProjectMembers")]
        public int CountOfProjectMembers { get; set; }

        [Column("ReallySprintDurationInDays")]
        public int ReallySprintDurationInDays { get; set; }

        /// <summary>
        /// Nothing enforces that CountOfPlannedTasks equals the sum of the three type counts below.
        /// For example, 10 planned split as 6 tasks, 3 ideas and 1 support holds only if the
        /// creator set the counts that way.
        /// </summary>
        [Column("CountOfPlannedTasks")]
        public int CountOfPlannedTasks { get; set; }

        [Column("CountOfPlannedTasksTypeTasks")]
        public int CountOfPlannedTasksTypeTasks { get; set; }

        [Column("CountOfPlannedTasksTypeIdeas")]
        public int CountOfPlannedTasksTypeIdeas { get; set; }

        [Column("CountOfPlannedTasksTypeSupports")]
        public int CountOfPlannedTasksTypeSupports { get; set; }

        [Column("CountOfNotPlannedTasks")]
        public int CountOfNotPlannedTasks { get; set; }

        [Column("CountOfNotPlannedTasksTypeTasks")]
        public int CountOfNotPlannedTasksTypeTasks { get; set; }

        [Column("CountOfNotPlannedTasksTypeIdeas")]
        public int CountOfNotPlannedTasksTypeIdeas { get; set; }

        [Column("CountOfNotPlannedTasksTypeSupports")]
        public int CountOfNotPlannedTasksTypeSupports { get; set; }

        [Column("CountOfOpenTasks")]
        public int CountOfOpenTasks { get; set; }

        [Column("CountOfQuestionTasks")]
        public int CountOfQuestionTasks { get; set; }

        [Column("CountOfInWorkTasks")]
        public int CountOfInWorkTasks { get; set; }

        [Column("CountOfAnsweredTasks")]
        public int CountOfAnsweredTasks { get; set; }

        [Column("CountOfLaterTasks")]
        public int CountOfLaterTasks { get; set; }

        [Column("CountOfClosedTasks")]
        public int CountOfClosedTasks { get; set; }

        [Column("CountOfAcceptedTasks")]
        public int CountOfAcceptedTasks { get; set; }

        [Column("CountOfRejectedTasks")]
        public int CountOfRejectedTasks { get; set; }

        [Column("TasksInSprintWithStates")]
        public string TasksInSprintWithStates { get; set; }

        /// <summary>
        /// Not mapped, so this value is never saved and is null on a loaded report until code
        /// assigns it.
        /// </summary>
        [NotMapped]
        public string TasksInSprint { get; set; }

        [Column("CurrentProjectId")]
        public long? CurrentProjectId { get; set; }
        [Column("CurrentProject")]
        public Project CurrentProject { get; set; }
    }

}
