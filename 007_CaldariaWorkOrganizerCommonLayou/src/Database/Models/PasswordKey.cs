/*
 * Stores a named credential entry in PasswordKeys: login, password, path or web address,
 * description and tags, with archive and public-visibility flags and a set of member users.
 * Selected team IDs live in memory as a NotMapped List<long>. They reach the database only through
 * PasswordSelectedTeamIDSAsString, whose getter serializes the list to JSON and whose setter
 * replaces the list with the parsed value.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("PasswordKeys")]
    public class PasswordKey : BaseModel
    {
        /// <summary>
        /// Members and the team list are non-null on a freshly built entry. CreatedDate takes local
        /// time, not UTC.
        /// </summary>
        public PasswordKey()
        {
            Members = new HashSet<User>();
            PasswordSelectedTeamIDS = new List<long>();
            CreatedDate = DateTime.Now;
        }
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Login")]
        public string Login { get; set; }      

        [Column("Password")]
        public string Password { get; set; }

        [Column("PathToApplicationOrWww")]
        public string PathToApplicationOrWww { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Tags")]
        public string Tags { get; set; }

        [Column("LastUpdatedDateByUser")]
        public string LastUpdatedDateByUser { get; set; }

        [Column("LastUpdatedDate")]
        public DateTime LastUpdatedDate { get; set; }

        [Column("IsArchived")]
        public bool IsArchived { get; set; }

        [Column("IsPublicSeeForAll")]
        public bool IsPublicSeeForAll { get; set; }

        public virtual ICollection<User> Members { get; set; }

        [NotMapped]
        public List<long> PasswordSelectedTeamIDS { get; set; }
        [Column("PasswordSelectedTeamIDSAsString")]
        public string PasswordSelectedTeamIDSAsString
        {
            get
            {
                // Indented formatting adds line breaks and indentation to the stored column text.
                return StringOperationHelper.SerializeToJSONString(PasswordSelectedTeamIDS, Formatting.Indented);
            }
            set
            {
                // Assigning this property, as happens when the column is loaded, swaps in a new
                // list, so a reference taken earlier to PasswordSelectedTeamIDS no longer sees
                // later changes.
                PasswordSelectedTeamIDS = StringOperationHelper.DeserializeFromJSONString<List<long>>(value);
            }
        }
    }

}
