namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// Who may see or edit whose calendar. The view binds to it as its data context.
    /// </summary>
    public interface ICalendarPermissionsVM
    {
    }
}
