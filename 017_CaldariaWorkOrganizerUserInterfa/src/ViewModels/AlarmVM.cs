/*
 * Shows the current user's alarms and lets them be opened or deleted. UpdateAlarms loads alarms
 * from the alarm context, keeps only those linked to the current user, and rebuilds the bound
 * list. It also switches the navigation panel's alarm indicator on or off. Opening an alarm either
 * shows a notification dialog or navigates to the command panel and view stored on the alarm, and
 * then removes the alarm. Synchronization callbacks refresh the list only while the static flag
 * allows it. ViewLoaded turns that flag off and ViewUnloaded turns it back on. Every refresh,
 * delete and flag change runs under one static lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Informations;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Notification;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Alarm = Caldaria.WorkOrganizer.UserInterface.Models.Alarm.Alarm;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.Common.Plugins;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    internal class AlarmVM : BaseMvvmViewModel, IAlarmVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Static, so the lock is shared by every AlarmVM instance; Monitor is reentrant, so
        /// DeleteAlarmCommandExecute can call UpdateAlarms while already holding it.
        /// </summary>
        private static readonly object _locker = new object();
        private readonly IManageSynchronizationData _manageSynchronizationData;
        private readonly IManageAlarm _manageAlarm;
        private ObservableCollection<Alarm> _alarms;
        private Alarm _selectedAlarm;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;
        private readonly INavigationPanelVM _navigationPanelVM;
        private readonly Lazy<ICommand> _deleteAlarmCommand;
        private readonly Lazy<ICommand> _goToViewAlarmCommand;
        private INavigationManager _navigationManager;
        private InformationDialogViewModel _informationDialogViewModel = null;
        private readonly IDialogService _dialogService;
        private readonly ILog _log;
        private readonly IManageDatabaseAlarmContext _manageDatabaseAlarmContext;
        private List<IPlugger> _plugins = new List<IPlugger>();
        private readonly IManagePlugins _managePlugins;
        /// <summary>
        /// Static flag shared by all instances: true lets empty synchronization packets trigger a
        /// refresh, and it is false while an alarm view is loaded.
        /// </summary>
        private static bool _synchronisationIsAllowed = true;

        public AlarmVM(
            IApplicationAgent applicationAgent, 
            IManageObservableObject manageObservableObject,
            IManageSynchronizationData manageSynchronizationData,
            IManageAlarm manageAlarm,
            IManageDatabase manageDatabase,
            INavigationPanelVM navigationPanelVM,
            INavigationManager navigationManager,
            IDialogService dialogService,
            ILog log,
            IManageDatabaseAlarmContext manageDatabaseAlarmContext,
            IManagePlugins managePlugins)
            : base(applicationAgent, manageObservableObject)
        {
            _manageDatabaseAlarmContext = manageDatabaseAlarmContext;
            _log = log;
            _navigationManager = navigationManager;
            _navigationPanelVM = navigationPanelVM;
            _manageDatabase = manageDatabase;
            _dialogService = dialogService;
            _applicationAgent = applicationAgent;
            _manageAlarm = manageAlarm;
            _manageSynchronizationData = manageSynchronizationData;
            // Registers this instance to receive the SynchronizeData callbacks below.
            _manageSynchronizationData.Subscribe(this);
            // Each new instance resets the shared flag, so refresh-on-sync is enabled again even
            // if an earlier view left it off.
            _synchronisationIsAllowed = true;
            _managePlugins = managePlugins;

            // The plugin list is read once here; the plugin branch of GoToViewAlarmCommandExecute
            // matches alarm target types against it.
            _plugins = managePlugins.GetPluginInstances();

            _alarms = new TrulyObservableCollection<Alarm>();
            // Fills the list and sets the alarm indicator as soon as the view model is built,
            // before any view is loaded.
            UpdateAlarms();

            _deleteAlarmCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteAlarmCommandExecute, () => true));
            _goToViewAlarmCommand = new Lazy<ICommand>(() => new RelayParameterCommand(GoToViewAlarmCommandExecute, () => true));
        }

        /// <summary>
        /// Acts on SelectedAlarm rather than the command parameter, so a row must be selected
        /// first.
        /// </summary>
        private void GoToViewAlarmCommandExecute(object obj)
        {
            // These five types show a dialog instead of navigating; any other type, Personal among
            // them, falls through to the navigation path below.
            if (SelectedAlarm.AlarmType == AlarmType.OrganisationAlarm ||
                SelectedAlarm.AlarmType == AlarmType.Idea ||
                SelectedAlarm.AlarmType == AlarmType.Message ||
                SelectedAlarm.AlarmType == AlarmType.TeamAlarm ||
                SelectedAlarm.AlarmType == AlarmType.ProjectAlarm)
            {
                ShowModalDialog((viewModel) =>
                    _dialogService.ShowCustomDialog<NotificationDialog>(this, (IModalDialogViewModel)viewModel),
                    SelectedAlarm);
                return;
            }

            // An alarm with no target panel or view can't be navigated to, so it is simply deleted
            // and the list refreshed.
            if (SelectedAlarm.AffectedCommandViewModelType == null || SelectedAlarm.AffectedViewType == null)
            {
                _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
               UpdateAlarms();
                return;
            }

            // The command panel type is the key and the alarm's view type the value; the entry is
            // added or overwritten before the panel's navigation command runs.
            if (!_navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.ContainsKey(SelectedAlarm.AffectedCommandViewModelType))
            {
                _navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType.Add(SelectedAlarm.AffectedCommandViewModelType, SelectedAlarm.AffectedViewType);
            }
            else
            {
                _navigationManager.LastNavigationPathFromCommandPanelTypeWithLastClickedType[SelectedAlarm.AffectedCommandViewModelType] = SelectedAlarm.AffectedViewType;
            }

            if (SelectedAlarm.AffectedCommandViewModelType == null)
            {
                return;
            }

            // Each built-in panel type maps to its own navigation panel command; after navigating,
            // the alarm is deleted and the list reloaded.
            switch (SelectedAlarm.AffectedCommandViewModelType)
            {
                case Type t when t == typeof(CommandPanelSystemVM):
                    {
                        _navigationPanelVM.SystemCommandExecute();
                        _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
                        UpdateAlarms();
                    } 
                    break;
                case Type t when t == typeof(CommandPanelMaintainVM):
                    {
                        _navigationPanelVM.MaintainCommandExecute();
                        _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
                        UpdateAlarms();
                    }
                    break;
                case Type t when t == typeof(CommandPanelMainVM):
                    {
                        _navigationPanelVM.MainCommandExecute();
                        _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
                        UpdateAlarms();
                    }
                    break;
                case Type t when t == typeof(CommandPanelBinderVM):
                    {
                        _navigationPanelVM.BinderCommandExecute(null);
                        _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
                        UpdateAlarms();
                    }
                    break;
                case Type t when t == typeof(CommandPanelProjectVM):
                    {
                        _navigationPanelVM.ProjectCommandExecute();
                        _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
                        UpdateAlarms();
                    }
                    break;
                case Type t when t == typeof(CommandPanelApplicationVM):
                    {
                        _navigationPanelVM.ApplicationsCommandExecute();
                        _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
                        UpdateAlarms();
                    }
                    break;
                // Any other type is treated as a plugin panel: it matches when a loaded plugin's
                // runtime type has the same FullName.
                default:
                    {
                       var commandViewModelType = SelectedAlarm.AffectedCommandViewModelType;
                       if (commandViewModelType != null && _plugins.Any(x => x.GetType().FullName == commandViewModelType?.FullName))
                       {
                            try
                            {
                                // The id is captured before UpdateAlarms rebuilds the list, so the
                                // second delete doesn't read SelectedAlarm afterwards.
                                var id = SelectedAlarm.ID;
                                _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
                                UpdateAlarms();
                                _manageDatabase.DeleteAlarm(id);
                            }
                            catch { }

                            // The plugin's navigation button is found by the same FullName; its
                            // command is executed and the button is marked active.
                            var navBtn = _navigationPanelVM.NavigationButtons.FirstOrDefault(x => x.PluginTypeFullName == commandViewModelType?.FullName);
                            if (navBtn != null)
                            {
                                navBtn.Command.Execute(null);
                                navBtn.IsButtonActive = true;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// showDialog receives the dialog view model and returns the dialog result; only a result
        /// of true deletes the alarm.
        /// </summary>
        private void ShowModalDialog(Func<object, bool?> showDialog, Alarm selectedAlarm)
        {
            // Skipped while an earlier information dialog is still open, so at most one is shown
            // at a time.
            if (CanShowModalInformationDialog())
            {
                var locInformation = LanguageTranslator.Instance["Alarm.Message"];
                var description = selectedAlarm.Description;
                // The dialog image is chosen from the alarm type; title and text are the same for
                // all types.
                if (selectedAlarm.AlarmType == AlarmType.Idea)
                {
                    _informationDialogViewModel = new InformationDialogViewModel(locInformation, description, DialogImageType.ItMessage);
                }
                if (selectedAlarm.AlarmType == AlarmType.Message)
                {
                    _informationDialogViewModel = new InformationDialogViewModel(locInformation, description, DialogImageType.Message);
                }
                if (selectedAlarm.AlarmType == AlarmType.OrganisationAlarm)
                {
                    _informationDialogViewModel = new InformationDialogViewModel(locInformation, description, DialogImageType.OrganisationMessage);
                }
                if (selectedAlarm.AlarmType == AlarmType.Personal)
                {
                    _informationDialogViewModel = new InformationDialogViewModel(locInformation, description, DialogImageType.UserMessage);
                }
                if (selectedAlarm.AlarmType == AlarmType.TeamAlarm)
                {
                    _informationDialogViewModel = new InformationDialogViewModel(locInformation, description, DialogImageType.TeamMessage);
                }
                if (selectedAlarm.AlarmType == AlarmType.ProjectAlarm)
                {
                    _informationDialogViewModel = new InformationDialogViewModel(locInformation, description, DialogImageType.ProjectMessage);
                }

                if (showDialog(_informationDialogViewModel) == true)
                {
                    _manageDatabaseAlarmContext.DeleteAlarm(selectedAlarm.ID);
                   UpdateAlarms();
                }
            }
        }

        /// <summary>
        /// True when no dialog has been created yet, otherwise only once the last one is no longer
        /// active.
        /// </summary>
        private bool CanShowModalInformationDialog()
        {
            if (_informationDialogViewModel == null)
            {
                return true;
            }

            return !_informationDialogViewModel.IsDialogActive;
        }

        private void DeleteAlarmCommandExecute(object obj)
        {
            lock (_locker)
            {
                // The id is saved because UpdateAlarms clears and rebuilds the list the selection
                // comes from.
                var alarmIdToDelete = SelectedAlarm.ID;

                // Removed from the alarm context first; a failure in the second database delete is
                // ignored, and the list is reloaded either way.
                _manageDatabaseAlarmContext.DeleteAlarm(SelectedAlarm.ID);
                try
                {
                    _manageDatabase.DeleteAlarm(alarmIdToDelete);
                }
                catch { }

                UpdateAlarms();
            }
        }

        /// <summary>
        /// Rebuilds _alarms under the lock. With no current user the list is only cleared, and the
        /// indicator and change notification are left untouched.
        /// </summary>
        private void UpdateAlarms()
        {
            try
            {
                lock (_locker)
                {
                    _alarms.Clear();

                    // Waits for the async load with Result. Only alarms whose Users include the
                    // current user's ID are kept.
                    if (_applicationAgent.CurrentUserID.HasValue)
                    {
                        var alarms = _manageDatabaseAlarmContext.GetAlarmsAsync(true).Result
                                                 .Where(x => x.Users.FirstOrDefault(y => y.ID == _applicationAgent.CurrentUserID) != null)
                                                 .ToList();
                        if (alarms != null)
                        {
                            // The indicator is written only when its value actually changes: on
                            // when at least one alarm remains, off when none do.
                            if (alarms.Count > 0)
                            {
                                if (!_navigationPanelVM.IsAlarmOn)
                                    _navigationPanelVM.IsAlarmOn = true;
                            }
                            else
                            {
                                if (_navigationPanelVM.IsAlarmOn)
                                    _navigationPanelVM.IsAlarmOn = false;
                            }

                            foreach (var item in alarms)
                            {
                                // Invariant culture keeps the text the same on every machine; for
                                // example, 14:07 on 5 March 2024 becomes "05-03-2024:14:07", since
                                // the invariant "t" pattern is HH:mm.
                                string date = item.CreatedDate.ToString("dd-MM-yyyy", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                                string time = item.CreatedDate.ToString("t", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                                // A missing creator yields the name " ", because string
                                // concatenation treats the two null parts as empty.
                                _alarms.Add(new Alarm(item.ID, item.CreatedBy?.FirstName + " " + item.CreatedBy?.LastName, date + ":" + time, item.AlarmType,
                                    GetDescriptionFromEnum(item.AlarmEventType, typeof(AlarmEventType)),
                                    item.AffectedViewType,
                                    item.AffectedCommandViewModelType,
                                    item.Description
                                    ));
                            }

                            // Raising the notification makes bindings read Alarms again, which
                            // sorts the items and re-indexes them.
                            OnPropertyChanged(nameof(Alarms));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every read replaces _alarms with a new collection sorted by CreatedDate, newest first,
        /// and renumbers Index from 0. For example, three alarms get indices 0, 1 and 2, with 0 the
        /// newest.
        /// </summary>
        public ObservableCollection<Alarm> Alarms
        {
            get
            {
                var counter = 0;

                _alarms = new TrulyObservableCollection<Alarm>(_alarms.OrderByDescending(x => x.CreatedDate));

                foreach (var item in _alarms)
                {
                    item.Index = counter++;
                }

                return _alarms;
            }
        }

        public Alarm SelectedAlarm
        {
            get { return _selectedAlarm; }
            set
            {
                // Repeated assignments of the same instance raise no change notification.
                if (value == _selectedAlarm) return;
                _selectedAlarm = value;
                OnPropertyChanged(nameof(SelectedAlarm));
            }
        }

        /// <summary>
        /// Main and server-notification packets are ignored; only empty packets trigger a refresh.
        /// </summary>
        public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {
        }

        public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {
        }

        public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {
            // Skipped while an alarm view is loaded, because ViewLoaded clears the shared flag.
            if (_synchronisationIsAllowed == false)
            {
                return;
            }

            // The refresh is posted to the WPF dispatcher at Background priority, so the bound
            // collection is changed on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateAlarms();
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        public ICommand DeleteAlarmCommand
        {
            get { return _deleteAlarmCommand.Value; }
        }

        public ICommand GoToViewAlarmCommand
        {
            get { return _goToViewAlarmCommand.Value; }
        }

        /// <summary>
        /// Marks the alarm navigation button active, reloads the list, and then stops sync-driven
        /// refreshes while this view is shown.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                try
                {
                    _navigationPanelVM.IsAlarmButtonActive = true;
                    UpdateAlarms();
                    lock (_locker)
                    {
                        _synchronisationIsAllowed = false;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged rather than rethrown; the finally block clears any
                    // override cursor in every case.
                    _log.Error("AlarmVM.ViewLoaded 100520237882307773 " + ex.Message, true);
                }
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Re-enables sync-driven refreshes once the view goes away.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
            lock (_locker)
            {
                _synchronisationIsAllowed = true;
            }
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.Pattern;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Alarm.ViewTitle.NaviagtionPanelAlarm"];
        }

        /// <summary>
        /// Looks up the enum field by the value's name and returns its DescriptionAttribute text
        /// translated. Without the attribute it returns the plain name, and for null it returns an
        /// empty string.
        /// </summary>
        private string GetDescriptionFromEnum(object enumValue, Type type)
        {
            if (enumValue == null)
            {
                return string.Empty;
            }

            var attribute = type.GetField(enumValue.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;

            return attribute != null ? Translate(attribute.Description) : enumValue.ToString();
        }

        private string Translate(string description)
        {
            return LanguageTranslator.Instance[description];
        }
    }
}
