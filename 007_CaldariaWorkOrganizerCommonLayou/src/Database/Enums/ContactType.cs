/*
 * Two contact kinds: Person as 0, which is also the default, and Group as 1.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ContactType
    {
        [Description("Common.Enums.Person")]
        Person = 0,
        [Description("Common.Enums.Group")]
        Group = 1,
    }
}
