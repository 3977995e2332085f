/*
 * Voltage unit choice; Volt is the only member, value 0.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits
{
    public enum VoltageUnits
    {
        [Description("Common.Enum.VoltageUnits.Volt(V)")]
        Volt = 0
    }
}
