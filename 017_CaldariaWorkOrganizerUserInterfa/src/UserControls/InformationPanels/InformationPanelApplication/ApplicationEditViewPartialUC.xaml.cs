/*
 * Binds an edit view to the applications view model as its DataContext. Unlike the applications
 * view, it sends no load or unload commands to the model.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationEditViewPartialUC : UserControl
	{
        public ApplicationEditViewPartialUC(IApplicationApplicationsVM applicationApplicationsVM)
        {
            InitializeComponent();
            DataContext = applicationApplicationsVM;
        }		
	}
}
