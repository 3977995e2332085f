/*
 * Initialises the database settings panel from its XAML, then assigns the injected
 * IDatabaseSettingsVM as data context, so every displayed value and command comes through bindings
 * on it.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for DatabaseSettingsUC.xaml
    /// </summary>
    public partial class DatabaseSettingsUC : UserControl
    {
        public DatabaseSettingsUC(IDatabaseSettingsVM databaseSettingsVM)
        {
            InitializeComponent();
            this.DataContext = databaseSettingsVM;
        }
    }
}
