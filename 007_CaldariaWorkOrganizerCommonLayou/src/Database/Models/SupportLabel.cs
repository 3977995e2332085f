/*
 * Entity for the SupportLabel table: a label with a name, a description, an image path, text on
 * the information a ticket needs, a responsible user and an optional project. Taask refers to it
 * through its SupportLabel navigation.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("SupportLabel")]
    public class SupportLabel : BaseModel
    {
        public SupportLabel() : base()
        {

        }

        [Column("ID")]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long ID { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Description")]
        public string Description { get; set; }


        [Column("NeededInformnation")]
        public string NeededInformnation { get; set; }


        [Column("PathToImage")]
        public string PathToImage { get; set; }



        [Column("Responsible")]
        public virtual User Responsible { get; set; }


        #region Project

        /// <summary>
        /// Nullable, so a label can exist without a project. The key property is named
        /// CurrentProjectId, while the navigation is named Project.
        /// </summary>
        [Column("CurrentProjectId")]
        public long? CurrentProjectId { get; set; }

        [Column("Project")]
        public Project Project { get; set; }

        #endregion
    }
}
