using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Interfaces;

namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets
{
    /// <summary>
    /// A base cleass for all packers.
    /// </summary>
    public abstract class PacketBaseClass : BaseClass, IPacket
    {
        #region Protected constructors

        /// <summary>
        /// Initializes an instance of PacketBaseClass.
        /// </summary>
        protected PacketBaseClass() : base()
        {
        }

        #endregion Protected constructors

        #region Public properties

        /// <summary>
        /// Gets the type packet.
        /// </summary>
        public PacketType PacketType
        {
            // No backing field: the type is computed on every read from the override, so it cannot
            // be set and never drifts from the concrete class.
            get
            {
                // Each subclass must return its own PacketType member; two subclasses returning
                // the same value would be indistinguishable to anything that reads PacketType.
                return ReturnPacketType();
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Returns given packet type.
        /// </summary>
        /// <returns>An actual packet type.</returns>
        protected abstract PacketType ReturnPacketType();

        #endregion Protected methods
    }
}
