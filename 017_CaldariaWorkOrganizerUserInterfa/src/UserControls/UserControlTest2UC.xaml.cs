/*
 * Code-behind for a WPF user control whose constructor only loads the layout from its XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für UserControlTest2UC.xaml
    /// </summary>
    public partial class UserControlTest2UC : UserControl
    {
        public UserControlTest2UC()
        {
            // Builds the element tree the markup declares.
            InitializeComponent();
        }
    }
}
