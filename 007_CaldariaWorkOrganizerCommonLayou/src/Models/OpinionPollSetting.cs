/*
 * Serves as the XML root for a list of OpinionXml items. The list is created in the constructor
 * and has no setter, so XmlSerializer adds items to it and callers edit it in place.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [XmlRoot("OpinionPollSettingConfiguration", Namespace = "http://www.cpandl.com", IsNullable = false)]
    public class OpinionPollSetting : IOpinionPolls
    {
        List<OpinionXml> _opinions = null;

        public OpinionPollSetting()
        {
            _opinions = new List<OpinionXml>();
        }


        [XmlArray("Opinions")]
        [XmlArrayItem(ElementName = "Opinions")]
        public List<OpinionXml> Opinions
        {
            get { return _opinions; }
        }
    }
}
