/*
 * Builds a view from its XAML and sets the injected view model as its DataContext, so bindings in
 * the markup read from that object.
 */
using Caldaria.WorkOrganizer.UserInterface.ViewModels;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlTest1UC.xaml
    /// </summary>
    public partial class UserControlTest1UC : UserControl
    {
        public UserControlTest1UC(IUserControlTest1VM viewmodelTEST)
        {
            InitializeComponent();
            this.DataContext = viewmodelTEST;
        }
    }
}
