/*
 * Declares a client that connects and disconnects, with a refresh delay that defaults to 1000 and
 * events for connection changes and refreshed data.
 */
using System;

namespace Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces
{
    public interface IManageSimpleSynchronization
    {
        bool Connect(int refreshTimeDelay = 1000);
        bool Disconnect();
        bool SetRefreshTimeDelay(int refreshTimeDelay = 1000);
        event EventHandler<object> OnRefreshData;
        event EventHandler<object> OnConnected;
        event EventHandler<object> OnDisconnected;
    }
}
