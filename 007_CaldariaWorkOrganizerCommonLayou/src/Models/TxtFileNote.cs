/*
 * Holds one note as a date and a Description text, written as Date and Description elements; a
 * null Description is left out.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [Serializable]
    public class TxtFileNote : ITxtFileNote
    {
        public TxtFileNote()
        {
        }

        [XmlElement(IsNullable = false, ElementName = "Date")]
        public DateTime Date { get; set; }

        [XmlElement(IsNullable = false, ElementName = "Description")]
        public string Description { get; set; }
    }
}
