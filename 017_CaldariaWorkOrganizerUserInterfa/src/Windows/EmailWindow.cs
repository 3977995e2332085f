/*
 * Shows the email panel in a window by resolving its view model from the container and passing it
 * to a new user control set as content.
 */
using System.Windows;
using Autofac;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.Windows
{
    public partial class EmailWindow : Window
    {
        public EmailWindow(IComponentContext container)
        {
            InitializeComponent();
            IEmailVM vm = null;
            // Without a container the view model stays null, and the control is still built with
            // it.
            if (container != null)
                vm = container.Resolve<IEmailVM>();
            EmailUC infoContent = new EmailUC(vm);
            MainContentControl.Content = infoContent;
        }
    }
}
