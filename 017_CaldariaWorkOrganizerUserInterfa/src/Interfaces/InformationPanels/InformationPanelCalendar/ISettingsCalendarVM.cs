namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// System settings of the calendar. The view binds to it as its data context.
    /// </summary>
    public interface ISettingsCalendarVM
    {
    }
}
