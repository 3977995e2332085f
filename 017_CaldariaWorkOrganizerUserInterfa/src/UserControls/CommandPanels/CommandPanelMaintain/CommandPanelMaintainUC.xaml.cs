using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMaintain;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMaintain
{
    /// <summary>
    /// Interaction logic for CommandPanelMaintainUC.xaml
    /// </summary>
    public partial class CommandPanelMaintainUC : UserControl
    {
        /// <summary>
        /// The view model is supplied by the caller; once the panel is loaded it opens the last
        /// view chosen from it.
        /// </summary>
        public CommandPanelMaintainUC(ICommandPanelMaintainVM commandPanelMaintainVM)
        {
            InitializeComponent();

            DataContext = commandPanelMaintainVM;
            Loaded += (sender, e) => commandPanelMaintainVM.ViewLoadedCommand.Execute(null);
        }
    }
}
