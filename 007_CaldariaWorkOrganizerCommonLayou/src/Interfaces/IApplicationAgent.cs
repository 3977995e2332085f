/*
 * Contract for application-wide runtime state shared across modules: the main window and its
 * panels, the signed-in user's ID, login and role, culture, skin, command panel layout and the
 * Autofac container builder. For binders, projects, email accounts, calendar meetings and
 * applications it pairs a settable main folder path with methods that turn an optional folder path
 * or an item ID into a directory or folder name.
 */
using Autofac;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IApplicationAgent
    {
        /// <summary>
        /// Get-only object; any code that locks on the returned instance excludes all other code
        /// locking on that same instance.
        /// </summary>
        object CommonLock { get; }

        Window MainWindow { get; set; }

        UserControl InformationPanel { get; set; }

        string PathToApplicationConfigurationFile { get; }

        string CurrentExecutingDirectory { get; }

        /// <summary>
        /// Nullable, so it can hold no ID at all, unlike the last-selected IDs below, which are
        /// plain long values.
        /// </summary>
        long? CurrentUserID { get; set; }

        UserRole CurrentUserRole { get; set; }

        string CurrentDirectoryOfApplication { get; }

        CultureInfo DefaultCultureInfo { get; set; }

        string CurrentUserLogin { get; set; }

        Version ApplicationVersion { get; set; }

        SkinType DefaultSkinType { get; set; }

        UserControl NavigationPanel { get; set; }

        double CurrentCommandPanelWidth { get; set; }

        bool CommandPanelVisibility { get; set; }

        string PathToExternalPrograms { get; }

        string PathToUserImages(string pathToDatabase);

        string PathToChatAttachments(string pathToChatDatabase);

        string PathToBinderMainFolder { get; set; }

        string PathToProjectMainFolder { get; set; }

        string PathToEmailAccountMainFolder { get; set; }

        string PathToCalendarMeetingMainFolder { get; set; }

        long ProjectLastSelectedProjectID { get; set; }

        long BinderLastSelectedBinderID { get; set; }

        long SelectLastActiveUserEmailAccountID { get; set; }

        /// <summary>
        /// The folder argument is optional and defaults to an empty string, so callers may omit it.
        /// </summary>
        string PathToBindersMainDirectoryName(string pathToBinderMainFolder="");

        string BinderFolderName(long binderID);

        string BinderLogoFolderName();

        string PathToProjectsMainDirectoryName(string pathToProjectMainFolder = "");

        string ProjectFolderName(long binderID);

        string ProjectLogoFolderName();

        string PathToEmailAccountsMainDirectoryName(string pathToEmailAccountsMainFolder = "");

        string EmailAccountFolderName(long binderID);

        string PathToCalendarMeetingMainDirectoryName(string pathToCalendarMeetingMainFolder = "");

        string CalendarMeetingFolderName(long meetingID);

        /// <summary>
        /// Settable Autofac builder; registrations must be added to it before a container is built
        /// from it, as later registrations do not reach a container already built.
        /// </summary>
        ContainerBuilder ContainerBuilderCurrent { get; set; }

        string PathToApplicationsMainFolder { get; set; }

        string PathToApplicationsMainDirectoryName(string pathToApplicationsMainFolder="");
    }
}
