/*
 * Maps a row of DatabasePaths describing one storage setup. It holds a connection type, an Entity
 * Framework connection string, and folder paths for database, chat, email, binder, project,
 * calendar and application data. The empty constructor sets nothing, so CreatedDate starts null,
 * Inactive false and CreatorUserID 0.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("DatabasePaths")]
    public class DatabasePath : BaseModel
    {
        public DatabasePath()
        {
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("DatabaseConnectionType")] public DatabaseConnectionType DatabaseConnectionType { get; set; }
        [Column("ConnectionStringEntityFramework")] public string ConnectionStringEntityFramework { get; set; }
        [Column("Name")] public string Name { get; set; }
        [Column("Inactive")] public bool Inactive { get; set; }
        [Column("PathToDatabase")] public string PathToDatabase { get; set; }
        [Column("PathToChatDatabase")] public string PathToChatDatabase { get; set; }
        [Column("PathToEmailFolder")] public string PathToEmailFolder { get; set; }
        [Column("PathToBinderFolder")] public string PathToBinderFolder { get; set; }
        [Column("PathToProjectFolder")] public string PathToProjectFolder { get; set; }
        [Column("PathToCalendarFolder")] public string PathToCalendarFolder { get; set; }
        [Column("PathToApplicationFolder")] public string PathToApplicationFolder { get; set; }

        [Column("CreatedDate")] public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// CreatorUserID is a plain long with no User navigation, so nothing in this class ties it
        /// to a user row.
        /// </summary>
        [Column("CreatorUserID")] public long CreatorUserID { get; set; }
    }
}
