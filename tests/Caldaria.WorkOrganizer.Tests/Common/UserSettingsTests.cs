/*
 * Checks that a User keeps its settings. A UserSettings object set on a user comes back from
 * GetUserSettings with its language, selected paths, scripts and workspace filters, and settings
 * text that is not well-formed XML makes GetUserSettings throw.
 */
using System;
using System.Collections.Generic;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Common
{
    public class UserSettingsTests
    {
        [Fact]
        public void SettingsStoredOnTheUserComeBack()
        {
            var user = new User();
            // A new user with nothing stored still answers a settings object, and its language is
            // null.
            Assert.Null(user.GetUserSettings().UserLanguage);

            var settings = new UserSettings
            {
                UserLanguage = "de-DE",
                CommanderSelectedPathsList = new List<string> { @"C:\One", @"D:\Two" },
                ScriptNameWithScriptValue = new Dictionary<string, string> { { "build", "make all" } }
            };
            settings.SetWorkspaceFiltersSettings(new List<string> { "open tasks" });
            // The filters go in through SetWorkspaceFiltersSettings, and the assertion requires
            // that their stored JSON does not hold the filter text as written.
            Assert.DoesNotContain("open tasks", settings.WorkspaceFiltersSettingsJSON);
            user.SetUserSettings(settings);

            var loaded = user.GetUserSettings();
            Assert.Equal("de-DE", loaded.UserLanguage);
            Assert.Equal(new List<string> { @"C:\One", @"D:\Two" }, loaded.CommanderSelectedPathsList);
            Assert.Equal("make all", loaded.ScriptNameWithScriptValue["build"]);
            Assert.Equal(new List<string> { "open tasks" }, loaded.GetWorkspaceFiltersSettings<string>());
        }

        [Fact]
        public void BrokenSettingsXmlIsRefused()
        {
            // "<UserSettings" is an unclosed start tag, so the stored text cannot be parsed.
            var user = new User { UserSettingsXML = "<UserSettings" };
            Assert.Throws<InvalidOperationException>(() => user.GetUserSettings());
        }
    }
}
