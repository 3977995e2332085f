/*
 * Stores one free day per row in the FreeDays table, with a date and a description. Year is
 * computed from FreeDayDate on each read and is not stored, so it always matches the date.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("FreeDays")]
    public class FreeDay : BaseModel
    {
        public FreeDay()
        {
            // The default includes the current time of day, not just the date.
            this.FreeDayDate = DateTime.Now;

        }

        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [NotMapped]
        public int Year
        {
            get
            {
                return FreeDayDate.Year;
            }
        }

        [Column("FreeDayDate")]
        public DateTime FreeDayDate { get; set; }

        [Column("Description")]
        public string Description { get; set; }
    }
}
