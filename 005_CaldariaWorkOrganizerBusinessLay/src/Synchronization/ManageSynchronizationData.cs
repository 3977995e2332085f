/*
 * Links the synchronization client to data observers. The Connect and Disconnect methods only open
 * and close the client. StartSynchronization hooks the client's PacketChanged event, after which
 * each empty packet it reports is stored under its PacketType and pushed through Notify to every
 * subscribed observer. StopSynchronization, which dispose also runs, unhooks the event; stored
 * packets stay readable through GetPacket.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Events;
using Caldaria.WorkOrganizer.Common.Synchronization.Models.Packets;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;

namespace Caldaria.WorkOrganizer.BusinessLayout.Synchronization
{
    /// <summary>
    /// Connects the synchronization client and, while the synchronization runs, keeps each packet
    /// that the client reports (one per PacketType) and hands it to the observers.
    /// </summary>
    internal class ManageSynchronizationData : BaseClass, IManageSynchronizationData, IManageDataSynchronizationObservable
    {
        private readonly ISynchronizationClient _synchronizationClient;
        private readonly List<IDataSynchronizationObserver> _observers = new List<IDataSynchronizationObserver>();
        /// <summary>
        /// Holds one slot per PacketType, which UpdatePacket overwrites. GetPacket returns the
        /// latest packet of a type, or null, the TryGetValue default, when none has been stored.
        /// </summary>
        private readonly Dictionary<PacketType, IDataSynchronizationPacket> _packets = new Dictionary<PacketType, IDataSynchronizationPacket>();

        public ManageSynchronizationData(ISynchronizationClient synchronizationClient)
        {
            _synchronizationClient = synchronizationClient;
        }

        public bool SynchronizationIsRunning { get; private set; }

        public bool SynchronizationClientIsRunning { get; private set; }

        public int DelaySynchronization { get; set; }

        /// <summary>
        /// Read again for each observer in Notify. When set, Notify returns before the observers
        /// have run, and their exceptions stay inside their tasks instead of reaching the caller.
        /// </summary>
        public bool SynchronizeAsynchronous { get; set; }

        public int DataSynchronizationObserverCount => _observers.Count;

        /// <summary>
        /// Counts calls to Notify, not deliveries: it still rises by one when there are no
        /// observers.
        /// </summary>
        public int CountOfSynchronization { get; private set; }

        public bool ConnectSynchronizationClient()
        {
            // Takes the client's Connect result, so a failed connect also sets the flag to false.
            SynchronizationClientIsRunning = _synchronizationClient.Connect();
            return SynchronizationClientIsRunning;
        }

        public bool DisconnectSynchronizationClient()
        {
            var disconnected = _synchronizationClient.Disconnect();
            // When the disconnect fails, the flag keeps its previous value.
            if (disconnected)
            {
                SynchronizationClientIsRunning = false;
            }

            return disconnected;
        }

        public bool StartSynchronization()
        {
            // Keeps the handler from being added twice, which would make every packet notify the
            // observers twice. Calling it again only returns true.
            if (!SynchronizationIsRunning)
            {
                _synchronizationClient.PacketChanged += SynchronizationClientPacketChanged;
                SynchronizationIsRunning = true;
            }

            return true;
        }

        public bool StopSynchronization()
        {
            // Removing a handler that was never added has no effect, so calling this before start,
            // or twice, only clears the flag.
            _synchronizationClient.PacketChanged -= SynchronizationClientPacketChanged;
            SynchronizationIsRunning = false;
            return true;
        }

        public bool DeleteSyncObservers()
        {
            _observers.Clear();
            return true;
        }

        public IDataSynchronizationPacket GetPacket(PacketType packetType)
        {
            _packets.TryGetValue(packetType, out var packet);
            return packet;
        }

        public bool UpdatePacket(IDataSynchronizationPacket dataSynchronizationPacket)
        {
            if (dataSynchronizationPacket == null)
            {
                return false;
            }

            _packets[dataSynchronizationPacket.PacketType] = dataSynchronizationPacket;
            return true;
        }

        public void Subscribe(IDataSynchronizationObserver dataSynchronizationObserver)
        {
            if (!_observers.Contains(dataSynchronizationObserver))
            {
                _observers.Add(dataSynchronizationObserver);
            }
        }

        public void Unsubscribe(IDataSynchronizationObserver dataSynchronizationObserver)
        {
            _observers.Remove(dataSynchronizationObserver);
        }

        /// <summary>
        /// Calls the observers' overload that fits the packet's type; a packet of another type
        /// reaches none of them.
        /// </summary>
        public void Notify(IDataSynchronizationPacket dataSynchronizationPacket)
        {
            CountOfSynchronization++;
            // Iterates a copy, so an observer can subscribe or unsubscribe from inside
            // SynchronizeData; the change applies from the next Notify.
            foreach (var observer in _observers.ToList())
            {
                if (SynchronizeAsynchronous)
                {
                    // The C# foreach variable is fresh on each pass, so each task captures its own
                    // observer.
                    Task.Run(() => SynchronizeData(observer, dataSynchronizationPacket));
                }
                else
                {
                    SynchronizeData(observer, dataSynchronizationPacket);
                }
            }
        }

        private static void SynchronizeData(IDataSynchronizationObserver observer, IDataSynchronizationPacket dataSynchronizationPacket)
        {
            // The packet must implement the interface that matches its PacketType, or the cast
            // throws InvalidCastException.
            switch (dataSynchronizationPacket.PacketType)
            {
                case PacketType.MainPacket:
                    observer.SynchronizeData((IDataSynchronizationMainPacket)dataSynchronizationPacket);
                    break;
                case PacketType.ServerNotification:
                    observer.SynchronizeData((IDataSynchronizationServerNotificationPacket)dataSynchronizationPacket);
                    break;
                case PacketType.Empty:
                    observer.SynchronizeData((IDataSynchronisationEmptyPacket)dataSynchronizationPacket);
                    break;
            }
        }

        /// <summary>
        /// The client reports empty packets only; a packet of another kind has no form that the
        /// observers read.
        /// </summary>
        private void SynchronizationClientPacketChanged(object sender, PacketEventArgs e)
        {
            if (e.Packet is PacketEmpty)
            {
                // Stored before the observers are told, so an observer that calls
                // GetPacket(PacketType.Empty) while it handles this packet gets this one.
                var packet = new DataSynchronizationEmptyPacket();
                UpdatePacket(packet);
                Notify(packet);
            }
        }

        protected override void DisposeManagedResources()
        {
            // Unhooks from the client before the base disposal, so the client stops calling into
            // this manager.
            StopSynchronization();
            base.DisposeManagedResources();
        }
    }
}
