using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces
{
    /// <summary>
    /// Interface for the configuration manager.
    /// <para> Accessed with registered service: <see cref="CommonLayout.DependencyInjection.DependencyInjectionContainer"/>.<see cref="CommonLayout.DependencyInjection.DependencyInjectionContainer.ServiceProvider">ServiceProvider</see>.
    /// <see cref="IManageConfiguration">GetRequiredService</see></para>
    /// </summary>
    public interface IManageConfiguration
    {
        /// <summary>
        /// Sets the given <see cref="IApplicationConfiguration"/>.
        /// </summary>
        /// <param name="applicationConfiguration">The <see cref="IApplicationConfiguration"/> for saving.</param>
        void SetConfiguration(IApplicationConfiguration applicationConfiguration);

        /// <summary>
        /// Returns enumerable list with <see cref="ReactorConfiguration"/>.
        /// <para>Selects the elements from <see cref="ApplicationConfiguration.Reactors"/>.</para>
        /// </summary>
        /// <returns>Returns a enumerable list of all <see cref="IApplicationConfiguration.Reactors"/>; if no <see cref="IApplicationConfiguration"/> exists returns null.</returns>
        IList<ReactorConfiguration> GetReactors();

        /// <summary>
        /// Returns the count of <see cref="IApplicationConfiguration.Reactors"/>.
        /// <para>Is based on <see cref="GetReactors"/>.</para>
        /// </summary>
        int ReactorsCount { get; }

        /// <summary>
        /// Returns the <see cref="IApplicationConfiguration"/> object.
        /// </summary>
        /// <returns>Returns a <see cref="IApplicationConfiguration"/>. If no <see cref="IApplicationConfiguration"/> exists returns null.</returns>
        IApplicationConfiguration GetConfiguration();

        /// <summary>
        /// Deletes the configuration.
        /// </summary>
        /// <returns>Returns true if deletion was successful; else false.</returns>
        bool DeleteConfiguration();

        /// <summary>
        /// Checks if configuration exists.
        /// </summary>
        /// <returns>Returns true if configuration exists; else false.</returns>
        bool ConfigurationExist();

        /// <summary>
        /// Gets the path from <see cref="IApplicationConfiguration"/> as string.
        /// <para>Name of the configuration file is <see cref="ApplicationConfiguration.fileName">ApplicationConfiguration.fileName</see></para>
        /// </summary>
        /// <returns>Returns the path of the configuration as string. If files does not exist returns null.</returns>
        string GetConfigurationPath();

        /// <summary>
        /// Gets the path to the sqlite database file from <see cref="IApplicationConfiguration"/>. 
        /// <para> See also <seealso cref="IApplicationConfiguration.PathToDatabase" /></para>
        /// </summary>
        /// <returns>Returns the path to the sqlite database Based on <see cref="IApplicationConfiguration.PathToDatabase"/>, if no exists returns its default value.</returns>
        string PathToDatabase { get; }

        /// <summary>
        /// Gets the path to the chat sqlite database file from <see cref="IApplicationConfiguration"/>. 
        /// <para> See also <seealso cref="IApplicationConfiguration.PathToChatDatabase" /></para>
        /// </summary>
        string PathToChatDatabase { get; }

        ///<inheritdoc cref="IApplicationConfiguration.CompanyLogoName"></inheritdoc>
        string PathToCompanyLogo { get; }

        /// <summary>
        /// Returns the <see cref="IApplicationConfiguration.AppCultureInfoCode">IApplicationConfiguration.AppCultureInfoCode</see>.
        /// </summary>
        string CultureInfoLocalisation { get; }

        /// <summary>
        /// Returns the <see cref="IApplicationConfiguration.DatabaseInitializer">IApplicationConfiguration.DatabaseInitializer</see>.
        /// </summary>
        DatabaseInitializer DatabaseInitializer { get; }

        /// <summary>
        /// Returns the <see cref="IApplicationConfiguration.ApplicationVersion">IApplicationConfiguration.ApplicationVersion</see>.
        /// </summary>
        System.Version ApplicationVersion { get; }

        /// <summary>
        /// Returns the <see cref="IApplicationConfiguration.DatabaseVersion">IApplicationConfiguration.DatabaseVersion</see>.
        /// </summary>
        System.Version DatabaseVersion { get; }

        /// <summary>
        /// Returns the <see cref="IApplicationConfiguration.ChatDatabaseVersion">IApplicationConfiguration.ChatDatabaseVersion</see>.
        /// </summary>
        System.Version ChatDatabaseVersion { get; }

        ///<inheritdoc cref="IApplicationConfiguration.DefaultUserLayoutXmlFileName"></inheritdoc>
        string DefaultUserLayoutXmlFileName { get; }

        ///<inheritdoc cref="IApplicationConfiguration.DelayShutdownTime"></inheritdoc>
        int? DelayShutdownTime { get; }

        ///<inheritdoc cref="IApplicationConfiguration.SynchronizationConfiguration"></inheritdoc>
        ISynchronizationConfiguration SynchronizationConfiguration { get; }

        ///<inheritdoc cref="IApplicationConfiguration.IsSavePasswordEnabled"></inheritdoc>
        bool IsSavePasswordEnabled { get; }

        ///<inheritdoc cref="IApplicationConfiguration.SavedPassword"></inheritdoc>
        string SavedPassword { get; }

        ///<inheritdoc cref="IApplicationConfiguration.SavedLogin"></inheritdoc>
        string SavedLogin { get; }

        ///<inheritdoc cref="IApplicationConfiguration.CompanyUri"></inheritdoc>
        string CompanyUri { get; }

        ///<inheritdoc cref="IApplicationConfiguration.LastActivePathsConfiguration"></inheritdoc>
        ILastActivePathsConfiguration LastActivePathsConfiguration { get; }

        ///<inheritdoc cref="IApplicationConfiguration.UserLocalSettingsConfiguration"></inheritdoc>
        IUserLocalSettingsConfiguration UserLocalSettingsConfiguration { get; }

        ///<inheritdoc cref="IApplicationConfiguration.EnabledLanguageCodes"></inheritdoc>
        string EnabledLanguageCodes { get; }

        ///<inheritdoc cref="IApplicationConfiguration.DatabaseConnectionType"></inheritdoc>
        DatabaseConnectionType DatabaseConnectionType { get; }

        ///<inheritdoc cref="IApplicationConfiguration.DatabaseConnectionStringEntityFramework"></inheritdoc>
        string DatabaseConnectionStringEntityFramework { get; }

        ///<inheritdoc cref="IApplicationConfiguration.LastSelcetedDatabasePathName"></inheritdoc>
        string LastSelcetedDatabasePathName { get; }
    }

    /// <summary>
    /// Contract for reading, writing and deleting the skins XML file. Lookups report a missing file
    /// or a missing entry as null, One or an empty string rather than throwing, so callers must
    /// handle those fallback values themselves.
    /// </summary>
    public interface IManageSkinsConfiguration
    {
        /// <summary>
        /// Returns list with all skin configurations.
        /// </summary>
        /// <returns>Returns a enumerable list of all <see cref="SkinConfiguration"/>. If deserializing was unsuccessful returns null.</returns>
        IList<SkinConfiguration> GetSkins();

        /// <summary>
        /// Returns <see cref="ISkinsConfiguration"/>, deserialized configuration.
        /// </summary>
        /// <returns>Returns <see cref="ISkinsConfiguration"/> object. If deserializing was unsuccessful returns null.</returns>
        ISkinsConfiguration GetConfiguration();

        /// <summary>
        /// Sets the passed <see cref="skinsConfiguration"/>.
        /// </summary>
        /// <param name="skinsConfiguration">Skins configuration for saving.</param>
        /// <returns>Returns true if the setting of the configuration was successful, false if an error occured.</returns>
        bool SetConfiguration(ISkinsConfiguration skinsConfiguration);

        /// <summary>
        /// Deletes the skins configuration. See also <see cref="ConfigurationExist"/>.
        /// </summary>
        /// <returns>Returns true if deletion was successful; else false.</returns>
        bool DeleteConfiguration();

        /// <summary>
        /// Checks if skins configuration exists.
        /// </summary>
        /// <returns>Returns true if configuration exists; else false.</returns>
        bool ConfigurationExist();

        /// <summary>
        /// Returns the default/selected skin type. If skin configuration does not exist, returns <see cref="SkinType.One"/>.
        /// <para> See also <see cref="GetSkins()"/></para>
        /// </summary>
        SkinType DefaultSkinType { get; }

        /// <summary>
        /// Gets the path from <see cref="ISkinsConfiguration"/> as string.
        /// <para>See also <see cref="SkinsConfiguration.fileName"/></para>
        /// </summary>
        /// <returns>Returns the path of the configuration as string. If files does not exist returns null.</returns>
        string GetConfigurationPath();

        /// <summary>
        /// Returns the string value of the skin for the matching <see cref="SkinType"/>.
        /// <para> See also <see cref="GetSkins()"/></para>
        /// </summary>
        /// <returns>Returns the string representation of the chosen skin.
        /// If configuration does not exist or key not found returns an empty string.</returns>
        string GetString(string key, SkinType skinType);
    }
}
