/*
 * Delivers synchronization packets and connection events to subscribers. In standalone mode,
 * Connect starts a timer that fires at once and re-arms itself 5000 ms after each tick, raising
 * PacketChanged with an empty packet while any handler is attached, and raises Connected.
 * Otherwise Connect returns the productive-mode result and raises no event. The flag, lock,
 * counter and timer are static, so every instance shares them. UpdatePacket resets the shared
 * counter for Test packets, and Disconnect clears the flag, disposes the timer and raises
 * Disconnected.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.Common.Common.Types;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Events;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Interfaces;
using Caldaria.WorkOrganizer.Common.Synchronization.Models.Packets;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Threading;

namespace Caldaria.WorkOrganizer.DataLayout.SynchronizationClient
{
    public class SynchronizationClient : BaseClass, ISynchronizationClient
    {
        #region private fields...

        private readonly ISynchronizationConfiguration _synchronizationConfiguration;
        private static bool _synchronize = true;
        private static readonly object _locker = new object();
        private static double _counterTest = 222.2;
        private static Timer _timer;

        #endregion private fields...

        #region public constructor...

        public SynchronizationClient(ISynchronizationConfiguration synchronizationConfiguration)
        {
            _synchronizationConfiguration = synchronizationConfiguration;
            // Because the flag is static, constructing any instance overwrites it for every
            // existing instance too.
            _synchronize = !synchronizationConfiguration.StandaloneModus;
        }
        #endregion public constructor...

        public event EventHandler<PacketEventArgs> PacketChanged;
        public event EventHandler<string> Connected;


        #region public methods...

        public event EventHandler<string> Disconnected;

        #region private methods...

        private void _client_Disconnected(object sender, string notification)
        {
            Disconnected?.Invoke(sender, notification);
        }

        private void _client_Connected(object sender, string notification)
        {
            Connected?.Invoke(sender, notification);
        }

        public object SynchronizePacketsForStandaloneModuss { get; private set; }

        #endregion private methods...

        public bool Connect()
        {
            _synchronize = true;

            // for test....
            if (_synchronizationConfiguration.StandaloneModus)
            {
                // Created disabled, then started with due time 0 and an infinite period, so it
                // fires once; the callback schedules the next tick only after its own work is
                // done, which keeps ticks from overlapping.
                _timer = new Timer(SynchronizePacketsForStandaloneModus, null, Timeout.Infinite, Timeout.Infinite);
                _timer.Change(0, Timeout.Infinite);
                Connected?.Invoke(this, string.Empty);
            }
            else
            {
                // Connected is raised only on the standalone path, so callers here learn the
                // outcome solely from the returned value.
                return SynchronizePacketsForProductiveModus(_synchronizationConfiguration.ProductiveModus);
            }


            return true;
        }

        private bool SynchronizePacketsForProductiveModus(bool productiveModus)
        {
            var synchronized = false;
            try
            {
            }
            catch (Exception)
            {
                return false;
            }

            return synchronized;
        }

        // for synchronization tests....
        private void SynchronizePacketsForStandaloneModus(object state)
        {
            // No event arguments are built when nobody listens; the tick still re-arms below.
            if (PacketChanged != null)
            {
                var packetEventArgs = new PacketEventArgs();
                // Inverts whatever value a new PacketEventArgs starts with.
                packetEventArgs.IsSynchronized = !packetEventArgs.IsSynchronized;

                var packet = new PacketEmpty();
                packetEventArgs.Packet = packet;
                PacketChanged?.Invoke(this, packetEventArgs);
            }

            // Re-arms for one more tick 5000 ms out; a callback already running when the timer is
            // disposed skips the re-arm.
            try
            {
                _timer.Change(5000, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        // for synchronization tests....
        private void SynchronizePacketsForStandaloneModus()
        {
            // Runs until the shared flag is false, e.g. after Disconnect, checking it once every
            // 333 ms pass.
            while (_synchronize)
            {
                Thread.Sleep(333);

                if (PacketChanged != null)
                {
                    // The lock guards the counter against the reset done by UpdatePacket on
                    // another thread.
                    lock (_locker)
                    {
                        if (_counterTest == 112)
                            _counterTest = 0;

                        // From the start value 222.2, passes give 222.21, 222.22 and so on after
                        // rounding to two decimals; after a Test update resets it to 0, they give
                        // 0.01, 0.02.
                        _counterTest += 0.01;
                    }

                    var packetEventArgs = new PacketEventArgs();
                    packetEventArgs.IsSynchronized = !packetEventArgs.IsSynchronized;

                    var packet = new PacketTest
                    {
                        PacketName = "test packet",
                        PacketPrice = (DoubleInvariant)Math.Round(_counterTest, 2).ToString()
                    };
                    packetEventArgs.Packet = packet;
                    PacketChanged?.Invoke(this, packetEventArgs);
                }
            }
        }

        public bool Disconnect()
        {
            // Cleared before disposing so the polling loop ends even if disposal throws.
            _synchronize = false;
            try
            {
                // If Connect never created a timer, this throws, Disconnected is not raised and
                // the method returns false.
                _timer.Dispose();
                Disconnected?.Invoke(this, string.Empty);
            }
            catch
            {
                return false;
            }
            return true;
        }

        #endregion public methods...

        #region packet methods...

        public IPacket GetPacket(PacketType packetType)
        {
            switch (packetType)
            {
                case PacketType.ControlItems:
                    return new PacketControlItems();
            }

            // Only ControlItems has a packet; every other type yields null.
            return null;
        }

        /// <summary>
        /// Reads PacketType directly, so a null packet throws; every type other than Test is left
        /// untouched and still reports true.
        /// </summary>
        public bool UpdatePacket(IPacket packet)
        {
            switch (packet.PacketType)
            {
                case PacketType.Test:
                    lock (_locker)
                    {
                        _counterTest = 0;
                    }

                    break;
            }

            return true;
        }

        #endregion packet methods...

        /// <summary>
        /// The static timer is not disposed here; only Disconnect releases it.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            base.DisposeManagedResources();
        }
    }
}
