using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBrowser
{
    /// <summary>
    /// The kept websites of the browser. The view binds to it as its data context.
    /// </summary>
    public interface IBrowserWebsitesSettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
