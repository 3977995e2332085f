using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// This plugin interface provides plugins with access to a
    /// simple reader that allows them to read from the database using
    /// SQL select queries.
    /// </summary>
    public interface IManageSimpleDatabase
    {
        /// <summary>
        /// Gets the maximum number of users allowed from the license.
        /// </summary>
        long MaxCountOfLicenceUsersAllowedToUseTheAppplication { get; }

        /// <summary>
        /// This method provides plugins with access to a
        /// simple reader that allows them to read from the database using
        /// SQL select queries.
        /// Method returns a list of dictionaries that stores a table and
        /// column of a table from the database.
        /// </summary>
        /// <param name="sqlQuery">Sql Query.</param>
        /// <returns>A list of dictionaries that stores a table and
        /// column of a table from the database.</returns>
        IList<Dictionary<string, object>> CaldariaDatabaseReader(string sqlQuery);

        /// <summary>
        /// Adds an user to the database.
        /// </summary>
        /// <param name="pluginUser">An user that should be added to the database.</param>
        /// <returns>Returns true of the user is added to the database, else returns false.</returns>
        bool AddUser(IPluginUser pluginUser);

        /// <summary>
        /// Adds a team to the database.
        /// </summary>
        /// <param name="pluginTeam">A team that should be added to the database.</param>
        /// <returns>Returns true of the team is added to the database, else returns false.</returns>
        bool AddTeam(IPluginTeam pluginTeam);
    }
}
