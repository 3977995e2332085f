/*
 * Maps a row of ChatRooms: a named room with a CommonKey string, an optional creation time and the
 * creator's id held as a plain long rather than a User link. The empty constructor leaves
 * CreatedDate null.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ChatRooms")]
    public class ChatRoom : BaseModel
    {
        public ChatRoom()
        {
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        [Column("Name")] public string Name { get; set; }
        [Column("CommonKey")] public string CommonKey { get; set; }
        [Column("CreatedDate")] public DateTime? CreatedDate { get; set; }
        [Column("CreatorUserID")] public long CreatorUserID { get; set; }
    }
}
