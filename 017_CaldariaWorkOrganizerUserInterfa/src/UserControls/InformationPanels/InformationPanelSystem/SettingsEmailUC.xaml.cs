/*
 * Loads the e-mail settings panel, forwards the FilterName box's GotFocus event to the view model,
 * and binds it.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for SettingsEmailUC.xaml
    /// </summary>
    public partial class SettingsEmailUC : UserControl
    {
        public SettingsEmailUC(ISettingsEmailVM settingsEmailVM)
        {
            InitializeComponent();
            // GotFocusFilterName is reached through the concrete SettingsEmailVM, so passing any
            // other ISettingsEmailVM implementation makes this cast throw InvalidCastException.
            FilterName.GotFocus += ((SettingsEmailVM)settingsEmailVM).GotFocusFilterName;
            this.DataContext = settingsEmailVM;
        }
    }
}
