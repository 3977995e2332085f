/*
 * Meeting decisions numbered 0 to 8, where Declined is 0 and so is the default.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum MeetingDecisionType
    {
        [Description("Common.Enums.Declined")]
        Declined = 0,
        [Description("Common.Enums.Accepted")]
        Accepted = 1,
        [Description("Common.Enums.InProgress")]
        InProgress = 2,
        /// <summary>
        /// Members from Maybe, at 3, onward have no Description attribute.
        /// </summary>
        Maybe = 3,
        Rejected = 4,
        Approved = 5,
        Positive = 6,
        Standard = 7,
        Modified = 8,
    }
}
