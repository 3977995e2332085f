/*
 * Takes the my-projects view model as data context and forwards the document tree's selection
 * changes to that view model's handler; no load or unload commands are invoked.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaktionslogik für ProjectSupportUC.xaml
    /// </summary>
    public partial class ProjectSupportUC : UserControl
    {
        public ProjectSupportUC(IProjectsMyProjectsVM projectsMyProjectsVM)
        {
            InitializeComponent();
            // Requires the concrete ProjectsMyProjectsVM type; otherwise the cast throws and
            // construction fails.
            TreeViewDocuments.SelectedItemChanged += ((ProjectsMyProjectsVM)projectsMyProjectsVM).SelectedItemChanged;
            DataContext = projectsMyProjectsVM;
        }
    }
}
