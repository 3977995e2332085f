using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// The newspaper feeds. The view binds to it as its data context.
    /// </summary>
    public interface IFeedNewspaperVM
    {
        ICommand ViewLoadedCommand { get; }
        ICommand ViewUnloadedCommand { get; }
    }
}
