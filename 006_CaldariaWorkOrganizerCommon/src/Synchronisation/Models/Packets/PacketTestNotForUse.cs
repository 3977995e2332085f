using Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums;

namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets
{
    /// <summary>
    /// This packet is not for use. Used for testing reasons.
    /// </summary>
    public class PacketTestNotForUse : PacketBaseClass
    {
        #region Protected methods

        /// <summary>
        /// Returns actual packet type.
        /// </summary>
        /// <returns>Actual packet type</returns>
        protected override PacketType ReturnPacketType()
        {
            // TestNotForUse is kept apart from Test so that the tester's own packet cannot be
            // confused with packets plugins send as Test.
            return PacketType.TestNotForUse;
        }

        #endregion Protected methods
    }
}
