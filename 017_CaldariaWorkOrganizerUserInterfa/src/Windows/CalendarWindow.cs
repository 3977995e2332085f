/*
 * Shows the calendar panel in a window: the container supplies the view model, which feeds a new
 * user control set as the window content.
 */
using System.Windows;
using Autofac;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.Windows
{
    public partial class CalendarWindow : Window
    {
        public CalendarWindow(IComponentContext container)
        {
            InitializeComponent();
            ICalendarVM vm = null;
            // Autofac's Resolve throws if ICalendarVM is not registered. Only a null container is
            // tolerated here.
            if (container != null)
                vm = container.Resolve<ICalendarVM>();
            CalendarUC infoContent = new CalendarUC(vm);
            MainContentControl.Content = infoContent;
            
        }
    }
}
