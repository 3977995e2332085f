/*
 * Skin choices One to Five with values 0 to 4, one below each name's number; the keys read SkinOne
 * to SkinFive.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Enums
{
    public enum SkinType
    {
        [Description("Common.Enums.SkinOne")]
        One = 0,
        [Description("Common.Enums.SkinTwo")]
        Two,
        [Description("Common.Enums.SkinThree")]
        Three,
        [Description("Common.Enums.SkinFour")]
        Four,
        [Description("Common.Enums.SkinFive")]
        Five
    }
}
