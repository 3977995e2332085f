using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelSystem
{
    /// <summary>
    /// Command panel of the system area: the licence, the database and the system settings of each area. Each command shows one view in the information
    /// panel, with this view model as the source, so the navigation manager remembers the last
    /// view opened from it.
    /// </summary>
    internal class CommandPanelSystemVM : BaseMvvmViewModel, ICommandPanelSystemVM, ICommandPanelBaseVM
    {
        private readonly INavigationManager _navigationManager;
        private readonly Lazy<ICommand> _licenceCommand;
        private readonly Lazy<ICommand> _databaseSettingsCommand;
        private readonly Lazy<ICommand> _databasePathsCommand;
        private readonly Lazy<ICommand> _databaseExportCommand;
        private readonly Lazy<ICommand> _personaliseCommand;
        private readonly Lazy<ICommand> _settingsGeneralCommand;
        private readonly Lazy<ICommand> _settingsWorkTimeTemplateCommand;
        private readonly Lazy<ICommand> _settingsFreeDaysCommand;
        private readonly Lazy<ICommand> _settingsBinderCommand;
        private readonly Lazy<ICommand> _settingsProjectCommand;
        private readonly Lazy<ICommand> _settingsEmailCommand;
        private readonly Lazy<ICommand> _settingsCalendarCommand;
        private readonly Lazy<ICommand> _settingsApplicationCommand;

        public CommandPanelSystemVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager) : base(applicationAgent, manageObservableObject)
        {
            _navigationManager = navigationManager;
            _licenceCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(LicenceUC))));
            _databaseSettingsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(DatabaseSettingsUC))));
            _databasePathsCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(DatabasePathsUC))));
            _databaseExportCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(DatabaseExportUC))));
            _personaliseCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(PersonaliseUC))));
            _settingsGeneralCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(SettingsGeneralUC))));
            _settingsWorkTimeTemplateCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(SettingsWorkTimeTemplateUC))));
            _settingsFreeDaysCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(SettingsFreeDaysUC))));
            _settingsBinderCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(SettingsBinderUC))));
            _settingsProjectCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(SettingsProjectUC))));
            _settingsEmailCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(SettingsEmailUC))));
            _settingsCalendarCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(SettingsCalendarUC))));
            _settingsApplicationCommand = new Lazy<ICommand>(() => new RelayCommand(() => NavigateTo(typeof(SettingsApplicationUC))));
        }

        public double CurrentHeight { get; set; }

        public double CurrentWidth { get; set; }

        public Type ViewType
        {
            get { return typeof(CommandPanelSystemUC); }
        }

        public ICommand LicenceCommand
        {
            get { return _licenceCommand.Value; }
        }

        public ICommand DatabaseSettingsCommand
        {
            get { return _databaseSettingsCommand.Value; }
        }

        public ICommand DatabasePathsCommand
        {
            get { return _databasePathsCommand.Value; }
        }

        public ICommand DatabaseExportCommand
        {
            get { return _databaseExportCommand.Value; }
        }

        public ICommand PersonaliseCommand
        {
            get { return _personaliseCommand.Value; }
        }

        public ICommand SettingsGeneralCommand
        {
            get { return _settingsGeneralCommand.Value; }
        }

        public ICommand SettingsWorkTimeTemplateCommand
        {
            get { return _settingsWorkTimeTemplateCommand.Value; }
        }

        public ICommand SettingsFreeDaysCommand
        {
            get { return _settingsFreeDaysCommand.Value; }
        }

        public ICommand SettingsBinderCommand
        {
            get { return _settingsBinderCommand.Value; }
        }

        public ICommand SettingsProjectCommand
        {
            get { return _settingsProjectCommand.Value; }
        }

        public ICommand SettingsEmailCommand
        {
            get { return _settingsEmailCommand.Value; }
        }

        public ICommand SettingsCalendarCommand
        {
            get { return _settingsCalendarCommand.Value; }
        }

        public ICommand SettingsApplicationCommand
        {
            get { return _settingsApplicationCommand.Value; }
        }

        private void NavigateTo(Type viewType)
        {
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, viewType, this);
        }

        /// <summary>
        /// Opens the view last opened from this panel, or the licence the first time.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            Type lastViewType;
            if (!_navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.TryGetValue(GetType(), out lastViewType))
            {
                lastViewType = typeof(LicenceUC);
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
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["CommandPanelSystem.SYSTEM"];
        }
    }
}
