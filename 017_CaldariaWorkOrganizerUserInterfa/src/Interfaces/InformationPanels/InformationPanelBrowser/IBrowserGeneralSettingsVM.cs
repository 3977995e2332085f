using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBrowser
{
    /// <summary>
    /// The general browser settings. The view binds to it as its data context.
    /// </summary>
    public interface IBrowserGeneralSettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
