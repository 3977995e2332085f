using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// The general chat settings of the logged-in user. The view binds to it as its data context.
    /// </summary>
    public interface IChatGeneralSettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
