/*
 * Builds its XAML and sets the injected view model as data context, with no event wiring.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaktionslogik für ProjectVersionsUC.xaml
    /// </summary>
    public partial class ProjectVersionsUC : UserControl
    {
        public ProjectVersionsUC(IProjectVersionsVM projectVersionsVM)
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model from here on.
            DataContext = projectVersionsVM;
        }
    }
}
