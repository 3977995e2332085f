/*
 * Holds local per-user defaults: DefaultTeamID and DefaultCostragersID as long values, plus a
 * default WorkSystemType from the database enums.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Models;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IUserLocalSettingsConfiguration
    {
        #region Public Properties
        long DefaultTeamID { get; set; }
        long DefaultCostragersID { get; set; }
        WorkSystemType DefaultWorkSystem { get; set; }
        #endregion
    }
}
