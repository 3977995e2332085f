/*
 * Maps the AttachmentTasks table: a file or web address attached to a Taask, with enable,
 * main-document and help-desk visibility flags plus creator and updater data. It is linked to its
 * task by a nullable key and its navigation property.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("AttachmentTasks")]
    public class AttachmentTask : BaseModel
    {
        /// <summary>
        /// Sets nothing, so both dates begin as null and all three flags begin as false.
        /// </summary>
        public AttachmentTask()
        {
        }


        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("FileType")]
        public FileType FileType { get; set; }


        [Column("Path")]
        public string Path { get; set; }

        [Column("WwwAddress")]
        public string WwwAddress { get; set; }

        [Column("IsEnabled")]
        public bool IsEnabled { get; set; }

        [Column("IsMainDocument")]
        public bool IsMainDocument { get; set; }

        [Column("IsVisibleForPublicForHelpDesk")]
        public bool IsVisibleForPublicForHelpDesk { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("CreatedBy")]
        public virtual User CreatedBy { get; set; }

        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("UpdateddBy")]
        public virtual User UpdateddBy { get; set; }

        [Column("UpdatedDate")]
        public DateTime? UpdatedDate { get; set; }


        /// <summary>
        /// Nullable key, so a task attachment can exist without a task.
        /// </summary>
        [Column("CurrentTaskId")]
        public long? CurrentTaskId { get; set; }

        [Column("CurrentTask")]
        public Taask CurrentTask { get; set; }
    }
}
