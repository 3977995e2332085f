using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaktionslogik für ProjectsProjectsUC.xaml
    /// </summary>
    public partial class ProjectsProjectsUC : UserControl
    {
        public ProjectsProjectsUC(IProjectsProjectsVM projectsProjectsVM)
        {
            InitializeComponent();
            // If a null view model is passed, the bindings find no source and the list stays
            // empty.
            DataContext = projectsProjectsVM;
        }
    }
}
