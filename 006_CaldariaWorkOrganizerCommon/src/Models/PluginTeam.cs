using Caldaria.WorkOrganizer.Common.Plugins;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.Common.Models
{
    /// <summary>
    /// A project entity representing a command organizer.
    /// Commonly it is a not formal team.
    /// </summary>
    public class PluginTeam : IPluginTeam
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of PluginTeam.
        /// </summary>
        public PluginTeam()
        {
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets or sets team identity.
        /// </summary>
        public long TeamID { get; set; }

        /// <summary>
        /// Gets or sets team name.
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// Gets or sets the parent team name if exist.
        /// </summary>
        public long? TeamParetnID { get; set; }

        /// <summary>
        /// Gets or sets the children team IDs if exists any child.
        /// </summary>
        public IList<long> TeamChildreenIDs { get; set; }

        /// <summary>
        /// Gets or sets the team leader identity.
        /// </summary>
        public long? TeamLeaderID { get; set; }

        /// <summary>
        /// Gets or sets a deputy identity toi the team leader.
        /// </summary>
        public long? TeamDeputyID { get; set; }

        /// <summary>
        /// Gets or sets supervisor identities if exists any supervisor.
        /// </summary>
        public IList<long> SupervisorsIDs { get; set; }

        /// <summary>
        /// Gets or sets the team member identities.
        /// </summary>
        public IList<long> Members { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the team is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if team is virtual.
        /// Example: temporary team, market response, for a customer etc.
        /// </summary>
        public bool IsVirtual { get; set; }

        /// <summary>
        /// Gets or sets team description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a documentation folder path if exists.
        /// </summary>
        public string DocumantationFolderPath { get; set; }

        #endregion Public properties
    }
}
