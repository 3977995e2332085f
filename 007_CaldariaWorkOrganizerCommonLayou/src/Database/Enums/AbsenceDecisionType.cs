/*
 * Lists the states an absence request can take, stored by the explicit numbers 0 to 7.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum AbsenceDecisionType
    {
        [Description("Common.Enums.Declined")]
        Declined = 0,
        [Description("Common.Enums.Accepted")]
        Accepted = 1,
        [Description("Common.Enums.AcceptedByOne")]
        AcceptedByOne = 2,
        [Description("Common.Enums.Requested")]
        Requested = 3,
        [Description("Common.Enums.InProgress")]
        InProgress = 4,
        /// <summary>
        /// The last three members have no Description attribute, so a lookup of that attribute
        /// finds none for them.
        /// </summary>
        AcceptedByAllResponsibles = 5,
        DeclinedByAllResponsibles = 6,
        Pending = 7,
    }
}
