/*
 * Code-behind that builds the browser websites settings control from XAML, binds the given view
 * model as its data context, and forwards the control's load and unload to view model commands.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBrowser;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBrowser
{
    public partial class BrowserWebsitesSettingsUC : UserControl{
        public BrowserWebsitesSettingsUC(IBrowserWebsitesSettingsVM browserWebsitesSettingsVM)
        {
            InitializeComponent();
            DataContext = browserWebsitesSettingsVM;
            // Passes the control itself as the command parameter; WPF can raise these events more
            // than once if the control is removed and re-added.
            Loaded += (sender, e) => browserWebsitesSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => browserWebsitesSettingsVM.ViewUnloadedCommand.Execute(this);
        }
    } 
}
