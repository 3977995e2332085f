/*
 * Shows the project dashboard view, binds it to the injected my-projects view model, and sends the
 * document tree's selection changes to that view model's handler.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaction logic for ProjectDashboardUC.xaml
    /// </summary>
    public partial class ProjectDashboardUC : UserControl
    {
        #region public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectDashboardUC(IProjectsMyProjectsVM projectsMyProjectsVM)
        {
            InitializeComponent();
            // The handler is reached through a cast, so the argument must be the concrete
            // ProjectsMyProjectsVM (anything else throws InvalidCastException). This runs after
            // InitializeComponent, which creates TreeViewDocuments.
            TreeViewDocuments.SelectedItemChanged += ((ProjectsMyProjectsVM)projectsMyProjectsVM).SelectedItemChanged;
            DataContext = projectsMyProjectsVM;
        }

        #endregion public Constructors
    }
}
