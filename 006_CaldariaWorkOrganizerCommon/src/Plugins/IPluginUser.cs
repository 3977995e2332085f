using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// A user entity represent a member of a team.
    /// </summary>
    public interface IPluginUser
    {
        /// <summary>
        /// Gets or sets the user identity.
        /// </summary>
        long UserID { get; set; }

        /// <summary>
        /// Gets or sets user first name.
        /// </summary>
        string FirstName { get; set; }

        /// <summary>
        /// Gets or sets user last name.
        /// </summary>
        string LastName { get; set; }

        /// <summary>
        /// Gets or sets user login name.
        /// </summary>
        string Login { get; set; }

        /// <summary>
        /// Gets or sets initial user password.
        /// </summary>
        string InitialPassword { get; set; }

        /// <summary>
        /// Gets or sets user organizational role.
        /// </summary>
        string Role { get; set; }

        /// <summary>
        /// Gets or sets user email address.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Gets or sets user mobile phone number.
        /// </summary>
        string PhoneMobile { get; set; }

        /// <summary>
        /// Gets or sets user office phone number.
        /// </summary>
        string PhoneOfiice { get; set; }

        /// <summary>
        /// Gets or sets genereal data stored as a string.
        /// </summary>
        /// <remarks>
        /// Is used by widget style user settings panel to reposition windows and panels.
        /// </remarks>
        string MetaData { get; set; }

        /// <summary>
        /// Gets or sets user gender. The "Gender" field is managed by the
        /// "Gather Users Range" plugin.
        /// </summary>
        string Gender { get; set; }

        /// <summary>
        /// Gets or sets the JSON string representing a somthing defined by plugins.
        /// </summary>
        string JsonString { get; set; }

        /// <summary>
        /// Gets or sets the Title stored as a string.
        /// </summary>
        /// <remarks>
        /// The Title of a user if there is one available
        /// e.g. Mr, Mrs, prof.,doc.
        /// This information is provided by the calendar plugin
        /// and shown on the calendar meeting letter (receipt).
        /// </remarks>
        string ScienceTitle { get; set; }

        /// <summary>
        /// Gets or sets the office room stored as a string.
        /// </summary>
        /// <remarks>
        /// The office room. Not used as default, but can be used as
        /// system described field.
        /// </remarks>
        string Room { get; set; }

        /// <summary>
        /// Gets or sets user role in user-primary-team.
        /// </summary>
        string RoleInTeam { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the user is inactive.
        /// </summary>
        bool IsInactive { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the user is external employee.
        /// </summary>
        bool IsExternalEmployee { get; set; }

        /// <summary>
        /// Gets or sets teams that user belongs to are divided by teams type.
        /// </summary>
        [XmlIgnore]
        IList<IPluginTeam> Teams { get; set; }
    }
}
