/*
 * Maps one history entry in the DocumentHistorys table, shaped like a document comment. It holds
 * the acting user, a text, a time and a binder, plus an optional link to a document through
 * CurrentDocumentId and CurrentDocument.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("DocumentHistorys")]
    public class DocumentHistory : BaseModel
    {
        /// <summary>
        /// Stamps When with the local time at the moment the object is built.
        /// </summary>
        public DocumentHistory()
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
