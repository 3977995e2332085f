/*
 * Maps a row of ChatMessages: message text with SenderID and ReceiverID stored as plain long
 * columns, with no User navigations. It also carries a read flag, a CommonKey string and an
 * IsChatRoom flag. The empty constructor leaves CreatedDate null and both flags false, so callers
 * set them before saving.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("ChatMessages")]
    public class ChatMessage : BaseModel
    {
        public ChatMessage()
        {
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        [Column("CreatedDate")] public DateTime? CreatedDate { get; set; }
        [Column("Message")] public string Message { get; set; }
        [Column("SenderID")] public long SenderID { get; set; }
        [Column("ReceiverID")] public long ReceiverID { get; set; }
        [Column("WasRead")] public bool WasRead { get; set; }
        [Column("CommonKey")] public string CommonKey { get; set; }
        [Column("IsChatRoom")] public bool IsChatRoom { get; set; }
    }
}
