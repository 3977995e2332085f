using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets
{
    /// <summary>
    /// PacketControlItems is a packet that stores user given control items collection.
    /// This packet is cleared by packet tester.
    /// </summary>
    public class PacketControlItems : PacketBaseClass
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of PacketControlItems packet.
        /// </summary>
        public PacketControlItems() : base()
        {
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets or sets the user control items collection.
        /// </summary>
        public IEnumerable<object> ControlItems { get; set; }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Returns actual packet type.
        /// </summary>
        /// <returns>Actual packet type.</returns>
        protected override PacketType ReturnPacketType()
        {
            // ControlItems may be any sequence, including a lazy one or null; the getter hands
            // back whatever was assigned, so enumeration cost and null checks fall on the reader.
            return PacketType.ControlItems;
        }

        #endregion Protected methods
    }
}
