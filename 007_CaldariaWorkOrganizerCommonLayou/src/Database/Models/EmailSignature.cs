/*
 * An unmapped signature item kept inside EmailAccount's JSON signature column. It mirrors the
 * name, text and default flags of the mapped EmailAccountSignature.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [NotMapped]
    public class EmailSignature
    {
        public EmailSignature()
        {

        }


        public string Name { get; set; }
        public string Text { get; set; }
        public Boolean IsFirstDefault { get; set; }
        public Boolean IsSecondDefault { get; set; }
    }
}
