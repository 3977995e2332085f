/*
 * Maps a stored signature row for an email account, with a name, text, two default flags and a
 * default type. It parallels the unmapped EmailSignature class that EmailAccount keeps as JSON.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("EmailAccountSignatures")]
    public class EmailAccountSignature : BaseModel
    {
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }



        [Column("Name")]
        public string Name { get; set; }

        [Column("Text")]
        public string Text { get; set; }

        /// <summary>
        /// These flags are held independently of EmailSignatureDefaultType. No code here ties them
        /// together or limits how many signatures of one account carry them.
        /// </summary>
        [Column("IsFirstDefault")]
        public Boolean IsFirstDefault { get; set; }

        [Column("IsSecondDefault")]
        public Boolean IsSecondDefault { get; set; }

        [Column("EmailSignatureDefaultType")]
        public EmailSignatureDefaultType EmailSignatureDefaultType { get; set; }

        //nav //fk
        [Column("EmailAccountId")]
        public Int64? EmailAccountId { get; set; }

        [Column("EmailAccount")]
        public EmailAccount EmailAccount { get; set; }


    }
}
