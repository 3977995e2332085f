/*
 * Maps a row of Contacts holding name, email, phone and description text, a contact type, public
 * and meeting flags, and a guests string. Emails and Guests are single string columns, so any list
 * they hold must be packed into text by the caller. The owning user is the nullable CurrentUserId
 * and CurrentUser pair.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Contacts")]
    public class Contact : BaseModel
    {
        public Contact()
        {
            // OwnsEmails starts as an empty set so users can be added at once. It is a separate
            // collection link, independent of CurrentUser.
            OwnsEmails = new HashSet<User>();
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }
        [Column("Name")] public string Name { get; set; }
        [Column("Email")] public string Email { get; set; }
        [Column("Phone")] public string Phone { get; set; }
        [Column("Description")] public string Description { get; set; }
        [Column("Emails")] public string Emails { get; set; }
        [Column("IsPublic")] public bool IsPublic { get; set; }
        [Column("ContactType")] public ContactType ContactType { get; set; }
        [Column("IsMeetingContact")] public bool IsMeetingContact { get; set; }
        [Column("Guests")] public string Guests { get; set; }

        [Column("CurrentUserId")] public long? CurrentUserId { get; set; }

        [Column("CurrentUser")]
        public User CurrentUser { get; set; }

        public virtual ICollection<User> OwnsEmails { get; set; }
    }
}
