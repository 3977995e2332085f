using System;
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
        public void WrittenConfigurationIsReadBackEqual()
        {
            var configuration = _container.Resolve<IConfiguration<ApplicationConfiguration>>();
            var file = Path.Combine(_folder, "Configuration.xml");
            var written = new ApplicationConfiguration
            {
                PathToDatabase = "Database/CaldariaDatabase.db",
                DatabaseConnectionType = DatabaseConnectionType.MySQL,
                SynchronizationConfiguration = new SynchronizationConfiguration("127.0.0.1", 5001, 5002, false, true)
            };
            written.MigartionsUp.Add("1.0.0.1");

            configuration.Serialize(written, file);
            var read = configuration.Deserialize(file);

            Assert.Equal(written.PathToDatabase, read.PathToDatabase);
            Assert.Equal(DatabaseConnectionType.MySQL, read.DatabaseConnectionType);
            Assert.Equal(new[] { "1.0.0.1" }, read.MigartionsUp);
            Assert.Equal(5002, read.SynchronizationConfiguration.PortTx);
            Assert.True(read.SynchronizationConfiguration.StandaloneModus);
        }

        [Fact]
        public void FileWithAnUnknownElementFailsToRead()
        {
            var configuration = _container.Resolve<IConfiguration<SkinsConfiguration>>();
            var file = Path.Combine(_folder, "Skins.xml");
            File.WriteAllText(file, "<CaldariaSkinsConfiguration xmlns=\"http://www.cpandl.com\"><Skins /><Unexpected>1</Unexpected></CaldariaSkinsConfiguration>");

            var exception = Assert.Throws<Exception>(() => configuration.Deserialize(file));
            Assert.StartsWith("Deserialization of the type " + typeof(SkinsConfiguration).FullName + "  failed.", exception.Message);
        }
    }
}
