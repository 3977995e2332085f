using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMaintain;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMaintain
{
    /// <summary>
    /// Command panel of the maintain area: the teams of the organisation and the cost bearers. Each command shows one view in the information
    /// panel, with this view model as the source, so the navigation manager remembers the last
    /// view opened from it.
    /// </summary>
    internal class CommandPanelMaintainVM : BaseMvvmViewModel, ICommandPanelMaintainVM, ICommandPanelBaseVM
    {
        private readonly INavigationManager _navigationManager;
        private readonly Lazy<ICommand> _organisationCommand;
        private readonly Lazy<ICommand> _costtragersCommand;

        public CommandPanelMaintainVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager) : base(applicationAgent, manageObservableObject)
        {
            _navigationManager = navigationManager;
            _organisationCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(OrganisationUC))));
            _costtragersCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(CosttragersUC))));
        }

        public double CurrentHeight { get; set; }

        public double CurrentWidth { get; set; }

        public Type ViewType
        {
            get { return typeof(CommandPanelMaintainUC); }
        }

        public ICommand OrganisationCommand
        {
            get { return _organisationCommand.Value; }
        }

        public ICommand CosttragersCommand
        {
            get { return _costtragersCommand.Value; }
        }

        private void NavigateTo(Type viewType)
        {
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, viewType, this);
        }

        /// <summary>
        /// Opens the view last opened from this panel, or the organisation the first time.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            Type lastViewType;
            if (!_navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.TryGetValue(GetType(), out lastViewType))
            {
                lastViewType = typeof(OrganisationUC);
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
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["Chat.Title.NaviagtionPanelMaintain"];
        }
    }
}
