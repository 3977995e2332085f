/*
 * The database subset of the application settings: main and chat database paths, their versions,
 * the initializer and the Entity Framework connection string, with the same names as in
 * IApplicationConfiguration.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IDatabaseConfiguration
    {
        string PathToDatabase { get; set; }

        string PathToChatDatabase { get; set; }

        DatabaseInitializer DatabaseInitializer { get; set; }

        Version ApplicationVersion { get; set; }

        Version DatabaseVersion { get; set; }

        Version ChatDatabaseVersion { get; set; }

        string DatabaseConnectionStringEntityFramework { get; set; }
    }
}
