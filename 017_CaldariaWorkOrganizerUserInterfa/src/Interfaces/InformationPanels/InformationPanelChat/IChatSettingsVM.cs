using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// The chat settings, which hold the general and the rooms settings. The view binds to it as its data context.
    /// </summary>
    public interface IChatSettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
