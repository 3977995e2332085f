/*
 * The view model is the data context and receives Loaded and Unloaded through its view commands.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Interaktionslogik für OrganisationUC.xaml
    /// </summary>
    public partial class OrganisationUC : UserControl
    {
        public OrganisationUC(IOrganisationVM organisationVM)
        {
            InitializeComponent();
            DataContext = organisationVM;
            Loaded += (sender, e) => organisationVM.ViewLoadedCommand.Execute(this);
            // The command property is read when the event fires, so a null command throws at
            // unload time rather than during construction.
            Unloaded += (sender, e) => organisationVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
