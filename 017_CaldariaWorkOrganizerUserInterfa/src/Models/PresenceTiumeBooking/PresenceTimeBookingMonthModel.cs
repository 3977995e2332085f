/*
 * Holds one month's summary figures: work time that should be done, automatic and manual work and
 * meeting time, and a presence type. Only DateToday raises PropertyChanged, and only when the new
 * value differs, so later changes to the other properties are not announced to bindings.
 */
using System;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking
{
    public class PresenceTimeBookingMonthModel : BaseViewModel
    {
        private DateTime _dateToday;

        public int WorktimeShouldBe { get; set; }
        public int WorktimeIsAutomatic { get; set; }
        public int MeetingTimeAutomatic { get; set; }
        public PresenceType PresenceType { get; set; }
        public DateTime DateToday
        {
            get => _dateToday;
            set
            {
                if (value == _dateToday)
                { return; }

                _dateToday = value;
                OnPropertyChanged(nameof(DateToday));
            }
        }
        public int WorktimeIsManual { get; set; }
        public int MeetingTimeManual { get; set; }

        public PresenceTimeBookingMonthModel()
        {
        }
    }
}
