using Caldaria.WorkOrganizer.Common.Common.Types;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;

namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets
{
    /// <summary>
    /// This packet is to test several client and server operations.
    /// This packet is cleared by packet tester.
    /// </summary>
    public class PacketTest : PacketBaseClass
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of the PacketTest packet.
        /// </summary>
        public PacketTest() : base()
        {
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets or sets packet name.
        /// </summary>
        public string PacketName { get; set; }

        /// <summary>
        /// Gets or sets packet price.
        /// </summary>
        public DoubleInvariant PacketPrice { get; set; }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Returns actual packet type.
        /// </summary>
        /// <returns>Actual packet type.</returns>
        protected override PacketType ReturnPacketType()
        {
            // PacketPrice uses DoubleInvariant rather than double, so the price is kept apart from
            // the current culture's number format when packets pass between clients.
            return PacketType.Test;
        }

        #endregion Protected methods
    }
}
