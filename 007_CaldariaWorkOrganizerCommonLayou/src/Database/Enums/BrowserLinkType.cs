/*
 * Three link kinds numbered 0 to 2, none with a Description attribute.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum BrowserLinkType
    {
        Public = 0,
        History = 1,
        Mine = 2
    }
}
