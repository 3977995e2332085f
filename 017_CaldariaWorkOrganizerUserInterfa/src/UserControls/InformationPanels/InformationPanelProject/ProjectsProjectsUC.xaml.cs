/*
 * Creates the control from markup, routes the name box's focus event to the concrete view model,
 * and binds it as data context. Team check boxes pass their selection change on to the TeamItem
 * they show.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaktionslogik für ProjectsProjectsUC.xaml
    /// </summary>
    public partial class ProjectsProjectsUC : UserControl
    {
        public ProjectsProjectsUC(IProjectsProjectsVM projectsProjectsVM)
        {
            InitializeComponent();
            // Requires the concrete ProjectsProjectsVM; any other implementation of the interface
            // fails this cast.
            FindTextBoxName.GotFocus += ((ProjectsProjectsVM)projectsProjectsVM).GotFocus;
            DataContext = projectsProjectsVM;
        }

        /// <summary>
        /// The sender must be a CheckBox whose DataContext is a TeamItem, or a cast throws; that
        /// item's handler receives the original sender and args.
        /// </summary>
        private void TeamItem_SelectedItemChanged(object sender, RoutedEventArgs e) => ((TeamItem)((CheckBox)sender).DataContext).SelectedItemChanged(sender, e);
    }
}
