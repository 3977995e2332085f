/*
 * Holds a named calendar filter with the IDs of the selected calendar persons; only the name
 * raises change notifications, and only when it actually changes.
 */
using System.Collections.Generic;


using System.Globalization;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;


namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
    public class CalendarFilter : BaseViewModel
    {
        
        private string _filterName;

        public CalendarFilter()
        {

            // The list starts empty so callers can add IDs without a null check; editing or
            // replacing the list raises no notification.
            SelectedCalendarPersons = new List<long>();
        }


        public string FilterName
        {
            get { return _filterName; }
            set
            {
                if (value == _filterName)
                    return;

                _filterName = value;
                OnPropertyChanged(nameof(FilterName));
            }
        }

        public List<long> SelectedCalendarPersons { get; set; }

    }
}
