using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject
{
    /// <summary>
    /// Command panel of the project area; its control runs ViewLoadedCommand once it is loaded.
    /// </summary>
    public interface ICommandPanelProjectVM
    {
        ICommand ViewLoadedCommand { get; }
    }
}
