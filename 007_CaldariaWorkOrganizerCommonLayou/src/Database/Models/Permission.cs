/*
 * Holds a map from role to permission to allowed flag, stored as one encrypted JSON string in the
 * PermissionSettings column. SetPermissionSettings serializes the map to indented JSON, then
 * encrypts it with SettingsKey. GetPermissionSettings reverses those steps, decrypting and then
 * parsing. Code should go through these two methods, because the getter decrypts whatever text the
 * column holds.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Permissions")]
    public class Permission : BaseModel
    {
        /// <summary>
        /// Used by both the encrypt and decrypt steps, so changing it leaves rows written earlier
        /// unreadable through GetPermissionSettings.
        /// </summary>
        private static readonly int[] SettingsKey = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("Name")]
        public string Name { get; set; }
                
        [Column("PermissionSettings")]
        public string PermissionSettingsJSON { get; set; }

        public Dictionary<UserRole, Dictionary<UserPermission, bool>> GetPermissionSettings()
        {
            // A null or empty column yields null rather than an empty map, so callers must handle
            // null.
            if (string.IsNullOrEmpty(PermissionSettingsJSON))
            {
                return null;
            }
            else
                return
                StringOperationHelper.DeserializeFromJSONString<Dictionary<UserRole, Dictionary<UserPermission, bool>>>(
                    StringOperationHelper.DecryptWithDefaultPublicKey(PermissionSettingsJSON, SettingsKey)
                    );
        }
        public bool SetPermissionSettings(Dictionary<UserRole, Dictionary<UserPermission, bool>> permissionSettings)
        {

            PermissionSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(
                    StringOperationHelper.SerializeToJSONString(permissionSettings, Newtonsoft.Json.Formatting.Indented), SettingsKey
                    );
            // Returns true unconditionally.
            return true;
        }
        public Permission()
        {

        }

    }

}
