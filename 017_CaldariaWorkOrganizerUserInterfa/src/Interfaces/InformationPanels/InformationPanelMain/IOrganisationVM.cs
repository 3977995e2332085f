using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The organisation of the main area: teams and their members. Not the maintain area's IOrganisationVM. The view binds to it as its data context and runs its load and unload commands.
    /// </summary>
    public interface IOrganisationVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
