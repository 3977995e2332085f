/*
 * Checks that each of six packet classes reports its own PacketType, pairing the two arrays by
 * index.
 */
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Interfaces;
using Caldaria.WorkOrganizer.Common.Synchronization.Models.Packets;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Common
{
    public class SynchronizationPacketTests
    {
        [Fact]
        public void EachPacketReportsItsOwnType()
        {
            IPacket[] packets = { new PacketTest(), new PacketTestNotForUse(), new PacketControlItem(), new PacketControlItems(), new PacketNotification(), new PacketEmpty() };
            // This array must keep the order of packets above, so a new packet needs its type at
            // the same index.
            PacketType[] types = { PacketType.Test, PacketType.TestNotForUse, PacketType.ControlItem, PacketType.ControlItems, PacketType.Notification, PacketType.Empty };

            // The loop is bounded by packets.Length, so if types is shorter it throws
            // IndexOutOfRangeException.
            for (int i = 0; i < packets.Length; i++)
            {
                Assert.Equal(types[i], packets[i].PacketType);
            }
        }
    }
}
