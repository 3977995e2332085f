/*
 * Project kinds 0 to 4; only Private (0) and Public (1) carry Description keys, and a
 * zero-initialised field reads Private.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ProjectType
    {
        [Description("Common.Enums.Private")]
        Private = 0,
        [Description("Common.Enums.Public")]
        Public,
        Team = 2,
        Unknown = 3,
        Undefined = 4,
    }
}
