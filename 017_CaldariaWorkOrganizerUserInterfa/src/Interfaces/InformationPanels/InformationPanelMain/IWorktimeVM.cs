using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Work time booking of the main area. The view binds to it as its data context and runs its load and unload commands.
    /// </summary>
    public interface IWorktimeVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
