/*
 * Declares a subject that hands synchronization packets to subscribed IDataSynchronizationObserver
 * instances, reports observer and synchronization counts, and has a settable asynchronous mode and
 * delay.
 */
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;

namespace Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces
{
    public interface IManageDataSynchronizationObservable
    {
        int DataSynchronizationObserverCount { get; }
        int CountOfSynchronization { get; }
        bool SynchronizeAsynchronous { get; set; }
        int DelaySynchronization { get; set; }
        void Subscribe(IDataSynchronizationObserver dataSynchronizationObserver);
        void Unsubscribe(IDataSynchronizationObserver dataSynchronizationObserver);
        /// <summary>
        /// Notify takes the general packet interface, whereas observers expose overloads for
        /// specific packet kinds.
        /// </summary>
        void Notify(IDataSynchronizationPacket dataSynchronizationPacket);
        void Dispose();
    }
}
