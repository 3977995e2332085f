using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// One dated calendar note, saved as XML or JSON.
    /// </summary>
    [Serializable]
    public class CalendarNote : ICalendarNote
    {
        public CalendarNote()
        {
        }

        [XmlElement(IsNullable = false, ElementName = "Date")]
        public DateTime Date { get; set; }

        [XmlElement(IsNullable = false, ElementName = "Description")]
        public string Description { get; set; }
    }
}
