/*
 * Stores the application settings as Configuration.xml in the working directory through the
 * injected IConfiguration serializer, and reads them back on every request instead of keeping a
 * copy. GetConfiguration returns null while the file is absent, and the value properties then fall
 * back to a new ApplicationConfiguration, so they report its defaults until SetConfiguration has
 * written the file. When the saved database paths are null, they fall back to
 * DatabaseConfiguration defaults encrypted with PathEncryptionKey. Because nothing is cached, each
 * property read deserializes the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;

namespace Caldaria.WorkOrganizer.BusinessLayout.Configuration
{
    /// <summary>
    /// The Manage application configuration.
    /// <inheritdoc cref="BaseClass" />
    /// <inheritdoc cref="IManageConfiguration" />
    /// </summary>
    internal class ManageConfiguration : BaseClass, IManageConfiguration
    {
        #region Fields and Properties

        /// <summary>
        /// The main configuration object.
        /// </summary>
        private readonly IConfiguration<ApplicationConfiguration> _configuration;

        /// <summary>
        /// The filename of the serialized configuration. The database initializers read and write
        /// the same file in the working directory, and the configuration layer keeps its restore
        /// copy only for exactly this name.
        /// </summary>
        private const string FILE_NAME = "Configuration.xml";

        /// <summary>
        /// The saved configuration, or a new one with its default values when none exists.
        /// </summary>
        private IApplicationConfiguration CurrentConfiguration => GetConfiguration() ?? new ApplicationConfiguration();

        /// <summary>
        /// The checksums that StringOperationHelper accepts: the default paths are kept encrypted
        /// as ManageDatabase and ManageChatDatabase decrypt them.
        /// </summary>
        private static readonly int[] PathEncryptionKey = { 135748, 1748, 28448, 138578, 1444874, 955785 };

        #endregion

        #region Constructor

        /// <summary>
        /// The serializer is the only state held, and no configuration is loaded here, so
        /// construction works whether or not the file exists.
        /// </summary>
        public ManageConfiguration(IConfiguration<ApplicationConfiguration> configuration)
        {
            this._configuration = configuration;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null argument passes the cast as null, while any other IApplicationConfiguration
        /// implementation makes the cast throw InvalidCastException before anything is written.
        /// </summary>
        public void SetConfiguration(IApplicationConfiguration applicationConfiguration)
        {
            // Only the concrete ApplicationConfiguration can be serialized.
            _configuration.Serialize((ApplicationConfiguration)applicationConfiguration, FILE_NAME);
        }

        public IApplicationConfiguration GetConfiguration()
        {
            if (!ConfigurationExist())
            {
                return null;
            }

            return _configuration.Deserialize(FILE_NAME);
        }

        public IList<ReactorConfiguration> GetReactors()
        {
            // Null both when the file is absent and when the saved configuration has no reactor
            // list.
            return GetConfiguration()?.Reactors;
        }

        /// <summary>
        /// Every read deserializes the file, and 0 covers both no file and no list.
        /// </summary>
        public int ReactorsCount => GetReactors()?.Count ?? 0;

        public bool ConfigurationExist()
        {
            // The bare name resolves against the process's current directory, so changing that
            // directory changes which file every member sees.
            return File.Exists(FILE_NAME);
        }

        public string GetConfigurationPath()
        {
            if (ConfigurationExist())
            {
                // With the working directory C:\App the result is C:\App\Configuration.xml.
                return Path.GetFullPath(FILE_NAME);
            }

            return null;
        }

        public bool DeleteConfiguration()
        {
            // An absent file counts as deleted, so calling this twice returns true both times.
            if (!ConfigurationExist())
            {
                return true;
            }

            try
            {
                File.Delete(FILE_NAME);
                return true;
            }
            catch
            {
                // Any exception from File.Delete, for example a locked file or missing rights,
                // turns into false and the file stays.
                return false;
            }
        }

        #endregion

        #region Values of the configuration

        /// <summary>
        /// A saved path is returned as it is, and only a null one is replaced by the
        /// DatabaseConfiguration default, encrypted with PathEncryptionKey into the form
        /// ManageDatabase decrypts.
        /// </summary>
        public string PathToDatabase => CurrentConfiguration.PathToDatabase ?? StringOperationHelper.EncryptPathToDatabase(new DatabaseConfiguration().PathToDatabase, PathEncryptionKey);

        public string PathToChatDatabase => CurrentConfiguration.PathToChatDatabase ?? StringOperationHelper.EncryptPathToDatabase(new DatabaseConfiguration().PathToChatDatabase, PathEncryptionKey);

        /// <summary>
        /// Each of these reads goes through CurrentConfiguration and deserializes the file again,
        /// so a write between two reads can mix values from two versions of the file.
        /// </summary>
        public string PathToCompanyLogo => CurrentConfiguration.PathToCompanyLogo;

        public string CultureInfoLocalisation => CurrentConfiguration.CultureInfoLocalisation;

        public DatabaseInitializer DatabaseInitializer => CurrentConfiguration.DatabaseInitializer;

        public Version ApplicationVersion => CurrentConfiguration.ApplicationVersion;

        public Version DatabaseVersion => CurrentConfiguration.DatabaseVersion;

        public Version ChatDatabaseVersion => CurrentConfiguration.ChatDatabaseVersion;

        public string DefaultUserLayoutXmlFileName => CurrentConfiguration.PathToUserLayouts;

        public int? DelayShutdownTime => CurrentConfiguration.DelayShutdownTime;

        public ISynchronizationConfiguration SynchronizationConfiguration => CurrentConfiguration.SynchronizationConfiguration;

        public bool IsSavePasswordEnabled => CurrentConfiguration.IsSavePasswordEnabled;

        public string SavedPassword => CurrentConfiguration.SavedPassword;

        public string SavedLogin => CurrentConfiguration.SavedLogin;

        public string CompanyUri => CurrentConfiguration.CompanyUri;

        public ILastActivePathsConfiguration LastActivePathsConfiguration => CurrentConfiguration.LastActivePathsConfiguration;

        public IUserLocalSettingsConfiguration UserLocalSettingsConfiguration => CurrentConfiguration.UserLocalSettingsConfiguration;

        public string EnabledLanguageCodes => CurrentConfiguration.EnabledLanguageCodes;

        public DatabaseConnectionType DatabaseConnectionType => CurrentConfiguration.DatabaseConnectionType;

        public string DatabaseConnectionStringEntityFramework => CurrentConfiguration.DatabaseConnectionStringEntityFramework;

        public string LastSelcetedDatabasePathName => CurrentConfiguration.LastSelcetedDatabasePathName;

        #endregion
    }
}
