using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder
{
    /// <summary>
    /// Command panel of the binder area; its control runs ViewLoadedCommand once it is loaded.
    /// </summary>
    public interface ICommandPanelBinderVM
    {
        ICommand ViewLoadedCommand { get; }
    }
}
