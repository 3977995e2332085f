/*
 * Time unit choices: Seconds 0 and MilliSeconds 1, each key ending in its symbol.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits
{
    public enum TimeUnits
    {
        [Description("Common.Enum.TimeUnits.Seconds(s)")]
        Seconds = 0,
        [Description("Common.Enum.TimeUnits.MilliSeconds(ms)")]
        MilliSeconds
    }
}
