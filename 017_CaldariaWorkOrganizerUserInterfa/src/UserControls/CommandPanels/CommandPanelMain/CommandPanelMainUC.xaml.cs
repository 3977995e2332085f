using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMain;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMain
{
    /// <summary>
    /// Interaction logic for CommandPanelMainUC.xaml
    /// </summary>
    public partial class CommandPanelMainUC : UserControl
    {
        /// <summary>
        /// The view model is supplied by the caller; once the panel is loaded it opens the last
        /// view chosen from it.
        /// </summary>
        public CommandPanelMainUC(ICommandPanelMainVM commandPanelMainVM)
        {
            InitializeComponent();

            DataContext = commandPanelMainVM;
            Loaded += (sender, e) => commandPanelMainVM.ViewLoadedCommand.Execute(null);
        }
    }
}
