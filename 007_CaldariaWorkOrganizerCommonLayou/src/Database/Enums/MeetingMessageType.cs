/*
 * Kinds of meeting notice numbered 0 to 3.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum MeetingMessageType
    {
        [Description("Meeting.Enums.NewMeeting")]
        NewMeeting = 0,
        [Description("Meeting.Enums.MeetingEdited")]
        MeetingEdited = 1,
        [Description("Meeting.Enums.MeetingDeletedInfo")]
        MeetingDeletedInfo = 2,
        /// <summary>
        /// Removed, numbered 3, has no Description attribute.
        /// </summary>
        Removed = 3,
    }
}
