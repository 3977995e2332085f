/*
 * Maps one free day of a user to the UserFreeDays table. It holds the stored date, a description,
 * the owning user's key and navigation, and a Year value taken from the date.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("UserFreeDays")]
    public class UserFreeDay : BaseModel
    {
        /// <summary>
        /// FreeDayDate starts at the local current time, so a new record carries the time of day as
        /// well as today's date.
        /// </summary>
        public UserFreeDay()
        {
            FreeDayDate = DateTime.Now;
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        /// <summary>
        /// Not stored; it is computed from FreeDayDate on every read, so changing the date changes
        /// it too.
        /// </summary>
        [NotMapped]
        public int Year
        {
            get
            {
                return FreeDayDate.Year;
            }
        }

        [Column("FreeDayDate")]
        public DateTime FreeDayDate
        {
            get; set;
        }

        [Column("Description")]
        public String Description { get; set; }

        #region Relations
        [Column("UserId")]
        public long UserId { get; set; }

        [Column("User")]
        public User User { get; set; }

        #endregion
    }
}
