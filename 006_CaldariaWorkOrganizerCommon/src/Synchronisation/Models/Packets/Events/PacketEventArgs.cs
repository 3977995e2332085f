using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Interfaces;
using System;

namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Events
{
    /// <summary>
    /// PacketEventArgs object of packet event.
    /// </summary>
    public class PacketEventArgs : EventArgs
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of the PacketEventArgs object.
        /// </summary>
        public PacketEventArgs() : base()
        {
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets or sets a flag indicating if synchronization was true.
        /// </summary>
        public bool IsSynchronized { get; set; }

        /// <summary>
        /// Gets or sets packet object.
        /// </summary>
        public IPacket Packet { get; set; }

        #endregion Public properties
    }
}
