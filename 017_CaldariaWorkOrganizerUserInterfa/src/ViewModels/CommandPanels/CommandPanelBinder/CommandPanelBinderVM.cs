/*
 * Binds the binder area's command panel to navigation: the constructor hands the shared base its
 * own panel control, the view to start with and a translation key, and each command property asks
 * the base's NavigateCommand for a command that targets one information-panel view type. The title
 * is looked up separately through the binder translator.
 */
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelBinder
{
    /// <summary>
    /// Command panel of the binder area; it opens my binders the first time.
    /// </summary>
    internal class CommandPanelBinderVM : CommandPanelBaseVM, ICommandPanelBinderVM
    {
        /// <summary>
        /// The key given to the base is the same string ReturnViewTitle looks up, so a renamed key
        /// has to be changed in both places.
        /// </summary>
        public CommandPanelBinderVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager)
            : base(applicationAgent, manageObservableObject, navigationManager, typeof(CommandPanelBinderUC), typeof(BindersMyBindersUC), "CommandPanelBinder.BINDERS")
        {
        }

        /// <summary>
        /// Each getter calls NavigateCommand again on every read, since these are expression-bodied
        /// properties with no cached field.
        /// </summary>
        public ICommand BindersCommand => NavigateCommand(typeof(BindersBindersUC));
        public ICommand MyBindersCommand => NavigateCommand(typeof(BindersMyBindersUC));
        public ICommand MyRequestsCommand => NavigateCommand(typeof(BindersRequestsUC));
        public ICommand RequestsToMeCommand => NavigateCommand(typeof(BindersRequestsToMeUC));
        public ICommand NewsCommand => NavigateCommand(typeof(NewsUC));
        public ICommand SettingsCommand => NavigateCommand(typeof(BinderSettingsUC));

        /// <summary>
        /// The binder area's title is one of the binder texts.
        /// </summary>
        internal override string ReturnViewTitle() => LanguageBinderTranslator.Instance["CommandPanelBinder.BINDERS"];
    }
}
