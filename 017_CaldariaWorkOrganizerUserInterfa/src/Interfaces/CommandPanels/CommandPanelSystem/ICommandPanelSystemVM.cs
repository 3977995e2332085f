using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelSystem
{
    /// <summary>
    /// Command panel of the system area; its control runs ViewLoadedCommand once it is loaded.
    /// </summary>
    public interface ICommandPanelSystemVM
    {
        ICommand ViewLoadedCommand { get; }
    }
}
