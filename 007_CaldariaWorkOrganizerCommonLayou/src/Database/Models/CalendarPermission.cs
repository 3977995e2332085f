/*
 * Maps a row of CalendarPermissions that joins a calendar permission type to a User, a Creator
 * user and a set of users it belongs to. The constructor starts BelongsToUsers as an empty set, so
 * users can be added before the first save.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("CalendarPermissions")]
    public class CalendarPermission : BaseModel
    {
        public CalendarPermission() {
            BelongsToUsers = new HashSet<User>();
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        [Column("CalendarPermissionType")] public CalendarPermissionType CalendarPermissionType { get; set; }

        [Column("User")]
        public virtual User User { get; set; }

        [Column("Creator")]
        public virtual User Creator { get; set; }

        public virtual ICollection<User> BelongsToUsers { get; set; }
    }
}
