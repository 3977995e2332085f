/*
 * Hosts a permissions panel and binds its XAML to the permissions view model supplied by the
 * caller.
 */
using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar
{
	/// <summary>
	/// Interaction logic for CalendarPermissionsUC.xaml
	/// </summary>
	public partial class CalendarPermissionsUC : UserControl
	{
		// the constructor
		public CalendarPermissionsUC(ICalendarPermissionsVM calendarPermissionsVM)
		{
			InitializeComponent();
			// Child elements inherit this DataContext, so the whole panel shares one view model.
			this.DataContext = calendarPermissionsVM;
		}
	}
}
