using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// The application notifications. The view binds to it as its data context.
    /// </summary>
    public interface IApplicationNotificationVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
