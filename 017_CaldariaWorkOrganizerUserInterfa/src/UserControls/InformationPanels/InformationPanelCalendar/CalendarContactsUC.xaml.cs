/*
 * Hosts a contacts panel whose XAML bindings read from the view model passed into the constructor.
 */
using System.Windows.Controls;

using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar
{
	/// <summary>
	/// Interaction logic for CalendarContactsUC.xaml
	/// </summary>
	public partial class CalendarContactsUC : UserControl
	{
		// the constructor
		public CalendarContactsUC(ICalendarContactsVM calendarContactsVM)
		{
			InitializeComponent();

			// Set after InitializeComponent so the loaded bindings resolve against this view
			// model.
			this.DataContext = calendarContactsVM;
		}
	}
}
