using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// A team entity representing a command organizer.
    /// Commonly it is a not formal team.
    /// </summary>
    public interface IPluginTeam
    {
        /// <summary>
        /// Gets or sets team identity.
        /// </summary>
        long TeamID { get; set; }

        /// <summary>
        /// Gets or sets team name.
        /// </summary>
        string TeamName { get; set; }

        /// <summary>
        /// Gets or sets the parent team name if exist.
        /// </summary>
        long? TeamParetnID { get; set; }

        /// <summary>
        /// Gets or sets the children team IDs if exists any child.
        /// </summary>
        IList<long> TeamChildreenIDs { get; set; }

        /// <summary>
        /// Gets or sets the team leader identity.
        /// </summary>
        long? TeamLeaderID { get; set; }

        /// <summary>
        /// Gets or sets a deputy identity toi the team leader.
        /// </summary>
        long? TeamDeputyID { get; set; }

        /// <summary>
        /// Gets or sets supervisor identities if exists any supervisor.
        /// </summary>
        IList<long> SupervisorsIDs { get; set; }

        /// <summary>
        /// Gets or sets the team member identities.
        /// </summary>
        IList<long> Members { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if the team is enabled.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating if team is virtual.
        /// Example: temporary team, market response, for a customer etc.
        /// </summary>
        bool IsVirtual { get; set; }

        /// <summary>
        /// Gets or sets team description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets a documentation folder path if exists.
        /// </summary>
        string DocumantationFolderPath { get; set; }
    }
}
