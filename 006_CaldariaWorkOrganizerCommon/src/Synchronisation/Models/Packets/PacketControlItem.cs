using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;

namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets
{
    /// <summary>
    /// PacketControlItem is a packet that stores user given control items.
    /// This packet is cleared by packet tester.
    /// </summary>
    public class PacketControlItem : PacketBaseClass
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of PacketControlItem packet.
        /// </summary>
        public PacketControlItem() : base()
        {
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets or sets user control item.
        /// </summary>
        public object ControlItem { get; set; }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Returns actual packet type.
        /// </summary>
        /// <returns>Actual packet type.</returns>
        protected override PacketType ReturnPacketType()
        {
            // A single item is reported as ControlItem, a collection as ControlItems; receivers
            // that switch on PacketType rely on this split to know which property to read.
            return PacketType.ControlItem;
        }

        #endregion Protected methods
    }
}
