/*
 * Maps one comment row in DocumentComments: who wrote it, its text and its time. It links to a
 * binder and, through a nullable id and navigation pair, to a document.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("DocumentComments")]
    public class DocumentComment : BaseModel
    {
        /// <summary>
        /// When defaults to the local time at construction, so a new comment needs no explicit
        /// timestamp.
        /// </summary>
        public DocumentComment()
        {
            this.When = DateTime.Now;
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


        [Column("Binder")]    
        public virtual Binder Binder { get; set; }

        [Column("CurrentDocumentId")]
        public Int64? CurrentDocumentId { get; set; }

        [Column("CurrentDocument")]
        public Document CurrentDocument { get; set; }

    }
}
