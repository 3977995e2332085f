/*
 * Holds the menu's bindable state and its commands. Five settings commands go through OnSettings,
 * which hides the command panel and loads the given user control into the information panel
 * region. The skin and language commands cast their parameter and assign it through the property
 * setters, which pass the change on to every loaded plugin. Handlers for the login and logout
 * events fill and clear the user name and role, and those setters also raise notifications for the
 * derived RoleName and HasValue properties. A DispatcherTimer started in the constructor refreshes
 * the time and date strings once a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Skins;
using Caldaria.WorkOrganizer.Common.CustomAboutInfo;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutCustomInfo;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutInfo;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.UserControls.MenuPanel.Settings;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// View model of the menu panel: the logged-in user and role, the clock, the language and the
    /// skin, and the commands that open the user and permission settings and the about dialog.
    /// The user is taken from the application agent when a user logs in and cleared when the
    /// user logs out.
    /// </summary>
    internal class MenuPanelVM : BaseViewModel, IMenuPanelVM
    {
        private readonly IApplicationAgent _applicationAgent;
        private readonly INavigationManager _navigationManager;
        private readonly ICommandPanelVM _commandPanelVM;
        private readonly IManagePlugins _managePlugins;
        private readonly IDialogService _dialogService;
        private readonly IManageLicence _manageLicence;
        private readonly DispatcherTimer _clockTimer;
        private readonly Lazy<ICommand> _manageUsersCommand;
        private readonly Lazy<ICommand> _permissionsCommand;
        private readonly Lazy<ICommand> _changePasswordCommand;
        private readonly Lazy<ICommand> _changeDatabaseCommand;
        private readonly Lazy<ICommand> _generalSettingsCommand;
        private readonly Lazy<ICommand> _skinCommand;
        private readonly Lazy<ICommand> _languageCommand;
        private string _userName;
        private UserRole? _userRole;
        private string _currentTime;
        private string _currentDate;
        /// <summary>
        /// Starts at Default and is set only by the setter, so Default is shown until a language
        /// command runs.
        /// </summary>
        private CountryType _currentLanguage = CountryType.Default;
        private SkinType? _currentSkinType;

        public MenuPanelVM(
            IApplicationAgent applicationAgent,
            IManagePermissions managePermissions,
            INavigationManager navigationManager,
            ICommandPanelVM commandPanelVM,
            IManageEventManager manageEventManager,
            IManagePlugins managePlugins,
            IDialogService dialogService,
            IManageLicence manageLicence)
        {
            _applicationAgent = applicationAgent;
            ManagePermissions = managePermissions;
            _navigationManager = navigationManager;
            _commandPanelVM = commandPanelVM;
            _managePlugins = managePlugins;
            _dialogService = dialogService;
            _manageLicence = manageLicence;
            // Copied straight into the field rather than through the setter, so no plugin is
            // notified of the starting skin.
            _currentSkinType = SkinTranslator.Instance.CurrentSkinType;
            // The five settings commands ignore their parameter and differ only in the user
            // control type they pass to OpenSettings.
            _manageUsersCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => OpenSettings(typeof(ManageUsersUC)), () => true));
            _permissionsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => OpenSettings(typeof(PermissionsUC)), () => true));
            _changePasswordCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => OpenSettings(typeof(ChangePasswordUC)), () => true));
            _changeDatabaseCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => OpenSettings(typeof(ChangeDatabaseUC)), () => true));
            _generalSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => OpenSettings(typeof(GeneralSettingsUC)), () => true));
            // A skin or language menu item hands its SkinType or CountryType as the parameter.
            _skinCommand = new Lazy<ICommand>(() => new RelayParameterCommand(skinType => CurrentSkinType = (SkinType)skinType, () => true));
            // A null parameter or one of an unrelated type makes the cast throw instead of
            // changing the language.
            _languageCommand = new Lazy<ICommand>(() => new RelayParameterCommand(countryType => CurrentLanguage = (CountryType)countryType, () => true));

            // Reads the agent's login and role at the moment the event fires, so the agent must
            // already hold the new user when UserLoggedIn is raised.
            manageEventManager.UserLoggedIn += (sender, e) =>
            {
                UserName = _applicationAgent.CurrentUserLogin;
                UserRole = _applicationAgent.CurrentUserRole;
            };
            // Clearing both values also makes UserNameHasValue and RoleNameHasValue false through
            // the setters' extra notifications.
            manageEventManager.UserLoggedOut += (sender, e) =>
            {
                UserName = null;
                UserRole = null;
            };

            // Called once before the timer starts, so time and date are filled at once instead of
            // after the first tick.
            UpdateClock();
            // A DispatcherTimer ticks on the dispatcher of the thread that created it, so
            // UpdateClock and its notifications run on that thread.
            _clockTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _clockTimer.Tick += (sender, e) => UpdateClock();
            _clockTimer.Start();
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged(nameof(UserName));
                // UserNameHasValue has no setter, so it is raised here whenever the name changes.
                OnPropertyChanged(nameof(UserNameHasValue));
            }
        }

        public UserRole? UserRole
        {
            get { return _userRole; }
            set
            {
                _userRole = value;
                OnPropertyChanged(nameof(UserRole));
                // RoleName and RoleNameHasValue both derive from _userRole, so each role change
                // raises all three.
                OnPropertyChanged(nameof(RoleName));
                OnPropertyChanged(nameof(RoleNameHasValue));
            }
        }

        public string RoleName
        {
            // Shows the enum member name untranslated; a null role gives an empty string, not
            // null.
            get { return _userRole?.ToString() ?? string.Empty; }
        }

        public bool UserNameHasValue
        {
            get { return !string.IsNullOrEmpty(_userName); }
        }

        public bool RoleNameHasValue
        {
            get { return _userRole.HasValue; }
        }

        public string CurrentTime
        {
            get { return _currentTime; }
            set
            {
                _currentTime = value;
                OnPropertyChanged(nameof(CurrentTime));
            }
        }

        public string CurrentDate
        {
            get { return _currentDate; }
            set
            {
                _currentDate = value;
                OnPropertyChanged(nameof(CurrentDate));
            }
        }

        /// <summary>
        /// The loaded plugins are told of the new language.
        /// </summary>
        public CountryType CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                _currentLanguage = value;
                OnPropertyChanged(nameof(CurrentLanguage));
                // If GetPluginInstances returns null, the empty list makes the loop run zero times
                // instead of throwing.
                foreach (IPlugger plugger in _managePlugins.GetPluginInstances() ?? new List<IPlugger>())
                {
                    plugger.CountryLanguageChanged(value);
                }
            }
        }

        public IManagePermissions ManagePermissions { get; }

        public ICommand ManageUsersCommand
        {
            get { return _manageUsersCommand.Value; }
        }

        public ICommand PermissionsCommand
        {
            get { return _permissionsCommand.Value; }
        }

        public ICommand ChangePasswordCommand
        {
            get { return _changePasswordCommand.Value; }
        }

        public ICommand ChangeDatabaseCommand
        {
            get { return _changeDatabaseCommand.Value; }
        }

        public ICommand GeneralSettingsCommand
        {
            get { return _generalSettingsCommand.Value; }
        }

        public ICommand SkinCommand
        {
            get { return _skinCommand.Value; }
        }

        public ICommand LanguageCommand
        {
            get { return _languageCommand.Value; }
        }

        /// <summary>
        /// Expression-bodied, so each read builds a new command, unlike the Lazy-backed commands
        /// above; the dialog title is the fixed text "About".
        /// </summary>
        public ICommand AboutCommand => new RelayParameterCommand(obj => _dialogService.ShowCustom<AboutInfoDialog>(this, new AboutInfoDialogViewModel(_manageLicence.CurrentLicence, "About", ApplicationVersion, _manageLicence.LicenceGrantedForCompany)), () => true);

        /// <summary>
        /// Shows the custom about of each plugin that gives one (ICustomAboutInfo).
        /// </summary>
        public ICommand CustomAboutCommand => new RelayParameterCommand(obj =>
        {
            // Every concrete class in the plugin assemblies that implements ICustomAboutInfo opens
            // its own dialog, so two such classes open two dialogs and none opens nothing.
            foreach (Type type in _managePlugins.LoadAllPluginAssemblies().SelectMany(x => x.GetTypes()).Where(x => typeof(ICustomAboutInfo).IsAssignableFrom(x) && x.IsClass && !x.IsAbstract))
            {
                // Activator.CreateInstance needs a public parameterless constructor; a type
                // without one makes this throw a MissingMethodException.
                ICustomAboutInfo customAboutInfo = (ICustomAboutInfo)Activator.CreateInstance(type);
                _dialogService.ShowCustom<AboutCustomInfoDialog>(this, new AboutCustomInfoDialogViewModel(_manageLicence.CurrentLicence, customAboutInfo.ReturnCustomAboutTitle(), customAboutInfo.ReturnCustomAboutInformationHtml(), _manageLicence.LicenceGrantedForCompany));
            }
        }, () => true);

        public string ApplicationVersion
        {
            // Returns null when the agent has no version.
            get { return _applicationAgent.ApplicationVersion?.ToString(); }
        }

        /// <summary>
        /// The skin is handed to the SkinTranslator, whose bindings then fetch the colours of the
        /// new skin, and the loaded plugins are told of it.
        /// </summary>
        public SkinType? CurrentSkinType
        {
            get { return _currentSkinType; }
            set
            {
                _currentSkinType = value;
                // SkinTranslator is updated before OnPropertyChanged, so bindings that re-read on
                // the notification already see the new skin.
                SkinTranslator.Instance.CurrentSkinType = value;
                OnPropertyChanged(nameof(CurrentSkinType));
                foreach (IPlugger plugger in _managePlugins.GetPluginInstances() ?? new List<IPlugger>())
                {
                    // Plugins receive the enum member name, or null when the skin is set to null.
                    plugger.SkinColorChanged(value?.ToString());
                }
            }
        }

        private void UpdateClock()
        {
            // Now is read once, so time and date come from the same instant, even right at
            // midnight.
            DateTime now = DateTime.Now;
            CurrentTime = now.ToShortTimeString();
            CurrentDate = now.ToShortDateString();
        }

        private void OpenSettings(Type settingsViewType)
        {
            // The command panel is hidden before navigation for each of the five settings views.
            _commandPanelVM.CommandPanelVisibility = false;
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, settingsViewType);
        }
    }
}
