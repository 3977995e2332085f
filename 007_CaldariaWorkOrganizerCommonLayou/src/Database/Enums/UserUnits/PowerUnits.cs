/*
 * Power unit choice; Watt is the only member, value 0.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits
{
    public enum PowerUnits
    {
        [Description("Common.Enum.PowerUnit.Watt(W)")]
        Watt = 0
    }
}
