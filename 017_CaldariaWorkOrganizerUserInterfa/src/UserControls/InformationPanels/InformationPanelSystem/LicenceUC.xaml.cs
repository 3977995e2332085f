/*
 * Loads the licence panel's XAML, routes the hyperlink's Click event to the view model's
 * ShowHyperLink handler, and then makes that same view model the control's data context.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for LicenceUC.xaml
    /// </summary>
    public partial class LicenceUC : UserControl
    {
        public LicenceUC(ILicenceVM licenceVM)
        {
            InitializeComponent();
            HyperLink.Click += licenceVM.ShowHyperLink;
            this.DataContext = licenceVM;
        }
    }
}
