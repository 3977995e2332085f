/*
 * Maps a row of the BinderNews table: a news entry that stores binder, document, team and
 * attachment identifiers as plain columns, with copied names and indexes beside them. The
 * publisher and the responsible person are User navigations. The constructor only sets
 * PublishDate, to the local time at creation.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("BinderNews")]
    public class BinderNew : BaseModel
    {
        public BinderNew()
        {
            // PublishDate is nullable, but a new entry starts with the current local time. It is
            // null only if a caller clears it.
            PublishDate = DateTime.Now;
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)] public long ID { get; set; }
        [Column("Name")] public string Name { get; set; }
        [Column("ImagePath")] public string ImagePath { get; set; }
        /// <summary>
        /// BinderID, DocumentID, TeamID and AttachementID have no navigation property in this class
        /// and default to 0. The name and index columns next to them hold whatever text was written
        /// with the entry.
        /// </summary>
        [Column("BinderID")] public long BinderID { get; set; }

        [Column("BinderName")] public string BinderName { get; set; }
        [Column("BinderIndex")] public string BinderIndex { get; set; }

        [Column("DocumentID")] public long DocumentID { get; set; }
        [Column("DocumentName")] public string DocumentName { get; set; }
        [Column("DocumentIndex")] public string DocumentIndex { get; set; }

        [Column("TeamID")] public long TeamID { get; set; }
        [Column("AttachementID")] public long AttachementID { get; set; }
        [Column("NotificationShowLevelType")] public NotificationShowLevelType NotificationShowLevelType { get; set; }
        [Column("PublishDate")] public DateTime? PublishDate { get; set; }

        [Column("Publisher")] public User Publisher { get; set; }
        [Column("Responsible")] public User Responsible { get; set; }
        [Column("FileType")] public FileType FileType { get; set; }
        [Column("PathToDocumentCache")] public string PathToDocumentCache { get; set; }
        [Column("AbsolutePathToDocument")] public string AbsolutePathToDocument { get; set; }
    }
}
