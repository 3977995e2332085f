/*
 * Hosts a calendar general settings panel, taking its view model through the constructor and
 * making it the binding source.
 */
using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar
{
	/// <summary>
	/// Interaction logic for CalendarGeneralSettingsUC.xaml
	/// </summary>
	public partial class CalendarGeneralSettingsUC : UserControl
	{
		// the constructor
		public CalendarGeneralSettingsUC(ICalendarGeneralSettingsVM calendarGeneralSettingsVM)
		{
			InitializeComponent();
			// Bindings with no explicit source fall back to this DataContext.
			this.DataContext = calendarGeneralSettingsVM;
		}

	}
}
