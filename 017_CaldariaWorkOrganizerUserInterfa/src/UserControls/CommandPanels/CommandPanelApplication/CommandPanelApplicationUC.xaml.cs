/*
 * Hosts the application command panel view, binds it to an injected view model and runs that view
 * model's load command when WPF raises Loaded.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelApplication;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelApplication
{
    /// <summary>
    /// Interaktionslogik für CommandPanelApplicationUC.xaml
    /// </summary>
    public partial class CommandPanelApplicationUC : UserControl
    {
        public CommandPanelApplicationUC(ICommandPanelApplicationVM commandPanelApplicationVM)
        {
            InitializeComponent();

            DataContext = commandPanelApplicationVM;
            // Loaded can fire again if the control re-enters the visual tree, so the command may
            // run more than once; it gets a null parameter.
            Loaded += (sender, e) => commandPanelApplicationVM.ViewLoadedCommand.Execute(null);
        }
    }
}
