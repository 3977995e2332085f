/*
 * An unmapped entry of an account's autocomplete list, kept in EmailAccount's JSON column.
 * CreatedDate gets the local time at construction, and deserialization replaces it when the JSON
 * carries a value.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [NotMapped]
    public class EmailAutocompleteAddress
    {
        public EmailAutocompleteAddress()
        {
            this.CreatedDate = DateTime.Now;
        }


        public string Room { get; set; }

        public string Guest { get; set; }

        public string Email { get; set; }

        public string DisplayName { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
