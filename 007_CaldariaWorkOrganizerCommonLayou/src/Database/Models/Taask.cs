/*
 * Entity for the Taasks table and the hub of the task model: one row holds a task's classification
 * enums, dates, effort, text, visibility flags and the users involved. Tasks form a tree through
 * ParentTaskId, Parent and Children. They also link to sprints and versions, whose BelongsToTasks
 * collections hold the other side. Comments, history entries, acceptance criteria and relations
 * attach to a task through their CurrentTask navigation. The constructor fills every collection
 * with an empty set, so code can add to them on a new, unsaved task.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Taasks")]
    public class Taask : BaseModel
    {
        public Taask() : base()
        {
            Watchers = new HashSet<User>();
            Children = new HashSet<Taask>();
            Attachments = new HashSet<AttachmentTask>();
            Comments = new HashSet<TaskComment>();
            TaskRelations = new HashSet<TaskRelation>();
            AcceptanceCriterias = new HashSet<TaskAcceptanceCriteria>();
            Versions = new HashSet<ProjectVersion>();
            Sprints = new HashSet<ProjectSprint>();
            History = new HashSet<TaskHistory>();

            // Both dates are set to null here, meaning no such date is known yet. This differs
            // from ProjectSprint, which defaults its dates to now.
            WillBeActiveSince = null;
            FinishedDate = null;
        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        [Column("MainType")]
        public TaskMainType MainType { get; set; }

        [Column("StructureType")]
        public TaskStructureType StructureType { get; set; }

        [Column("TaskType")]
        public TaskType TaskType { get; set; }

        [Column("TaskIsPlanned")]
        public bool TaskIsPlanned { get; set; }

        [Column("StateType")]
        public TaskStateType StateType { get; set; }

        [Column("Priority")]
        public TaskPriority Priority { get; set; }

        [Column("FontColor")]
        public ColorProjectType FontColor { get; set; }

        [Column("TestIsRequired")]
        public bool TestIsRequired { get; set; }

        /// <summary>
        /// Nullable, so there are three states: null until a test result is recorded, then true or
        /// false.
        /// </summary>
        [Column("TestWasSuccesfull")]
        public bool? TestWasSuccesfull { get; set; }

        [Column("TestedBy")]
        public virtual User TestedBy { get; set; }

        [Column("WillBeActiveSince")]
        public DateTime? WillBeActiveSince { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null until a caller fills it in.
        /// </summary>
        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("LastUpdatedDate")]
        public DateTime? LastUpdatedDate { get; set; }

        [Column("ClosedDate")]
        public DateTime? ClosedDate { get; set; }

        [Column("ActivatedDate")]
        public DateTime? ActivatedDate { get; set; }

        [Column("FinishedDate")]
        public DateTime? FinishedDate { get; set; }

        /// <summary>
        /// Level and Ordinal are plain stored values. Nothing in this class keeps Level in step
        /// with the depth of the Parent chain.
        /// </summary>
        [Column("Level")]
        public long Level { get; set; }

        [Column("Ordinal")]
        public long Ordinal { get; set; }

        [Column("CountOfSprintsNeededToResolve")]
        public int CountOfSprintsNeededToResolve { get; set; }

        [Column("PriorityOrdinalPLanning")]
        public int PriorityOrdinalPLanning { get; set; }

        /// <summary>
        /// Effort is a bare number whose unit is given by EffortType, so the two must be read
        /// together.
        /// </summary>
        [Column("EffortType")]
        public EffortType EffortType { get; set; }

        [Column("Effort")]
        public long Effort { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Index")]
        public string Index { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Solution")]
        public string Solution { get; set; }

        /// <summary>
        /// Kept as one string; splitting it into separate tags is left to callers.
        /// </summary>
        [Column("Tags")]
        public string Tags { get; set; }

        [Column("IsActive")]
        public bool IsActive { get; set; }

        /// <summary>
        /// Two independent visibility flags: both may be set at once, and this class enforces
        /// neither.
        /// </summary>
        [Column("OnlyInternUserCanSee")]
        public bool OnlyInternUserCanSee { get; set; }

        [Column("OnlyProjectMembersCanSee")]
        public bool OnlyProjectMembersCanSee { get; set; }





        [Column("SupportTaskComesFromoSupportDesk")]
        public bool SupportTaskComesFromoSupportDesk { get; set; }


        [Column("SupportTaskIsVisibleForSupportDesk")]
        public bool SupportTaskIsVisibleForSupportDesk { get; set; }



        [Column("TaskComesFromEmail")]
        public bool TaskComesFromEmail { get; set; }





        /// <summary>
        /// JSON text kept as-is, without the encryption that Setting applies. Parsing it is left to
        /// callers.
        /// </summary>
        [Column("OpinionPollSettingsJSON")]
        public string OpinionPollSettingsJSON { get; set; }


        [Column("CalenderNotesSettingsJSON")]
        public string CalenderNotesSettingsJSON { get; set; }


        [Column("TicketIsFromEmail")]
        public bool TicketIsFromEmail { get; set; }


        [Column("TicketFromEmail")]
        public string TicketFromEmail { get; set; }



        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }


        [Column("Responsible")]
        public virtual User Responsible { get; set; }


        [Column("Assignee")]
        public virtual User Assignee { get; set; }


        [Column("SupportLabel")]
        public virtual SupportLabel SupportLabel { get; set; }


        [Column("LastUpdatedBy")]
        public virtual User LastUpdatedBy { get; set; }




        #region Project

        [Column("ProjectId")]
        public long? ProjectId { get; set; }

        [Column("Project")]
        public Project Project { get; set; }

        #endregion


        /// <summary>
        /// Nullable foreign key, where null marks a root task. Parent and Children are the two ends
        /// of this self-reference.
        /// </summary>
        [Column("ParentTaskId")]
        public long? ParentTaskId { get; set; }

        public Taask Parent { get; set; }

        /// <summary>
        /// Declared as HashSet rather than ICollection, so any value assigned to Children must be a
        /// HashSet.
        /// </summary>
        public virtual HashSet<Taask> Children { get; set; } 

        public virtual ICollection<User> Watchers { get; set; }

        public virtual ICollection<AttachmentTask> Attachments { get; set; }

        public virtual ICollection<TaskComment> Comments {get;set;}

        public virtual ICollection<TaskRelation> TaskRelations { get; set; }

        public virtual ICollection<TaskAcceptanceCriteria> AcceptanceCriterias { get; set; }

        public virtual ICollection<ProjectVersion> Versions { get; set; }

        public virtual ICollection<ProjectSprint> Sprints { get; set; }

        public virtual ICollection<TaskHistory> History { get; set; }

    }
}
