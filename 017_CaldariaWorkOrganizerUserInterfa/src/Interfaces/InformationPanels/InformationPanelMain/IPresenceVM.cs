using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Presence time booking of the main area: come, go, breaks and the month and year reports. The view binds to it as its data context and runs its load and unload commands.
    /// </summary>
    public interface IPresenceVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
