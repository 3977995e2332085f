/*
 * Code-behind for a view bound to the view model it is constructed with; loading and unloading the
 * control run that view model's matching commands, each given the control itself.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationNotificationUC : UserControl
	{
        public ApplicationNotificationUC(IApplicationNotificationVM applicationNotificationVM)
        {
            InitializeComponent();
            DataContext = applicationNotificationVM;
            Loaded += (sender, e) => applicationNotificationVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => applicationNotificationVM.ViewUnloadedCommand.Execute(this);
        }
	}
}
