/*
 * Guest replies numbered 0 to 5, with Accepted as 0. MeetingDecisionType instead numbers Declined
 * as 0.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum GuestMeetingDecisionType
    {
        Accepted = 0,
        Declined = 1,
        InProgress = 2,
        RemoteEmailUser = 3,
        Maybe = 4,
        NoAnswerYet = 5,
    }
}
