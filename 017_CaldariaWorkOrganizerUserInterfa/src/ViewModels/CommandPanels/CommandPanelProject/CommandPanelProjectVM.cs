using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelProject
{
    /// <summary>
    /// Command panel of the project area: each command shows one project view in the information
    /// panel, with this view model as the source, so the navigation manager remembers the last
    /// view opened from it.
    /// </summary>
    internal class CommandPanelProjectVM : BaseMvvmViewModel, ICommandPanelProjectVM, ICommandPanelBaseVM
    {
        private readonly INavigationManager _navigationManager;
        private readonly Lazy<ICommand> _projectsCommand;
        private readonly Lazy<ICommand> _myProjectsCommand;
        private readonly Lazy<ICommand> _myWorkspaceCommand;
        private readonly Lazy<ICommand> _planningCommand;
        private readonly Lazy<ICommand> _planningReportCommand;
        private readonly Lazy<ICommand> _dashboardCommand;
        private readonly Lazy<ICommand> _helpDeskCommand;
        private readonly Lazy<ICommand> _supportCommand;
        private readonly Lazy<ICommand> _versionsCommand;
        private readonly Lazy<ICommand> _sprintsCommand;
        private readonly Lazy<ICommand> _myRequestsCommand;
        private readonly Lazy<ICommand> _requestsToMeCommand;
        private readonly Lazy<ICommand> _settingsCommand;

        public CommandPanelProjectVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager) : base(applicationAgent, manageObservableObject)
        {
            _navigationManager = navigationManager;
            _projectsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectsProjectsUC))));
            _myProjectsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectsMyProjectsUC))));
            _myWorkspaceCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectMyWorkspaceUC))));
            _planningCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectPlanningUC))));
            _planningReportCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectPlanningReportUC))));
            _dashboardCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectDashboardUC))));
            _helpDeskCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectHelpDeskUC))));
            _supportCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectSupportUC))));
            _versionsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectVersionsUC))));
            _sprintsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectSprintsUC))));
            _myRequestsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectsMyRequestsUC))));
            _requestsToMeCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectsRequestsToMeUC))));
            _settingsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ProjectSettingsUC))));
        }

        public double CurrentHeight { get; set; }

        public double CurrentWidth { get; set; }

        public Type ViewType
        {
            get { return typeof(CommandPanelProjectUC); }
        }

        public ICommand ProjectsCommand
        {
            get { return _projectsCommand.Value; }
        }

        public ICommand MyProjectsCommand
        {
            get { return _myProjectsCommand.Value; }
        }

        public ICommand MyWorkspaceCommand
        {
            get { return _myWorkspaceCommand.Value; }
        }

        public ICommand PlanningCommand
        {
            get { return _planningCommand.Value; }
        }

        public ICommand PlanningReportCommand
        {
            get { return _planningReportCommand.Value; }
        }

        public ICommand DashboardCommand
        {
            get { return _dashboardCommand.Value; }
        }

        public ICommand HelpDeskCommand
        {
            get { return _helpDeskCommand.Value; }
        }

        public ICommand SupportCommand
        {
            get { return _supportCommand.Value; }
        }

        public ICommand VersionsCommand
        {
            get { return _versionsCommand.Value; }
        }

        public ICommand SprintsCommand
        {
            get { return _sprintsCommand.Value; }
        }

        public ICommand MyRequestsCommand
        {
            get { return _myRequestsCommand.Value; }
        }

        public ICommand RequestsToMeCommand
        {
            get { return _requestsToMeCommand.Value; }
        }

        public ICommand SettingsCommand
        {
            get { return _settingsCommand.Value; }
        }

        private void NavigateTo(Type viewType)
        {
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, viewType, this);
        }

        /// <summary>
        /// Opens the view last opened from this panel, or my projects the first time.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            Type lastViewType;
            if (!_navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.TryGetValue(GetType(), out lastViewType))
            {
                lastViewType = typeof(ProjectsMyProjectsUC);
            }
            NavigateTo(lastViewType);
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        protected override void Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.MasterDetail;
        }

        internal override string ReturnViewTitle()
        {
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["CommandPanelProject.PROJECTS"];
        }
    }
}
