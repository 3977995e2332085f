/*
 * Builds the control from its markup and sets the received view model as data context, leaving all
 * displayed content to bindings against it.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaktionslogik für ProjectsMyRequestsUC.xaml
    /// </summary>
    public partial class ProjectsMyRequestsUC : UserControl
    {
        public ProjectsMyRequestsUC(IProjectMyRequestsVM projectsMyRequestsVM)
        {
            InitializeComponent();
            DataContext = projectsMyRequestsVM;
        }
    }
}
