/*
 * Checks that resolving IManageDatabase makes the container build exactly one database client, the
 * one for the configured connection type, and hands it the saved configuration. The container's
 * factories record each creation in CreatedClients and return TestDouble proxies, so no server is
 * needed. Each case runs once for MySQL and once for MsSQL.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.BusinessLayout
{
    [Collection(WorkingDirectoryCollection.Name)]
    public class DatabaseTests : IDisposable
    {
        private readonly BusinessLayoutContainer _businessLayout = new BusinessLayoutContainer();

        public void Dispose() => _businessLayout.Dispose();

        [Theory]
        [InlineData(DatabaseConnectionType.MySQL)]
        [InlineData(DatabaseConnectionType.MsSQL)]
        public void TheClientOfTheConfiguredConnectionTypeServesTheDatabase(DatabaseConnectionType databaseConnectionType)
        {
            _businessLayout.Configure(new ApplicationConfiguration
            {
                DatabaseConnectionType = databaseConnectionType,
                DatabaseConnectionStringEntityFramework = "Server=127.0.0.1;Database=caldaria",
                DatabaseVersion = new Version(1, 0, 0, 3)
            });
            var users = new List<User> { new User { Login = "admin" } };
            // Both doubles answer with the same list. The final Assert.Same passes only if the
            // manager passes on the client's result as that same object. CreatedClients, not the
            // answer, shows which client served it.
            _businessLayout.MySQL.Answer("GetUsersAsync", arguments => Task.FromResult<IList<User>>(users));
            _businessLayout.MsSQL.Answer("GetUsersAsync", arguments => Task.FromResult<IList<User>>(users));

            var manageDatabase = _businessLayout.Container.Resolve<IManageDatabase>();

            // Assert.Single fails if the SQLite client or a second client was also built.
            var createdClient = Assert.Single(_businessLayout.CreatedClients);
            // Item1 is the name that BusinessLayoutContainer passes to Create, which equals the
            // enum's name, for example "MySQL".
            Assert.Equal(databaseConnectionType.ToString(), createdClient.Item1);
            Assert.Equal("Server=127.0.0.1;Database=caldaria", createdClient.Item2.DatabaseConnectionStringEntityFramework);
            Assert.Equal(new Version(1, 0, 0, 3), createdClient.Item2.DatabaseVersion);
            Assert.Same(users, manageDatabase.GetUsers());
            // The alarm and meeting views share the same manager, and so the same client.
            Assert.Same(manageDatabase, _businessLayout.Container.Resolve<IManageDatabaseAlarmContext>());
            Assert.Same(manageDatabase, _businessLayout.Container.Resolve<IManageDatabaseMeetingContext>());
        }
    }
}
