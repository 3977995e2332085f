/*
 * Exercises the title panel view model, created by reflection with its non-public constructor
 * allowed. It is driven through the program's Log and through its light property. Messages flagged
 * for the title panel become notifications, newest first. PanelLightStatus, the value a plugin
 * sets, maps onto the panel's own LightStatus.
 */
using System;
using System.Collections.Generic;
using Caldaria.WorkOrganizer.BusinessLayout.Log.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class TitlePanelTests
    {
        // TitlePanelVM is internal to the program and is made through reflection, as the
        // container makes it.
        private static ITitlePanelVM NewTitlePanelVM() => (ITitlePanelVM)Activator.CreateInstance(
            typeof(HistoryPath).Assembly.GetType("Caldaria.WorkOrganizer.UserInterface.ViewModels.TitlePanelVM", true), true);

        [Fact]
        public void LogMessagesMarkedForTheTitlePanelBecomeItsNotificationsNewestFirst()
        {
            var titlePanel = NewTitlePanelVM();
            var log = new global::Caldaria.WorkOrganizer.UserInterface.Common.Log.Log(titlePanel, new TestDouble<IManageLog>().Object);

            log.Info("saved", true);
            // The false flag keeps this error out of the notifications. The log manager is a
            // double, so nothing is stored.
            log.Error("not shown", false);
            log.Warning("disk almost full", null, true);

            // Notifications is read by reflection because ITitlePanelVM does not declare it. The
            // expected order is the reverse of the logging order, with the unflagged error absent.
            Assert.Equal(new[] { "disk almost full", "saved" }, (IEnumerable<string>)titlePanel.GetType().GetProperty("Notifications").GetValue(titlePanel));
        }

        [Fact]
        public void APluginSetsTheTitlePanelLightThroughItsPanelLightStatus()
        {
            var titlePanel = NewTitlePanelVM();

            titlePanel.PanelLightStatus = PanelLightStatus.Yellow;

            Assert.Equal(LightStatus.Yellow, titlePanel.LightStatus);
        }
    }
}
