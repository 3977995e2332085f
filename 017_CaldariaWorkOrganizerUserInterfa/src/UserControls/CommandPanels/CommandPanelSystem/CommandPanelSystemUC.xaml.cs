using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelSystem;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelSystem
{
    /// <summary>
    /// Interaction logic for CommandPanelSystemUC.xaml
    /// </summary>
    public partial class CommandPanelSystemUC : UserControl
    {
        /// <summary>
        /// The view model is supplied by the caller; once the panel is loaded it opens the last
        /// view chosen from it.
        /// </summary>
        public CommandPanelSystemUC(ICommandPanelSystemVM commandPanelSystemVM)
        {
            InitializeComponent();

            DataContext = commandPanelSystemVM;
            Loaded += (sender, e) => commandPanelSystemVM.ViewLoadedCommand.Execute(null);
        }
    }
}
