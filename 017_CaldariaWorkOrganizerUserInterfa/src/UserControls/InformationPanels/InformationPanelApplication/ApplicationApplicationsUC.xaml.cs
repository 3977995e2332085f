/*
 * Hosts a view for the applications view model: the injected model becomes the DataContext and
 * receives the control's load and unload events.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationApplicationsUC : UserControl
	{
        public ApplicationApplicationsUC(IApplicationApplicationsVM applicationApplicationsVM)
        {
            // InitializeComponent runs first so the elements defined in XAML exist before the
            // DataContext is set.
            InitializeComponent();
            DataContext = applicationApplicationsVM;
            // Each load or unload passes this control as the command parameter, so the model sees
            // which view is attaching or detaching.
            Loaded += (sender, e) => applicationApplicationsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => applicationApplicationsVM.ViewUnloadedCommand.Execute(this);
        }		
	}
}
