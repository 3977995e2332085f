/*
 * Adds to the simple event manager a UserLoggedIn event and four methods, each taking an
 * EventArgs, for application close, logout, load and login.
 */
using Caldaria.WorkOrganizer.Common.Plugins;
using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IManageEventManager:IManageSimpleEventManager
    {
        event EventHandler UserLoggedIn;

        void OnApplicationClosed(EventArgs e);

        void OnUserLogOuted(EventArgs e);

        void OnApplicationLoaded(EventArgs e);

        void OnUserLogedIn(EventArgs e);
    }
}
