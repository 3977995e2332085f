/*
 * Flow unit choice; Sccm is the only member, value 0.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits
{
    public enum FlowUnits
    {
        [Description("Common.Enum.FlowUnits.SCCM(sccm)")]
        Sccm = 0
    }
}
