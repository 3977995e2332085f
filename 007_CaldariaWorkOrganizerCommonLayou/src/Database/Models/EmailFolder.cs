/*
 * Maps an email folder row that nests into a tree through ParentEmailFolderId, Parent and
 * Children. It carries display fields for ordering, level, color, boldness and a common number
 * key, plus a sync date, a GUID and a creator.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("EmailFolders")]
    public class EmailFolder : BaseModel
    {
        /// <summary>
        /// Children starts as an empty set, so subfolders can be added before the folder is saved.
        /// </summary>
        public EmailFolder()
        {
            this.Children = new HashSet<EmailFolder>();
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("LastSynchronisedDate")]
        public DateTime? LastSynchronisedDate { get; set; }

        [Column("FolderGuid")]
        public Guid FolderGuid { get; set; }

        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }

        [Column("Password")]
        public string Password { get; set; }

        [Column("Ordinal")]
        public Int64 Ordinal { get; set; }

        [Column("Index")]
        public string Index { get; set; }

        [Column("Level")]
        public Int64 Level { get; set; }

        [Column("FontColor")]
        public ColorDocumentType FontColor { get; set; }

        [Column("FontIsBold")]
        public Boolean FontIsBold { get; set; }

        [Column("NumberCommonKey")]
        public NumberCommonKeyType? NumberCommonKey { get; set; }


        /// <summary>
        /// A null id marks a top-level folder. Parent and Children are virtual here, while
        /// Document's Parent is not.
        /// </summary>
        [Column("ParentEmailFolderId")]
        public Int64? ParentEmailFolderId { get; set; }

        public virtual EmailFolder Parent { get; set; }

        /// <summary>
        /// This is typed as HashSet, so any replacement must be a HashSet.
        /// </summary>
        public virtual HashSet<EmailFolder> Children { get; set; }


    }
}
