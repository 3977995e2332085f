/*
 * Checks the data layer's configuration service, resolved from its Autofac installer. A skins
 * configuration written to an XML file must read back with the same values. A file holding an
 * element the type does not declare must make Deserialize throw. Each test instance makes its own
 * temporary folder in the constructor and removes it, with its contents, in Dispose, so the files
 * of repeated or parallel runs never meet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.DataLayout
{
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// The GUID, formatted without hyphens, makes the folder name unique for each test
        /// instance.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "caldaria-configuration-" + Guid.NewGuid().ToString("N"));
        private readonly IContainer _container;

        public ConfigurationTests()
        {
            Directory.CreateDirectory(_folder);
            var containerBuilder = new ContainerBuilder();
            WorkOrganizer.DataLayout.Configuration.Installer.Register(containerBuilder);
            _container = containerBuilder.Build();
        }

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void WrittenSkinsConfigurationIsReadBackEqual()
        {
            var configuration = _container.Resolve<IConfiguration<SkinsConfiguration>>();
            var file = Path.Combine(_folder, "Skins.xml");
            var written = new SkinsConfiguration();
            var skin = new SkinConfiguration { SkinType = SkinType.Two, IsDefault = true };
            skin.KeyValueDictionary = new Dictionary<string, string> { { "Title", "Caldaria" }, { "Color", "#FF112233" } };
            written.Skins.Add(skin);

            // The written and read objects share only the file path; the asserts compare their
            // values field by field, and the dictionary pair by pair.
            configuration.Serialize(written, file);
            var read = configuration.Deserialize(file);

            var readSkin = Assert.Single(read.Skins);
            Assert.Equal(SkinType.Two, readSkin.SkinType);
            Assert.True(readSkin.IsDefault);
            Assert.Equal(skin.KeyValueDictionary, readSkin.KeyValueDictionary);
        }

        [Fact]
        public void FileWithAnUnknownElementFailsToRead()
        {
            var configuration = _container.Resolve<IConfiguration<SkinsConfiguration>>();
            var file = Path.Combine(_folder, "Skins.xml");
            File.WriteAllText(file, "<CaldariaSkinsConfiguration xmlns=\"http://www.cpandl.com\"><Skins /><Unexpected>1</Unexpected></CaldariaSkinsConfiguration>");

            // Assert.Throws requires exactly the type Exception, not a subclass. The message must
            // start with the type's full name followed by two spaces and "failed.".
            var exception = Assert.Throws<Exception>(() => configuration.Deserialize(file));
            Assert.StartsWith("Deserialization of the type " + typeof(SkinsConfiguration).FullName + "  failed.", exception.Message);
        }
    }
}
