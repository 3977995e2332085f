/*
 * Decision states numbered 0 to 16. The first five share names, numbers and keys with
 * AbsenceDecisionType.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum DecisionType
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
        /// From 5 on, this enum diverges from AbsenceDecisionType, where 5 is
        /// AcceptedByAllResponsibles. None of the members from 5 to 16 has a Description attribute.
        /// </summary>
        Added = 5,
        Delete = 6,
        ForceDeclined = 7,
        Irrelevant = 8,
        NoDecision = 9,
        IsNotRequired = 10,
        Undefined = 11,
        Cancel = 12,
        NotDecidedYet = 13,
        Unknown = 14,
        Allowed = 15,
        OnHold = 16,
    }
}
