/*
 * Counts clicks on a project per period. Each row keeps a ClicksCount for one Year and Month pair,
 * the time the row was created, and an optional link to the project.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ProjectClick")]
    public class ProjectClick : BaseModel
    {

        public ProjectClick()
        {
            // Only ClickedDate is set here. Year and Month stay 0 until the caller fills them, and
            // nothing derives them from ClickedDate.
            ClickedDate = DateTime.Now;
        }
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("ClickedDate")]
        public DateTime ClickedDate { get; set; }

        [Column("Year")]
        public int Year { get; set; }

        [Column("Month")]
        public int Month { get; set; }

        [Column("ClicksCount")]
        public int ClicksCount { get; set; }


        [Column("CurrentProjectId")]
        public long? CurrentProjectId { get; set; }
        [Column("CurrentProject")]
        public Project CurrentProject { get; set; }
    }

}
