using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Automatic replies of the e-mail accounts. The view binds to it as its data context.
    /// </summary>
    public interface IEmailAutoreplaySettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
