using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The user's absences of the main area, where a vacation or another absence is requested. The view binds to it as its data context and runs its load and unload commands.
    /// </summary>
    public interface IAbsenceAbsenceVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
