/*
 * Pressure unit choices from Pascal at 0 to Psi at 5; each Description key ends with the unit
 * symbol in brackets, and a zero-initialised field reads Pascal.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits
{
    public enum PressureUnits
    {
        [Description("Common.Enum.PressureUnits.Pascal_(Pa)")]
        Pascal = 0,
        [Description("Common.Enum.PressureUnits.Torr_(Torr)")]
        Torr,
        [Description("Common.Enum.PressureUnits.milliTor_(mTorr)")]
        MilliTor,
        [Description("Common.Enum.PressureUnits.milliBar_(mBar)")]
        MilliBar,
        [Description("Common.Enum.PressureUnits.Bar_(bar)")]
        Bar,
        [Description("Common.Enum.PressureUnits.Psi_(Psi)")]
        Psi
    }
}
