/*
 * Besides binding the view model and relaying load and unload, routes the team tree's selection
 * changes straight to a handler on the concrete view model.
 */
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Interaktionslogik für PresenceUC.xaml
    /// </summary>
    public partial class PresenceUC : UserControl
    {
        public PresenceUC(IPresenceVM presenceVM)
        {
            InitializeComponent();
            // The cast requires presenceVM to be a PresenceVM; any other IPresenceVM
            // implementation throws InvalidCastException here, before the data context is set.
            TreeViewTeams.SelectedItemChanged += ((PresenceVM)presenceVM).SelectedItemChanged;
            DataContext = presenceVM;
            Loaded += (sender, e) => presenceVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => presenceVM.ViewUnloadedCommand.Execute(this);
        }
    }
}
