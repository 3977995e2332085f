/*
 * Describes one free day with its year, date and description, and formats the date as long and
 * short text.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.FreeDay
{
    public class FreeDayModel : BaseViewModel
    {
        public FreeDayModel() { }
        public long ID { get; set; }
        public int Year { get; set; }
        public string YearText { get; set; }
        public DateTime FreeDayDate { get; set; }
        public string FreeDayDateText
        {
            // Both date texts are built from FreeDayDate on each read, using the current culture's
            // long and short patterns. FreeDayDate is an auto-property, so setting it signals no
            // change for them.
            get => FreeDayDate.ToLongDateString();
        }
        public string FreeDayDateShortText
        {
            get => FreeDayDate.ToShortDateString();
        }
        public string Description { get; set; }
        public int Index { get; internal set; }
    }
}
