using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMaintain
{
    /// <summary>
    /// Command panel of the maintain area; its control runs ViewLoadedCommand once it is loaded.
    /// </summary>
    public interface ICommandPanelMaintainVM
    {
        ICommand ViewLoadedCommand { get; }
    }
}
