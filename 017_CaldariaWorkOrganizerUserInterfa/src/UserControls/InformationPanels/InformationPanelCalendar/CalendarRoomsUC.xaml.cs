/*
 * Hosts a rooms panel whose XAML bindings read from the rooms view model passed in.
 */
using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar
{
	/// <summary>
	/// Interaction logic for CalendarRoomsUC.xaml
	/// </summary>
	public partial class CalendarRoomsUC : UserControl
	{
		// the constructor
		public CalendarRoomsUC(ICalendarRoomsVM calendarRoomsVM)
		{
			InitializeComponent();
			// Child elements inherit this, so the whole panel binds to one view model.
			this.DataContext = calendarRoomsVM;
		}

	}
}
