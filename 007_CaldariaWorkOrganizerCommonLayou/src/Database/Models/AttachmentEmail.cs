/*
 * Maps the AttachmentEmails table: a file attached to an EmailMessage, holding its name, type,
 * path, dates and an inline flag, linked by a nullable key.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("AttachmentEmails")]
    public class AttachmentEmail : BaseModel
    {
        /// <summary>
        /// Sets nothing, so both dates begin as null and Inline begins as false.
        /// </summary>
        public AttachmentEmail()
        {

        }


        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("FileType")]
        public FileType FileType { get; set; }


        [Column("Path")]
        public string Path { get; set; }

        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }

        [Column("Inline")]
        public bool Inline { get; set; }
        /// <summary>
        /// Nullable key, so an email attachment can exist without a message.
        /// </summary>
        [Column("CurrentEmailMessageId")]
        public long? CurrentEmailMessageId { get; set; }

        [Column("CurrentEmailMessage")]
        public EmailMessage CurrentEmailMessage { get; set; }
    }
}
