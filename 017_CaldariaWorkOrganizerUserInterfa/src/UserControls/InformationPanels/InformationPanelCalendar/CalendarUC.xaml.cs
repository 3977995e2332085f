/*
 * Builds the main calendar panel, hooking focus and mouse events of named controls to handlers on
 * the concrete CalendarVM before making it the binding source.
 */
using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar;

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
			InitializeComponent();
			// The cast needs the argument to be a CalendarVM; any other ICalendarVM throws
			// InvalidCastException here.
			FindTextBoxName.GotFocus += ((CalendarVM)calendarVM).GotFocus;
			CurrentMeetingFromDate.LostFocus += ((CalendarVM)calendarVM).LostFocusCurrentMeetingFromDate;
			// Preview events tunnel, so the view model sees presses and moves on MeetingsGrid
			// before its child controls do.
			MeetingsGrid.PreviewMouseLeftButtonDown += ((CalendarVM)calendarVM).List_PreviewMouseLeftButtonDown;
			MeetingsGrid.PreviewMouseMove += ((CalendarVM)calendarVM).ListBox_PreviewMouseMove;
			this.DataContext = calendarVM;
		}
	}
}
