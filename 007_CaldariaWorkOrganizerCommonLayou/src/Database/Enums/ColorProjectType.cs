/*
 * Project colours numbered 0 to 10, with the same names, numbers and Binder.Enums keys as
 * ColorBinderType. Default is 0, so a project with no stored colour reads as Default.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ColorProjectType
    {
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
