/*
 * Common base for these view models. It exposes commands for the view's Loaded and Unloaded events
 * and calls the abstract hooks that subclasses implement. On load it subscribes to the
 * observable-object manager, writes ViewTitle into the navigation panel's text box, and then calls
 * ViewLoaded. On unload it unsubscribes before calling ViewUnloaded. Refresh notifications from
 * the manager are forwarded to the abstract Refresh.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    internal abstract class BaseMvvmViewModel : BaseViewModel, IBaseMvvmViewModelDeprecated, IObserver
    {
        private readonly IManageObservableObject _manageObservableObject;
        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _viewLoadedCommand;
        private readonly Lazy<ICommand> _viewUnloadedCommand;

        internal abstract string ReturnViewTitle();
        internal abstract PanelType ReturnPatternPanelType();
        protected abstract void ViewUnloaded(object obj);
        protected abstract void ViewLoaded(object obj);
        protected abstract void Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null);

        public BaseMvvmViewModel(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageObservableObject = manageObservableObject;

            // Both commands are created lazily on first access and can always execute.
            _viewLoadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewLoadedCommandExecute, () => true));
            _viewUnloadedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ViewUnloadedCommandExecute, () => true));
        }

        public ICommand ViewLoadedCommand
        {
            get { return _viewLoadedCommand.Value; }
        }

        public ICommand ViewUnloadedCommand
        {
            get { return _viewUnloadedCommand.Value; }
        }

        /// <summary>
        /// Both properties call the subclass methods on every read, so their values are never
        /// cached.
        /// </summary>
        public PanelType PatternPanelType
        {
            get { return ReturnPatternPanelType(); }
        }

        public string ViewTitle
        {
            get { return ReturnViewTitle(); }
        }

        private void ViewUnloadedCommandExecute(object obj)
        {
            try
            {
                // Exceptions from unsubscribing or from the subclass hook are swallowed.
                _manageObservableObject.Unsubscribe(this);

                ViewUnloaded(obj);
            }
            catch
            {
            }
        }

        private void ViewLoadedCommandExecute(object obj)
        {
            try
            {
                Mouse.OverrideCursor = null;
                // Subscribing comes before ViewLoaded, so refresh notifications can reach the
                // subclass while its load work runs.
                _manageObservableObject.Subscribe(this);

                // The navigation panel is reached through the application agent's DataContext;
                // when the agent or panel is null, setting the title is skipped.
                var navigationPanelVM = (INavigationPanelVM)_applicationAgent?.NavigationPanel?.DataContext;

                if (navigationPanelVM != null)
                {
                    navigationPanelVM.NavigationTextBox = ViewTitle;
                }

                ViewLoaded(obj);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Explicit interface implementation: the observer callback is routed into the subclass's
        /// protected Refresh.
        /// </summary>
        void IObserver.Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType)
        {
            Refresh(refreshType);
        }
    }
}
