/*
 * Maps an email message to the EmailMessages table, along with small helper types for task links
 * and addresses. Scalar fields map to their own columns. The reference list and the task, To, Cc
 * and Bcc lists live in memory as lists and are persisted through paired string properties. Each
 * of those properties serializes its list on every read and rebuilds it on every write. The
 * constructor gives every list an empty collection, so a new message never starts with a null
 * list. Attachments is the only collection mapped as a relationship rather than as a serialized
 * column.
 */
using Newtonsoft.Json;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("EmailMessages")]
    public class EmailMessage : BaseModel
    {
        /// <summary>
        /// Sets defaults for a new message: a white background, empty collections, and DateSent and
        /// CreatedDate both taken from the local clock. A message that is never given a send time
        /// therefore still carries one.
        /// </summary>
        public EmailMessage()
        {
            this.BackgroundEmailBrush = EmailBackgrounColorType.White;

            this.TaskRelations = new List<TaskRelationOfEmail>();
            this.Attachments = new HashSet<AttachmentEmail>();
            this.ToList = new List<EmailAddress>();
            this.CcList = new List<EmailAddress>();
            this.BccList = new List<EmailAddress>();

            this.DateSent = DateTime.Now;
            this.CreatedDate = DateTime.Now;
        }

        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("MessageID")]
        public string MessageID { get; set; }

        [Column("DateSent")]
        public DateTime DateSent { get; set; }

        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [Column("FromAddress")]
        public string FromAddress { get; set; }

        [Column("FromDisplayName")]
        public string FromDisplayName { get; set; }

        [Column("Subject")]
        public string Subject { get; set; }

        [Column("Body")]
        public string Body { get; set; }

        [Column("PathBodyName")]
        public string PathBodyName { get; set; }

        [Column("IsBodyHtml")]
        public bool IsBodyHtml { get; set; }

        [Column("EmailWasRead")]
        public bool EmailWasRead { get; set; }

        [Column("IsIncomingEmail")]
        public bool IsIncomingEmail { get; set; }

        [Column("HasAttachments")]
        public bool HasAttachments { get; set; }

        [Column("HasAnyAttachments")]
        public bool HasAnyAttachments { get; set; }

        [Column("EmailFolderType")]
        public EmailFolderType EmailFolderType { get; set; }

        [Column("EmailForegroundColorType")]
        public EmailColorType EmailForegroundColorType { get; set; }

        [Column("BackgroundEmailBrush")]
        public EmailBackgrounColorType BackgroundEmailBrush { get; set; }

        [Column("NumberCommonKey")]
        public NumberCommonKeyType? NumberCommonKey { get; set; }

        [Column("FolderGUID")]
        public Guid? FolderGUID { get; set; }

        /// <summary>
        /// Not stored itself; kept in ReferencesAsString. A null list is stored as an empty
        /// string.
        /// </summary>
        [NotMapped]
        public List<string> References { get; set; }

        /// <summary>
        /// Joins References with semicolons for storage, and the setter splits on the same
        /// character. For example, "a;b" becomes the list [a, b], and an empty string becomes a
        /// list holding one empty entry.
        /// </summary>
        [Column("ReferencesAsString")]
        public string ReferencesAsString
        {
            get
            {
                return string.Join(";", References ?? new List<string>());
            }
            set
            {
                References = value.Split(';').ToList();
            }
        }

        [NotMapped]
        public List<TaskRelationOfEmail> TaskRelations { get; set; }
        /// <summary>
        /// Stores TaskRelations as indented JSON. The getter serializes the current list on each
        /// read, so changes made to the list after loading are what get saved. The setter replaces
        /// the list object with a newly deserialized one.
        /// </summary>
        [Column("TaskRelationsAsString")]
        public string TaskRelationsAsString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString(TaskRelations, Formatting.Indented);
            }
            set
            {
                TaskRelations = StringOperationHelper.DeserializeFromJSONString<List<TaskRelationOfEmail>>(value);
            }
        }

        [NotMapped]
        public List<EmailAddress> ToList { get; set; }
        /// <summary>
        /// Uses the same JSON round trip as TaskRelationsAsString, for the To recipients.
        /// CcListString and BccListString below follow the identical pattern for their own lists.
        /// </summary>
        [Column("ToListString")]
        public string ToListString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString(ToList, Formatting.Indented);
            }
            set
            {
                ToList = StringOperationHelper.DeserializeFromJSONString<List<EmailAddress>>(value);
            }
        }

        [NotMapped]
        public List<EmailAddress> CcList { get; set; }
        [Column("CcListString")]
        public string CcListString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString(CcList, Formatting.Indented);
            }
            set
            {
                CcList = StringOperationHelper.DeserializeFromJSONString<List<EmailAddress>>(value);
            }
        }

        [NotMapped]
        public List<EmailAddress> BccList { get; set; }
        [Column("BccListString")]
        public string BccListString
        {
            get
            {
                return StringOperationHelper.SerializeToJSONString(BccList, Formatting.Indented);
            }
            set
            {
                BccList = StringOperationHelper.DeserializeFromJSONString<List<EmailAddress>>(value);
            }
        }

        [Column("EmailPriorityGetSentType")]
        public EmailPriorityGetSentType EmailPriorityGetSentType { get; set; }

        [Column("EmailStateType")]
        public EmailStateType EmailStateType { get; set; }

        [Column("EmailPriority")]
        public EmailPriority EmailPriority { get; set; }

        [Column("IsReallyArchived")]
        public bool IsReallyArchived { get; set; }

        [Column("EmailAccountId")]
        public long? EmailAccountId { get; set; }

        [Column("EmailAccount")]
        public EmailAccount EmailAccount { get; set; }

        /// <summary>
        /// Attachments are related rows rather than serialized text. They start as a HashSet, so
        /// the same AttachmentEmail instance is held only once.
        /// </summary>
        public virtual ICollection<AttachmentEmail> Attachments { get; set; }
    }

    // for reference
    // [{  "TaskID":1,  "TaskName":"Projekt A" }, {  "TaskID":2,  "TaskName":"Projekt B" }]
    [NotMapped]
    public class TaskRelationOfEmail
    {
        public TaskRelationOfEmail()
        {
        }

        /// <summary>
        /// Each task link is one element of the JSON array kept in TaskRelationsAsString.
        /// </summary>
        public long TaskID { get; set; }
        public string TaskName { get; set; }
    }

    /// <summary>
    /// Element type of the serialized To, Cc and Bcc JSON. It is marked NotMapped, so it gets no
    /// table of its own.
    /// </summary>
    [NotMapped]
    public class EmailAddress
    {
        public EmailAddress()
        {
        }

        public string Email { get; set; }
        public string DisplayName { get; set; }
    }
}
