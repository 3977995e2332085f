/*
 * Initialises the application settings panel from its XAML and binds it to the supplied
 * ISettingsApplicationVM, which backs every value and action the panel's XAML refers to.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for SettingsApplicationUC.xaml
    /// </summary>
    public partial class SettingsApplicationUC : UserControl
    {
        public SettingsApplicationUC(ISettingsApplicationVM settingsApplicationVM)
        {
            InitializeComponent();
            this.DataContext = settingsApplicationVM;
        }
    }
}
