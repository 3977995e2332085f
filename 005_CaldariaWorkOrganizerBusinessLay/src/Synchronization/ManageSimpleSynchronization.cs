/*
 * Wraps an ISimpleSynchronizationClient. Connect, Disconnect and SetRefreshTimeDelay go straight
 * to it, and its three events are raised again from this object, with this manager as sender and
 * the client's event argument passed on unchanged.
 */
using System;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.BusinessLayout.Synchronization
{
    /// <summary>
    /// Runs the simple synchronization client and passes its events on.
    /// </summary>
    internal class ManageSimpleSynchronization : BaseClass, IManageSimpleSynchronization
    {
        private readonly ISimpleSynchronizationClient _simpleSynchronizationClient;

        public ManageSimpleSynchronization(ISimpleSynchronizationClient simpleSynchronizationClient)
        {
            _simpleSynchronizationClient = simpleSynchronizationClient;
            // Attached once, in the constructor, and not removed anywhere here. A handler raises
            // nothing when no one has subscribed to the matching event on this manager.
            _simpleSynchronizationClient.OnRefreshData += (sender, e) => OnRefreshData?.Invoke(this, e);
            _simpleSynchronizationClient.OnConnected += (sender, e) => OnConnected?.Invoke(this, e);
            _simpleSynchronizationClient.OnDisconnected += (sender, e) => OnDisconnected?.Invoke(this, e);
        }

        public event EventHandler<object> OnRefreshData;
        public event EventHandler<object> OnConnected;
        public event EventHandler<object> OnDisconnected;

        /// <summary>
        /// The default of 1000 applies only when the caller leaves out the argument. The value
        /// reaches the client unchecked.
        /// </summary>
        public bool Connect(int refreshTimeDelay = 1000)
        {
            return _simpleSynchronizationClient.Connect(refreshTimeDelay);
        }

        public bool Disconnect()
        {
            return _simpleSynchronizationClient.Disconnect();
        }

        public bool SetRefreshTimeDelay(int refreshTimeDelay = 1000)
        {
            return _simpleSynchronizationClient.SetRefreshTimeDelay(refreshTimeDelay);
        }
    }
}
