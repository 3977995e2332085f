/*
 * Defines Info, Warning and Error severities and a server notification packet that pairs a number
 * and id with a severity and message text.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface
{
    public enum NotificationType
    {
        Info,
        Warning,
        Error
    }

    public interface IDataSynchronizationServerNotificationPacket
    {
        #region Public Properties

        int PacketNumber { get; set; }

        string PacketId { get; set; }

        NotificationType NotificationType { get; set; }

        string Notification { get; set; }

        #endregion
    }
}
