/*
 * Checks that ManageLicence licenses nothing when built with no key, a null key or a key it cannot
 * read. The database is a TestDouble that returns one empty Setting and no users, and any member
 * it has no answer for returns its type's default. The recorded call names then show that the
 * licence never wrote to the database.
 */
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.BusinessLayout
{
    public class LicenceTests
    {
        [Fact]
        public void WithoutAValidKeyNothingIsLicensed()
        {
            var manageDatabase = new TestDouble<IManageDatabase>()
                .Answer("GetSettings", arguments => new List<Setting> { new Setting() })
                .Answer("GetUsers", arguments => new List<User>());

            var licences = new IManageLicence[]
            {
                new ManageLicence(manageDatabase.Object),
                new ManageLicence(manageDatabase.Object, null),
                new ManageLicence(manageDatabase.Object, "not a licence key")
            };

            foreach (var licence in licences)
            {
                Assert.False(licence.UnlockLicenceKey());
                // CurrentLicence is compared as a long, so the enum value is cast to match.
                Assert.Equal((long)LicenceType.NoLicence, licence.CurrentLicence);
                Assert.Equal(0, licence.UsersAllowedToUseCount);
                Assert.True(licence.LicenceIsExpired());
                Assert.Null(licence.GetEncryptedFingerPrintToGeneratewNeLicenceKey());
                // IsLicenceKeyValid, FingerPrintIsEqualWithDatabase and every Is...ModuleEnabled.
                Assert.All(typeof(IManageLicence).GetProperties().Where(p => p.PropertyType == typeof(bool)),
                    property => Assert.False((bool)property.GetValue(licence), property.Name));
                Assert.False(licence.IsOnlyArchitectureModuleEnabled());
            }

            // Calls holds member names, so a property setter is recorded as set_ followed by the
            // property name.
            Assert.DoesNotContain("UpdateSetting", manageDatabase.Calls);
            Assert.DoesNotContain("set_MaxCountOfAllowesLicenceUsers", manageDatabase.Calls);
        }
    }
}
