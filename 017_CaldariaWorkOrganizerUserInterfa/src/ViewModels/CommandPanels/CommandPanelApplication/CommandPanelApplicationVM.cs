/*
 * Configures the shared command panel base for the application area: it names this panel's own
 * view, the applications view to open when none has been chosen yet, and the key of its title.
 * Each command property asks the base for the command of one information view; repeated reads
 * return the same cached command, and running it shows that view in the information panel region
 * with this view model as source.
 */
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelApplication
{
    /// <summary>
    /// Command panel of the application area; it opens the applications the first time.
    /// </summary>
    internal class CommandPanelApplicationVM : CommandPanelBaseVM, ICommandPanelApplicationVM
    {
        /// <summary>
        /// The title key is passed on unchanged and is looked up in the translator only when the
        /// title is asked for.
        /// </summary>
        public CommandPanelApplicationVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager)
            : base(applicationAgent, manageObservableObject, navigationManager, typeof(CommandPanelApplicationUC), typeof(ApplicationApplicationsUC), "MyProfile.ViewTitle.NaviagtionPanelApplicationMAnager")
        {
        }

        public ICommand ApplicationsCommand => NavigateCommand(typeof(ApplicationApplicationsUC));
        public ICommand ApplicationManagerCommand => NavigateCommand(typeof(ApplicationManagerUC));
        public ICommand MyRequestsCommand => NavigateCommand(typeof(ApplicationMyRequestsUC));
        public ICommand RequestsToMeCommand => NavigateCommand(typeof(ApplicationRequestsToMeUC));
        public ICommand PasswordsCommand => NavigateCommand(typeof(ApplicationPasswordsUC));
        public ICommand EyeSaverCommand => NavigateCommand(typeof(ApplicationEyeSaverUC));
        public ICommand NotificationCommand => NavigateCommand(typeof(ApplicationNotificationUC));
        public ICommand FeedNewspaperCommand => NavigateCommand(typeof(FeedNewspaperUC));
        public ICommand SettingsCommand => NavigateCommand(typeof(ApplicationSettingsUC));
    }
}
