/*
 * Creates the control from markup, then wires element events directly to handlers on the view
 * model before binding it as data context. Focus on the search boxes, tree selection changes, and
 * drag-enter and drop on the attachment list are therefore handled in the view model.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    public partial class ProjectsMyProjectsUC : UserControl
    {
        public ProjectsMyProjectsUC(IProjectsMyProjectsVM projectsMyProjectsVM)
        {
            InitializeComponent();
            // Each handler needs the concrete ProjectsMyProjectsVM, so any other
            // IProjectsMyProjectsVM implementation throws InvalidCastException here.
            FindTasksTextBox.GotFocus += ((ProjectsMyProjectsVM)projectsMyProjectsVM).GotFocus;
            FilterName.GotFocus += ((ProjectsMyProjectsVM)projectsMyProjectsVM).GotFocusFilterName;
            TreeViewDocuments.SelectedItemChanged += ((ProjectsMyProjectsVM)projectsMyProjectsVM).SelectedItemChanged;
            AttachmentListView.DragEnter += ((ProjectsMyProjectsVM)projectsMyProjectsVM).TextBox_DragEnter;
            AttachmentListView.Drop += ((ProjectsMyProjectsVM)projectsMyProjectsVM).TextBox_Drop;
            DataContext = projectsMyProjectsVM;
        }
    }
}
