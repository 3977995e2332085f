using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// View model of the information panel; the command panel it holds binds to CommandPanel.
    /// </summary>
    internal class InformationPanelVM : BaseViewModel, IInformationPanelVM
    {
        public InformationPanelVM(ICommandPanelVM commandPanelVM)
        {
            CommandPanel = commandPanelVM;
        }

        public ICommandPanelVM CommandPanel { get; }
    }
}
