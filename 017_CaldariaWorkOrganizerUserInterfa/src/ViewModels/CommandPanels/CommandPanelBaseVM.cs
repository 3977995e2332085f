using System;
using System.Collections.Generic;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels
{
    /// <summary>
    /// Base of the master-detail command panels: each command shows one view in the information
    /// panel, with this view model as the source, so the navigation manager remembers the last
    /// view opened from it. Once loaded, the panel opens that view again, or its first view the
    /// first time.
    /// </summary>
    internal abstract class CommandPanelBaseVM : BaseMvvmViewModel, ICommandPanelBaseVM
    {
        private readonly INavigationManager _navigationManager;
        private readonly Type _viewType;
        private readonly Type _firstViewType;
        private readonly string _viewTitleKey;
        private readonly Dictionary<Type, ICommand> _navigateCommands = new Dictionary<Type, ICommand>();

        protected CommandPanelBaseVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager, Type viewType, Type firstViewType, string viewTitleKey) : base(applicationAgent, manageObservableObject)
        {
            _navigationManager = navigationManager;
            _viewType = viewType;
            _firstViewType = firstViewType;
            _viewTitleKey = viewTitleKey;
        }

        public double CurrentHeight { get; set; }

        public double CurrentWidth { get; set; }

        public Type ViewType
        {
            get { return _viewType; }
        }

        /// <summary>
        /// The command that opens the given view, made on first use and kept. The action is a
        /// closure, which MvvmLight holds only weakly unless told to keep it alive.
        /// </summary>
        protected ICommand NavigateCommand(Type viewType)
        {
            ICommand command;
            if (!_navigateCommands.TryGetValue(viewType, out command))
            {
                command = new RelayCommand(() => NavigateTo(viewType), true);
                _navigateCommands.Add(viewType, command);
            }
            return command;
        }

        private void NavigateTo(Type viewType)
        {
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, viewType, this);
        }

        /// <summary>
        /// Opens the view last opened from this panel, or the first view the first time.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            Type lastViewType;
            if (!_navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.TryGetValue(GetType(), out lastViewType))
            {
                lastViewType = _firstViewType;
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
            return LanguageTranslator.Instance[_viewTitleKey];
        }
    }
}
