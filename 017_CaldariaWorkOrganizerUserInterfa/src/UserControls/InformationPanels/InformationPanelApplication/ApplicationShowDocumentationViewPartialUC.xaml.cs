/*
 * Code-behind for a partial view that uses a caller-supplied applications view model as its data
 * context; it runs no command when it is loaded or unloaded.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication
{
    public partial class ApplicationShowDocumentationViewPartialUC : UserControl
	{
        public ApplicationShowDocumentationViewPartialUC(IApplicationApplicationsVM applicationApplicationsVM)
        {
            InitializeComponent();
            DataContext = applicationApplicationsVM;
        }
	}
}
