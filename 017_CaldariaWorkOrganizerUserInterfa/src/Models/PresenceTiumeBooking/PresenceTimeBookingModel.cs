/*
 * Holds one day of a presence and time-booking view: whether and how the person was present, that
 * day's work-time bookings, and several automatic and manual time figures. IsVisible,
 * PresenceModelType and ToolTip notify only on a real change, other setters notify on every
 * assignment, and the many plain auto-properties notify nothing. Derived flags are computed on
 * read. Only DateTodayShortDayName is raised by its source property, and WorkTimeBookingIsSet
 * needs Refresh.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;

public class PresenceTimeBookingModel : BaseViewModel
{
    private bool _isVisible;
    private PresenceType _presenceType;
    private PresenceModelType _presenceModelType;
    private string _toolTip;
    private bool? _wasPresent;
    private bool _isSelected;
    private bool _absenceIsConfirmed;
    private DateTime _dateToday;
    private bool? _wasPresentDisableOrEnable;
    private bool _isOutsideCompany;
    private int _worktimeDayIsManualFreeDay;
    private int _meetingTimeDayManualFreeDay;

    public PresenceTimeBookingModel()
    {
    }

    public bool IsVisible
    {
        get => _isVisible;

        set
        {
            if (value == _isVisible)
            { return; }

            _isVisible = value;
            OnPropertyChanged(nameof(IsVisible));
        }
    }

    public string Name { get; set; }

    public PresenceModelType PresenceModelType
    {
        get => _presenceModelType;

        set
        {
            if (value == _presenceModelType)
            { return; }

            _presenceModelType = value;
            OnPropertyChanged(nameof(PresenceModelType));
        }
    }

    public PresenceType PresenceType
    {
        get => _presenceType;

        set
        {
            // Unlike IsVisible or ToolTip, this setter raises PropertyChanged even when the same
            // value is assigned again.
            _presenceType = value;
            OnPropertyChanged(nameof(PresenceType));
        }
    }

    public string ToolTip
    {
        get => _toolTip;
        set
        {
            if (value == _toolTip)
            { return; }

            _toolTip = value;
            OnPropertyChanged(nameof(ToolTip));
        }
    }

    public bool? WasPresent
    {
        get => _wasPresent;

        set
        {
            _wasPresent = value;
            OnPropertyChanged(nameof(WasPresent));
        }
    }

    /// <summary>
    /// PresenceType.Present, PresenceType.Vacation, PresenceType.Illness, PresenceType.SpecialLeave, PresenceType.Holiday
    /// </summary>
    public bool? WasPresentDisableOrEnable
    {
        // A null or false WasPresent gives false whatever the type. With WasPresent true, only the
        // five listed types give true and any other type gives false. Neither the WasPresent
        // setter nor the PresenceType setter raises a notification for this property.
        get
        {
            if (WasPresent.HasValue && WasPresent.Value && (PresenceType == PresenceType.Present ||
                                                 PresenceType == PresenceType.Vacation ||
                                                 PresenceType == PresenceType.Illness ||
                                                 PresenceType == PresenceType.SpecialLeave ||
                                                 PresenceType == PresenceType.Holiday))

                return true;

            return false;
        }
    }

    public bool AbsenceIsConfirmed
    {
        get => _absenceIsConfirmed;
        set
        {
            _absenceIsConfirmed = value;
            OnPropertyChanged(nameof(AbsenceIsConfirmed));
        }
    }

    /// <summary>
    /// This is true only when WasPresent is true and the booking collection holds at least one
    /// entry. For example, WasPresent true with a null or empty collection gives false.
    /// </summary>
    public bool WorkTimeBookingIsSet => WasPresent.HasValue && WasPresent.Value && PresenceWorkTimeBookings != null && PresenceWorkTimeBookings.Count > 0;
    /// <summary>
    /// Call this after changing WasPresent or PresenceWorkTimeBookings. Neither setter raises a
    /// notification for WorkTimeBookingIsSet, and this class does not observe the collection.
    /// </summary>
    public void Refresh()
    {
        OnPropertyChanged(nameof(WorkTimeBookingIsSet));
    }

    public double LastActiveInMinutes { get; set; }

    public int DayNumber { get; set; }
    public DateTime? FirstActiveDateTime { get; set; }

    public DateTime DateToday
    {
        get => _dateToday;
        set
        {
            _dateToday = value;
            OnPropertyChanged(nameof(DateToday));
            // The short day name derives from DateToday, so it is raised alongside it.
            OnPropertyChanged(nameof(DateTodayShortDayName));
        }
    }

    public string DateTodayShortDayName
    {
        get
        {
            // The "ddd" abbreviation follows the current culture. The substring caps it at three
            // characters, so a four-character abbreviation keeps its first three and a shorter one
            // is left whole.
            var dayName = DateToday.ToString("ddd");
            return dayName.Substring(0, Math.Min(3, dayName.Length));
        }
    }
    public long ActiveTimeInMinutes { get; set; }
    public DateTime? LastActiveDateTime { get; set; }
    public ICollection<PresenceWorkTimeBooking> PresenceWorkTimeBookings { get; set; }
    /// <summary>
    /// This internal setter, and those of the following properties, let only code in this assembly
    /// assign the booking record, work start and finish, and the free-day flag.
    /// </summary>
    public PresenceTimeBooking PresenceTimeBooking { get; internal set; }
 
    public DateTime StartWork { get; internal set; }
    public DateTime FinishWork { get; internal set; }
    public bool IsFreeDay { get; internal set; }
    /// <summary>
    /// This is recomputed on every read as the negation of IsFreeDay, and no notification is raised
    /// for either property.
    /// </summary>
    public bool IsNotFreeDay => !IsFreeDay;

    public bool UpsanceTypeIsNotVisible { get; set; }


    #region IsSelected
    public bool IsSelected
    {
        get => _isSelected;

        set
        {
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }
    }
    #endregion

    public int WorktimeDayShouldBe { get; set; }
    public int WorktimeDayIsAutomatic { get; set; }
    public int MeetingTimeDayAutomatic { get; set; }
    public PresenceType PresenceTypeDayAutomatic { get; set; }

    public int WorktimeDayIsManual { get; set; }
    /// <summary>
    /// Unlike the neighbouring manual and automatic figures, this property and
    /// MeetingTimeDayManualFreeDay raise PropertyChanged on every assignment.
    /// </summary>
    public int WorktimeDayIsManualFreeDay
    {
        get => _worktimeDayIsManualFreeDay;

        set
        {
            _worktimeDayIsManualFreeDay = value;
            OnPropertyChanged(nameof(WorktimeDayIsManualFreeDay));
        }
    }
    public int MeetingTimeDayManual { get; set; }
    public int MeetingTimeDayManualFreeDay
    {
        get => _meetingTimeDayManualFreeDay;

        set
        {
            _meetingTimeDayManualFreeDay = value;
            OnPropertyChanged(nameof(MeetingTimeDayManualFreeDay));
        }
    }
    public int PauseTimeDayManual { get; set; }
}
