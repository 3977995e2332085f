/*
 * Reads the connection type and the decrypted connection string from IManageConfiguration into two
 * bindable properties, once in the constructor and again each time the view loads. SaveCommand
 * fetches the configuration object, sets the chosen type and, only for a type other than SQLite,
 * the re-encrypted string, then passes it back through SetConfiguration and logs a translated
 * warning. DatabaseVersion is read from the configuration on every get and has no backing field.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using System;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    /// <summary>
    /// View model for the database settings of the configuration: the connection type (SQLite,
    /// MySQL or SQL Server) and, for a server, the Entity Framework connection string, which the
    /// configuration keeps encrypted. The new settings are used after the next start.
    /// </summary>
    internal class DatabaseSettingsVM : BaseMvvmViewModel, IDatabaseSettingsVM
    {
        private readonly IManageConfiguration _manageConfiguration;
        private readonly ILog _log;
        /// <summary>
        /// Built on the first read of SaveCommand; each later read returns the same RelayCommand.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;
        private DatabaseConnectionType _selectedDatabaseConnectionType;
        private string _connectionString;

        public DatabaseSettingsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageConfiguration manageConfiguration, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _manageConfiguration = manageConfiguration;
            _log = log;
            // The can-execute delegate always returns true, so the save command is never disabled,
            // whatever the fields hold.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, () => true));
            InitializeSettings();
        }

        public DatabaseConnectionType SelectedDatabaseConnectionType
        {
            get => _selectedDatabaseConnectionType;
            set
            {
                _selectedDatabaseConnectionType = value;
                OnPropertyChanged(nameof(SelectedDatabaseConnectionType));
            }
        }

        public string ConnectionString
        {
            get => _connectionString;
            set
            {
                _connectionString = value;
                OnPropertyChanged(nameof(ConnectionString));
            }
        }

        /// <summary>
        /// No OnPropertyChanged is ever raised for this value, so the view shows a new version only
        /// when it reads the binding again.
        /// </summary>
        public Version DatabaseVersion => _manageConfiguration.DatabaseVersion;

        public ICommand SaveCommand => _saveCommand.Value;

        private void InitializeSettings()
        {
            SelectedDatabaseConnectionType = _manageConfiguration.DatabaseConnectionType;
            // The stored string is decrypted for editing; SaveCommandExecute encrypts it again
            // before it goes back into the configuration.
            ConnectionString = StringOperationHelper.DecryptString(_manageConfiguration.DatabaseConnectionStringEntityFramework);
        }

        /// <summary>
        /// SQLite keeps its file path; only a server connection stores the connection string.
        /// </summary>
        private void SaveCommandExecute()
        {
            // Only two members of the fetched configuration are changed below; every other member
            // is passed back to SetConfiguration as it was read.
            var configuration = _manageConfiguration.GetConfiguration();
            configuration.DatabaseConnectionType = SelectedDatabaseConnectionType;
            if (SelectedDatabaseConnectionType != DatabaseConnectionType.SQLite)
            {
                // With SQLite selected this line is skipped, so an edited text box is not saved
                // and the string already stored stays as it was.
                configuration.DatabaseConnectionStringEntityFramework = StringOperationHelper.EncryptString(ConnectionString);
            }
            _manageConfiguration.SetConfiguration(configuration);
            // Nothing here catches an exception from SetConfiguration, so the warning appears only
            // after the configuration was handed over without error.
            _log.Warning(LanguageTranslator.Instance["Database.Notofication.StartTheApplicationNewToUseTheNewDatabase"], true);
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        protected override void ViewLoaded(object obj)
        {
            // Reloading on each load drops any edits that were never saved on an earlier visit.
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
            return LanguageTranslator.Instance["Database.ViewTitle.NaviagtionPanelSystemDatabaseSettings"];
        }
    }
}
