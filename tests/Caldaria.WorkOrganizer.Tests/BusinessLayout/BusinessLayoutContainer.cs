using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.BusinessLayout
{
    /// <summary>
    /// The tests that read or write Configuration.xml in the working directory run one after the
    /// other.
    /// </summary>
    [CollectionDefinition(Name)]
    public class WorkingDirectoryCollection
    {
        public const string Name = "Configuration.xml in the working directory";
    }

    /// <summary>
    /// The business layer as the program joins it: its Installer and the configuration layer's,
    /// with test doubles for the three database clients (no database server runs here). Which
    /// client factory ran, and with which configuration, is recorded.
    /// </summary>
    internal sealed class BusinessLayoutContainer : IDisposable
    {
        public BusinessLayoutContainer(Action<ContainerBuilder> register = null)
        {
            var containerBuilder = new ContainerBuilder();
            WorkOrganizer.BusinessLayout.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.Configuration.Installer.Register(containerBuilder);
            containerBuilder.Register((c, p) => Create("SQLite", p, SQLite)).As<IDatabaseClient>();
            containerBuilder.Register((c, p) => Create("MySQL", p, MySQL)).As<IDatabaseClientMySQL>();
            containerBuilder.Register((c, p) => Create("MsSQL", p, MsSQL)).As<IDatabaseClientMsSQL>();
            register?.Invoke(containerBuilder);
            Container = containerBuilder.Build();
        }

        public IContainer Container { get; }

        /// <summary>
        /// Saves the application configuration the way the program does.
        /// </summary>
        public void Configure(ApplicationConfiguration applicationConfiguration)
        {
            Container.Resolve<IManageConfiguration>().SetConfiguration(applicationConfiguration);
        }

        public TestDouble<IDatabaseClient> SQLite { get; } = new TestDouble<IDatabaseClient>();
        public TestDouble<IDatabaseClientMySQL> MySQL { get; } = new TestDouble<IDatabaseClientMySQL>();
        public TestDouble<IDatabaseClientMsSQL> MsSQL { get; } = new TestDouble<IDatabaseClientMsSQL>();

        /// <summary>
        /// The client factories that ran, with the database configuration each was given.
        /// </summary>
        public List<Tuple<string, IDatabaseConfiguration>> CreatedClients { get; } = new List<Tuple<string, IDatabaseConfiguration>>();

        public void Dispose()
        {
            Container.Dispose();
            File.Delete("Configuration.xml");
            File.Delete("ConfigurationRestoreCopy.xml");
        }

        private T Create<T>(string name, IEnumerable<Autofac.Core.Parameter> parameters, TestDouble<T> client) where T : class
        {
            CreatedClients.Add(Tuple.Create(name, ((TypedParameter)parameters.Single()).Value as IDatabaseConfiguration));
            return client.Object;
        }
    }
}
