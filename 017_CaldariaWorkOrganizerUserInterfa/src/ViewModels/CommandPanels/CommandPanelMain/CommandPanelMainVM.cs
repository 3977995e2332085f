using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMain
{
    /// <summary>
    /// Command panel of the main area: each command shows one main view in the information
    /// panel, with this view model as the source, so the navigation manager remembers the last
    /// view opened from it.
    /// </summary>
    internal class CommandPanelMainVM : BaseMvvmViewModel, ICommandPanelMainVM, ICommandPanelBaseVM
    {
        private readonly INavigationManager _navigationManager;
        private readonly Lazy<ICommand> _presenceCommand;
        private readonly Lazy<ICommand> _worktimeCommand;
        private readonly Lazy<ICommand> _absenceCommand;
        private readonly Lazy<ICommand> _absenceRequestsCommand;
        private readonly Lazy<ICommand> _absenceYearViewsCommand;
        private readonly Lazy<ICommand> _organisationCommand;
        private readonly Lazy<ICommand> _myProfileCommand;

        public CommandPanelMainVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager) : base(applicationAgent, manageObservableObject)
        {
            _navigationManager = navigationManager;
            _presenceCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(PresenceUC))));
            _worktimeCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(WorktimeUC))));
            _absenceCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(AbsenceAbsenceUC))));
            _absenceRequestsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(AbsenceRequestsUC))));
            _absenceYearViewsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(AbsenceYearViewsUC))));
            _organisationCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(OrganisationUC))));
            _myProfileCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(MyProfileUC))));
        }

        public double CurrentHeight { get; set; }

        public double CurrentWidth { get; set; }

        public Type ViewType
        {
            get { return typeof(CommandPanelMainUC); }
        }

        public ICommand PresenceCommand
        {
            get { return _presenceCommand.Value; }
        }

        public ICommand WorktimeCommand
        {
            get { return _worktimeCommand.Value; }
        }

        public ICommand AbsenceCommand
        {
            get { return _absenceCommand.Value; }
        }

        public ICommand AbsenceRequestsCommand
        {
            get { return _absenceRequestsCommand.Value; }
        }

        public ICommand AbsenceYearViewsCommand
        {
            get { return _absenceYearViewsCommand.Value; }
        }

        public ICommand OrganisationCommand
        {
            get { return _organisationCommand.Value; }
        }

        public ICommand MyProfileCommand
        {
            get { return _myProfileCommand.Value; }
        }

        private void NavigateTo(Type viewType)
        {
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, viewType, this);
        }

        /// <summary>
        /// Opens the view last opened from this panel, or the presence view the first time.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            Type lastViewType;
            if (!_navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.TryGetValue(GetType(), out lastViewType))
            {
                lastViewType = typeof(PresenceUC);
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
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["CommandPanelMain.MAIN"];
        }
    }
}
