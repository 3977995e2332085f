/*
 * Builds a panel whose team tree and text fields pass their selection and focus events to one
 * shared view model, which also becomes the data context, so that view model handles both the
 * event-driven and the bound behaviour.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Interaction logic for ProjectHelpDeskUC.xaml
    /// </summary>
    public partial class ProjectHelpDeskUC : UserControl
    {
        public ProjectHelpDeskUC(IProjectsMyProjectsVM projectsMyProjectsVM)
        {
            // Must run first, because the named controls stay null until the XAML is loaded.
            InitializeComponent();
            // Each subscription casts to the concrete view model, so any other implementation of
            // the interface throws InvalidCastException here.
            TreeViewTeams.SelectedItemChanged += ((ProjectsMyProjectsVM)projectsMyProjectsVM).TeamSelectedItemChanged;
            FindProjectTextBox.GotFocus += ((ProjectsMyProjectsVM)projectsMyProjectsVM).GotFocusFindProject;
            SupportTITLE.GotFocus += ((ProjectsMyProjectsVM)projectsMyProjectsVM).GotFocusSupportTITLETextChanged;
            SupportTITLE.LostFocus += ((ProjectsMyProjectsVM)projectsMyProjectsVM).LostFocusSupportTITLE;
            FindSupport.GotFocus += ((ProjectsMyProjectsVM)projectsMyProjectsVM).GotFocusFindSupport;

            DataContext = projectsMyProjectsVM;
        }
    }
}
