using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain
{
    /// <summary>
    /// The cost bearers of the maintain panel. The view binds to it as its data context and runs its load and unload commands.
    /// </summary>
    public interface ICosttragersVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
