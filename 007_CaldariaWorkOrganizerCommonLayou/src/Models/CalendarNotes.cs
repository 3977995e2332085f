using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// Root element of a calendar notes file: the dated notes of an embedded calendar.
    /// </summary>
    [XmlRoot("CalendarNotesConfiguration", Namespace = "http://www.cpandl.com", IsNullable = false)]
    public class CalendarNotes : ICalendarNotes
    {
        List<CalendarNote> _calendarNotes = null;

        public CalendarNotes()
        {
            // Created here because CalendarsNotes is get-only and XmlSerializer adds to this list.
            _calendarNotes = new List<CalendarNote>();
        }

        [XmlArray("CalendarNotes")]
        [XmlArrayItem(ElementName = "CalendarNote")]
        public List<CalendarNote> CalendarsNotes
        {
            get { return _calendarNotes; }
        }
    }
}
