/*
 * Holds a user's default team ID, DefaultCostragersID and work system in plain fields behind
 * properties, in a shape XmlSerializer can write to and read from XML elements.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [Serializable]
    public class UserLocalSettingsConfiguration : IUserLocalSettingsConfiguration
    {
        private long _defaultTeamID;
        private long _defaultCostragersID;
        private WorkSystemType _defaultWorkSystem;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, so keep one if other
        /// constructors are added.
        /// </summary>
        public UserLocalSettingsConfiguration()
        {

        }

        /// <summary>
        /// ElementName pins the XML tag name, so renaming this property still reads existing files.
        /// </summary>
        [XmlElement(IsNullable =false, ElementName = "DefaultTeamID")]
        public long DefaultTeamID
        {
            get { return this._defaultTeamID; }
            set { this._defaultTeamID = value; }
        }

        [XmlElement(IsNullable = false, ElementName = "DefaultCostragersID")]
        public long DefaultCostragersID
        {
            get { return this._defaultCostragersID; }
            set { this._defaultCostragersID = value; }
        }

        /// <summary>
        /// XmlSerializer writes the enum by its member name, so renaming a WorkSystemType member
        /// stops older files from loading.
        /// </summary>
        [XmlElement(IsNullable = false, ElementName = "DefaultWorkSystem")]
        public WorkSystemType DefaultWorkSystem
        {
            get { return this._defaultWorkSystem; }
            set { this._defaultWorkSystem = value; }
        }
    }
}
