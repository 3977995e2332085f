/*
 * Describes one skin by its SkinType, an IsDefault flag and a string-to-string key/value
 * dictionary.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.CommonLayout.Enums;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ISkinConfiguration
    {
        SkinType SkinType { get; set; }
        bool IsDefault { get; set; }
        Dictionary<string, string> KeyValueDictionary { get; set; }
    }
}
