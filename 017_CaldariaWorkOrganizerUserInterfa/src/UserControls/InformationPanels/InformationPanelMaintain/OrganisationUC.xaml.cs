using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMaintain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMaintain
{
    /// <summary>
    /// Interaction logic for OrganisationUC.xaml
    /// </summary>
    public partial class OrganisationUC : UserControl
    {
        /// <summary>
        /// The maintain panel's organisation view model is passed in and set as data context. Its
        /// ViewLoaded builds the team tree in TreeViewTeams of this control.
        /// </summary>
        public OrganisationUC(IOrganisationVM organisationVM)
        {
            InitializeComponent();
            TreeViewTeams.SelectedItemChanged += ((OrganisationVM)organisationVM).SelectedItemChanged;
            DataContext = organisationVM;
            Loaded += (sender, e) => organisationVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => organisationVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
