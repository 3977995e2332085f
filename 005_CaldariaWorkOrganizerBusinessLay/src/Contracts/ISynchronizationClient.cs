/*
 * Declares a client whose packets are keyed by PacketType: GetPacket reads one by type,
 * UpdatePacket hands over a changed one, and subscribers learn of changes through PacketChanged
 * and of connection state through Connected and Disconnected, each carrying a string.
 */
using System;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Events;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Interfaces;

namespace Caldaria.WorkOrganizer.BusinessLayout.Contracts
{
    /// <summary>
    /// The synchronization client: connects, disconnects and keeps packets by PacketType.
    /// </summary>
    public interface ISynchronizationClient
    {
        event EventHandler<PacketEventArgs> PacketChanged;
        event EventHandler<string> Connected;
        event EventHandler<string> Disconnected;
        bool Connect();
        bool Disconnect();
        IPacket GetPacket(PacketType packetType);
        bool UpdatePacket(IPacket packet);
    }
}
