/*
 * Day and presence kinds for a user, numbered without gaps from Work at 0 to FreeDayService at 88.
 * The first sixteen members, 0 to 15, carry Description keys under the Common.Enums prefix and
 * take implicit values; from Neutral on, none has a Description. A zero-initialised field reads
 * Work.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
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
        /// SickWithAcknowledged is 5 and its key is Common.Enums.Sick, the same word as the
        /// separate member Sick at 50, which has no key; the key text and the member name Sick
        /// therefore stand for two different values.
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
        /// <summary>
        /// Neutral is implicit and takes 16, right after RequestVacation at 15; Present's written
        /// 17 continues that count, so adding a member above Neutral would push Neutral to 17 and
        /// give two names the same value.
        /// </summary>
        Neutral,
        /// <summary>
        /// From here each value is written out and rises by exactly one per line, so a member
        /// appended after 88 leaves every existing number unchanged.
        /// </summary>
        Present = 17,
        Illness = 18,
        SpecialLeave = 19,
        Holiday = 20,
        AbsenceDay = 21,
        AnotherAbsence = 22,
        AnotherAbsenceDay = 23,
        BabyCare = 24,
        BusinessTripPresence = 25,
        CommuneAbsence = 26,
        DayHasNotBeenConfirmed = 27,
        FreeDayHollyDay = 28,
        FreeDayHollyDayPresence = 29,
        HalfHomeOffice = 30,
        HalfHomeOfficePresence = 31,
        HalfPresentAtHome = 32,
        HalfVacation = 33,
        HalfVacationHalfWork = 34,
        HalfWork = 35,
        HolidayOrDayOff = 36,
        HomeOfficePresence = 37,
        /// <summary>
        /// Lock (38) and Locked (39) are separate values, as are Holiday (20) and NationalHoliday
        /// (42); no two members of this enum share a number.
        /// </summary>
        Lock = 38,
        Locked = 39,
        Meeting = 40,
        MissingDay = 41,
        NationalHoliday = 42,
        No = 43,
        No_Over_Hour = 44,
        OtherAbsence = 45,
        OverTime = 46,
        OverTimeType = 47,
        PresentAtHome = 48,
        PubleAbsenceHollyDay = 49,
        Sick = 50,
        SickAbsenceAcknowledge = 51,
        SickAbsenceNotAcknowledge = 52,
        SickNotConfirmed = 53,
        VacationNotConfirmed = 54,
        WeekendDayPresence = 55,
        NotSet = 56,
        WorkOnHome = 57,
        WorkOnHomeOffice = 58,
        WorkOnOffice = 59,
        WorkOnVisit = 60,
        NoPresenceDay = 61,
        RegularFreeDay = 62,
        UserIsInCreation = 63,
        DatabaseCorrection = 64,
        Officedomice = 65,
        Part1 = 66,
        Part2 = 67,
        Job = 68,
        JobSickness = 69,
        ChildSickness = 70,
        VacationQuarantine = 71,
        SevaBizIsk = 72,
        CallOfDutyMilitare = 73,
        OrganisationEtWork = 74,
        Retirement = 75,
        Compensation = 76,
        DoctorialCertificate = 77,
        DoctorialCertificateWithoutSupervision = 78,
        Support = 79,
        MorningSupport = 80,
        AfternoonSupport = 81,
        TravelHome = 82,
        SpecialCompanyAssignment = 83,
        CompanyAssignment = 84,
        FieldAssignment = 85,
        NightShift = 86,
        HoldOn = 87,
        FreeDayService = 88,
    }
}
