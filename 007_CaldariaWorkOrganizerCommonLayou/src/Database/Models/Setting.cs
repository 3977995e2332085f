/*
 * Entity for the Settings table that keeps two payloads as encrypted JSON strings, plus a
 * disk-space limit. One payload is a dictionary of values keyed by SettingType; the other is a
 * generic list of email account preconfigurations. Each payload has a Set method that serializes
 * with indented formatting and then encrypts through the Helpers string extensions. Its Get method
 * reverses those steps in the opposite order. All four methods pass the same integer array to the
 * helpers, so a value written by a Set method can be read by the matching Get only while that
 * array stays the same.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Settings")]
    public class Setting : BaseModel
    {
        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The property name and the column name differ: the encrypted SettingType dictionary is
        /// stored in the PermissionSettings column.
        /// </summary>
        [Column("PermissionSettings")]
        public string SettingsJSON { get; set; }

        /// <summary>
        /// Read the stored Setting - from String to javascriptobject
        /// </summary>
        public Dictionary<SettingType, string> GetSettings()
        {
            // Null or empty storage returns null, not an empty dictionary, so callers must check
            // the result.
            if(string.IsNullOrEmpty(SettingsJSON))
            {
                return null;
            }    

            return SettingsJSON.DecryptWithDefaultPublicKey(new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }).DeserializeFromJSONString<Dictionary<SettingType, string>>();
        }

        /// <summary>
        /// Store the Setting - from javascriptobject to string
        /// </summary>
        public bool SetSettings(Dictionary<SettingType, string> settings)
        {
            // Always returns true once the assignment completes. Only the in-memory entity
            // changes, so the caller still has to save it.
            SettingsJSON = settings.SerializeToJSONString(Formatting.Indented).EncryptWithDefaultPublicKey(new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 });

            return true;
        }



        [Column("MaxEmailDiscSpaceInMb")]
        public int MaxEmailDiscSpaceInMb { get; set; }

        [Column("EmailAccountPreConfigurationJSON")]
        public string EmailAccountPreConfigurationJSON { get; set; }

        /// <summary>
        /// Read the stored Setting - from String to javascriptobject
        /// </summary>
        public List<T> GetEmailAccountPreConfigurationSettings<T>()
        {
            // Like GetSettings, this returns null rather than an empty list when nothing is
            // stored.
            if (string.IsNullOrEmpty(EmailAccountPreConfigurationJSON))
            {
                return null;
            }

            // T should be the same type that was passed to
            // SetEmailAccountPreConfigurationSettings, so the JSON maps back onto its members.
            return EmailAccountPreConfigurationJSON.DecryptWithDefaultPublicKey(new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }).DeserializeFromJSONString<List<T>>();
        }

        /// <summary>
        /// Store the Setting - from javascriptobject to string
        /// </summary>
        public bool SetEmailAccountPreConfigurationSettings<T>(List<T> emailAccountPreConfigurations)
        {
            EmailAccountPreConfigurationJSON = emailAccountPreConfigurations.SerializeToJSONString(Formatting.Indented).EncryptWithDefaultPublicKey(new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 });

            return true;
        }
    }
}
