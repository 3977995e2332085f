using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMain
{
    /// <summary>
    /// Command panel of the main area; its control runs ViewLoadedCommand once it is loaded.
    /// </summary>
    public interface ICommandPanelMainVM
    {
        ICommand ViewLoadedCommand { get; }
    }
}
