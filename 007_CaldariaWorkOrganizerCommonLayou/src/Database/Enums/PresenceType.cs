using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Values are implicit and positional; insert new kinds only at the end to keep stored values
    /// valid.
    /// </summary>
    public enum PresenceType
    {
        [Description("Common.Enums.Work")]
        Work = 0,
        [Description("Common.Enums.Vacation")]
        Vacation,
        [Description("Common.Enums.HalfDayVacationHomeOffice")]
        HalfDayVacationHomeOffice,
        [Description("Common.Enums.HalfDayVacation")]
        HalfDayVacation,
        [Description("Common.Enums.HomeOffice")]
        HomeOffice,
        /// <summary>
        /// The member name and its resource key differ here; the key is "Sick".
        /// </summary>
        [Description("Common.Enums.Sick")]
        SickWithAcknowledged,
        [Description("Common.Enums.SickWithoutAcknowledged")]
        SickWithoutAcknowledged,
        [Description("Common.Enums.BabyVacation")]
        BabyVacation,
        [Description("Common.Enums.NotPaidVacation")]
        NotPaidVacation,
        [Description("Common.Enums.PaidLeave")]
        PaidLeave,
        [Description("Common.Enums.OvertimeVacation")]
        OvertimeVacation,
        [Description("Common.Enums.BusinessTrip")]
        BusinessTrip,
        [Description("Common.Enums.FreeDay")]
        FreeDay,
        [Description("Common.Enums.ClosedLockedDay")]
        ClosedLockedDay,
        [Description("Common.Enums.AnotherFreeDay")]
        AnotherFreeDay,
        [Description("Common.Enums.RequestVacation")]
        RequestVacation,
        Neutral
    }
}
