/*
 * Builds the control from its markup, then assigns the given view model as data context so the
 * markup's bindings resolve against it.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaktionslogik für ProjectsRequestsToMeUC.xaml
    /// </summary>
    public partial class ProjectsRequestsToMeUC : UserControl
    {
        public ProjectsRequestsToMeUC(IProjectRequestsToMeVM projectsRequestsToMeVM)
        {
            InitializeComponent();
            DataContext = projectsRequestsToMeVM;
        }
    }
}
