/*
 * Hosts a notes panel whose XAML bindings draw on the notes view model passed in.
 */
using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar
{
	/// <summary>
	/// Interaction logic for CalendarNotesUC.xaml
	/// </summary>
	public partial class CalendarNotesUC : UserControl
	{
		// the constructor
		public CalendarNotesUC(ICalendarNotesVM calendarNotesVM)
		{
			InitializeComponent();
			// Until this runs, bindings without an explicit source have nothing to read.
			this.DataContext = calendarNotesVM;
		}
	}
}
