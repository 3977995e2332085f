using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// The application settings. The view binds to it as its data context.
    /// </summary>
    public interface IApplicationSettingsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
