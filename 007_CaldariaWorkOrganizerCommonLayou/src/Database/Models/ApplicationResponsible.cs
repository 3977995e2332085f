/*
 * Maps the ApplicationResponsibles table: one user's decision on one ApplicationRequest, linked by
 * a nullable key and its navigation property.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ApplicationResponsibles")]
    public class ApplicationResponsible : BaseModel
    {

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("User")]
        public virtual User User { get; set; }

        [Column("DecisionType")]
        public DecisionType DecisionType { get; set; }

        [Column("ApplicationRequestId")]
        public long? ApplicationRequestId { get; set; }
        [Column("ApplicationRequest")]
        public ApplicationRequest ApplicationRequest { get; set; }

        public ApplicationResponsible() { }
    }
}
