/*
 * Stores which view was last active for each command type, and the last active navigation panel
 * type, in a form XmlSerializer can write. Type values are not serialized directly, so each Type
 * property is marked XmlIgnore and paired with a string property that exposes its
 * assembly-qualified name and resolves it back with Type.GetType when read. The dictionary view is
 * rebuilt from, and written into, the KeyValueElement list, which is the only state serialized for
 * the pairs.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [Serializable]
    public class LastActivePathsConfiguration : ILastActivePathsConfiguration
    {
        List<LastActivePathsConfiguration.KeyValueElement> _keyValueDictionaryProxy = null;
        [XmlIgnore]
        private Type _lastActiveNavigationPanelType;

        public LastActivePathsConfiguration()
        {
            // The list must exist before deserialization, since XmlSerializer fills the get-only
            // KeyValueDictionaryProxy by adding items to the instance it returns.
            _keyValueDictionaryProxy = new List<LastActivePathsConfiguration.KeyValueElement>();
        }

        [XmlArray(ElementName = "KeyValueElements"), XmlArrayItem(ElementName = "KeyValueElement")]
        public List<LastActivePathsConfiguration.KeyValueElement> KeyValueDictionaryProxy
        {
            get { return _keyValueDictionaryProxy; }
        }

        [XmlIgnore]
        public Dictionary<Type, Type> LastActivePathsConfigurationCommandTypeWithViewType
        {
            // Builds a new Dictionary on each read, so changes to the returned object are lost
            // unless it is assigned back; two elements with the same KeyType make ToDictionary
            // throw ArgumentException.
            get => KeyValueDictionaryProxy.ToDictionary(x => x.KeyType, x => x.ValueType);
            set
            {
                var toAdd = value?.Select(x => new KeyValueElement()
                {
                    KeyType = x.Key,
                    ValueType = x.Value
                }).ToList();

                // Replaces the existing entries with those from the assigned dictionary.
                KeyValueDictionaryProxy.Clear();
                KeyValueDictionaryProxy.AddRange(toAdd);
            }
        }

        [XmlIgnore]
        public Type LastActiveNavigationPanelType
        {
            get { return _lastActiveNavigationPanelType; }
            // Assigning the string property as well sends the name through Type.GetType, which
            // overwrites the field just set with the type found by that name.
            set { _lastActiveNavigationPanelType = value; LastActiveNavigationPanelTypeView = value.AssemblyQualifiedName; }
        }

        [XmlElement(IsNullable = false, ElementName = "LastActiveNavigationPanelTypeView")]
        public string LastActiveNavigationPanelTypeView
        {
            get { return _lastActiveNavigationPanelType?.AssemblyQualifiedName; }
            set { _lastActiveNavigationPanelType = Type.GetType(value); }
        }

        [Serializable]
        public class KeyValueElement
        {
            [XmlIgnore]
            private Type _keyType;
            [XmlIgnore]
            private Type _valueType;

            [XmlIgnore]
            public Type KeyType
            {
                get { return _keyType; }
                set { _keyType = value; Key = value.AssemblyQualifiedName; }
            }
            
            [XmlElement(IsNullable = false, ElementName = "CommandView")]
            public string Key
            {
                get { return _keyType?.AssemblyQualifiedName; }
                set { _keyType = Type.GetType(value); }
            }
            
            [XmlIgnore]
            public Type ValueType
            {
                get { return _valueType; }
                set { _valueType = value; Value = value.AssemblyQualifiedName; }
            }
            
            [XmlElement(IsNullable = false, ElementName = "LastActiveView")]
            public string Value
            {
                get { return _valueType?.AssemblyQualifiedName; }
                set { _valueType = Type.GetType(value); }
            }
        }
    }
}
