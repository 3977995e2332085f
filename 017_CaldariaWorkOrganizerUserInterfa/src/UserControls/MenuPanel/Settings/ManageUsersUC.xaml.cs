/*
 * Builds the user management panel from its XAML and binds it to the IManageUsersVM passed in,
 * leaving all user handling to that view model.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.MenuPanel.Settings
{
    /// <summary>
    /// Interaction logic for ManageUsersUC.xaml
    /// </summary>
    public partial class ManageUsersUC : UserControl
    {
        public ManageUsersUC(IManageUsersVM manageUsersVM)
        {
            InitializeComponent();
            this.DataContext = manageUsersVM;
        }
    }
}
