/*
 * Hosts the free-days settings view and makes the injected ISettingsFreeDaysVM its data context;
 * the code-behind does nothing else.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for SettingsFreeDaysUC.xaml
    /// </summary>
    public partial class SettingsFreeDaysUC : UserControl
    {
        #region public Constructors

        /// <summary>
        /// Constructor
        /// </summary>

        public SettingsFreeDaysUC(ISettingsFreeDaysVM settingsFreeDaysVM)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the bindings declared in the XAML resolve
            // against this view model.
            DataContext = settingsFreeDaysVM;
        }
        #endregion public Constructors
    }
}
