/*
 * Builds a partial calendar view that forwards focus events of two text boxes to the concrete
 * CalendarVM and binds to it.
 */
using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar
{
	/// <summary>
	/// Interaction logic for CalendarViewPartialUC.xaml
	/// </summary>
	public partial class CalendarViewPartialUC : UserControl
	{
		// the constructor
		public CalendarViewPartialUC(ICalendarVM calendarVM)
		{
			InitializeComponent();
			// The cast throws InvalidCastException unless the view model is a CalendarVM, and the
			// wiring follows InitializeComponent because the boxes exist only after it.
			FindCalendarPersonTextBox.GotFocus += ((CalendarVM)calendarVM).GotFocusFinCalendarPerson;
			FilterName.GotFocus += ((CalendarVM)calendarVM).GotFocusFilterName;
			this.DataContext = calendarVM;
		}
	}
}
