/*
 * Loads the binder settings panel's XAML and sets the ISettingsBinderVM passed to the constructor
 * as data context, so the panel's bindings read and write that view model.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// Interaction logic for SettingsBinderUC.xaml
    /// </summary>
    public partial class SettingsBinderUC : UserControl
    {
        public SettingsBinderUC(ISettingsBinderVM settingsBinderVM)
        {
            InitializeComponent();
            this.DataContext = settingsBinderVM;
        }
    }
}
