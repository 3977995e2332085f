/*
 * Code-behind for a view with no logic of its own: the injected view model becomes the data
 * context and receives the control as the parameter of its loaded and unloaded commands.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationRequestsToMeUC : UserControl
	{
        public ApplicationRequestsToMeUC(IApplicationRequestsToMeVM applicationRequestsToMeVM)
        {
            InitializeComponent();
            DataContext = applicationRequestsToMeVM;
            Loaded += (sender, e) => applicationRequestsToMeVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => applicationRequestsToMeVM.ViewUnloadedCommand.Execute(this);
        }
	}
}
