/*
 * Checks that the about plugin, used through its ICustomAboutInfo interface, gives a fixed title
 * and an HTML text with a known opening.
 */
using Caldaria.WorkOrganizer.Common.CustomAboutInfo;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Plugins
{
    public class AboutInfoTests
    {
        [Fact]
        public void CustomAboutGivesItsTitleAndText()
        {
            ICustomAboutInfo about = new AboutInfo.AboutInfo();
            Assert.Equal("About Product", about.ReturnCustomAboutTitle());
            Assert.StartsWith("This is a text from library information", about.ReturnCustomAboutInformationHtml());
        }
    }
}
