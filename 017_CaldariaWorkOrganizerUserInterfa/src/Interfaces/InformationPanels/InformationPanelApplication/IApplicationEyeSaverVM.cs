/*
 * Exposes load and unload commands for its view and a bool-returning refresh of the logged user.
 */
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication
{
    public interface IApplicationEyeSaverVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
        bool RefreshCurrentLoggedUser();
    }
}
