using System;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels
{
    /// <summary>
    /// View model of the default command panel: opens the view of the given type in the
    /// information panel region, with this panel as the source of the navigation.
    /// </summary>
    internal class CommandPanelDefaultVM : BaseViewModel, ICommandPanelDefaultVM
    {
        private readonly INavigationManager _navigationManager;

        public CommandPanelDefaultVM(INavigationManager navigationManager)
        {
            _navigationManager = navigationManager;
        }

        public void NavigateTo(Type type)
        {
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, type, this);
        }
    }
}
