using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelApplication
{
    /// <summary>
    /// Command panel of the application area: each command shows one application view in the
    /// information panel, with this view model as the source, so the navigation manager remembers
    /// the last view opened from it.
    /// </summary>
    internal class CommandPanelApplicationVM : BaseMvvmViewModel, ICommandPanelApplicationVM, ICommandPanelBaseVM
    {
        private readonly INavigationManager _navigationManager;
        private readonly Lazy<ICommand> _applicationsCommand;
        private readonly Lazy<ICommand> _applicationManagerCommand;
        private readonly Lazy<ICommand> _myRequestsCommand;
        private readonly Lazy<ICommand> _requestsToMeCommand;
        private readonly Lazy<ICommand> _passwordsCommand;
        private readonly Lazy<ICommand> _eyeSaverCommand;
        private readonly Lazy<ICommand> _notificationCommand;
        private readonly Lazy<ICommand> _feedNewspaperCommand;
        private readonly Lazy<ICommand> _settingsCommand;

        public CommandPanelApplicationVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager) : base(applicationAgent, manageObservableObject)
        {
            _navigationManager = navigationManager;
            _applicationsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ApplicationApplicationsUC))));
            _applicationManagerCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ApplicationManagerUC))));
            _myRequestsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ApplicationMyRequestsUC))));
            _requestsToMeCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ApplicationRequestsToMeUC))));
            _passwordsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ApplicationPasswordsUC))));
            _eyeSaverCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ApplicationEyeSaverUC))));
            _notificationCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ApplicationNotificationUC))));
            _feedNewspaperCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(FeedNewspaperUC))));
            _settingsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(ApplicationSettingsUC))));
        }

        public double CurrentHeight { get; set; }

        public double CurrentWidth { get; set; }

        public Type ViewType
        {
            get { return typeof(CommandPanelApplicationUC); }
        }

        public ICommand ApplicationsCommand
        {
            get { return _applicationsCommand.Value; }
        }

        public ICommand ApplicationManagerCommand
        {
            get { return _applicationManagerCommand.Value; }
        }

        public ICommand MyRequestsCommand
        {
            get { return _myRequestsCommand.Value; }
        }

        public ICommand RequestsToMeCommand
        {
            get { return _requestsToMeCommand.Value; }
        }

        public ICommand PasswordsCommand
        {
            get { return _passwordsCommand.Value; }
        }

        public ICommand EyeSaverCommand
        {
            get { return _eyeSaverCommand.Value; }
        }

        public ICommand NotificationCommand
        {
            get { return _notificationCommand.Value; }
        }

        public ICommand FeedNewspaperCommand
        {
            get { return _feedNewspaperCommand.Value; }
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
        /// Opens the view last opened from this panel, or the applications the first time.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            Type lastViewType;
            if (!_navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.TryGetValue(GetType(), out lastViewType))
            {
                lastViewType = typeof(ApplicationApplicationsUC);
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
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["MyProfile.ViewTitle.NaviagtionPanelApplicationMAnager"];
        }
    }
}
