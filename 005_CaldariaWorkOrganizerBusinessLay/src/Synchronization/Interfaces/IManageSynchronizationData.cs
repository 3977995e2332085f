/*
 * Declares control over data synchronization: connecting a client, starting and stopping
 * synchronization, querying both running states, reading or updating packets by PacketType, and
 * managing observers.
 */
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;

namespace Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces
{
    public interface IManageSynchronizationData
    {
        bool ConnectSynchronizationClient();
        bool DisconnectSynchronizationClient();
        bool DeleteSyncObservers();
        bool StartSynchronization();
        bool StopSynchronization();
        bool SynchronizationIsRunning { get; }
        bool SynchronizationClientIsRunning { get; }
        /// <summary>
        /// IManageDataSynchronizationObservable declares a settable property with the same name and
        /// type.
        /// </summary>
        int DelaySynchronization { get; set; }
        /// <summary>
        /// Packets are fetched by PacketType and written back through UpdatePacket, which returns a
        /// bool.
        /// </summary>
        IDataSynchronizationPacket GetPacket(PacketType packetType);
        bool UpdatePacket(IDataSynchronizationPacket dataSynchronizationPacket);
        void Subscribe(IDataSynchronizationObserver dataSynchronizationObserver);
        void Unsubscribe(IDataSynchronizationObserver dataSynchronizationObserver);
    }
}
