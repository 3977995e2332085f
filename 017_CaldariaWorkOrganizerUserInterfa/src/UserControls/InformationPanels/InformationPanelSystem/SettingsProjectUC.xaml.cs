/*
 * Hosts the project settings view and hands its bindings the ISettingsProjectVM passed in by the
 * caller; no other behaviour lives here.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for SettingsProjectUC.xaml
    /// </summary>
    public partial class SettingsProjectUC : UserControl
    {
        #region public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsProjectUC(ISettingsProjectVM settingsProjectVM)
        {
            InitializeComponent();
            // Coming after InitializeComponent, this gives the freshly built visual tree its
            // binding source.
            DataContext = settingsProjectVM;
        }
        #endregion public Constructors
    }
}
