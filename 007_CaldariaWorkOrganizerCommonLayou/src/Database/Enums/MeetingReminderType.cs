/*
 * Reminder lead times numbered 0 to 7, each with an Email.Enums key.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum MeetingReminderType
    {
        /// <summary>
        /// The stored number is the position in the list, not the time: FiveMinutes is 1, OneHour
        /// is 4 and EightHour is 7. The actual duration must come from the member, not from its
        /// number.
        /// </summary>
        [Description("Email.Enums.ZeroMinutes")]
        ZeroMinutes = 0,
        [Description("Email.Enums.FiveMinutes")]
        FiveMinutes = 1,
        [Description("Email.Enums.FifteenMinutes")]
        FifteenMinutes = 2,
        [Description("Email.Enums.ThirtyMinutes")]
        ThirtyMinutes = 3,
        [Description("Email.Enums.OneHour")]
        OneHour = 4,
        [Description("Email.Enums.TwoHour")]
        TwoHour = 5,
        [Description("Email.Enums.FourHour")]
        FourHour = 6,
        [Description("Email.Enums.EightHour")]
        EightHour = 7,
    }
}
