/*
 * Supplies the ButtonNumberTwo meeting description text from a file, so edits to that file apply
 * without rebuilding.
 */
using Caldaria.WorkOrganizer.Common.CalendarInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using System.IO;

namespace CalendarLink
{
    public class CalendarLinkTwo : IAddTextToCalendarMeetingDescription
    {
        public CalendarMeetingLinkButtonType ButtonNumber { get; set; } = CalendarMeetingLinkButtonType.ButtonNumberTwo;

        public string ReturnTextToCalendarMeetingDescription()
        {
            // Text is decoded as UTF-8 unless the file begins with another byte-order mark.
            return File.ReadAllText("CalendarLinkTwo.txt");
        }
    }
}
