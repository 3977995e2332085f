/*
 * Binds the main area's command panel: the constructor gives the shared base this panel's control,
 * the view shown first and a title key, and each of the seven command properties asks the base's
 * NavigateCommand for a command bound to one information-panel view type. No title override is
 * made here, so any title comes from what the base does with the key.
 */
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMain
{
    /// <summary>
    /// Command panel of the main area; it opens the presence view the first time.
    /// </summary>
    internal class CommandPanelMainVM : CommandPanelBaseVM, ICommandPanelMainVM
    {
        /// <summary>
        /// PresenceUC is both the start view passed here and the target of PresenceCommand.
        /// </summary>
        public CommandPanelMainVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager)
            : base(applicationAgent, manageObservableObject, navigationManager, typeof(CommandPanelMainUC), typeof(PresenceUC), "CommandPanelMain.MAIN")
        {
        }

        public ICommand PresenceCommand => NavigateCommand(typeof(PresenceUC));
        public ICommand WorktimeCommand => NavigateCommand(typeof(WorktimeUC));
        public ICommand AbsenceCommand => NavigateCommand(typeof(AbsenceAbsenceUC));
        public ICommand AbsenceRequestsCommand => NavigateCommand(typeof(AbsenceRequestsUC));
        public ICommand AbsenceYearViewsCommand => NavigateCommand(typeof(AbsenceYearViewsUC));
        public ICommand OrganisationCommand => NavigateCommand(typeof(OrganisationUC));
        public ICommand MyProfileCommand => NavigateCommand(typeof(MyProfileUC));
    }
}
