/*
 * Binder colours numbered 0 to 10, each with a Binder.Enums key. The numbering is the same as in
 * ColorApplicationType and ColorProjectType, with Yellow as 1 and Black as 10.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ColorBinderType
    {
        /// <summary>
        /// Default is 0, so an unset value reads as Default rather than as any colour.
        /// </summary>
        [Description("Binder.Enums.Default")]
        Default = 0,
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
        [Description("Binder.Enums.Blue")]
        Blue = 6,
        [Description("Binder.Enums.SkyBlue")]
        SkyBlue = 7,
        [Description("Binder.Enums.Green")]
        Green = 8,
        [Description("Binder.Enums.Gray")]
        Gray = 9,
        [Description("Binder.Enums.Black")]
        Black = 10,
    }
}
