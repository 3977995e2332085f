/*
 * Maps a row of BinderResponsibles: one user with their own decision type, attached to a binder
 * request. The nullable BinderRequestId and its BinderRequest navigation let a row exist without
 * any request. There is no constructor, so every property starts at its default.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("BinderResponsibles")]
    public class BinderResponsible : BaseModel
    {
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("User")]
        public virtual User User { get; set; }

        [Column("DecisionType")] public DecisionType DecisionType { get; set; }

        [Column("BinderRequestId")] public long? BinderRequestId { get; set; }

        [Column("BinderRequest")] public BinderRequest BinderRequest { get; set; }
    }
}
