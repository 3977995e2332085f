/*
 * Maps an email account row holding SMTP and POP server settings, credentials, sync state, a
 * creator and a permission type. It also links to its folder, users, permissions, signatures and
 * messages. Four in-memory values are excluded from mapping: the autocomplete list, the signature
 * list, the autoreply list and the configuration object. Each is stored through a paired string
 * column whose getter serializes it to indented JSON and whose setter rebuilds it by
 * deserializing, both through StringOperationHelper.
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
    [Table("EmailAccounts")]
    public class EmailAccount : BaseModel
    {
        /// <summary>
        /// Mapped collections start as empty sets, and the autocomplete and signature lists start
        /// as empty lists. The autoreply list and the configuration object are left unset, so their
        /// string columns serialize whatever those properties hold at read time.
        /// </summary>
        public EmailAccount()
        {
            this.BelongsToUsers = new HashSet<User>();

            this.Permissions = new HashSet<EmailAccountPermission>();
            this.Signatures = new HashSet<EmailAccountSignature>();

            this.EmailMessages = new HashSet<EmailMessage>();

            this.EmailAutoCompleteList = new List<EmailAutocompleteAddress>();
            this.EmailSignatureList = new List<EmailSignature>();

            this.CreatedDate = DateTime.Now;
        }

        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        /// <summary>
        /// This is a single folder reference; folders themselves nest through EmailFolder.Parent
        /// and Children.
        /// </summary>
        [Column("EmailFolder")]
        public virtual EmailFolder EmailFolder { get; set; }

        [Column("PasswordSmtp")]
        public string PasswordSmtp { get; set; }

        [Column("EmailSmtp")]
        public string EmailSmtp { get; set; }

        [Column("PasswordPop")]
        public string PasswordPop { get; set; }

        [Column("EmailPop")]
        public string EmailPop { get; set; }

        [Column("ResetEmailAccouuntSynchronisation")]
        public Boolean ResetEmailAccouuntSynchronisation { get; set; }

        [Column("IsDefault")]
        public Boolean IsDefault { get; set; }

        [Column("LastSynchronisedDate")]
        public DateTime? LastSynchronisedDate { get; set; }

        [Column("StopSynchronisation")]
        public string StopSynchronisation { get; set; }



        [Column("SmtpServer")]
        public string SmtpServer { get; set; }

        /// <summary>
        /// Ports are plain ints that default to zero, and each server has its own SSL flag, so SMTP
        /// and POP are configured independently.
        /// </summary>
        [Column("SmtpServerPort")]
        public int SmtpServerPort { get; set; }

        [Column("SmtpServerSslIsEnabled")]
        public Boolean SmtpServerSslIsEnabled { get; set; }

        [Column("PopServer")]
        public string PopServer { get; set; }

        [Column("PopServerPort")]
        public int PopServerPort { get; set; }

        [Column("PopServerSslIsEnabled")]
        public Boolean PopServerSslIsEnabled { get; set; }



        [Column("EmailPermissionType")]
        public EmailPermissionType EmailPermissionType { get; set; }




        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }

        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Login")]
        public string Login { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [NotMapped]
        public List<EmailAutocompleteAddress> EmailAutoCompleteList { get; set; }
        /// <summary>
        /// The value is computed on every read, so changing EmailAutoCompleteList changes what this
        /// column yields with no separate sync step. Assigning it replaces the list with a freshly
        /// deserialized instance, so references to the old list no longer reflect the account.
        /// </summary>
        [Column("EmailAutoCompleteListString")]
        public string EmailAutoCompleteListString
        {
            get { return StringOperationHelper.SerializeToJSONString<List<EmailAutocompleteAddress>>(this.EmailAutoCompleteList, Formatting.Indented); }
            set { this.EmailAutoCompleteList = StringOperationHelper.DeserializeFromJSONString<List<EmailAutocompleteAddress>>(value); }
        }

        [NotMapped]
        public List<EmailSignature> EmailSignatureList { get; set; }
        /// <summary>
        /// Uses the same JSON round trip as the autocomplete column, for signatures. These are
        /// separate from the mapped Signatures collection of EmailAccountSignature rows.
        /// </summary>
        [Column("EmailSignatureString")]
        public string EmailSignatureString
        {
            get { return StringOperationHelper.SerializeToJSONString<List<EmailSignature>>(this.EmailSignatureList, Formatting.Indented); }
            set { this.EmailSignatureList = StringOperationHelper.DeserializeFromJSONString<List<EmailSignature>>(value); }
        }

        [NotMapped]
        public List<EmailAutoreplay> EmailAutoreplayList { get; set; }
        /// <summary>
        /// Follows the same pattern. EmailAutoreplay has no properties, so each item serializes
        /// with no fields of its own.
        /// </summary>
        [Column("EmailAutoreplayString")]
        public string EmailAutoreplayString
        {
            get { return StringOperationHelper.SerializeToJSONString<List<EmailAutoreplay>>(this.EmailAutoreplayList, Formatting.Indented); }
            set { this.EmailAutoreplayList = StringOperationHelper.DeserializeFromJSONString<List<EmailAutoreplay>>(value); }
        }

        [NotMapped]
        public EmailAccountConfiguration EmailAccountConfiguration { get; set; }
        /// <summary>
        /// Holds a single object rather than a list, so the column stores one JSON object.
        /// </summary>
        [Column("EmailAccountConfigurationString")]
        public string EmailAccountConfigurationString
        {
            get { return StringOperationHelper.SerializeToJSONString<EmailAccountConfiguration>(this.EmailAccountConfiguration, Formatting.Indented); }
            set { this.EmailAccountConfiguration = StringOperationHelper.DeserializeFromJSONString<EmailAccountConfiguration>(value); }
        }



        /// <summary>
        /// Lists the users the account belongs to, separate from the single CreatedBy user.
        /// </summary>
        public virtual ICollection<User> BelongsToUsers { get; set; }

        public virtual ICollection<EmailAccountPermission> Permissions { get; set; }

        public virtual ICollection<EmailAccountSignature> Signatures { get; set; }

        public virtual ICollection<EmailMessage> EmailMessages { get; set; }
    }
}
