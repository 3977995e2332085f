/*
 * Copies the logo path and company address from IManageConfiguration into two bindable properties,
 * in the constructor and again each time the view loads. SaveCommand fetches the configuration,
 * writes both values back unchanged and without checks, stores it with SetConfiguration and logs a
 * translated confirmation.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// View model for personalising the application for the company: the company logo and the
    /// company web address, both kept in the configuration.
    /// </summary>
    internal class PersonaliseVM : BaseMvvmViewModel, IPersonaliseVM
    {
        private readonly IManageConfiguration _manageConfiguration;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _saveCommand;
        private string _pathToCompanyLogo;
        private string _companyUri;

        public PersonaliseVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageConfiguration manageConfiguration, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _manageConfiguration = manageConfiguration;
            _log = log;
            // The can-execute delegate always returns true, so Save is never disabled; empty or
            // null values are saved as they are.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, () => true));
            // Must follow the field assignments, because InitializeSettings reads
            // _manageConfiguration.
            InitializeSettings();
        }

        public string PathToCompanyLogo
        {
            get => _pathToCompanyLogo;
            set
            {
                _pathToCompanyLogo = value;
                OnPropertyChanged(nameof(PathToCompanyLogo));
            }
        }

        public string CompanyUri
        {
            get => _companyUri;
            set
            {
                _companyUri = value;
                OnPropertyChanged(nameof(CompanyUri));
            }
        }

        /// <summary>
        /// The Lazy field builds the RelayCommand on the first read and returns that same instance
        /// afterwards.
        /// </summary>
        public ICommand SaveCommand => _saveCommand.Value;

        private void InitializeSettings()
        {
            PathToCompanyLogo = _manageConfiguration.PathToCompanyLogo;
            CompanyUri = _manageConfiguration.CompanyUri;
        }

        private void SaveCommandExecute()
        {
            // Only the logo path and the address are changed on the fetched configuration; its
            // other members are passed back as they were read.
            var configuration = _manageConfiguration.GetConfiguration();
            configuration.PathToCompanyLogo = PathToCompanyLogo;
            configuration.CompanyUri = CompanyUri;
            _manageConfiguration.SetConfiguration(configuration);
            // Logged only after SetConfiguration returns, since an exception from it is not caught
            // here.
            _log.Info(LanguageTranslator.Instance["Personalise.TheSettingsWereSaved"], true);
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        protected override void ViewLoaded(object obj)
        {
            // Reloading on every view load discards unsaved edits from an earlier visit.
            InitializeSettings();
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Personalise.ViewTitle.NaviagtionPanelSystemPersonalise"];
        }
    }
}
