/*
 * Supplies the ButtonNumberOne meeting description text by reading a text file each time it is
 * requested.
 */
using Caldaria.WorkOrganizer.Common.CalendarInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using System.IO;

namespace CalendarLink
{
    public class CalendarLinkOne : IAddTextToCalendarMeetingDescription
    {
        public CalendarMeetingLinkButtonType ButtonNumber { get; set; } = CalendarMeetingLinkButtonType.ButtonNumberOne;

        public string ReturnTextToCalendarMeetingDescription()
        {
            // The relative path resolves against the process working directory, not the assembly
            // folder.
            return File.ReadAllText("CalendarLinkOne.txt");
        }
    }

}
