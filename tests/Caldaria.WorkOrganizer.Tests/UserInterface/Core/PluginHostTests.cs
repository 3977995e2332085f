using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.Common.CustomAboutInfo;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class PluginHostTests
    {
        // ManagePlugins is internal to the program and is reached through reflection, as the
        // container reaches it.
        private static readonly Type ManagePluginsType =
            typeof(HistoryPath).Assembly.GetType("Caldaria.WorkOrganizer.UserInterface.Common.Plugins.ManagePlugins", true);

        private static IManagePlugins NewManagePlugins(bool architectureModuleEnabled)
        {
            var licence = new TestDouble<IManageLicence>()
                .Answer("get_IsArchitectureModuleEnabled", a => architectureModuleEnabled)
                .Answer("get_LicenceGrantedForCompany", a => "Example Company");
            return (IManagePlugins)Activator.CreateInstance(ManagePluginsType, licence.Object);
        }

        [Fact]
        public void LoadsTheFourPluginsFromThePluginsFolderBesideTheProgram()
        {
            var assemblies = (IList<Assembly>)ManagePluginsType.GetMethod("LoadAllPluginAssemblies").Invoke(NewManagePlugins(true), null);

            Assert.Equal(new[] { "AboutInfo", "BinderMenu", "CalendarLink", "ChatLink" },
                assemblies.Select(a => a.GetName().Name).OrderBy(n => n));
            // The about text of the AboutInfo plugin reaches the host through the interface of 006.
            var about = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => typeof(ICustomAboutInfo).IsAssignableFrom(t) && t.IsClass)
                .Select(t => (ICustomAboutInfo)Activator.CreateInstance(t)).Single();
            Assert.Equal("About Product", about.ReturnCustomAboutTitle());
        }

        [Fact]
        public void PluginInstancesAreOnlyTheNavigationPluginsAndOnlyWithTheArchitectureModule()
        {
            // None of the four plugins is an IPlugger (a navigation plugin with its own view).
            Assert.Empty(NewManagePlugins(true).GetPluginInstances());
            Assert.Empty(NewManagePlugins(false).GetPluginTypes());
        }
    }
}
