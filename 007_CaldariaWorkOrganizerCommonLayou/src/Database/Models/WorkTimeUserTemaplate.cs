/*
 * Maps a user's weekly work-time pattern to the WorkTimeUserTemaplates table, with one work-time
 * value and one pause value per weekday and a navigation to the owning User. Three unmapped
 * properties derive totals from the work-time columns only: the average over working days, half of
 * that average, and the weekly sum. The pause columns are stored, but none of the derived values
 * reads them.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("WorkTimeUserTemaplates")]
    public class WorkTimeUserTemaplate : BaseModel
    {
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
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

        #region Relation
        /// <summary>
        /// Points to the owning user; User exposes a WorkTimeTemplate navigation of this type.
        /// </summary>
        public virtual Models.User User { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Average over working days. Only days above 0 add to both the sum and the count, and
        /// integer division truncates the result. For example, Monday to Friday at 480 with the
        /// weekend at 0 gives 2400/5 = 480. Days of 480, 480, 480, 480 and 300 give 2220/5 = 444.
        /// When every day is 0 or below, the result is 0 instead of a division by zero.
        /// </summary>
        [NotMapped]
        public int WholeWorkDayTime
        {
            get
            {
                var result = 0;
                var count = 0;
                if (MondayWorkTime > 0)
                {
                    result += MondayWorkTime;
                    count++;
                }
                if (TuesdayWorkTime > 0)
                {
                    result += TuesdayWorkTime;
                    count++;
                }
                if (WednesdayWorkTime > 0)
                {
                    result += WednesdayWorkTime;
                    count++;
                }
                if (ThursdayWorkTime > 0)
                {
                    result += ThursdayWorkTime;
                    count++;
                }
                if (FridayWorkTime > 0)
                {
                    result += FridayWorkTime;
                    count++;
                }
                if (SaturdayWorkTime > 0)
                {
                    result += SaturdayWorkTime;
                    count++;
                }
                if (SundayWorkTime > 0)
                {
                    result += SundayWorkTime;
                    count++;
                }

                return count > 0 ? (result / count) : 0;
            }
        }

        /// <summary>
        /// Half of WholeWorkDayTime, truncated again by integer division: 444 gives 222 and 481
        /// gives 240.
        /// </summary>
        [NotMapped]
        public int HalfWorkDayTime
        {
            get
            {
                return WholeWorkDayTime / 2;

            }
        }

        /// <summary>
        /// Plain sum of all seven days with no filter, so unlike WholeWorkDayTime a negative day
        /// lowers the total. Pauses are not subtracted.
        /// </summary>
        [NotMapped]
        public int WeekWorkTime
        {
            get
            {
                return (MondayWorkTime
                               + TuesdayWorkTime
                               + WednesdayWorkTime
                               + ThursdayWorkTime
                               + FridayWorkTime
                               + SaturdayWorkTime
                               + SundayWorkTime);
            }
        }



        #endregion

    }
}
