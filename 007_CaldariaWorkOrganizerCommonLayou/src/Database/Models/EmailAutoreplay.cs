/*
 * An unmapped, property-less item type for EmailAccount's JSON autoreply list.
 */
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [NotMapped]
    public class EmailAutoreplay
    {
        public EmailAutoreplay()
        {

        }
    }
}
