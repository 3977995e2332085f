/*
 * Maps one permission grant in EmailAccountPermissions: a permission type for a user on an email
 * account. The account is linked through a nullable EmailAccountId and its navigation property.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("EmailAccountPermissions")]
    public class EmailAccountPermission : BaseModel
    {
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }


        /// <summary>
        /// This is the per-user level; EmailAccount also carries its own EmailPermissionType
        /// column.
        /// </summary>
        [Column("EmailPermissionType")]
        public EmailPermissionType EmailPermissionType { get; set; }

        [Column("User")]
        public User User { get; set; }



        [Column("EmailAccountId")]
        public Int64? EmailAccountId { get; set; }

        [Column("EmailAccount")]
        public EmailAccount EmailAccount { get; set; }


    }
}
