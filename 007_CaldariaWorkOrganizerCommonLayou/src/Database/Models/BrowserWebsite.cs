/*
 * Maps a row of BrowserWebsites: a named web address with public and history flags, optionally
 * tied to a user through the nullable CurrentUserId and CurrentUser pair. The constructor stamps
 * UpdatedDate with the local time, and nothing in this class refreshes it after later changes.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("BrowserWebsites")]
    public class BrowserWebsite : BaseModel
    {
        public BrowserWebsite()
        {
            UpdatedDate = DateTime.Now;
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)] public long ID { get; set; }
        [Column("Name")] public string Name { get; set; }
        [Column("WebUrl")] public string WebUrl { get; set; }
        [Column("IsPublic")] public bool IsPublic { get; set; }
        [Column("IsHistory")] public bool IsHistory { get; set; }
        [Column("UpdatedDate")] public DateTime UpdatedDate { get; set; }
        [Column("CurrentUserId")] public long? CurrentUserId { get; set; }
        [Column("CurrentUser")] public User CurrentUser { get; set; }
    }
}
