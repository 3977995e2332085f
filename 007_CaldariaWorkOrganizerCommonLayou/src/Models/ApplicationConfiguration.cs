/*
 * Holds the settings that XmlSerializer reads and writes. Plain properties map to elements of the
 * same name. The three Version properties are ignored views over their strings and are parsed on
 * each read. The collections are fixed lists that the serializer fills in place. The nested
 * configuration objects start with defaults, so a file without those elements still yields
 * objects.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// The application configuration, kept as XML in Configuration.xml. XmlSerializer cannot write
    /// System.Version, so each version is stored as its string twin (CurrentApplicationVersion,
    /// CurrentDatabaseVersion, CurrentChatDatabaseVersion), which the database initializers set
    /// after a migration.
    /// </summary>
    public class ApplicationConfiguration : IApplicationConfiguration
    {
        /// <summary>
        /// Each list is created once and never replaced, and the properties below hand out these
        /// same instances.
        /// </summary>
        private readonly List<ReactorConfiguration> _reactors = new List<ReactorConfiguration>();
        private readonly List<string> _migartionsUp = new List<string>();
        private readonly List<string> _migartionsDown = new List<string>();
        private readonly List<string> _chatMigartionsUp = new List<string>();
        private readonly List<string> _chatMigartionsDown = new List<string>();

        public ApplicationConfiguration()
        {
        }

        public string Name { get; set; }

        public string PathToDatabase { get; set; }

        public string PathToChatDatabase { get; set; }

        public string PathToCompanyLogo { get; set; }

        public string PathToUserLayouts { get; set; }

        public bool CommandPanelOnTheRightSite { get; set; }

        public string CompanyUri { get; set; }

        /// <summary>
        /// XmlSerializer sets only the elements present in the file, so this value remains when the
        /// file has no DatabaseInitializer element.
        /// </summary>
        public DatabaseInitializer DatabaseInitializer { get; set; } = DatabaseInitializer.CreateDatabaseIfNotExists;

        [XmlIgnore]
        public Version ApplicationVersion
        {
            get => ToVersion(CurrentApplicationVersion);
            // Version.ToString writes only the parts the Version has, so new Version(1, 2) is
            // stored as "1.2" and reads back with Build and Revision both -1.
            set => CurrentApplicationVersion = value?.ToString();
        }

        [XmlIgnore]
        public Version DatabaseVersion
        {
            get => ToVersion(CurrentDatabaseVersion);
            set => CurrentDatabaseVersion = value?.ToString();
        }

        [XmlIgnore]
        public Version ChatDatabaseVersion
        {
            get => ToVersion(CurrentChatDatabaseVersion);
            set => CurrentChatDatabaseVersion = value?.ToString();
        }

        public string CurrentApplicationVersion { get; set; }

        public string CurrentDatabaseVersion { get; set; }

        public string CurrentChatDatabaseVersion { get; set; }

        /// <summary>
        /// Get-only lists: XmlSerializer adds to the instances created here.
        /// </summary>
        [XmlArray("Reactors"), XmlArrayItem(ElementName = "Reactor")]
        public List<ReactorConfiguration> Reactors => _reactors;

        /// <summary>
        /// Also fixed lists filled in place. With no XmlArray attribute, each list is written under
        /// its own property name.
        /// </summary>
        public List<string> MigartionsUp => _migartionsUp;

        public List<string> MigartionsDown => _migartionsDown;

        public List<string> ChatMigartionsUp => _chatMigartionsUp;

        public List<string> ChatMigartionsDown => _chatMigartionsDown;

        public string CultureInfoLocalisation { get; set; }

        public int DelayShutdownTime { get; set; }

        public string EnabledLanguageCodes { get; set; }

        public DatabaseConnectionType DatabaseConnectionType { get; set; }

        public string DatabaseConnectionStringEntityFramework { get; set; }

        public string LastSelcetedDatabasePathName { get; set; }

        public bool IsSavePasswordEnabled { get; set; }

        public string SavedPassword { get; set; }

        public string SavedLogin { get; set; }

        /// <summary>
        /// The first start synchronizes on this machine (the standalone modus); a server's setting
        /// read from the file replaces it.
        /// </summary>
        public SynchronizationConfiguration SynchronizationConfiguration { get; set; } = new SynchronizationConfiguration { StandaloneModus = true };

        /// <summary>
        /// Created with the instance, so a file without this element leaves a default object here.
        /// </summary>
        public LastActivePathsConfiguration LastActivePathsConfiguration { get; set; } = new LastActivePathsConfiguration();

        public UserLocalSettingsConfiguration UserLocalSettingsConfiguration { get; set; } = new UserLocalSettingsConfiguration();

        /// <summary>
        /// A missing or unreadable version string reads as 0.0.0.0.
        /// </summary>
        private static Version ToVersion(string version)
        {
            // TryParse needs two to four numeric parts, so "1" or "1.x" also falls back to
            // 0.0.0.0.
            return Version.TryParse(version, out var result) ? result : new Version(0, 0, 0, 0);
        }
    }
}
