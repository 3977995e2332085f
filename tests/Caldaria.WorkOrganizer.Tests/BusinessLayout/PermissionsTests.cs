/*
 * Checks how ManagePermissions turns the current user role into read and write rights. The
 * application agent's role getter reads _currentUserRole at each call, so a test can change the
 * role after resolving the manager. MySQL is configured, and its double returns one default
 * Permission for GetPermissions.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.BusinessLayout
{
    /// <summary>
    /// ManagePermissions asks the application agent for the current role. IApplicationAgent names
    /// WPF types; under Mono the test data's stand-in for PresentationFramework lets it load.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class PermissionsTests : IDisposable
    {
        private readonly BusinessLayoutContainer _businessLayout;
        private UserRole _currentUserRole;

        public PermissionsTests()
        {
            var applicationAgent = new TestDouble<IApplicationAgent>()
                .Answer("get_CurrentUserRole", arguments => _currentUserRole);
            // This is registered after the Installers, so in Autofac this instance is the
            // IApplicationAgent the container resolves.
            _businessLayout = new BusinessLayoutContainer(containerBuilder => containerBuilder.RegisterInstance(applicationAgent.Object));
            _businessLayout.Configure(new ApplicationConfiguration { DatabaseConnectionType = DatabaseConnectionType.MySQL });
            // A permission record with no stored table.
            _businessLayout.MySQL.Answer("GetPermissions", arguments => new List<Permission> { new Permission() });
        }

        public void Dispose() => _businessLayout.Dispose();

        [Theory]
        [InlineData(UserRole.None, false, false)]
        [InlineData(UserRole.Simple, true, true)]
        [InlineData(UserRole.Proffesional, true, true)]
        [InlineData(UserRole.Service, true, true)]
        [InlineData(UserRole.Administrator, true, false)]
        public void ReadAndWriteFollowTheCurrentRole(UserRole userRole, bool read, bool write)
        {
            var managePermissions = _businessLayout.Container.Resolve<IManagePermissions>();

            // The role is set after Resolve. The test therefore expects the manager to read the
            // role when a right is asked for, not when it is built.
            _currentUserRole = userRole;

            Assert.Equal(userRole, managePermissions.CurrentRole);
            Assert.Equal(read, managePermissions.Read);
            Assert.Equal(write, managePermissions.Write);
        }

        [Fact]
        public void WithoutAPermissionTableOnlyPresenceCollectionIsGranted()
        {
            var managePermissions = _businessLayout.Container.Resolve<IManagePermissions>();
            _currentUserRole = UserRole.Simple;

            Assert.True(managePermissions.CollectPresenceTimeBookingDataOfTheUser);
        }
    }
}
