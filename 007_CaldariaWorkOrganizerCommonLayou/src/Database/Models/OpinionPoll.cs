/*
 * Maps an opinion poll to the OpinionPolls table, with a name, a text id in GuidID, a closed flag
 * and its questions in Opinions. The settings object is not stored as columns.
 * SetOpinionPollSettings serializes it to XML and encrypts that text into OpinionPollSettingsJSON,
 * and GetOpinionPollSettings reverses both steps. The stored value is therefore encrypted XML,
 * whatever the column name suggests.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("OpinionPolls")]
    public class OpinionPoll : BaseModel
    {
        public OpinionPoll()
        {
            Opinions = new HashSet<Opinion>();
        }

        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("GuidID")]
        public string GuidID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("OpinionPollIsClosed")]
        public bool OpinionPollIsClosed { get; set; }

        [Column("OpinionPollSettingsJSON")]
        public string OpinionPollSettingsJSON { get; set; }

        /// <summary>
        /// Returns null when nothing has been stored yet. Otherwise it decrypts with the same
        /// integer array that SetOpinionPollSettings uses, then deserializes the XML. Changing that
        /// array in one method but not the other leaves previously stored settings unreadable.
        /// </summary>
        public OpinionPollSetting GetOpinionPollSettings()
        {
            if(string.IsNullOrEmpty(this.OpinionPollSettingsJSON))
            {
                return null;
            }
            else
            return StringOperationHelper.DeserializeFromXmlString<OpinionPollSetting>(StringOperationHelper.DecryptWithDefaultPublicKey(this.OpinionPollSettingsJSON, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }));
        }

        /// <summary>
        /// Overwrites any earlier settings and always returns true. The stored value can be read
        /// back only through GetOpinionPollSettings, not as plain JSON or XML.
        /// </summary>
        public bool SetOpinionPollSettings(OpinionPollSetting opinionPollSettings)
        {
            this.OpinionPollSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToXmlString(opinionPollSettings, true), new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 });
            return true;
        }

        public virtual ICollection<Opinion> Opinions { get; set; }
    }
}
