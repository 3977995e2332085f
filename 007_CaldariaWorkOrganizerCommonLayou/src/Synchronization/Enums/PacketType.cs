/*
 * Names the four packet kinds reported by IDataSynchronizationPacket.PacketType.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Synchronization.Enums
{
    public enum PacketType
    {
        Test,
        MainPacket,
        ServerNotification,
        Empty
    }
}
