using System;

namespace Caldaria.WorkOrganizer.BusinessLayout.Contracts
{
    /// <summary>
    /// A timer that raises OnRefreshData every refresh delay while connected.
    /// </summary>
    public interface ISimpleSynchronizationClient
    {
        bool Connect(int refreshTimeDelay = 1000);
        bool Disconnect();
        bool SetRefreshTimeDelay(int refreshTimeDelay);
        event EventHandler<object> OnRefreshData;
        event EventHandler<object> OnConnected;
        event EventHandler<object> OnDisconnected;
    }
}
