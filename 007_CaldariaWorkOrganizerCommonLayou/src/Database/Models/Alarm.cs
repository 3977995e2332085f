/*
 * Maps the Alarms table: an alarm type, an optional event type, its creator, a description and the
 * users it concerns. Two view types are kept as System.Type in memory and persisted as
 * assembly-qualified name strings, so each Type property and its string column read and write the
 * same backing field.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Alarms")]
    public class Alarm : BaseModel
    {
        /// <summary>
        /// Backing fields that are shared by each Type property and its string twin.
        /// </summary>
        private Type _affectedCommandViewType;
        private Type _affectedViewType;

        public Alarm()
        {
            this.Users = new HashSet<User>();
            this.CreatedDate = DateTime.Now;
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }


        [Column("AlarmType")]
        public AlarmType AlarmType { get; set; }

        [Column("AlarmEventType")]
        public AlarmEventType? AlarmEventType { get; set; }

        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }

        /// <summary>
        /// Setting the Type also refreshes the string form, so the stored column always follows the
        /// in-memory type; null clears both.
        /// </summary>
        [NotMapped]
        public Type AffectedViewType
        {
            get { return this._affectedViewType; }
            set
            {
                this._affectedViewType = value;
                this.AffectedViewTypeString = value?.AssemblyQualifiedName;
            }
        }
        /// <summary>
        /// The getter derives the name from the backing Type instead of storing its own copy. In
        /// the setter, a null value leaves the current Type in place, and a name that Type.GetType
        /// cannot resolve yields null.
        /// </summary>
        [Column("AffectedViewTypeString")]
        public string AffectedViewTypeString
        {
            get { return this._affectedViewType?.AssemblyQualifiedName; }
            set
            {
                if (value != null)
                    this._affectedViewType = Type.GetType(value);

            }
        }

        /// <summary>
        /// Works like AffectedViewType but on the second backing field, so the two type pairs never
        /// affect each other.
        /// </summary>
        [NotMapped]
        public Type AffectedCommandViewModelType
        {
            get { return this._affectedCommandViewType; }
            set
            {
                this._affectedCommandViewType = value;
                this.AffectedCommandViewTypeString = value?.AssemblyQualifiedName;
            }
        }


        [Column("AffectedCommandViewTypeString")]
        public string AffectedCommandViewTypeString
        {
            get { return this._affectedCommandViewType?.AssemblyQualifiedName; }
            set
            {
                if (value != null)
                    this._affectedCommandViewType = Type.GetType(value);

            }
        }

        [Column("Description")]
        public string Description { get; set; }

        public virtual ICollection<User> Users { get; set; }
    }
}
