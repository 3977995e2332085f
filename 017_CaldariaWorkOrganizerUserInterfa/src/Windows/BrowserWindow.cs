/*
 * Shows the browser panel in a window by resolving its view model from the container and wrapping
 * it in a user control placed as content.
 */
using System.Windows;
using Autofac;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBrowser;

namespace Caldaria.WorkOrganizer.UserInterface.Windows
{
    public partial class BrowserWindow : Window
    {
        public BrowserWindow(IComponentContext container)
        {
            // This runs first because it creates MainContentControl from the XAML, and that field
            // is used below.
            InitializeComponent();
            IBrowserVM vm = null;
            if (container != null)
                vm = container.Resolve<IBrowserVM>();
            BrowserUC infoContent = new BrowserUC(vm);
            MainContentControl.Content = infoContent;
            
        }
    }
}
