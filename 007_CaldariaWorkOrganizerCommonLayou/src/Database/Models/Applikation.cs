/*
 * Maps the Applications table: an application's names, contact data, launch settings, visibility
 * flags and member users. The list of selected team IDs is held in memory as a List<long> that is
 * not mapped, and it is persisted through a string column that serializes it to JSON on read and
 * parses it back on write. The column and the list therefore always describe the same data, and
 * changing one replaces the other.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Applications")]
    public class Applikation : BaseModel
    {


        /// <summary>
        /// The team ID list is created empty, so a new instance serializes that empty list instead
        /// of a null reference.
        /// </summary>
        public Applikation()
        {
            this.Members = new HashSet<User>();

            this.ApplicationSelectedTeamIDS = new List<long>();

            this.CreatedDate = DateTime.Now;
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("NameToShow")]
        public string NameToShow { get; set; }

        [Column("Index")]
        public string Index { get; set; }

        [Column("LocalCopyFolderName")]
        public string LocalCopyFolderName { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Tags")]
        public string Tags { get; set; }

        [Column("Email")]
        public string Email { get; set; }

        [Column("PhoneNumber")]
        public string PhoneNumber { get; set; }

        [Column("IsArchived")]
        public bool IsArchived { get; set; }

        [Column("IsVisibleOnlyForMembers")]
        public bool IsVisibleOnlyForMembers { get; set; }

        [Column("ColorApplicationType")]
        public ColorApplicationType ColorApplicationType { get; set; }


        [Column("IsPublicSeeForAll")]
        public bool IsPublicSeeForAll { get; set; }

        [Column("Responsible")]
        public string Responsible { get; set; }
        [Column("ResponsibleContact")]
        public string ResponsibleContact { get; set; }

        [Column("MustBeStartedLocal")]
        public bool MustBeStartedLocal { get; set; }

        [Column("IsPermissionFromSupervisorNeeded")]
        public bool IsPermissionFromSupervisorNeeded { get; set; }

        [Column("ExecutableFileName")]
        public string ExecutableFileName { get; set; }

        public virtual ICollection<User> Members { get; set; }

        /// <summary>
        /// Not mapped; only the string column below reaches the database.
        /// </summary>
        [NotMapped]
        public List<long> ApplicationSelectedTeamIDS { get; set; }


        /// <summary>
        /// The getter serializes the current list with Formatting.Indented on each read, so the IDs
        /// 3 and 7 are stored as an indented JSON array of those two numbers. The setter replaces
        /// the whole list with the parsed result instead of merging into it.
        /// </summary>
        [Column("ApplicationSelectedTeamIDSAsString")]
        public string ApplicationSelectedTeamIDSAsString
        {
            get => StringOperationHelper.SerializeToJSONString(this.ApplicationSelectedTeamIDS, Formatting.Indented);
            set => this.ApplicationSelectedTeamIDS = StringOperationHelper.DeserializeFromJSONString<List<long>>(value);
        }
    }
}
