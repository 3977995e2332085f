/*
 * Meeting priorities numbered 0 to 3.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum MeetingPriority
    {
        [Description("Email.Enums.Low")]
        Low = 0,
        [Description("Email.Enums.High")]
        High = 1,
        [Description("Email.Enums.VeryHigh")]
        VeryHigh = 2,
        /// <summary>
        /// None is 3, so an unset priority reads as Low, not as None.
        /// </summary>
        None = 3,
    }
}
