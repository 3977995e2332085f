/*
 * Kinds of booked time: Pause 0, Work 1, Meeting 2, BusinessTrip 3; the keys use the singular
 * Common.Enum prefix.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits
{
    public enum BookingTimeType
    {
        [Description("Common.Enum.Pause")]
        Pause = 0,
        [Description("Common.Enum.Work")]
        Work,
        [Description("Common.Enum.Meeting")]
        Meeting,
        [Description("Common.Enum.BusinessTrip")]
        BusinessTrip
    }
}
