/*
 * Holds synchronization connection settings: the ProductiveModus and StandaloneModus flags, a Url,
 * and separate PortRx and PortTx numbers.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ISynchronizationConfiguration
    {
        #region Public Properties
        bool ProductiveModus { get; set; }
        bool StandaloneModus { get; set; }
        string Url { get; set; }
        int PortRx { get; set; }
        int PortTx { get; set; }
        #endregion
    }
}
