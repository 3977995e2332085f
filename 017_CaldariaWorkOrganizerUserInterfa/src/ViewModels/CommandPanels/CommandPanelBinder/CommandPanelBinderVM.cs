using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelBinder
{
    /// <summary>
    /// Command panel of the binder area: each command shows one binder view in the information
    /// panel, with this view model as the source, so the navigation manager remembers the last
    /// view opened from it.
    /// </summary>
    internal class CommandPanelBinderVM : BaseMvvmViewModel, ICommandPanelBinderVM, ICommandPanelBaseVM
    {
        private readonly INavigationManager _navigationManager;
        private readonly Lazy<ICommand> _bindersCommand;
        private readonly Lazy<ICommand> _myBindersCommand;
        private readonly Lazy<ICommand> _myRequestsCommand;
        private readonly Lazy<ICommand> _requestsToMeCommand;
        private readonly Lazy<ICommand> _newsCommand;
        private readonly Lazy<ICommand> _settingsCommand;

        public CommandPanelBinderVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager) : base(applicationAgent, manageObservableObject)
        {
            _navigationManager = navigationManager;
            _bindersCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(BindersBindersUC))));
            _myBindersCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(BindersMyBindersUC))));
            _myRequestsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(BindersRequestsUC))));
            _requestsToMeCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(BindersRequestsToMeUC))));
            _newsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(NewsUC))));
            _settingsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(BinderSettingsUC))));
        }

        public double CurrentHeight { get; set; }

        public double CurrentWidth { get; set; }

        public Type ViewType
        {
            get { return typeof(CommandPanelBinderUC); }
        }

        public ICommand BindersCommand
        {
            get { return _bindersCommand.Value; }
        }

        public ICommand MyBindersCommand
        {
            get { return _myBindersCommand.Value; }
        }

        public ICommand MyRequestsCommand
        {
            get { return _myRequestsCommand.Value; }
        }

        public ICommand RequestsToMeCommand
        {
            get { return _requestsToMeCommand.Value; }
        }

        public ICommand NewsCommand
        {
            get { return _newsCommand.Value; }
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
        /// Opens the view last opened from this panel, or my binders the first time.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            Type lastViewType;
            if (!_navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.TryGetValue(GetType(), out lastViewType))
            {
                lastViewType = typeof(BindersMyBindersUC);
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
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["CommandPanelBinder.BINDERS"];
        }
    }
}
