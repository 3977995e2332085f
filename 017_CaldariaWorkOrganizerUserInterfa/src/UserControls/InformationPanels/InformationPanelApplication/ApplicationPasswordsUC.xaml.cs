/*
 * Code-behind binding the view to a caller-supplied view model; WPF may raise Loaded and Unloaded
 * again whenever the control leaves and rejoins the visual tree, so both commands can run more
 * than once.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationPasswordsUC : UserControl
	{
        public ApplicationPasswordsUC(IApplicationPasswordsVM applicationPasswordsVM)
        {
            InitializeComponent();
            DataContext = applicationPasswordsVM;
            Loaded += (sender, e) => applicationPasswordsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => applicationPasswordsVM.ViewUnloadedCommand.Execute(this);
        }
	}
}
