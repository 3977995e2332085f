/*
 * Holds one user's monthly time summary in the MonthReports table, for the Year and Month on the
 * row and the user in UserId. It records a lock flag, a target time, manually and automatically
 * recorded work and meeting time, vacation days, and weekend and free-day presence. OverTime is
 * the only derived value and is not stored.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("MonthReports")]
    public class MonthReport : BaseModel
    {
        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        [Column("IsLocked")]
        public bool IsLocked { get; set; }

        [Column("ShouldWorkTime")]
        public int ShouldWorkTime { get; set; }

        [Column("IsWorkTimeManual")]
        public int IsWorkTimeManual { get; set; }

        [Column("MeetingTimeManual")]
        public int MeetingTimeManual { get; set; }

        [Column("IsWorkTimeAutomat")]
        public int IsWorkTimeAutomat { get; set; }

        [Column("MeetingTimeAutomat")]
        public int MeetingTimeAutomat { get; set; }

        /// <summary>
        /// In every branch the result works out to (IsWorkTimeManual + MeetingTimeManual) -
        /// ShouldWorkTime, using only the manual figures. Example: with ShouldWorkTime 9600 and
        /// 9000 + 900, getResult is -300 and the first branch returns 300. With 8000 + 1000,
        /// getResult is 600 and the second branch returns -600. Equal totals return 0.
        /// </summary>
        [NotMapped]
        public int OverTime
        {
            get
            {
                int getResult = this.ShouldWorkTime - (this.IsWorkTimeManual + this.MeetingTimeManual);
                if (this.ShouldWorkTime < (this.IsWorkTimeManual + this.MeetingTimeManual))
                {
                    return getResult * -1;
                }
                else if (this.ShouldWorkTime > (this.IsWorkTimeManual + this.MeetingTimeManual))
                {
                    return -getResult;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// VacationDays is a double, so fractional days such as 0.5 can be stored.
        /// </summary>
        [Column("VacationDays")]
        public double VacationDays { get; set; }

        [Column("Year")]
        public int Year { get; set; }

        [Column("Month")]
        public int Month { get; set; }

        [Column("SundayPresentMinutes")]
        public int SundayPresentMinutes { get; set; }

        [Column("SaturdayPresentMinutes")]
        public int SaturdayPresentMinutes { get; set; }

        [Column("FreeDayPresentMinutes")]
        public int FreeDayPresentMinutes { get; set; }

        [Column("UserId")]
        public long UserId { get; set; }

        [Column("User")]
        public User User { get; set; }
    }
}
