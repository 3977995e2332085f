using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.ViewModels;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class TitlePanelTests
    {
        [Fact]
        public void LogMessagesMarkedForTheTitlePanelBecomeItsNotificationsNewestFirst()
        {
            var titlePanel = new TitlePanelVM();
            var log = new global::Caldaria.WorkOrganizer.UserInterface.Common.Log.Log(titlePanel);

            log.Info("saved", true);
            log.Error("not shown", false);
            log.Warning("disk almost full", null, true);

            Assert.Equal(new[] { "disk almost full", "saved" }, titlePanel.Notifications);
        }

        [Fact]
        public void APluginSetsTheTitlePanelLightThroughItsPanelLightStatus()
        {
            var titlePanel = new TitlePanelVM();

            titlePanel.PanelLightStatus = PanelLightStatus.Yellow;

            Assert.Equal(LightStatus.Yellow, titlePanel.LightStatus);
        }
    }
}
