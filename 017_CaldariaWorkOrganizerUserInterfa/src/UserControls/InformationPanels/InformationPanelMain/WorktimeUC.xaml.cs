using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Interaktionslogik für WorktimeUC.xaml
    /// </summary>
    public partial class WorktimeUC : UserControl
    {
        /// <summary>
        /// The injected work time view model becomes the data context. Bindings in the XAML
        /// resolve against this instance.
        /// </summary>
        public WorktimeUC(IWorktimeVM worktimeVM)
        {
            InitializeComponent();
            DataContext = worktimeVM;
            Loaded += (sender, e) => worktimeVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => worktimeVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
