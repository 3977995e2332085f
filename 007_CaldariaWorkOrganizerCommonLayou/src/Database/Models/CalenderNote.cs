/*
 * Maps a row of CalenderNotes whose settings object lives in one string column.
 * SetCalenderNotesSettings serializes the object to XML and encrypts it. GetCalenderNotesSettings
 * decrypts the text and deserializes it back, and both pass the same int array, which a round trip
 * needs.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("CalenderNotes")]
    public class CalenderNote : BaseModel
    {
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("GuidID")] public string GuidID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("CalenderNotesSettingsJSON")] public string CalenderNotesSettingsJSON { get; set; }

        /// <summary>
        /// Returns null, not a new T, when the column is null or empty, so callers must check the
        /// result before using it.
        /// </summary>
        public T GetCalenderNotesSettings<T>() where T : class, new()
        {
            if (string.IsNullOrEmpty(CalenderNotesSettingsJSON))
            {
                return null;
            }
            else
                return StringOperationHelper.DeserializeFromXmlString<T>(StringOperationHelper.DecryptWithDefaultPublicKey(CalenderNotesSettingsJSON, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }));
        }

        /// <summary>
        /// Overwrites any earlier settings in the column and always returns true. The entity still
        /// has to be saved for the change to persist.
        /// </summary>
        public bool SetCalenderNotesSettings<T>(T calenderNotesSettings)
        {
            CalenderNotesSettingsJSON = StringOperationHelper.EncryptWithDefaultPublicKey(StringOperationHelper.SerializeToXmlString<T>(calenderNotesSettings, true), new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 });
            return true;
        }
    }
}
