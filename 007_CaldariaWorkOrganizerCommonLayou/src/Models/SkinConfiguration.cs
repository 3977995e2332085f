/*
 * Describes one skin: its SkinType, whether it is the default, and a set of string key/value
 * pairs. The pairs are serialized as a list of KeyValueElement objects, while KeyValueDictionary
 * gives a dictionary view copied from and written into that list.
 */
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [Serializable]
    public class SkinConfiguration : ISkinConfiguration
    {
        List<SkinConfiguration.KeyValueElement> _keyValueDictionaryProxy = null;
        public SkinConfiguration()
        {
            // Needed before deserialization, since the list property has no setter and
            // XmlSerializer adds elements to this instance.
            _keyValueDictionaryProxy = new List<SkinConfiguration.KeyValueElement>();
        }

        [XmlElement(IsNullable = false, ElementName = "SkinType")]
        public SkinType SkinType { get; set; }

        [XmlElement(IsNullable = false, ElementName = "IsDefaultSkin")]
        public bool IsDefault { get; set; }

        [XmlArray(ElementName = "KeyValueElements"), XmlArrayItem(ElementName = "KeyValueElement")]
        public List<SkinConfiguration.KeyValueElement> KeyValueDictionaryProxy
        {
            get { return _keyValueDictionaryProxy; }
        }

        [XmlIgnore]
        public Dictionary<String, String> KeyValueDictionary
        {
            // Returns a fresh copy on each read, so edits to it are lost unless the dictionary is
            // assigned back; duplicate keys in the list make ToDictionary throw ArgumentException.
            get => KeyValueDictionaryProxy
                    .ToDictionary(x => x.Key, x => x.Value);
            set
            {
                var toAdd = value?.Select(x => new KeyValueElement()
                {
                    Key = x.Key,
                    Value = x.Value
                }).ToList();

                // Replaces the existing pairs with the new ones.
                KeyValueDictionaryProxy.Clear();
                KeyValueDictionaryProxy.AddRange(toAdd);
            }
        }

        [Serializable]
        public class KeyValueElement
        {
            [XmlElement(IsNullable = false, ElementName = "Key")]
            public string Key { get; set; }
            [XmlElement(IsNullable = false, ElementName = "Value")]
            public string Value { get; set; }
        }
    }
}
