/*
 * Loads the general settings panel, hooks the FilterName box's GotFocus event to the view model,
 * and binds it.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.MenuPanel.Settings
{
    /// <summary>
    /// Interaction logic for GeneralSettingsUC.xaml
    /// </summary>
    public partial class GeneralSettingsUC : UserControl
    {
        public GeneralSettingsUC(IGeneralSettingsVM generalSettingsVM)
        {
            InitializeComponent();
            // The handler lives on the concrete GeneralSettingsVM, so a different
            // IGeneralSettingsVM implementation would make this cast throw InvalidCastException.
            FilterName.GotFocus += ((GeneralSettingsVM)generalSettingsVM).GotFocusFilterName;
            DataContext = generalSettingsVM;
        }
    }
}
