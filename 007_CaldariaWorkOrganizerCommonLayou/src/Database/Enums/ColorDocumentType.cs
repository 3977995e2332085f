/*
 * Document colours 0 to 11 that use the Binder.Enums keys but in a different order from the other
 * colour enums.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ColorDocumentType
    {
        [Description("Binder.Enums.Default")]
        Default = 0,
        /// <summary>
        /// Black is 1 here, so every later colour sits one higher than in ColorBinderType. For
        /// example, casting ColorBinderType.Orange, which is 2, gives Yellow here.
        /// </summary>
        [Description("Binder.Enums.Black")]
        Black = 1,
        [Description("Binder.Enums.Yellow")]
        Yellow = 2,
        [Description("Binder.Enums.Orange")]
        Orange = 3,
        [Description("Binder.Enums.Red")]
        Red = 4,
        [Description("Binder.Enums.Pink")]
        Pink = 5,
        [Description("Binder.Enums.Violet")]
        Violet = 6,
        [Description("Binder.Enums.Blue")]
        Blue = 7,
        [Description("Binder.Enums.SkyBlue")]
        SkyBlue = 8,
        [Description("Binder.Enums.Green")]
        Green = 9,
        [Description("Binder.Enums.Gray")]
        Gray = 10,
        /// <summary>
        /// LightGreen, numbered 11, has no Description attribute.
        /// </summary>
        LightGreen = 11,
    }
}
