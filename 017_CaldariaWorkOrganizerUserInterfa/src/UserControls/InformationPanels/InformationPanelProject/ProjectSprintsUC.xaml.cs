/*
 * Builds the control from its markup, then binds the injected view model as data context.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaktionslogik für ProjectSprintsUC.xaml
    /// </summary>
    public partial class ProjectSprintsUC : UserControl
    {
        public ProjectSprintsUC(IProjectSprintsVM projectSprintsVM)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so bindings declared in the markup resolve
            // against this view model.
            DataContext = projectSprintsVM;
        }
    }
}
