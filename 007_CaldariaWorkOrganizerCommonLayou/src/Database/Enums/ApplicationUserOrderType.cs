/*
 * Ranks entries from Normal at 0 to MostImportant at 3, so sorting by the number sorts by
 * importance, with 0 as the default.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ApplicationUserOrderType
    {
        [Description("Application.Enums.Normal")]
        Normal = 0,
        [Description("Application.Enums.Important")]
        Important = 1,
        [Description("Application.Enums.VeryImportan")]
        VeryImportan = 2,
        [Description("Application.Enums.MostImportant")]
        MostImportant = 3,
    }
}
