/*
 * Code-behind that binds the view to the view model passed in and runs that view model's loaded
 * command once the control is shown.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationSettingsUC : UserControl
	{
        public ApplicationSettingsUC(IApplicationSettingsVM applicationSettingsVM)
        {
            InitializeComponent();
            DataContext = applicationSettingsVM;
            Loaded += (sender, e) => applicationSettingsVM.ViewLoadedCommand.Execute(this);
            // Unloaded is paired with Loaded, so the view model is also told, with the same
            // control, when it leaves the tree.
            Unloaded += (sender, e) => applicationSettingsVM.ViewUnloadedCommand.Execute(this);
        }
	}
}
