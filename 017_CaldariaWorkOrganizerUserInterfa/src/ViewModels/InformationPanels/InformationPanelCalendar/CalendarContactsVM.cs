using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// Data context of the calendar's contacts panel, which the calendar view model opens with a freshly resolved instance on each click.
    /// </summary>
    internal class CalendarContactsVM : ICalendarContactsVM
    {
    }
}
