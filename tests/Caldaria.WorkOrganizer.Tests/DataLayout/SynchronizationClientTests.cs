/*
 * Runs both synchronization clients of the data layer in standalone mode and waits up to five
 * seconds for the events that show them working. The simple client is checked for its connect
 * event, for repeated refresh events and for its disconnect event. The full client is made through
 * an Autofac factory from a configuration and is checked for a first packet of type Empty that is
 * marked as synchronized.
 */
using System;
using System.Threading;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Events;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.DataLayout
{
    public class SynchronizationClientTests
    {
        [Fact]
        public void StandaloneClientRefreshesUntilDisconnected()
        {
            var containerBuilder = new ContainerBuilder();
            WorkOrganizer.DataLayout.SimpleSynchonizationClient.Installer.Register(containerBuilder);
            var client = containerBuilder.Build().Resolve<ISimpleSynchronizationClient>();
            var refreshes = 0;
            var connected = false;
            var disconnected = false;
            var refreshedTwice = new ManualResetEventSlim();
            client.OnConnected += (s, e) => connected = true;
            client.OnDisconnected += (s, e) => disconnected = true;
            // The handler may run on another thread, so the count is raised atomically, and the
            // wait is released exactly at the second refresh.
            client.OnRefreshData += (s, e) => { if (Interlocked.Increment(ref refreshes) == 2) refreshedTwice.Set(); };

            // The test waits for two refreshes, not one, to show that OnRefreshData keeps being
            // raised until Disconnect.
            Assert.True(client.Connect(50));
            Assert.True(refreshedTwice.Wait(TimeSpan.FromSeconds(5)));
            Assert.True(client.Disconnect());

            Assert.True(connected);
            Assert.True(disconnected);
        }

        [Fact]
        public void StandaloneSynchronizationClientRaisesAnEmptyPacket()
        {
            var containerBuilder = new ContainerBuilder();
            WorkOrganizer.DataLayout.SynchronizationClient.Installer.Register(containerBuilder);
            var client = containerBuilder.Build().Resolve<Func<ISynchronizationConfiguration, ISynchronizationClient>>()(new SynchronizationConfiguration("127.0.0.1", 0, 0, false, true));
            PacketEventArgs packetEventArgs = null;
            var packetChanged = new ManualResetEventSlim();
            client.PacketChanged += (s, e) => { packetEventArgs = e; packetChanged.Set(); };

            Assert.True(client.Connect());
            Assert.True(packetChanged.Wait(TimeSpan.FromSeconds(5)));
            Assert.True(client.Disconnect());

            // packetEventArgs is written on the event's thread; because Wait returned true, that
            // write comes before these reads.
            Assert.True(packetEventArgs.IsSynchronized);
            Assert.Equal(PacketType.Empty, packetEventArgs.Packet.PacketType);
        }
    }
}
