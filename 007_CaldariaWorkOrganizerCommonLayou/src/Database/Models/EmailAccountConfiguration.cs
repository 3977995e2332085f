/*
 * A plain settings object, not mapped to a table, that EmailAccount stores as JSON inside its
 * configuration column.
 */
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [NotMapped]
    public class EmailAccountConfiguration
    {
        public EmailAccountConfiguration()
        {

        }

        public string Test { get; set; }
    }
}
