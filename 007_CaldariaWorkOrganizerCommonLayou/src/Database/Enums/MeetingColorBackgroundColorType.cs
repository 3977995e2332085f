/*
 * Meeting background colours numbered 0 to 34, of which only 0 to 10 carry a Description key.
 * Values 0 to 19 match ChatBackgrounColorType in name and number, and White at 0 is the default.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum MeetingColorBackgroundColorType
    {
        [Description("Binder.Enums.White")]
        White = 0,
        [Description("Binder.Enums.Yellow")]
        Yellow = 1,
        [Description("Binder.Enums.Orange")]
        Orange = 2,
        [Description("Binder.Enums.Red")]
        Red = 3,
        [Description("Binder.Enums.Pink")]
        Pink = 4,
        [Description("Binder.Enums.Violet")]
        Violet = 5,
        /// <summary>
        /// The value 6 is named LightYellow but carries the key Binder.Enums.Blue, while the member
        /// named Blue is 19. A lookup by name and a lookup by key give different results for these
        /// values.
        /// </summary>
        [Description("Binder.Enums.Blue")]
        LightYellow = 6,
        [Description("Binder.Enums.SkyBlue")]
        SkyBlue = 7,
        [Description("Binder.Enums.Green")]
        Green = 8,
        [Description("Binder.Enums.Gray")]
        Gray = 9,
        [Description("Binder.Enums.Black")]
        Black = 10,

        AliceBlue = 11,

        GhostWhite = 12,

        OldLace = 13,

        Honeydew = 14,

        MistyRose = 15,

        Azure = 16,

        Lavender = 17,

        LavenderBlush = 18,

        Blue = 19,
        /// <summary>
        /// Members 20 to 34 extend the list beyond the chat and e-mail background enums, so casting
        /// 20 or above into those types yields an unnamed value.
        /// </summary>
        CustomRed1 = 20,
        CustomRed2 = 21,
        CustomOrange = 22,
        CustomGreen = 23,
        CustomBlue = 24,
        Aqua = 25,
        Lime = 26,
        Maroon = 27,
        Purple = 28,
        Fuchsia = 29,
        Olive = 30,
        Gold = 31,
        Teal = 32,
        Lightseagreen = 33,
        Navy = 34,
    }
}
