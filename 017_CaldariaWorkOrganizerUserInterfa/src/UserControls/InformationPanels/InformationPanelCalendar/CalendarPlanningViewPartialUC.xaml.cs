/*
 * Shows a planning view bound to a calendar view model, with no event wiring in code.
 */
using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar
{
	/// <summary>
	/// Interaction logic for CalendarPlanningViewPartialUC.xaml
	/// </summary>
	public partial class CalendarPlanningViewPartialUC : UserControl
	{
		// the constructor
		public CalendarPlanningViewPartialUC(ICalendarVM calendarVM)
		{
			InitializeComponent();
			// Children inherit this value, so every binding in the view reads this view model.
			this.DataContext = calendarVM;
		}
	}
}
