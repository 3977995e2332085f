/*
 * Records one history entry for a project: the acting user, a free-text description of what
 * happened, and the time, with an optional link back to the project.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ProjectHistory")]
    public class ProjectHistory : BaseModel
    {

        public ProjectHistory()
        {
            // When defaults to local time at construction, so an entry built and saved immediately
            // needs no timestamp from the caller.
            When = DateTime.Now;
        }
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("Who")]
        public virtual User Who { get; set; }

        [Column("What")]
        public string What { get; set; }

        [Column("When")]
        public DateTime When { get; set; }

        [Column("CurrentProjectId")]
        public long? CurrentProjectId { get; set; }
        [Column("CurrentProject")]
        public Project CurrentProject { get; set; }
    }

}
