/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls
{
    /// <summary>
    /// Interaktionslogik für CommandPanelUC.xaml
    /// </summary>
    public partial class CommandPanelUC : UserControl
    {
        public CommandPanelUC()
        {
            // Builds the elements declared in the markup.
            InitializeComponent();
        }
    }
}
