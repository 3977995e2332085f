/*
 * Log levels from Debug at 0 to Error at 3 in rising severity, so a test such as level >= Warning
 * selects Warning and Error.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Enums
{
    public enum LogLevelType
    {
        [Description("Common.LogLevelType.Debug")]
        Debug = 0,
        [Description("Common.LogLevelType.Info")]
        Info,
        [Description("Common.LogLevelType.Warning")]
        Warning,
        [Description("Common.LogLevelType.Error")]
        Error
    }
}
