/*
 * Holds the synchronization endpoint: a URL, two ports named PortRx and PortTx, and the
 * ProductiveModus and StandaloneModus flags. Each property is a plain get/set written as an XML
 * element of the same name. The parameterless constructor leaves the URL null, both ports 0 and
 * both flags false.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class SynchronizationConfiguration : ISynchronizationConfiguration
    {
        private string _url;
        private int _portRx;
        private bool _productiveModus;
        private bool _standaloneModus;
        private int _portTx;

        public SynchronizationConfiguration()
        {
        }

        /// <summary>
        /// Takes PortRx before PortTx, so swapping the two int arguments still compiles but stores
        /// them the other way round; both mode flags default to false.
        /// </summary>
        public SynchronizationConfiguration(string url, int portRx, int portTx, bool productiveModus = false, bool standaloneModus = false)
        {
            Url = url;
            PortRx = portRx;
            PortTx = portTx;
            ProductiveModus = productiveModus;
            StandaloneModus = standaloneModus;
        }

        [XmlElement(IsNullable = false, ElementName ="Url")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        [XmlElement(IsNullable = false, ElementName = "PortRx")]
        public int PortRx
        {
            get { return _portRx; }
            set { _portRx = value; }
        }

        [XmlElement(IsNullable = false, ElementName = "PortTx")]
        public int PortTx
        {
            get { return _portTx; }
            set { _portTx = value; }
        }

        [XmlElement(IsNullable = false, ElementName = "ProductiveModus")]
        public bool ProductiveModus
        {
            get { return _productiveModus; }
            set { _productiveModus = value; }
        }

        [XmlElement(IsNullable = false, ElementName = "StandaloneModus")]
        public bool StandaloneModus
        {
            get { return _standaloneModus; }
            set { _standaloneModus = value; }
        }
    }
}
