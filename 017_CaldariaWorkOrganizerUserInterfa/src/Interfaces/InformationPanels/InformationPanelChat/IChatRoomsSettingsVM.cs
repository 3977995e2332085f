using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// The chat rooms and their members. The view binds to it as its data context.
    /// </summary>
    public interface IChatRoomsSettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
