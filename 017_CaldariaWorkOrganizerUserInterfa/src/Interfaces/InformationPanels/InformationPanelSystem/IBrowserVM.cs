using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// The browser with the kept and pinned websites. The view binds to it as its data context.
    /// </summary>
    public interface IBrowserVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
