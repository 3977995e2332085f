using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;

namespace Caldaria.WorkOrganizer.BusinessLayout.Synchronization
{
    /// <summary>
    /// The empty packet that the synchronization client reports, in the form that the observers
    /// read.
    /// </summary>
    internal class DataSynchronizationEmptyPacket : IDataSynchronizationPacket, IDataSynchronisationEmptyPacket
    {
        public PacketType PacketType => PacketType.Empty;
    }
}
