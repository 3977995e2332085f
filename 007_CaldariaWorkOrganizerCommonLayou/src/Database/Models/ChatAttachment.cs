/*
 * Maps a row of ChatAttachments: a named file with its file type, path and optional creation and
 * update times. CommonKey is a plain string column, a name also carried by ChatMessage and
 * ChatRoom here. The empty constructor leaves both dates null and every string null.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ChatAttachments")]
    public class ChatAttachment : BaseModel
    {
        public ChatAttachment()
        {
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        [Column("Name")] public string Name { get; set; }
        [Column("FileType")] public FileType FileType { get; set; }
        [Column("Path")] public string Path { get; set; }

        [Column("CreatedDate")] public System.DateTime? CreatedDate { get; set; }

        [Column("UpdatedDate")] public System.DateTime? UpdatedDate { get; set; }

        [Column("CommonKey")] public string CommonKey { get; set; }
    }
}
