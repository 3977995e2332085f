using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System.IO;

namespace Caldaria.WorkOrganizer.BusinessLayout.Configuration
{
    /// <summary>
    /// The Manage skins configuration. 
    /// <inheritdoc cref="BaseClass" />
    /// <inheritdoc cref="IManageSkinsConfiguration" />
    /// </summary>
    internal class ManageSkinsConfiguration : BaseClass, IManageSkinsConfiguration
    {
        #region Fields and Properties

        /// <summary>
        /// The main configuration object.
        /// </summary>
        private readonly IConfiguration<SkinsConfiguration> _configuration;

        /// <summary>
        /// The filename of the serialized configuration
        /// </summary>
        private string FILE_NAME = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "SkinsConfiguration.xml");

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for DI. A object is provided by the method <see cref="CommonLayout.DependencyInjection.DependencyInjectionContainer"/>, 
        /// to get it call <see cref="CommonLayout.DependencyInjection.DependencyInjectionContainer.ServiceProvider"/> with the parameter <see cref="IManageSkinsConfiguration"/>.
        /// </summary>
        public ManageSkinsConfiguration(IConfiguration<SkinsConfiguration> configuration)
        {
            this._configuration = configuration;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns list with all skin configurations.
        /// </summary>
        /// <returns>Returns a enumerable list of all <see cref="SkinConfiguration"/>. If deserializing was unsuccessful returns null.</returns>
        public IList<SkinConfiguration> GetSkins()
        {
            // The file is read and deserialized again on every call; nothing is cached, so callers
            // see edits to the XML file without a restart.
            var configurationObject = _configuration.Deserialize(FILE_NAME);

            // A null result from the serializer is passed through as null rather than an empty
            // list, so callers must check for null.
            if (configurationObject != null)
            {
                return configurationObject.Skins;
            }

            return null;
        }

        /// <summary>
        /// Sets the passed <see cref="skinsConfiguration"/>.
        /// </summary>
        /// <param name="skinsConfiguration">Skins configuration for saving.</param>
        /// <returns>Returns true if the setting of the configuration was successful, false if an error occured.</returns>
        public bool SetConfiguration(ISkinsConfiguration skinsConfiguration)
        {
            try
            {
                // Only the concrete SkinsConfiguration can be serialized. Any other
                // ISkinsConfiguration implementation throws here, and the catch turns that into
                // false.
                SkinsConfiguration castedConfiguration = (SkinsConfiguration)skinsConfiguration;

                // Overwrites the whole XML file beside the program with the given object, not just
                // the changed skins.
                _configuration.Serialize(castedConfiguration, FILE_NAME);
            }
            catch (Exception)
            {
                // Every failure, from the cast or from the write, is reported only as false and
                // the exception is discarded.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the default/selected skin type. If skin configuration does not exist, returns <see cref="SkinType.One"/>.
        /// <para> See also <see cref="GetSkins()"/></para>
        /// </summary>
        public SkinType DefaultSkinType
        {
            get
            {
                // Falls back to One when the file is missing, cannot be deserialized, or no
                // skin is marked as default.
                var skinType = SkinType.One;

                var skins = GetSkins();
                // If several skins are marked IsDefault, the first one in file order wins.
                var defaultSkin = skins?.Where(s => s.IsDefault)
                                                .FirstOrDefault();
                if (defaultSkin != null)
                {
                    skinType = defaultSkin.SkinType;
                }
                return skinType;
            }
        }

        public ISkinsConfiguration GetConfiguration()
        {
            return _configuration.Deserialize(FILE_NAME);
        }

        public bool ConfigurationExist()
        {
            // Reports only whether the file exists; an existing but unreadable file still counts
            // as present.
            return File.Exists(FILE_NAME);
        }

        public string GetConfigurationPath()
        {
            if (ConfigurationExist())
            {
                return Path.GetFullPath(FILE_NAME);
            }
            else
            {
                return null;
            }
        }

        public bool DeleteConfiguration()
        {
            // A file that is already absent counts as a successful delete, so calling this twice
            // returns true both times.
            if (!ConfigurationExist())
            {
                return true;
            }
            else
            {
                try
                {
                    File.Delete(FILE_NAME);
                    return true;
                }
                catch
                {
                    // Failures such as a locked file or missing permissions become false instead
                    // of throwing.
                    return false;
                }
            }

        }

        public string GetString(string key, SkinType skinType)
        {
            // An empty string is returned for every miss: no file, no skin of that type, or no
            // such key.
            var resultString = string.Empty;

            var skins = GetSkins();
            // Selects the first skin whose type matches, whether or not it is the default; later
            // skins of the same type are never read.
            var skin = skins?.Where(s => s.SkinType == skinType)
                .FirstOrDefault();

            if (skin != null)
            {
                if (skin.KeyValueDictionary.ContainsKey(key))
                {
                    resultString = skin.KeyValueDictionary[key];
                }
            }

            return resultString;
        }

        #endregion
    }
}
