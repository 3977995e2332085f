using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Which users may read, write or administer an e-mail account. The view binds to it as its data context.
    /// </summary>
    public interface IEmailAccountPermissionsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
