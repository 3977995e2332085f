/*
 * Entity for the TaskRelations table that links a task (CurrentTask) to another task
 * (RelationTask) with a TaskRelationType and a description. Rows are listed in
 * Taask.TaskRelations.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("TaskRelations")]
    public class TaskRelation : BaseModel
    {
        public TaskRelation() : base()
        {
        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        /// <summary>
        /// Both ends point at Taask, so one row names two tasks; only CurrentTask has an explicit
        /// key property.
        /// </summary>
        [Column("RelationTask")]
        public virtual Taask RelationTask { get; set; }

        [Column("TaskRelationType")]
        public TaskRelationType TaskRelationType { get; set; }

        [Column("Description")]
        public string Description { get; set; }


        #region Taask

        [Column("CurrentTaskId")]
        public long? CurrentTaskId { get; set; }

        [Column("CurrentTask")]
        public Taask CurrentTask { get; set; }

        #endregion
    }
}
