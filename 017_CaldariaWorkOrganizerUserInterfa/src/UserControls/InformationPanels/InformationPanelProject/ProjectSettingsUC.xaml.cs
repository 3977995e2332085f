/*
 * Builds the project settings panel by loading its XAML and making the supplied settings view
 * model the source for every binding in it.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaction logic for ProjectSettingsUC.xaml
    /// </summary>
    public partial class ProjectSettingsUC : UserControl
    {
        public ProjectSettingsUC(IProjectSettingsVM projectSettingsVM)
        {
            this.InitializeComponent();
            DataContext = projectSettingsVM;
        }
    }
}
