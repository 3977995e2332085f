namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// Contacts of the calendar area. The view binds to it as its data context.
    /// </summary>
    public interface ICalendarContactsVM
    {
    }
}
