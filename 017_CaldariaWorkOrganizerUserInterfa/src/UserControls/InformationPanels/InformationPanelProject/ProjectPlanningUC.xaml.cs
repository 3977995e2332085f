/*
 * Builds the project planning panel by loading its XAML, then sends the document tree's selection
 * changes to the supplied view model, which also becomes the binding source.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaction logic for ProjectPlanningUC.xaml
    /// </summary>
    public partial class ProjectPlanningUC : UserControl
    {
        public ProjectPlanningUC(IProjectsMyProjectsVM projectsMyProjectsVM)
        {
            this.InitializeComponent();
            // The cast needs the concrete ProjectsMyProjectsVM, so any other implementation of the
            // interface throws InvalidCastException; TreeViewDocuments exists only after
            // InitializeComponent has run.
            TreeViewDocuments.SelectedItemChanged += ((ProjectsMyProjectsVM)projectsMyProjectsVM).SelectedItemChanged;
            DataContext = projectsMyProjectsVM;
        }

    }
}
