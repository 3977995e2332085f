/*
 * Repeat interval for a meeting: Weekly 0, Monthly 1, Yearly 2, each with a Calendar.Enums
 * Description key.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum RepeatMeetingType
    {
        [Description("Calendar.Enums.Weekly")]
        Weekly = 0,
        [Description("Calendar.Enums.Monthly")]
        Monthly,
        [Description("Calendar.Enums.Yearly")]
        Yearly
    }
}
