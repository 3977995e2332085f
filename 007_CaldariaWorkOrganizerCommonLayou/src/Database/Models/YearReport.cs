/*
 * Maps one yearly summary to the YearReports table. It stores the year, totals for used vacation,
 * overtime vacation minutes and sick time without acknowledgment, a description, and an optional
 * link to a user.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("YearReports")]
    public class YearReport : BaseModel
    {
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        [Column("Year")]
        public int Year { get; set; }
        [Column("CountOfUsedVacation")]
        public double CountOfUsedVacation { get; set; }
        [Column("CountOfOvertimeVacationMinutes")]
        public double CountOfOvertimeVacationMinutes { get; set; }
        [Column("CountOfUsedSickWithoutAcknowledged")]
        public double CountOfUsedSickWithoutAcknowledged { get; set; }
        [Column("Description")]
        public String Description { get; set; }

        /// <summary>
        /// Nullable, so a report can be saved without a user. User is the matching navigation.
        /// </summary>
        [Column("UserId")]
        public long? UserId { get; set; }
        public User User { get; set; }


    }
}
