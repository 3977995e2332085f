namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// General settings of the calendar area. The view binds to it as its data context.
    /// </summary>
    public interface ICalendarGeneralSettingsVM
    {
    }
}
