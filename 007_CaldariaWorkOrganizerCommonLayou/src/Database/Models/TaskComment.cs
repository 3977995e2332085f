/*
 * Entity for the TaskComments table: one comment on a task recording its author, text, time and
 * project. It also carries two visibility flags matching those on Taask.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("TaskComments")]
    public class TaskComment : BaseModel
    {
        public TaskComment() : base()
        {
            // Defaults to the local time at construction. An entity loaded from the database gets
            // the stored value instead, since properties are assigned after the constructor runs.
            When = DateTime.Now;
        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        [Column("Who")]
        public virtual User Who { get; set; }

        [Column("What")]
        public string What { get; set; }

        [Column("When")]
        public DateTime When { get; set; }

        [Column("Project")]
        public virtual Project Project { get; set; }

        [Column("OnlyInternUserCanSee")]
        public bool OnlyInternUserCanSee { get; set; }

        [Column("OnlyProjectMembersCanSee")]
        public bool OnlyProjectMembersCanSee { get; set; }

        #region Taask

        [Column("CurrentTaskId")]
        public long? CurrentTaskId { get; set; }

        [Column("CurrentTask")]
        public Taask CurrentTask { get; set; }

        #endregion
    }
}
