/*
 * Calendar access levels that grow from None at 0 to AllPermissions at 3.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum CalendarPermissionType
    {
        [Description("Email.Enums.None")]
        None = 0,
        [Description("Email.Enums.ReadTitleNoContent")]
        ReadTitleNoContent = 1,
        [Description("Email.Enums.ReadTitleAndContent")]
        ReadTitleAndContent = 2,
        [Description("Email.Enums.AllPermissions")]
        AllPermissions = 3,
        /// <summary>
        /// CREATOR, numbered 4, has no Description attribute, while the other members use keys from
        /// the Email group.
        /// </summary>
        CREATOR = 4,
    }
}
