using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar
{
	/// <summary>
	/// Interaction logic for CalendarUC.xaml
	/// </summary>
	public partial class CalendarUC : UserControl
	{
		// the constructor 
		public CalendarUC(ICalendarVM calendarVM)
		{
			// Build the main calendar layout before binding it.
			InitializeComponent();
			// The injected calendar view model is the binding source for the whole panel.
			this.DataContext = calendarVM;
		}
	}
}
