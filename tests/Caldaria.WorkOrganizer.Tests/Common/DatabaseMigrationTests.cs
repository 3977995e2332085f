/*
 * Checks the mapping from application version to database version. A listed version gives its
 * database version, and an unlisted one throws an Exception that names it.
 */
using System;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Common
{
    public class DatabaseMigrationTests
    {
        [Fact]
        public void ApplicationVersionGivesItsDatabaseVersion()
        {
            Assert.Equal(new Version(0, 0, 0, 3), DatabaseMigration.GetCurrentDatabaseVersion(new Version(1, 1, 2312, 40)));
            Assert.Equal(new Version(1, 0, 0, 0), DatabaseMigration.GetCurrentDatabaseVersion(new Version(1, 0, 0, 0)));
        }

        [Fact]
        public void UnlistedApplicationVersionIsRefused()
        {
            // Only the last part differs from the listed 1.1.2312.40, so the version must match
            // exactly.
            var exception = Assert.Throws<Exception>(() => DatabaseMigration.GetCurrentDatabaseVersion(new Version(1, 1, 2312, 41)));
            Assert.Contains("1.1.2312.41", exception.Message);
        }
    }
}
