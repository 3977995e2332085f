/*
 * Shows a planning report bound to the projects view model and lets that model react when
 * FindRaport gains focus.
 */
namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{

    using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
    using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;

    using System.Windows;
    using System.Windows.Controls;

    public partial class ProjectPlanningReportUC : UserControl
    {
        public ProjectPlanningReportUC(IProjectsMyProjectsVM projectsMyProjectsVM)
        {
            InitializeComponent();
            // This runs after InitializeComponent, which creates FindRaport; the cast requires a
            // ProjectsMyProjectsVM instance.
            FindRaport.GotFocus += ((ProjectsMyProjectsVM)projectsMyProjectsVM).GotFocusFindRaport;
            DataContext = projectsMyProjectsVM;
        }
    }
}
