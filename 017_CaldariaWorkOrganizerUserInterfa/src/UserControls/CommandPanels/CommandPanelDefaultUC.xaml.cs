/*
 * Code-behind for a WPF user control that adds no behavior beyond loading its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels
{
    /// <summary>
    /// Interaction logic for CommandPanelDefaultUC.xaml
    /// </summary>
    public partial class CommandPanelDefaultUC : UserControl
    {
        public CommandPanelDefaultUC()
        {
            // Loads the markup-defined content; without this call the control would render empty.
            InitializeComponent();
        }
    }
}
