/*
 * Code-behind that makes the caller's view model the data context and forwards the control's load
 * and unload to that view model's commands.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationMyRequestsUC : UserControl
	{
        public ApplicationMyRequestsUC(IApplicationMyRequestsVM applicationMyRequestsVM)
        {
            InitializeComponent();
            DataContext = applicationMyRequestsVM;
            // Both the loaded and the unloaded command get this control as their parameter.
            Loaded += (sender, e) => applicationMyRequestsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => applicationMyRequestsVM.ViewUnloadedCommand.Execute(this);
        }
	}
}
