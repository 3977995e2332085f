/*
 * Serves as the XML root for notes, writing the list as a TextFileNotes element with TxtFileNote
 * children. The list is created in the constructor and has no setter, so it is filled in place.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [XmlRoot("TxtFileNotesConfiguration", Namespace = "http://www.cpandl.com", IsNullable = false)]
    public class TxtFileNotes : ITxtFileNotes
    {
        List<TxtFileNote> _txtFileNotes = null;

        public TxtFileNotes()
        {
            _txtFileNotes = new List<TxtFileNote>();
        }


        [XmlArray("TextFileNotes")]
        [XmlArrayItem(ElementName = "TxtFileNote")]
        public List<TxtFileNote> TextFileNotes
        {
            get { return _txtFileNotes; }
        }
    }
}
