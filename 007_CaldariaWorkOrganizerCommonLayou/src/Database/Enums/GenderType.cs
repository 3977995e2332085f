/*
 * Gender choices numbered 0 to 3, each with a Common.Enums key. Female is 0 and therefore the
 * default.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum GenderType
    {
        [Description("Common.Enums.Female")]
        Female = 0,
        [Description("Common.Enums.Male")]
        Male = 1,
        [Description("Common.Enums.Other")]
        Other = 2,
        [Description("Common.Enums.NoAnswear")]
        NoAnswear = 3,
    }
}
