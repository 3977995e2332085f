/*
 * Binds a view to the eye-saver view model as its DataContext. It forwards the control's Loaded
 * and Unloaded events to the model's commands, passing the control itself as the parameter.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationEyeSaverUC : UserControl
	{

        public ApplicationEyeSaverUC(IApplicationEyeSaverVM applicationEyeSaverVM)
        {
            InitializeComponent();
            DataContext = applicationEyeSaverVM;
            Loaded += (sender, e) => applicationEyeSaverVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => applicationEyeSaverVM.ViewUnloadedCommand.Execute(this);
        }
	}
}
