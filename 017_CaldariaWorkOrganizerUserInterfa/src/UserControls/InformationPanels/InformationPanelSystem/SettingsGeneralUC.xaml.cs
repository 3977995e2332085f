/*
 * Hosts the general settings view; its only logic is making the injected ISettingsGeneralVM the
 * data context of the loaded XAML.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for SettingsGeneralUC.xaml
    /// </summary>
    public partial class SettingsGeneralUC : UserControl
    {
        #region public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsGeneralUC(ISettingsGeneralVM settingsGeneralVM)
        {
            InitializeComponent();
            // Any ISettingsGeneralVM implementation is accepted, and every binding in the markup
            // reads from it.
            DataContext = settingsGeneralVM;
        }

        #endregion public Constructors
    }
}
