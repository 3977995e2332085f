using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Roles take 0 to 4 in declaration order, Simple to Service. Keep the order so that stored
    /// role values keep their meaning.
    /// </summary>
    public enum UserRole
    {
        [Description("Common.Enums.Simple")]
        Simple = 0,
        [Description("Common.Enums.Advanced")]
        Advanced,
        [Description("Common.Enums.Proffesional")]
        Proffesional,
        [Description("Common.Enums.Administrator")]
        Administrator,
        [Description("Common.Enums.Service")]
        Service,
        System = 5,
        /// <summary>
        /// No signed-in role; the permission manager denies reading and writing to it.
        /// </summary>
        None,
        /// <summary>
        /// Role names a plugin user may carry; the database manager maps them by name.
        /// </summary>
        OrganisationsAdministrator,
        Tutor,
        User,
        MvcGuest,
        Maintainer,
        Leader = 12,
        SuperAdministrator = 13,
        Developer = 14,
    }
}
