/*
 * Builds one Autofac container, makes sure a configuration file exists, applies the configured
 * default skin, and then creates and shows the main window bound to its view model. The App object
 * registers itself as IApplicationAgent before the build. Every component that resolves the agent
 * therefore shares this single object and its state: the panels, the current user's ID, login and
 * role, the last selected IDs and the main folder paths. The order of steps matters: resolving
 * needs the built container, and the panels are set before the window is shown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Skins;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Views;
using static Caldaria.WorkOrganizer.CommonLayout.Constants.Constants;

namespace Caldaria.WorkOrganizer.UserInterface
{
    /// <summary>
    /// The program's start: one container from every part's Installer, then the main window.
    /// The application itself is the application agent that the view models share.
    /// </summary>
    public partial class App : Application, IApplicationAgent
    {
        public IContainer Container { get; private set; }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            ContainerBuilder containerBuilder = new ContainerBuilder();
            // The builder is stored on the agent before any registration, so components can reach
            // it through IApplicationAgent.
            ContainerBuilderCurrent = containerBuilder;
            containerBuilder.RegisterInstance(this).As<IApplicationAgent>();
            // When two parts register the same service, Autofac by default resolves the one
            // registered last, so the order of these installer calls can decide which
            // implementation is used.
            BusinessLayout.Installer.Register(containerBuilder);
            DataLayout.ChatDatabaseSQLite.Installer.Register(containerBuilder);
            DataLayout.Configuration.Installer.Register(containerBuilder);
            DataLayout.DatabaseMsSQL.Installer.Register(containerBuilder);
            DataLayout.DatabaseMySQL.Installer.Register(containerBuilder);
            DataLayout.DatabaseSQLite.Installer.Register(containerBuilder);
            DataLayout.Log4net.Installer.Register(containerBuilder);
            DataLayout.Process.Installer.Register(containerBuilder);
            DataLayout.SimpleSynchonizationClient.Installer.Register(containerBuilder);
            DataLayout.SynchronizationClient.Installer.Register(containerBuilder);
            Installer.Register(containerBuilder);
            // Build runs after all registrations, because every Resolve call below uses the built
            // container.
            Container = containerBuilder.Build();

            // The first start writes the default configuration, which the settings screens read
            // and change; its paths answer the default database paths.
            IManageConfiguration manageConfiguration = Container.Resolve<IManageConfiguration>();
            if (!manageConfiguration.ConfigurationExist())
            {
                manageConfiguration.SetConfiguration(new CommonLayout.Models.ApplicationConfiguration());
            }

            // The skin bindings read SkinTranslator.Instance, which takes the skins configuration
            // from the SkinTranslator the container makes; the configured default skin is shown.
            Container.Resolve<SkinTranslator>();
            SkinTranslator.Instance.CurrentSkinType = Container.Resolve<IManageSkinsConfiguration>().DefaultSkinType;

            IMainWindowVM mainWindowVM = Container.Resolve<IMainWindowVM>();
            // Setting the view model as DataContext makes it the source of the window's bindings.
            MainWindow mainWindow = new MainWindow { DataContext = mainWindowVM };
            // The navigation manager and the view models reach the panels through the agent.
            NavigationPanel = mainWindow.NavigationPanelUserControl;
            InformationPanel = mainWindow.InformationPanelUserControl;
            // The lambdas defer to the view model, and WindowLoaded runs only after
            // NavigationPanel and InformationPanel are already set above.
            mainWindow.Loaded += (s, a) => mainWindowVM.WindowLoaded();
            mainWindow.Closed += (s, a) => mainWindowVM.WindowClosed();
            MainWindow = mainWindow;
            MainWindow.Show();
        }

        #region IApplicationAgent

        /// <summary>
        /// One shared object that any component holding the agent can lock on, so all of them use
        /// the same monitor.
        /// </summary>
        public object CommonLock { get; } = new object();
        public UserControl InformationPanel { get; set; }
        public UserControl NavigationPanel { get; set; }
        public string CurrentExecutingDirectory => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public string CurrentDirectoryOfApplication => AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// This depends on the process working directory at the moment of the call, unlike the two
        /// directories above.
        /// </summary>
        public string PathToApplicationConfigurationFile => Path.Combine(Environment.CurrentDirectory, "Configuration.xml");
        public string PathToExternalPrograms => "ExternalPrograms";
        public long? CurrentUserID { get; set; }
        public UserRole CurrentUserRole { get; set; }
        /// <summary>
        /// This is the UI culture current when the App object is constructed.
        /// </summary>
        public CultureInfo DefaultCultureInfo { get; set; } = CultureInfo.CurrentUICulture;
        public string CurrentUserLogin { get; set; }
        /// <summary>
        /// The version of the assembly that contains App.
        /// </summary>
        public Version ApplicationVersion { get; set; } = Assembly.GetExecutingAssembly().GetName().Version;
        public SkinType DefaultSkinType { get; set; }
        public double CurrentCommandPanelWidth { get; set; }
        public bool CommandPanelVisibility { get; set; }
        public string PathToBinderMainFolder { get; set; }
        public string PathToProjectMainFolder { get; set; }
        public string PathToEmailAccountMainFolder { get; set; }
        public string PathToCalendarMeetingMainFolder { get; set; }
        public string PathToApplicationsMainFolder { get; set; }
        public long ProjectLastSelectedProjectID { get; set; }
        public long BinderLastSelectedBinderID { get; set; }
        public long SelectLastActiveUserEmailAccountID { get; set; }
        public ContainerBuilder ContainerBuilderCurrent { get; set; }

        /// <summary>
        /// The folder sits beside the database file, for example "C:\Data\work.db" gives
        /// "C:\Data\Images".
        /// </summary>
        public string PathToUserImages(string pathToDatabase) => Path.Combine(Path.GetDirectoryName(pathToDatabase ?? "") ?? "", "Images");
        public string PathToChatAttachments(string pathToChatDatabase) => Path.Combine(Path.GetDirectoryName(pathToChatDatabase ?? "") ?? "", "Attachments");

        public string PathToBindersMainDirectoryName(string pathToBinderMainFolder = "") => MainDirectory(pathToBinderMainFolder, PathToBinderMainFolder, BINDERS_FOLDER_NAME);
        /// <summary>
        /// The ID is appended to the constant prefix, for example 42 adds "42".
        /// </summary>
        public string BinderFolderName(long binderID) => BINDER_FOLDER__NAME + binderID;
        public string BinderLogoFolderName() => BINDER_FOLDER_LOGO_NAME;
        public string PathToProjectsMainDirectoryName(string pathToProjectMainFolder = "") => MainDirectory(pathToProjectMainFolder, PathToProjectMainFolder, PROJECTS_FOLDER_NAME);
        public string ProjectFolderName(long binderID) => PROJECT_FOLDER__NAME + binderID;
        public string ProjectLogoFolderName() => PROJECT_FOLDER_LOGO_NAME;
        public string PathToEmailAccountsMainDirectoryName(string pathToEmailAccountsMainFolder = "") => MainDirectory(pathToEmailAccountsMainFolder, PathToEmailAccountMainFolder, EMAILACCOUNTS_FOLDER_NAME);
        public string EmailAccountFolderName(long binderID) => EMAILACCOUNTS_FOLDER__NAME + binderID;
        public string PathToCalendarMeetingMainDirectoryName(string pathToCalendarMeetingMainFolder = "") => MainDirectory(pathToCalendarMeetingMainFolder, PathToCalendarMeetingMainFolder, CALENDARMEETING_FOLDER_NAME);
        public string CalendarMeetingFolderName(long meetingID) => CALENDARMEETING_FOLDER__NAME + meetingID;
        public string PathToApplicationsMainDirectoryName(string pathToApplicationsMainFolder = "") => MainDirectory(pathToApplicationsMainFolder, PathToApplicationsMainFolder, APPLICATIONS_FOLDER_NAME);

        /// <summary>
        /// An empty folder falls back to the stored main folder; the area's folder name is added.
        /// </summary>
        private static string MainDirectory(string folder, string storedFolder, string areaFolderName) =>
            Path.Combine(string.IsNullOrEmpty(folder) ? storedFolder ?? "" : folder, areaFolderName);

        #endregion IApplicationAgent
    }
}
