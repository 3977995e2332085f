/*
 * Maps one log entry to the Logs table, with level, logger name, message, exception text, thread,
 * user and type as separate text columns. The constructor stamps Date with the local time at
 * creation, so an entry has a timestamp even if none is assigned.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Logs")]
    public class Log : BaseModel
    {
        public Log()
        {
            this.Date = DateTime.Now;
        }

        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("Date")]
        public DateTime Date { get; set; }

        [Column("Level")]
        public string Level { get; set; }

        [Column("Logger")]
        public string Logger { get; set; }

        [Column("Message")]
        public string Message { get; set; }

        /// <summary>
        /// Exception text is limited to 2002 characters and Thread to 256. The other strings carry
        /// no declared length.
        /// </summary>
        [Column("Exception")]
        [MaxLength(2002)]
        public string Exception { get; set; }

        [Column("Thread")]
        [MaxLength(256)]
        public string Thread { get; set; }

        [Column("Username")]
        public string Username { get; set; }

        [Column("Type")]
        public string Type { get; set; }
    }
}
