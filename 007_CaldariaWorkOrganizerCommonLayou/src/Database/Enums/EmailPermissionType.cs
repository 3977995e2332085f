/*
 * Three e-mail access levels, where None is 0 and the default.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum EmailPermissionType
    {
        [Description("Email.Enums.None")]
        None = 0,
        [Description("Email.Enums.Read")]
        Read = 1,
        [Description("Email.Enums.All")]
        All = 2,
    }
}
