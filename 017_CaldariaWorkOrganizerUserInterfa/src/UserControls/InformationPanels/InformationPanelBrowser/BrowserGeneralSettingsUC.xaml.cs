/*
 * Code-behind that builds the browser general settings control from XAML, binds the given view
 * model as its data context, and forwards the control's load and unload to view model commands.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBrowser;
using System.Windows.Controls;


namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBrowser
{
    public partial class BrowserGeneralSettingsUC : UserControl{
        public BrowserGeneralSettingsUC(IBrowserGeneralSettingsVM browserGeneralSettingsVM)
        {
            InitializeComponent();
            DataContext = browserGeneralSettingsVM;
            // The control itself is the command parameter; WPF can raise Loaded and Unloaded again
            // whenever the control re-enters or leaves the visual tree.
            Loaded += (sender, e) => browserGeneralSettingsVM.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => browserGeneralSettingsVM.ViewUnloadedCommand.Execute(this);
        }
    } 
}
