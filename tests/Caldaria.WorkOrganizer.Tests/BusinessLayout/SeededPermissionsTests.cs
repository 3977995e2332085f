using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Tests.Data;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.BusinessLayout
{
    /// <summary>
    /// The permissions of the program's default start, over the table that its new database is
    /// seeded with: each role reads its own row, and the role None is denied.
    /// </summary>
    public class SeededPermissionsTests
    {
        [Fact]
        public void WithTheSeededTableAnAdministratorMayManageUsersButASimpleUserAndTheRoleNoneMayNot()
        {
            using (var start = new ProgramStart())
            {
                var role = UserRole.Administrator;
                var applicationAgent = new TestDouble<IApplicationAgent>().Answer("get_CurrentUserRole", arguments => role);
                using (ILifetimeScope scope = start.Container.BeginLifetimeScope(builder => builder.RegisterInstance(applicationAgent.Object)))
                {
                    var managePermissions = scope.Resolve<IManagePermissions>();

                    Assert.True(managePermissions.UserCanManageUsers);
                    role = UserRole.Simple;
                    Assert.False(managePermissions.UserCanManageUsers);
                    role = UserRole.None;
                    Assert.False(managePermissions.UserCanManageUsers);
                }
            }
        }
    }
}
