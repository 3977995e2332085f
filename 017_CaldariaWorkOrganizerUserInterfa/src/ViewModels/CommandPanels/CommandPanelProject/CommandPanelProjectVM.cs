/*
 * Binds the project area's command panel: the constructor gives the shared base this panel's
 * control, the view shown first and a key, and each of the thirteen command properties asks the
 * base's NavigateCommand for a command bound to one project information-panel view type. No state
 * is held here; all navigation goes through the base.
 */
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelProject
{
    /// <summary>
    /// Command panel of the project area; it opens my projects the first time.
    /// </summary>
    internal class CommandPanelProjectVM : CommandPanelBaseVM, ICommandPanelProjectVM
    {
        /// <summary>
        /// ProjectsMyProjectsUC is the start view and also the target of MyProjectsCommand, so both
        /// lead to the same view type.
        /// </summary>
        public CommandPanelProjectVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager)
            : base(applicationAgent, manageObservableObject, navigationManager, typeof(CommandPanelProjectUC), typeof(ProjectsMyProjectsUC), "CommandPanelProject.PROJECTS")
        {
        }

        /// <summary>
        /// Each getter calls NavigateCommand afresh on every read; a new entry needs only another
        /// property of this shape naming its view type.
        /// </summary>
        public ICommand ProjectsCommand => NavigateCommand(typeof(ProjectsProjectsUC));
        public ICommand MyProjectsCommand => NavigateCommand(typeof(ProjectsMyProjectsUC));
        public ICommand MyWorkspaceCommand => NavigateCommand(typeof(ProjectMyWorkspaceUC));
        public ICommand PlanningCommand => NavigateCommand(typeof(ProjectPlanningUC));
        public ICommand PlanningReportCommand => NavigateCommand(typeof(ProjectPlanningReportUC));
        public ICommand DashboardCommand => NavigateCommand(typeof(ProjectDashboardUC));
        public ICommand HelpDeskCommand => NavigateCommand(typeof(ProjectHelpDeskUC));
        public ICommand SupportCommand => NavigateCommand(typeof(ProjectSupportUC));
        public ICommand VersionsCommand => NavigateCommand(typeof(ProjectVersionsUC));
        public ICommand SprintsCommand => NavigateCommand(typeof(ProjectSprintsUC));
        public ICommand MyRequestsCommand => NavigateCommand(typeof(ProjectsMyRequestsUC));
        public ICommand RequestsToMeCommand => NavigateCommand(typeof(ProjectsRequestsToMeUC));
        public ICommand SettingsCommand => NavigateCommand(typeof(ProjectSettingsUC));
    }
}
