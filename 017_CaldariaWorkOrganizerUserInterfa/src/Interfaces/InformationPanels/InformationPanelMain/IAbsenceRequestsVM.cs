using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Absence requests addressed to the user as responsible, to be decided. The view binds to it as its data context and runs its load and unload commands.
    /// </summary>
    public interface IAbsenceRequestsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
