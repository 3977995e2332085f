using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Signatures of the e-mail accounts. The view binds to it as its data context.
    /// </summary>
    public interface IEmailSignatureSettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
