namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// The calendar: meetings with their guests, rooms, reminders and attachments, the calendar and planning views. The calendar view, its two partial views and the calendar window bind to it as their data context.
    /// </summary>
    public interface ICalendarVM
    {
    }
}
