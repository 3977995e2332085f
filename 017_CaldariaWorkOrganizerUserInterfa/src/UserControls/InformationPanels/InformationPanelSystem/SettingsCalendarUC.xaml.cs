/*
 * Builds the calendar settings panel from XAML and binds it to an ISettingsCalendarVM, an
 * interface taken from the calendar information-panel namespace even though the control sits with
 * the system panels.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for SettingsCalendarUC.xaml
    /// </summary>
    public partial class SettingsCalendarUC : UserControl
    {
        public SettingsCalendarUC(ISettingsCalendarVM settingsCalendaVM)
        {
            InitializeComponent();
            this.DataContext = settingsCalendaVM;
        }

    }
}
