/*
 * Declares an observer that receives synchronization packets, with one SynchronizeData overload
 * each for main, server-notification and empty packets, chosen by the static type of the argument.
 */
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;

namespace Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces
{
    public interface IDataSynchronizationObserver
    {
        void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket);
        void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket);
        void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket);
    }
}
