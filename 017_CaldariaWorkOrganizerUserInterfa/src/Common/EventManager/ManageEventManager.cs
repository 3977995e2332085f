using System;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Common.EventManager
{
    /// <summary>
    /// Raises the application-wide events (application loaded and closed, user logged in and out)
    /// for the view models and plugins that subscribe to them.
    /// </summary>
    public class ManageEventManager : IManageEventManager
    {
        public event EventHandler ApplicationClosed;
        public event EventHandler UserLoggedOut;
        public event EventHandler ApplicationLoaded;
        public event EventHandler UserLoggedIn;

        public void OnApplicationClosed(EventArgs e)
        {
            ApplicationClosed?.Invoke(this, e);
        }

        public void OnUserLogOuted(EventArgs e)
        {
            UserLoggedOut?.Invoke(this, e);
        }

        public void OnApplicationLoaded(EventArgs e)
        {
            ApplicationLoaded?.Invoke(this, e);
        }

        public void OnUserLogedIn(EventArgs e)
        {
            UserLoggedIn?.Invoke(this, e);
        }
    }
}
