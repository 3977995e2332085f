using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// E-mail accounts of the logged-in user: POP3 and SMTP servers, ports and credentials. The view binds to it as its data context.
    /// </summary>
    public interface IEmailAccountSettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
