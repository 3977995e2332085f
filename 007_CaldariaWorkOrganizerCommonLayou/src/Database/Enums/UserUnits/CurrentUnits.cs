/*
 * Current unit choice; Ampere is the only member, value 0.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits
{
    public enum CurrentUnits
    {
        [Description("Common.Enum.CurrentUnits.Ampere(A)")]
        Ampere = 0
    }
}
