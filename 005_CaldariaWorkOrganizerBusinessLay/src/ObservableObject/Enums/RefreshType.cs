/*
 * Lists the refresh reasons observers receive: view refreshes, reloads, resizing, login changes
 * and the home page.
 */
namespace Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums
{
    public enum RefreshType
    {
        RefreshView,
        ReloadView,
        RefreshViewSize,
        UserLoggedOut,
        UserLoggedIn,
        HomePage
    }
}
