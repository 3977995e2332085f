/*
 * Serves as the XML root for all skins, written as a Skins element with one Skin child per
 * SkinConfiguration. The list is created in the constructor and has no setter, so it is edited in
 * place.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [XmlRoot("CaldariaSkinsConfiguration", Namespace = "http://www.cpandl.com", IsNullable = false)]
    public class SkinsConfiguration : ISkinsConfiguration
    {
        List<SkinConfiguration> _skins = null;
        public SkinsConfiguration()
        {
            _skins = new List<SkinConfiguration>();
        }

        [XmlArray("Skins")]
        [XmlArrayItem(ElementName = "Skin")]
        public List<SkinConfiguration> Skins
        {
            get { return _skins; }
        }
    }
}
