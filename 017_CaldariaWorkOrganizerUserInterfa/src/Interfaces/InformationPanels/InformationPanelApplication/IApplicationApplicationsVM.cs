using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// The applications list, where applications are added, started and pinned. The applications view and its edit view bind to it as their data context.
    /// </summary>
    public interface IApplicationApplicationsVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
