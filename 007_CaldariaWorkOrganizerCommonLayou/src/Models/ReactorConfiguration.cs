/*
 * Describes one reactor by name, index, URL and port, and holds a list of child
 * ReactorConfiguration objects, so configurations nest to any depth. The child list is created in
 * the constructor, filled in place, and written as a Reactors element with Reactor items.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class ReactorConfiguration : IReactorConfiguration
    {
        List<ReactorConfiguration> _reactors = null;
        public ReactorConfiguration()
        {
            _reactors = new List<ReactorConfiguration>();
        }

        [XmlElement(IsNullable = false)]
        public string Name { get; set; }

        [XmlElement(IsNullable = false)]
        public int Index { get; set; }

        [XmlElement(IsNullable = false)]
        public string Url { get; set; }

        [XmlElement(IsNullable = false)]
        public int Port { get; set; }

        [XmlArray("Reactors"), XmlArrayItem(ElementName = "Reactor")]
        public List<ReactorConfiguration> Reactors
        {
            get { return _reactors; }
        }
    }
}
