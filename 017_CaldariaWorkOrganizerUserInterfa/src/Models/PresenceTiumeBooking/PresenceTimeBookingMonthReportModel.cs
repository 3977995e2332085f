/*
 * Describes one monthly report row by ID, lock state and date, with Year and the culture's full
 * month name ("MMMM") derived from Date on each read.
 */
using System;
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;

public class PresenceTimeBookingMonthReportModel : BaseViewModel
{
    private DateTime _date;

    public long ID { get; set; }
    public bool? IsLocked { get; set; }
    public int Year => Date.Year;

    public string Month => Date.ToString("MMMM");

    public DateTime Date
    {
        get => _date;
        set
        {
            if (value == _date)
            { return; }

            _date = value;
            OnPropertyChanged(nameof(Date));
            // Year also derives from Date but is not raised here.
            OnPropertyChanged(nameof(Month));
        }
    }

    public PresenceTimeBookingMonthReportModel()
    {
    }
}
