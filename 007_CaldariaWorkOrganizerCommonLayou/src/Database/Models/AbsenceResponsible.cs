/*
 * Maps the AbsenceResponsible table: one user's decision on one AbsenceRequest, linked by a
 * nullable key and its navigation property.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("AbsenceResponsible")]
    public class AbsenceResponsible : BaseModel
    {
        public AbsenceResponsible() { }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("User")]
        public virtual User User { get; set; }


        /// <summary>
        /// Holds this user's own decision, kept apart from the overall decision stored on the
        /// request.
        /// </summary>
        [Column("AbsenceDecisionType")]
        public AbsenceDecisionType AbsenceDecisionType { get; set; }

        [Column("AbsenceRequestId")]
        public long? AbsenceRequestId { get; set; }
        [Column("AbsenceRequest")]
        public AbsenceRequest AbsenceRequest { get; set; }
    }
}
