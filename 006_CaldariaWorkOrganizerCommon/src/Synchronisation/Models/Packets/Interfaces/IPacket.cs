using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;

namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Interfaces
{
    /// <summary>
    /// A contract for all packets.
    /// </summary>
    public interface IPacket
    {
        #region Public properties

        /// <summary>
        /// Gets the type packet.
        /// </summary>
        PacketType PacketType { get; }

        #endregion Public properties
    }
}
