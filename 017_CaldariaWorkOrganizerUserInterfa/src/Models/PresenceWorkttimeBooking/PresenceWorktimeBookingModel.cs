/*
 * Represents one work-time booking entry with duration, description, booking type, team,
 * Costtrager and work system, each paired with a read-only display text. Each notifying setter
 * ignores an unchanged value. When the value changes, the setter also raises its paired text
 * property, so bound labels update together.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.UserInterface.Common;

namespace Caldaria.WorkOrganizer.UserInterface.Models.PresenceWorkttimeBooking;
using Costtrager = CommonLayout.Database.Models.Costtrager;
using Team = CommonLayout.Database.Models.Team;

public class PresenceWorktimeBookingModel : BaseViewModel
{
    private long _durationInMinutes;
    private string _description;
    private BookingTimeType _type;
    private Team _team;
    private Costtrager _costtrager;
    private WorkSystemType _workSystem;

    public PresenceWorktimeBookingModel()
    {
    }

    public long ID { get; set; }

    public long DurationInMinutes
    {
        get => _durationInMinutes;

        set
        {
            if (value == _durationInMinutes)
            { return; }

            _durationInMinutes = value;
            OnPropertyChanged(nameof(DurationInMinutes));
            // Duration is formatted from these minutes, so it is raised too.
            OnPropertyChanged(nameof(Duration));
        }
    }

    /// <summary>
    /// Computed on each read from DurationInMinutes, which is narrowed to int for the helper call.
    /// </summary>
    public string Duration => StringOperationHelper.GetTimeFormatFromMinutes((int)DurationInMinutes, false);

    public string Description
    {
        get => _description;
        set
        {
            if (value == _description)
            { return; }

            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public BookingTimeType Type
    {
        get => _type;
        set
        {
            if (value == _type)
            { return; }

            _type = value;
            OnPropertyChanged(nameof(Type));
            OnPropertyChanged(nameof(TypeString));
        }
    }

    /// <summary>
    /// Looked up through Helper.GetDescriptionFromEnumValue on every read, so it always matches
    /// Type.
    /// </summary>
    public string TypeString => Helper.GetDescriptionFromEnumValue(Type, typeof(BookingTimeType));

    public Team Team
    {
        get => _team;

        set
        {
            // The check uses ==, so assigning the same Team instance again raises nothing.
            if (value == _team)
            { return; }

            _team = value;
            OnPropertyChanged(nameof(Team));
            OnPropertyChanged(nameof(TeamText));
        }
    }

    /// <summary>
    /// A null Team shows as an empty string instead of being dereferenced.
    /// </summary>
    public string TeamText => Team != null ? Team.Name : "";

    public Costtrager Costtrager {
        get => _costtrager;

        set
        {
            if (value == _costtrager)
            { return; }

            _costtrager = value;
            OnPropertyChanged(nameof(Costtrager));
            OnPropertyChanged(nameof(CosttragerText));
        }
    }

    /// <summary>
    /// Same empty-string rule as TeamText, applied to a null Costtrager.
    /// </summary>
    public string CosttragerText => Costtrager != null ? Costtrager.Name : "";

    public WorkSystemType WorkSystem
    {
        get => _workSystem;

        set
        {
            if (value == _workSystem)
            { return; }

            _workSystem = value;
            OnPropertyChanged(nameof(WorkSystem));
            OnPropertyChanged(nameof(WorkSystemText));
        }
    }

    /// <summary>
    /// Like TypeString, this is resolved from the enum's description on every read.
    /// </summary>
    public string WorkSystemText => Helper.GetDescriptionFromEnumValue(WorkSystem, typeof(WorkSystemType));
 
    public int Index { get; internal set; }
}
