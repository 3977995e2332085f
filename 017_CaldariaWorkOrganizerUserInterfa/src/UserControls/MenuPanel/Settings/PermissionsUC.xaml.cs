/*
 * Loads the permissions panel's XAML and assigns the supplied IPermissionsVM as data context, so
 * everything the panel shows comes from bindings on that view model.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.MenuPanel.Settings
{
    /// <summary>
    /// Interaction logic for PermissionsUC.xaml
    /// </summary>
    public partial class PermissionsUC : UserControl
    {
        public PermissionsUC(IPermissionsVM permissionsVM)
        {
            InitializeComponent();
            this.DataContext = permissionsVM;
        }
    }
}
