/*
 * Shows the binder panel in a window by resolving its view model from the container and passing it
 * to a new user control that becomes the window content.
 */
using System.Windows;
using Autofac;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.Windows
{
    public partial class BinderWindow : Window
    {
        public BinderWindow(IComponentContext container)
        {
            InitializeComponent();
            IBindersMyBindersVM vm = null;
            // A null container skips resolution, so the control is given a null view model.
            if (container != null)
                vm = container.Resolve<IBindersMyBindersVM>();
            BindersMyBindersUC infoContent = new BindersMyBindersUC(vm);
            MainContentControl.Content = infoContent;
        }
    }
}
