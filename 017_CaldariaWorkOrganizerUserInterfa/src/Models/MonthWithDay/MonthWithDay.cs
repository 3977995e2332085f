/*
 * Groups the presence time bookings of one month under its number and name.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Models.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using System.Collections.ObjectModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.MonthWithDay
{
    public class MonthWithDay : BaseViewModel, IMonthWithDay
    {
        public MonthWithDay() {
            // Creates the bookings collection up front, so it is never null on a new instance.
            this.PresenceTimeBookingModels = new ObservableCollection<PresenceTimeBookingModel>();
        }
        private string _monthName;
        public int MonthId { get; set; }
        public string MonthName 
        {
            get => _monthName;
            set
            {
                _monthName = value; this.OnPropertyChanged("MonthName");
            }
        }
        /// <summary>
        /// The setter signals nothing, so swapping in a new collection is not announced. Additions
        /// to the existing collection go through ObservableCollection's own events.
        /// </summary>
        public ObservableCollection<PresenceTimeBookingModel> PresenceTimeBookingModels { get; set; }
    }
}
