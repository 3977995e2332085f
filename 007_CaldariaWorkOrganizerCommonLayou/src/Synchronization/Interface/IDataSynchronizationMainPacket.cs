/*
 * Describes the main synchronization packet: an IsVentilOpen flag, an int packet number plus a
 * string id, a DoubleInvariant test value, and an untyped ControlItems sequence.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.Common.Common.Types;

namespace Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface
{
    public interface IDataSynchronizationMainPacket
    {
        #region Public Properties
        bool IsVentilOpen { get; set; }
        
        int PacketNumber { get; set; }

        string PacketId { get; set; }

        DoubleInvariant DoubleInvariantTest { get; set; }

        IEnumerable<object> ControlItems { get; set; }
        #endregion
    }
}
