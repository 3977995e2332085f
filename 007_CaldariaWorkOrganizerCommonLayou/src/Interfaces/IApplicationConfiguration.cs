/*
 * Contract for application settings: database and chat database paths, versions and migration
 * lists, culture and language codes, connection type and string, saved login data and three nested
 * configuration objects. It repeats every member of IDatabaseConfiguration with the same name and
 * type without inheriting it, so one class can satisfy both with a single set of properties.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IApplicationConfiguration
    {
        string Name { get; set; }

        string PathToDatabase { get; set; }

        string PathToChatDatabase { get; set; }

        string PathToCompanyLogo { get; set; }

        string PathToUserLayouts { get; set; }

        bool CommandPanelOnTheRightSite { get; set; }

        string CompanyUri { get; set; }

        DatabaseInitializer DatabaseInitializer { get; set; }

        Version ApplicationVersion { get; set; }

        Version DatabaseVersion { get; set; }

        Version ChatDatabaseVersion { get; set; }

        string CurrentApplicationVersion { get; set; }

        /// <summary>
        /// Get-only lists: callers add or remove entries on the list the implementation supplies
        /// rather than assigning a new one.
        /// </summary>
        List<ReactorConfiguration> Reactors { get; }

        /// <summary>
        /// Up and down lists are kept separately for the main database here and for the chat
        /// database below.
        /// </summary>
        List<string> MigartionsUp { get; }

        List<string> MigartionsDown { get; }

        List<string> ChatMigartionsUp { get; }

        List<string> ChatMigartionsDown { get; }

        string CultureInfoLocalisation { get; set; }

        int DelayShutdownTime { get; set; }

        string EnabledLanguageCodes { get; set; }

        DatabaseConnectionType DatabaseConnectionType { get; set; }

        string DatabaseConnectionStringEntityFramework { get; set; }

        string LastSelcetedDatabasePathName { get; set; }

        bool IsSavePasswordEnabled { get; set; }

        string SavedPassword { get; set; }

        string SavedLogin { get; set; }

        SynchronizationConfiguration SynchronizationConfiguration { get; set; }

        LastActivePathsConfiguration LastActivePathsConfiguration { get; set; }

        UserLocalSettingsConfiguration UserLocalSettingsConfiguration { get; set; }
    }
}
