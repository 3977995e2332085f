/*
 * Maps a version entry to the Verssions table, holding a version string, a description, an
 * optional link to a document and a set of attachments that starts empty.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Verssions")]
    public class Verssion : BaseModel
    {
        public Verssion()
        {
            Attachments = new HashSet<Attachment>();
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        /// <summary>
        /// Parsed with System.Version on every read, so VersionName must have two to four numeric
        /// parts. For example, "2.1.3" gives Major 2, Minor 1 and Build 3, while "1", non-numeric
        /// text or null throws.
        /// </summary>
        [NotMapped]
        public System.Version Version
        {
            get
            {
                return new Version(VersionName);
            }
        }


        [Column("VersionName")]
        public  string VersionName { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Nullable, so a version can be stored without a current document.
        /// </summary>
        [Column("CurrentDocumentId")]
        public long? CurrentDocumentId { get; set; }

        [Column("Document")]
        public  Document Document { get; set; }

        public virtual ICollection<Attachment> Attachments { get; set; }
    }
}
