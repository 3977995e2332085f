/*
 * Access levels Read (0), Edit (1) and Observer (2); only Observer has no Description key.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum PermissionType
    {
        [Description("Common.Enums.Read")]
        Read = 0,
        [Description("Common.Enums.Edit")]
        Edit,
        Observer = 2,
    }
}
