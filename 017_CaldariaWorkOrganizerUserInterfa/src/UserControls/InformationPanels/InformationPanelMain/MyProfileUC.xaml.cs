/*
 * Uses the injected view model as data context and triggers its load and unload commands from the
 * control's lifecycle events.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Interaktionslogik für MyProfileUC.xaml
    /// </summary>
    public partial class MyProfileUC : UserControl
    {
        public MyProfileUC(IMyProfileVM myProfileVM)
        {
            InitializeComponent();
            DataContext = myProfileVM;
            // Execute is called directly without checking CanExecute, so the command runs whatever
            // its CanExecute state is.
            Loaded += (sender, e) => myProfileVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => myProfileVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
