/*
 * Implements ICustomAboutInfo by returning two fixed strings, a body text and a title, with no
 * state or input.
 */
using Caldaria.WorkOrganizer.Common.CustomAboutInfo;

namespace AboutInfo
{
    public class AboutInfo : ICustomAboutInfo
    {
        public string ReturnCustomAboutInformationHtml()
        {
            // The text has no markup despite the method's name.
            return "This is a text from library information about product ";
        }

        public string ReturnCustomAboutTitle()
        {
            return "About Product";
        }
    }
}
