/*
 * Maps the Attachments table: a named file with its type, path or web address, flags, description
 * and creator and updater data. Each attachment belongs to at most one Document through a nullable
 * key and holds a set of Verssion rows.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Attachments")]
    public class Attachment : BaseModel
    {


        /// <summary>
        /// Only the version set is created here; the creation and update dates are left null.
        /// </summary>
        public Attachment()
        {
            this.Versions = new HashSet<Verssion>();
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

        [Column("WwwAddress")]
        public string WwwAddress { get; set; }

        [Column("IsEnabled")]
        public bool IsEnabled { get; set; }

        [Column("IsMainDocument")]
        public bool IsMainDocument { get; set; }

        [Column("IsVisibleForPublic")]
        public bool IsVisibleForPublic { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }

        /// <summary>
        /// The dates are nullable and are not set by the constructor, so they stay null until the
        /// caller fills them.
        /// </summary>
        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("UpdateddBy")]
        public virtual User UpdateddBy { get; set; }

        [Column("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }



        public virtual ICollection<Verssion> Versions { get; set; }

        /// <summary>
        /// Nullable, so an attachment may exist without a document.
        /// </summary>
        [Column("CurrentDocumentId")]
        public long? CurrentDocumentId { get; set; }

        [Column("CurrentDocument")]
        public Document CurrentDocument { get; set; }
    }
}
