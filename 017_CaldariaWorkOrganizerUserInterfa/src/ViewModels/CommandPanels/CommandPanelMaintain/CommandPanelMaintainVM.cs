/*
 * Binds the maintain area's command panel to two views, organisation and cost bearers, by asking
 * the shared base's NavigateCommand for one command per view type; the constructor passes the base
 * this panel's control, the start view and a key.
 */
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMaintain;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMaintain
{
    /// <summary>
    /// Command panel of the maintain area: the teams of the organisation and the cost bearers;
    /// it opens the organisation the first time.
    /// </summary>
    internal class CommandPanelMaintainVM : CommandPanelBaseVM, ICommandPanelMaintainVM
    {
        /// <summary>
        /// The key is passed to the base as written and is not read anywhere else in this class.
        /// </summary>
        public CommandPanelMaintainVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager)
            : base(applicationAgent, manageObservableObject, navigationManager, typeof(CommandPanelMaintainUC), typeof(OrganisationUC), "Chat.Title.NaviagtionPanelMaintain")
        {
        }

        public ICommand OrganisationCommand => NavigateCommand(typeof(OrganisationUC));
        public ICommand CosttragersCommand => NavigateCommand(typeof(CosttragersUC));
    }
}
