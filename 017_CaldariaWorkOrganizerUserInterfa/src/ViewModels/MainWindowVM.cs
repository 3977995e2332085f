using System;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Login;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.Intro;
using Caldaria.WorkOrganizer.UserInterface.UserControls.Intro;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// View model of the main window. It hands the panels their view models; when the window is
    /// loaded it shows the intro in the information panel region and the login dialog, and when a
    /// user logs in it sets the main folders, starts the synchronization and opens the main area.
    /// </summary>
    internal class MainWindowVM : BaseViewModel, IMainWindowVM
    {
        private readonly INavigationManager _navigationManager;
        private readonly IManageEventManager _manageEventManager;
        private readonly IIntroVM _introVM;
        private readonly IDialogService _dialogService;
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageSynchronizationData _manageSynchronizationData;

        public MainWindowVM(
            ITitlePanelVM titlePanelVM,
            IMenuPanelVM menuPanelVM,
            INavigationPanelVM navigationPanelVM,
            ICommandPanelVM commandPanelVM,
            IInformationPanelVM informationPanelVM,
            IFooterPanelVM footerPanelVM,
            INavigationManager navigationManager,
            IManageEventManager manageEventManager,
            IIntroVM introVM,
            IDialogService dialogService,
            IManageDatabase manageDatabase,
            IApplicationAgent applicationAgent,
            IManageSynchronizationData manageSynchronizationData)
        {
            TitlePanel = titlePanelVM;
            MenuPanel = menuPanelVM;
            NavigationPanel = navigationPanelVM;
            CommandPanel = commandPanelVM;
            InformationPanel = informationPanelVM;
            FooterPanel = footerPanelVM;
            _navigationManager = navigationManager;
            _manageEventManager = manageEventManager;
            _introVM = introVM;
            _dialogService = dialogService;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageSynchronizationData = manageSynchronizationData;
            _manageEventManager.UserLoggedIn += ManageEventManagerUserLoggedIn;
        }

        public ITitlePanelVM TitlePanel { get; }
        public IMenuPanelVM MenuPanel { get; }
        public INavigationPanelVM NavigationPanel { get; }
        public ICommandPanelVM CommandPanel { get; }
        public IInformationPanelVM InformationPanel { get; }
        public IFooterPanelVM FooterPanel { get; }

        public void WindowLoaded()
        {
            TitlePanel.IsApplicationRunning = true;
            _introVM.ProgressRingVisible = true;
            CommandPanel.CommandPanelVisibility = false;
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, typeof(IntroUC));
            _manageEventManager.OnApplicationLoaded(EventArgs.Empty);
            _dialogService.ShowCustomDialog<LoginDialog>(this, new LoginDialogViewModel(_manageDatabase, _applicationAgent, _manageEventManager));
        }

        public void WindowClosed()
        {
            TitlePanel.IsApplicationRunning = false;
            _manageEventManager.OnApplicationClosed(EventArgs.Empty);
        }

        /// <summary>
        /// For the user who logged in, the main folders are set from the system settings and the
        /// synchronization client that the configuration chooses is connected and started; then
        /// the intro ends and the main area opens, whose view models the synchronization reaches.
        /// </summary>
        private void ManageEventManagerUserLoggedIn(object sender, EventArgs e)
        {
            _introVM.ProgressRingVisible = false;
            SetMainFolders();
            _manageSynchronizationData.ConnectSynchronizationClient();
            _manageSynchronizationData.StartSynchronization();
            NavigationPanel.MainCommandExecute();
        }

        /// <summary>
        /// The folders that the system settings screens store; a folder left empty is the program
        /// folder, which those screens show for it.
        /// </summary>
        private void SetMainFolders()
        {
            var settings = _manageDatabase.GetSettings().First().GetSettings();
            string MainFolder(SettingType settingType) =>
                settings.TryGetValue(settingType, out string folder) && !string.IsNullOrEmpty(folder) ? folder : _applicationAgent.CurrentExecutingDirectory;

            _applicationAgent.PathToBinderMainFolder = MainFolder(SettingType.Binder);
            _applicationAgent.PathToProjectMainFolder = MainFolder(SettingType.BinderPath);
            _applicationAgent.PathToEmailAccountMainFolder = MainFolder(SettingType.WindowsSharedFolderEmailMainFolder);
            _applicationAgent.PathToCalendarMeetingMainFolder = MainFolder(SettingType.Calendar);
            _applicationAgent.PathToApplicationsMainFolder = MainFolder(SettingType.PersonalUrl);
        }
    }
}
