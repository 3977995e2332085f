/*
 * Supplies the ButtonNumberThree meeting description text, read fresh from its text file on every
 * call.
 */
using Caldaria.WorkOrganizer.Common.CalendarInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using System.IO;

namespace CalendarLink
{
    public class CalendarLinkTree : IAddTextToCalendarMeetingDescription
    {
        public CalendarMeetingLinkButtonType ButtonNumber { get; set; } = CalendarMeetingLinkButtonType.ButtonNumberThree;

        public string ReturnTextToCalendarMeetingDescription()
        {
            // A missing file makes File.ReadAllText throw instead of returning empty text.
            return File.ReadAllText("CalendarLinkTree.txt");
        }
    }
}
