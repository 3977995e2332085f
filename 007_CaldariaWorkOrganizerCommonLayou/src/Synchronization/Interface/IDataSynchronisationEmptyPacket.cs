namespace Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface
{
    /// <summary>
    /// A packet that carries no data; observers receive it when there is nothing to synchronize.
    /// </summary>
    public interface IDataSynchronisationEmptyPacket
    {
    }
}
