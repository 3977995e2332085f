/*
 * Meeting colours numbered 0 to 10, in the same order as ColorBinderType but with keys from the
 * Meeting.Enums group. Default is 0, so an unset value reads as Default.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum MeetingColorType
    {
        [Description("Meeting.Enums.Default")]
        Default = 0,
        [Description("Meeting.Enums.Yellow")]
        Yellow = 1,
        [Description("Meeting.Enums.Orange")]
        Orange = 2,
        [Description("Meeting.Enums.Red")]
        Red = 3,
        [Description("Meeting.Enums.Pink")]
        Pink = 4,
        [Description("Meeting.Enums.Violet")]
        Violet = 5,
        [Description("Meeting.Enums.Blue")]
        Blue = 6,
        [Description("Meeting.Enums.SkyBlue")]
        SkyBlue = 7,
        [Description("Meeting.Enums.Green")]
        Green = 8,
        [Description("Meeting.Enums.Gray")]
        Gray = 9,
        [Description("Meeting.Enums.Black")]
        Black = 10,
    }
}
