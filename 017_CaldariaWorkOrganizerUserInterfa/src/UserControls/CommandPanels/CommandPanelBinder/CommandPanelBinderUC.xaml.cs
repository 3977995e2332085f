using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelBinder
{
    /// <summary>
    /// Interaction logic for CommandPanelBinderUC.xaml
    /// </summary>
    public partial class CommandPanelBinderUC : UserControl
    {
        /// <summary>
        /// The view model is supplied by the caller; once the panel is loaded it opens the last
        /// view chosen from it.
        /// </summary>
        public CommandPanelBinderUC(ICommandPanelBinderVM commandPanelBinderVM)
        {
            InitializeComponent();

            DataContext = commandPanelBinderVM;
            Loaded += (sender, e) => commandPanelBinderVM.ViewLoadedCommand.Execute(null);
        }
    }
}
