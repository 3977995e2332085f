/*
 * Lists every binder from the database and lets the user open one in the my-binders view. When the
 * view loads, ViewLoaded fetches the binders and assigns them to Binders, whose setter notifies
 * the view. OpenBinderCommand is built lazily and receives the clicked item. It stores a
 * MyBindersParameter in the navigation manager, then navigates the information panel region to the
 * my-binders control, passing the binder command panel view model along.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// View model of the binders list view; the view binds to it as its data context. Opening a
    /// binder shows it in my binders, through the navigation parameter that my binders reads.
    /// </summary>
    internal class BindersBindersVM : BaseMvvmViewModel, IBindersBindersVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly INavigationManager _navigationManager;
        private readonly ICommandPanelBinderVM _commandPanelBinderVM;
        /// <summary>
        /// Built on the first read of OpenBinderCommand, so every later read returns that same
        /// command instance.
        /// </summary>
        private readonly Lazy<ICommand> _openBinderCommand;
        /// <summary>
        /// Starts as an empty list so the view has a non-null collection to bind to before
        /// ViewLoaded replaces it.
        /// </summary>
        private IList<Binder> _binders = new List<Binder>();

        public BindersBindersVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase,
            INavigationManager navigationManager, ICommandPanelBinderVM commandPanelBinderVM) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _navigationManager = navigationManager;
            _commandPanelBinderVM = commandPanelBinderVM;
            // The can-execute delegate always returns true, so the command never disables itself;
            // the check on the parameter happens inside the execute method instead.
            _openBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OpenBinderCommandExecute, () => true));
        }

        public IList<Binder> Binders
        {
            get { return _binders; }
            // Only assigning a new list raises the change notification that makes the view read
            // the list again.
            set { _binders = value; OnPropertyChanged(nameof(Binders)); }
        }

        public ICommand OpenBinderCommand
        {
            get { return _openBinderCommand.Value; }
        }

        /// <summary>
        /// Opens the chosen binder in my binders, as a navigation from the information region.
        /// </summary>
        private void OpenBinderCommandExecute(object obj)
        {
            // A null parameter or one of any other type ends the command quietly, without
            // navigating.
            if (!(obj is Binder binder))
            {
                return;
            }

            // The parameter is assigned before NavigateToRegion, so it is already in place when
            // the target view is reached. It carries the binder's ID, GUID and public flag, and
            // marks the navigation as coming from the information region.
            _navigationManager.NavigationParameter = new MyBindersParameter
            {
                BinderID = binder.ID,
                IsPublicBinder = binder.IsPublicBinder,
                BinderGUID = binder.GUID,
                NaviagtionParameterType = NaviagtionParameterType.FromInformationRegion
            };
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, typeof(BindersMyBindersUC), _commandPanelBinderVM);
        }

        protected override void Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {
        }

        protected override void ViewLoaded(object obj)
        {
            // Waits on the task's Result, so the list is assigned in one step and the view is
            // notified once; each load queries the database again.
            Binders = _manageDatabase.GetBindersAsync().Result;
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            // The title is looked up by key in the current language on each call.
            return LanguageTranslator.Instance["Binders.ViewTitle.NaviagtionPanelBindersBinders"];
        }
    }
}
