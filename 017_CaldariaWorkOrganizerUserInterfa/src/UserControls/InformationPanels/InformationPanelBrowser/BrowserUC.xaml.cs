/*
 * Code-behind for the browser control: it hooks AreaSeekWWW key and mouse events to view model
 * handlers, sets the data context, and runs the load and unload commands with the control as
 * parameter.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBrowser;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBrowser
{
    public partial class BrowserUC {
        public BrowserUC(IBrowserVM iBrowserVM)
        {
            InitializeComponent();
            // These wirings need the concrete BrowserVM; another IBrowserVM implementation throws
            // InvalidCastException.
            AreaSeekWWW.KeyDown += ((BrowserVM)iBrowserVM).AreaSeekWWW_KeyDown;
            AreaSeekWWW.MouseRightButtonUp += ((BrowserVM)iBrowserVM).AreaSeekWWW_MouseRightButtonUp;
            AreaSeekWWW.PreviewMouseDoubleClick += ((BrowserVM)iBrowserVM).AreaSeekWWW_PreviewMouseDoubleClick;
            DataContext = iBrowserVM;
            Loaded += (sender, e) => iBrowserVM?.ViewLoadedCommand.Execute(this);
            Unloaded += (sender, e) => iBrowserVM?.ViewUnloadedCommand.Execute(this);
        }
    } 
}
