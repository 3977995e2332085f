/*
 * Requires each packet to expose its kind as a read-only PacketType.
 */
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Enums;

namespace Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface
{
    public interface IDataSynchronizationPacket
    {
        PacketType PacketType { get; }
    }
}
