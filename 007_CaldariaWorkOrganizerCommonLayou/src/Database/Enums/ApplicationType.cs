/*
 * Two visibility choices: Private as 0, which is also the default value, and Public as 1.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ApplicationType
    {
        [Description("Common.Enums.Private")]
        Private = 0,
        [Description("Common.Enums.Public")]
        Public = 1,
    }
}
