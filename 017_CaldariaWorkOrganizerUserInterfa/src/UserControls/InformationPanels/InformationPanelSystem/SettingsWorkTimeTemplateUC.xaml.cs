/*
 * Hosts the work-time template settings view, loading its XAML and then binding it to the supplied
 * ISettingsWorkTimeTemplateVM, with no further logic.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for SettingsWorkTimeTemplateUC.xaml
    /// </summary>
    public partial class SettingsWorkTimeTemplateUC : UserControl
    {
        #region public Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsWorkTimeTemplateUC(ISettingsWorkTimeTemplateVM settingsWorkTimeTemplateVM)
        {
            InitializeComponent();
            // Child elements inherit this data context unless the markup sets their own, so they
            // all bind to the injected view model.
            DataContext = settingsWorkTimeTemplateVM;
        }

        #endregion public Constructors
    }
}
