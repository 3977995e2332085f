/*
 * Entity for the TaskAcceptanceCriterias table: one acceptance criterion with a success flag. It
 * attaches to a task through CurrentTaskId and CurrentTask and is collected in
 * Taask.AcceptanceCriterias.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("TaskAcceptanceCriterias")]
    public class TaskAcceptanceCriteria : BaseModel
    {
        public TaskAcceptanceCriteria() : base()
        {
        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        [Column("AcceptanceCriteria")]
        public string AcceptanceCriteria { get; set; }

        /// <summary>
        /// Non-nullable, so a new criterion starts as false until someone sets it.
        /// </summary>
        [Column("IsSuccesfull")]
        public bool IsSuccesfull { get; set; }




        #region Taask

        [Column("CurrentTaskId")]
        public long? CurrentTaskId { get; set; }

        [Column("CurrentTask")]
        public Taask CurrentTask { get; set; }

        #endregion
    }
}
