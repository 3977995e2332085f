using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Events;
using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Interfaces;
using System;

namespace Caldaria.WorkOrganizer.Common.Synchronization.Clients.Interfaces
{
    /// <summary>
    /// This interface provides contract for a client socket.
    /// </summary>
    public interface IClient
    {
        #region Public events

        /// <summary>
        /// An event that is fired if an other client sends a packet to you.
        /// </summary>
        event EventHandler<PacketEventArgs> PacketChanged;

        /// <summary>
        /// An event that is fired if your client was connected with your own server successfuly.
        /// </summary>
        event EventHandler<string> Connected;

        /// <summary>
        /// An event that is fired if your client was disconnected from your own server.
        /// </summary>
        event EventHandler<string> Disconnected;

        #endregion Public events

        #region Public methods

        /// <summary>
        /// Connects to the server.
        /// </summary>
        /// <returns>True, if the connection was established. Else, false.</returns>
        bool Connect();

        /// <summary>
        /// Disconnects from the server.
        /// </summary>
        /// <returns>True, if the connection was gived up successfuly. Else, false.</returns>
        bool Disconnect();

        /// <summary>
        /// Gets the packet from the server with the packet type.
        /// </summary>
        /// <param name="packetType">The packet type.</param>
        /// <returns>Packet object of respective packet type. If packet type was not found, will be returned null.</returns>
        IPacket GetPacket(PacketType packetType);

        /// <summary>
        /// Updates the packet in the server.
        /// </summary>
        /// <param name="packet">The object of the packet to update.</param>
        /// <returns>True if the packet is updated successfuly. Else, false.</returns>
        bool UpdatePacket(IPacket packet);

        #endregion Public methods
    }
}
