/*
 * Work system selection from None at 0 to WorkSystem8 at 8, each with a Description key; the digit
 * in each WorkSystem name equals its value, so WorkSystem3 is 3, and a zero-initialised field
 * reads None.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum WorkSystemType
    {
        [Description("Common.Enums.None")]
        None = 0,
        [Description("Common.Enums.WorkSystem1")]
        WorkSystem1,
        [Description("Common.Enums.WorkSystem2")]
        WorkSystem2,
        [Description("Common.Enums.WorkSystem3")]
        WorkSystem3,
        [Description("Common.Enums.WorkSystem4")]
        WorkSystem4,
        [Description("Common.Enums.WorkSystem5")]
        WorkSystem5,
        [Description("Common.Enums.WorkSystem6")]
        WorkSystem6,
        [Description("Common.Enums.WorkSystem7")]
        WorkSystem7,
        [Description("Common.Enums.WorkSystem8")]
        WorkSystem8
    }
}
