using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelApplication
{
    /// <summary>
    /// Command panel of the application area; its control runs ViewLoadedCommand once it is loaded.
    /// </summary>
    public interface ICommandPanelApplicationVM
    {
        ICommand ViewLoadedCommand { get; }
    }
}
