using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelProject
{
    /// <summary>
    /// Interaction logic for CommandPanelProjectUC.xaml
    /// </summary>
    public partial class CommandPanelProjectUC : UserControl
    {
        /// <summary>
        /// The view model is supplied by the caller; once the panel is loaded it opens the last
        /// view chosen from it.
        /// </summary>
        public CommandPanelProjectUC(ICommandPanelProjectVM commandPanelProjectVM)
        {
            InitializeComponent();

            DataContext = commandPanelProjectVM;
            Loaded += (sender, e) => commandPanelProjectVM.ViewLoadedCommand.Execute(null);
        }
    }
}
