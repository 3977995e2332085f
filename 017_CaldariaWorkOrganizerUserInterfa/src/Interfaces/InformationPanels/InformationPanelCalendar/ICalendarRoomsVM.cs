namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// Rooms that meetings can book. The view binds to it as its data context.
    /// </summary>
    public interface ICalendarRoomsVM
    {
    }
}
