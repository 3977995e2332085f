using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    public partial class ProjectsMyProjectsUC : UserControl
    {
        /// <summary>
        /// The view model comes in through the constructor, so the panel can only be created by a
        /// caller that supplies one.
        /// </summary>
        public ProjectsMyProjectsUC(IProjectsMyProjectsVM projectsMyProjectsVM)
        {
            InitializeComponent();
            DataContext = projectsMyProjectsVM;
        }
    }
}
