/*
 * Notification visibility levels numbered 0 to 6.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum NotificationShowLevelType
    {
        [Description("Common.Enums.Main")]
        Main = 0,
        [Description("Common.Enums.IT")]
        IT = 1,
        [Description("Common.Enums.Team")]
        Team = 2,
        [Description("Common.Enums.General")]
        General = 3,
        /// <summary>
        /// AllUsers, Normal and Visible have no Description attribute, unlike members 0 to 3.
        /// </summary>
        AllUsers = 4,
        Normal = 5,
        Visible = 6,
    }
}
