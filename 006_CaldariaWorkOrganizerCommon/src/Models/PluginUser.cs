using Caldaria.WorkOrganizer.Common.Plugins;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.Common.Models
{
    /// <summary>
    /// A user handed to the plugins, copied from the database user.
    /// </summary>
    public class PluginUser : IPluginUser
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of PluginUser.
        /// </summary>
        public PluginUser()
        {
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets or sets the user identity.
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// Gets or sets user first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets user last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets user login name.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Gets or sets initial user password.
        /// </summary>
        public string InitialPassword { get; set; }

        /// <summary>
        /// Gets or sets user organizational role.
        /// </summary>
        public string Role { get; set; }

        /// <summary>
        /// Gets or sets user email address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets user mobile phone number.
        /// </summary>
        public string PhoneMobile { get; set; }

        /// <summary>
        /// Gets or sets user office phone number.
        /// </summary>
        public string PhoneOfiice { get; set; }

        /// <summary>
        /// Gets or sets genereal data stored as a string.
        /// </summary>
        public string MetaData { get; set; }

        /// <summary>
        /// Gets or sets user gender.
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// Gets or sets the JSON string defined by plugins.
        /// </summary>
        public string JsonString { get; set; }

        /// <summary>
        /// Gets or sets the Title stored as a string.
        /// </summary>
        public string ScienceTitle { get; set; }

        /// <summary>
        /// Gets or sets the office room stored as a string.
        /// </summary>
        public string Room { get; set; }

        /// <summary>
        /// Gets or sets user role in user-primary-team.
        /// </summary>
        public string RoleInTeam { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the user is inactive.
        /// </summary>
        public bool IsInactive { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the user is external employee.
        /// </summary>
        public bool IsExternalEmployee { get; set; }

        /// <summary>
        /// Gets or sets teams that user belongs to.
        /// </summary>
        [XmlIgnore]
        public IList<IPluginTeam> Teams { get; set; }

        #endregion Public properties
    }
}
