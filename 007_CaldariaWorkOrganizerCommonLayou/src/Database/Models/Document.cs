/*
 * Describes a persisted document row: mapping attributes bind each property to a column of the
 * Documents table. Nullable id properties sit beside navigation properties to the binder, the
 * responsible user, the last updater and the parent document. Documents form a tree through
 * ParentDocumentId, Parent and Children. Each document owns collections of versions, attachments,
 * history entries and comments, which the constructor creates empty.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Documents")]
    public class Document : BaseModel
    {
        /// <summary>
        /// Every collection starts as an empty set, so callers can add items to a new document
        /// without a null check. Both dates take the local clock at construction through two
        /// separate reads, so they can differ by a tick.
        /// </summary>
        public Document()
        {
            this.Children = new HashSet<Document>();

            this.Versions = new HashSet<Verssion>();
            this.Attachments = new HashSet<Attachment>();
            this.Histories = new HashSet<DocumentHistory>();
            this.Comments = new HashSet<DocumentComment>();

            this.CreatedDate = DateTime.Now;
            this.LastUpdatedDate = DateTime.Now;
        }

        /// <summary>
        /// The database assigns the identity value on insert, so a new document reads zero here
        /// until it is saved.
        /// </summary>
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        /// <summary>
        /// This is nullable, so a loaded row can carry no value even though each new instance gets
        /// one from the constructor.
        /// </summary>
        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("NotificationShowLevelType")]
        public NotificationShowLevelType NotificationShowLevelType { get; set; }

        [Column("IsVisibleForPublic")]
        public Boolean IsVisibleForPublic { get; set; }

        [Column("LastUpdatedDate")]
        public DateTime? LastUpdatedDate { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Index")]
        public string Index { get; set; }

        [Column("Level")]
        public Int64 Level { get; set; }

        [Column("Ordinal")]
        public Int64 Ordinal { get; set; }

        [Column("CountOfClickOpenDocument")]
        public Int64 CountOfClickOpenDocument { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Tags")]
        public string Tags { get; set; }

        [Column("Version")]
        public string Version { get; set; }

        [Column("IsEnabled")]
        public bool IsEnabled { get; set; }

        [Column("IsVirtual")]
        public Boolean IsVirtual { get; set; }

        [Column("IsArchived")]
        public Boolean IsArchived { get; set; }

        [Column("AllowComments")]
        public Boolean AllowComments { get; set; }

        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }

        [Column("Password")]
        public string Password { get; set; }

        [Column("LockedBy")]
        public virtual User LockedBy { get; set; }

        /// <summary>
        /// The nullable id lets a document exist with no last updater. ResponsibleId and BinderId
        /// follow the same id and navigation pattern.
        /// </summary>
        [Column("LastUpdatedById")]
        public Int64? LastUpdatedById { get; set; }

        [Column("LastUpdatedBy")]
        public User LastUpdatedBy { get; set; }

        [Column("FontColor")]
        public ColorDocumentType FontColor { get; set; }

        [Column("FontIsBold")]
        public Boolean FontIsBold { get; set; }

        [Column("NumberCommonKey")]
        public NumberCommonKeyType? NumberCommonKey { get; set; }

        [Column("OpinionPollSettingsJSON")]
        public string OpinionPollSettingsJSON { get; set; }

        [Column("CalenderNotesSettingsJSON")]
        public string CalenderNotesSettingsJSON { get; set; }

        [Column("ResponsibleId")]
        public Int64? ResponsibleId { get; set; }

        [Column("Responsible")]
        public User Responsible { get; set; }

        [Column("Binder")]
        public Binder Binder { get; set; }

        [Column("BinderId")]
        public Int64? BinderId { get; set; }

        /// <summary>
        /// A null parent id marks a root of the document tree.
        /// </summary>
        [Column("ParentDocumentId")]
        public Int64? ParentDocumentId { get; set; }

        public Document Parent { get; set; }

        /// <summary>
        /// This is declared as HashSet rather than ICollection, so any replacement must be a
        /// HashSet. The other collections accept any ICollection.
        /// </summary>
        public virtual HashSet<Document> Children { get; set; }


        public virtual ICollection<Verssion> Versions { get; set; }

        public virtual ICollection<Attachment> Attachments { get; set; }

        public virtual ICollection<DocumentHistory> Histories { get; set; }

        public virtual ICollection<DocumentComment> Comments { get; set; }
    }
}
