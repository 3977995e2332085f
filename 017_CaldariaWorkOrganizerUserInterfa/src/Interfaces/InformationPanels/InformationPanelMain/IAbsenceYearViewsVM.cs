using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The year view of the absences of the main area. The view binds to it as its data context and runs its load and unload commands.
    /// </summary>
    public interface IAbsenceYearViewsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
