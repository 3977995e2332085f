using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;

namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets
{
    /// <summary>
    /// PacketNotification is a packet that stores user notficaiton message.
    /// This packet is cleared by packet tester.
    /// </summary>
    public class PacketNotification : PacketBaseClass
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of PacketNotification.
        /// </summary>
        public PacketNotification() : base()
        {
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets or sets the notification status.
        /// </summary>
        public NotificationStatus NotificationStatus { get; set; }

        /// <summary>
        /// Gets or sets the notifaciton message.
        /// </summary>
        public string Notification { get; set; }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Returns actual packet type.
        /// </summary>
        /// <returns>Actual packet type.</returns>
        protected override PacketType ReturnPacketType()
        {
            // NotificationStatus has no explicit values, so Error is 0 and is what a new packet
            // carries until the status is set; reordering that enum changes the meaning of stored
            // or sent values.
            return PacketType.Notification;
        }

        #endregion Protected methods
    }
}
