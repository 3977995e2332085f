/*
 * Shows a document tree bound to the projects view model and passes the tree's selection changes
 * to that model's handler.
 */
namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{

    using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
    using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ProjectMyWorkspaceUC : UserControl
    {
        public ProjectMyWorkspaceUC(IProjectsMyProjectsVM projectsMyProjectsVM)
        {
            InitializeComponent();
            // The cast needs the concrete ProjectsMyProjectsVM, so any other implementation throws
            // InvalidCastException here.
            TreeViewDocuments.SelectedItemChanged += ((ProjectsMyProjectsVM)projectsMyProjectsVM).SelectedItemChanged;
            DataContext = projectsMyProjectsVM;
        }
    }
}
