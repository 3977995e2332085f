using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Binder visibility kinds numbered 0 to 4.
    /// </summary>
    public enum BinderType
    {
        [Description("Common.Enums.Private")]
        Private = 0,
        [Description("Common.Enums.Public")]
        Public = 1,
        [Description("Common.Enums.PrivateAndPublic")]
        PrivateAndPublic = 2,
        /// <summary>
        /// Personal and PublicToRead have no Description attribute.
        /// </summary>
        Personal = 3,
        PublicToRead = 4,
    }
}
