/*
 * Defines a packet that carries no data; its inherited PacketType property calls ReturnPacketType
 * on every read and so always yields Empty.
 */
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;

namespace Caldaria.WorkOrganizer.Common.Synchronization.Models.Packets
{
    /// <summary>
    /// Adds no fields of its own, so an instance holds only what PacketBaseClass inherits.
    /// </summary>
    public class PacketEmpty : PacketBaseClass
    {
        #region Protected Methods

        /// <summary>
        /// Determines the type of the packet.
        /// </summary>
        /// <returns>Typ paczki</returns>
        protected override PacketType ReturnPacketType()
        {
            return PacketType.Empty;
        }

        #endregion Protected Methods
    }
}
