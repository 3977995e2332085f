/*
 * Maps a weekly work-time pattern to the WorkTimeTemplates table: one work-time integer and one
 * pause integer per weekday, plus an IsTemplate flag. It has the same day columns as
 * WorkTimeUserTemaplate but no user link and no derived totals. The class does not fix the unit of
 * the numbers.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("WorkTimeTemplates")]
    public class WorkTimeTemplate : BaseModel
    {
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        /// <summary>
        /// Stored as a plain flag; nothing in this class reads it.
        /// </summary>
        [Column("IsTemplate")]
        public bool IsTemplate { get; set; }
        /// <summary>
        /// Work time and pause are separate columns for each day. No property here subtracts the
        /// pause from the work time or adds the days up.
        /// </summary>
        [Column("MondayWorkTime")]
        public int MondayWorkTime { get; set; }
        [Column("MondayPause")]
        public int MondayPause { get; set; }

        [Column("TuesdayWorkTime")]
        public int TuesdayWorkTime { get; set; }
        [Column("TuesdayPause")]
        public int TuesdayPause { get; set; }

        [Column("WednesdayWorkTime")]
        public int WednesdayWorkTime { get; set; }
        [Column("WednesdayPause")]
        public int WednesdayPause { get; set; }

        [Column("ThursdayWorkTime")]
        public int ThursdayWorkTime { get; set; }
        [Column("ThursdayPause")]
        public int ThursdayPause { get; set; }

        [Column("FridayWorkTime")]
        public int FridayWorkTime { get; set; }
        [Column("FridayPause")]
        public int FridayPause { get; set; }


        [Column("SaturdayWorkTime")]
        public int SaturdayWorkTime { get; set; }
        [Column("SaturdayPause")]
        public int SaturdayPause { get; set; }

        [Column("SundayWorkTime")]
        public int SundayWorkTime { get; set; }
        [Column("SundayPause")]
        public int SundayPause { get; set; }

    }
}
