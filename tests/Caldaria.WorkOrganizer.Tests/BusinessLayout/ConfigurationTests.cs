/*
 * Checks that an application configuration saved through IManageConfiguration comes back field for
 * field, both from GetConfiguration and from the manager's own properties. Each test gets a fresh
 * BusinessLayoutContainer, whose Dispose deletes Configuration.xml and its restore copy. The
 * shared collection runs these tests one at a time with the others that use that file.
 */
using System;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.BusinessLayout
{
    [Collection(WorkingDirectoryCollection.Name)]
    public class ConfigurationTests : IDisposable
    {
        private readonly BusinessLayoutContainer _businessLayout = new BusinessLayoutContainer();

        public void Dispose() => _businessLayout.Dispose();

        [Fact]
        public void ConfigurationIsReadBackAsWritten()
        {
            var manageConfiguration = _businessLayout.Container.Resolve<IManageConfiguration>();
            // A fresh container starts with no Configuration.xml in the working directory, because
            // the previous test's Dispose deleted it, so nothing is expected to be read yet.
            Assert.Null(manageConfiguration.GetConfiguration());

            var written = new ApplicationConfiguration
            {
                PathToDatabase = "encrypted path",
                DatabaseConnectionType = DatabaseConnectionType.MsSQL,
                DatabaseConnectionStringEntityFramework = "Server=127.0.0.1",
                DatabaseVersion = new Version(1, 2, 3, 4),
                ApplicationVersion = new Version(2, 0, 0, 1)
            };
            written.Reactors.Add(new ReactorConfiguration { Name = "reactor", Port = 5001 });
            written.UserLocalSettingsConfiguration.DefaultTeamID = 7;
            manageConfiguration.SetConfiguration(written);

            var read = manageConfiguration.GetConfiguration();
            Assert.Equal("encrypted path", read.PathToDatabase);
            Assert.Equal(new Version(1, 2, 3, 4), read.DatabaseVersion);
            Assert.Equal(7, read.UserLocalSettingsConfiguration.DefaultTeamID);
            // These values are read through the manager's properties, so the test also covers that
            // they follow the saved configuration and not only the returned object.
            Assert.Equal(DatabaseConnectionType.MsSQL, manageConfiguration.DatabaseConnectionType);
            Assert.Equal("Server=127.0.0.1", manageConfiguration.DatabaseConnectionStringEntityFramework);
            Assert.Equal(new Version(2, 0, 0, 1), manageConfiguration.ApplicationVersion);
            Assert.Equal(1, manageConfiguration.ReactorsCount);
            Assert.Equal(5001, manageConfiguration.GetReactors()[0].Port);
        }
    }
}
