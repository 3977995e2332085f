namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets
{
    /// <summary>
    /// Type of notification.
    /// </summary>
    public enum NotificationStatus
    {
        /// <summary>
        /// Error notification.
        /// </summary>
        Error,

        /// <summary>
        /// Warning notification.
        /// </summary>
        Warning,

        /// <summary>
        /// Info notification.
        /// </summary>
        Info
    }
}
