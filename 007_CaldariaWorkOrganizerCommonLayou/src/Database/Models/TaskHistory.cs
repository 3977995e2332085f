/*
 * Entity for the TaskHistory table: an entry recording who did what to a task and when, collected
 * in Taask.History.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("TaskHistory")]
    public class TaskHistory : BaseModel
    {
        public TaskHistory() : base()
        {
            // When defaults to the local time of creation, so code that records a change need not
            // set it.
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

        #region Taask

        [Column("CurrentTaskId")]
        public long? CurrentTaskId { get; set; }

        [Column("CurrentTaskId")]
        public Taask CurrentTask { get; set; }

        #endregion
    }
}
