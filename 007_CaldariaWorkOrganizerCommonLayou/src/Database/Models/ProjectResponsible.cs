/*
 * Links one user to a ProjectRequest with that user's own DecisionType, so a single request can
 * hold a separate decision for each responsible user. The nullable ProjectRequestId lets such a
 * row exist without any request.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ProjectResponsibles")]
    public class ProjectResponsible : BaseModel
    {

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }


        [Column("User")]
        public virtual User User { get; set; }

        [Column("DecisionType")]
        public DecisionType DecisionType { get; set; }

        [Column("ProjectRequestId")]
        public long? ProjectRequestId { get; set; }
        [Column("ProjectRequest")]
        public ProjectRequest ProjectRequest { get; set; }

    }

}
