/*
 * Holds the current user's eye-saver settings (an on/off flag and an interval in minutes) for a
 * settings panel and writes them into the user's stored settings. ViewLoaded reads them from the
 * database. After that, four things write them back through SaveCommandExecute: each change of the
 * flag, the save command, unloading the view and the application-closed event. The instance also
 * subscribes to data synchronization. On each empty packet it checks the clock under a lock shared
 * by all instances, and it logs a warning line on the UI thread when the minute of the day is a
 * multiple of the interval.
 */
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using System;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication
{
    internal class ApplicationEyeSaverVM : BaseMvvmViewModel, IApplicationEyeSaverVM, IDataSynchronizationObserver
    {
        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _saveCommand;

        private int _applicationEyeSaverDealInMinutes;

        private User _currentLoggedUser;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        /// <summary>
        /// Static, so every instance shares it. ViewLoaded and the empty-packet SynchronizeData
        /// both take it, and together with the static _synchronisationIsAllowed flag they form one
        /// guarded state.
        /// </summary>
        private readonly static object _locker = new object();
        private readonly IManageSynchronizationData _manageSynchronizationData;
        private bool _applicationEyeSaverIsOn;
        private readonly IDialogService _dialogService;
        private readonly IManageEventManager _manageEventManager;
        /// <summary>
        /// Set during the first 27 seconds of a minute and cleared after a warning is posted, so
        /// one arming yields at most one warning.
        /// </summary>
        private bool showInfoEyeOneTime = false;
        /// <summary>
        /// Stays false until ViewLoaded has applied the stored values; while it is false, setting
        /// ApplicationEyeSaverIsOn does not write to the database.
        /// </summary>
        private bool _isViewLoaded = false;
        public ApplicationEyeSaverVM(IApplicationAgent applicationAgent, 
                                     IManageObservableObject manageObservableObject,
                                     IManageDatabase managaDatabase,
                                     IManageConfiguration manageConfiguration,
                                     ILog log,
                                     IDialogService dialogService,
                                     IManageDatabase manageDatabase,
                                     IManageSynchronizationData manageSynchronizationData,
                                     IManageEventManager manageEventManager)
                                  : base(applicationAgent, manageObservableObject)

        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            _manageSynchronizationData = manageSynchronizationData;
            // Registers this instance so the synchronization service calls the SynchronizeData
            // overloads below; the empty-packet overload drives the reminder.
            _manageSynchronizationData.Subscribe(this);
            _synchronisationIsAllowed = true;
            _dialogService = dialogService;
            _manageEventManager = manageEventManager;
            // Saves the settings when the application closes, whether or not the panel is showing.
            _manageEventManager.ApplicationClosed += _manageEventManager_ApplicationClosed;
            // Built on first read of SaveCommand and given no can-execute check, so the command is
            // always enabled.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, true));

            var configuration = _manageConfiguration.GetConfiguration();
            // Blocks on the async lookup through .Result, so a lookup failure surfaces as an
            // exception from the constructor.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
        }

        /// <summary>
        /// Any exception is reported as false, and CurrentLoggedUser then keeps its previous value.
        /// </summary>
        public bool RefreshCurrentLoggedUser()
        {
            try
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void _manageEventManager_ApplicationClosed(object sender, EventArgs e)
        {
            SaveCommandExecute();
        }
        public int ApplicationEyeSaverDealInMinutes
        {
            get { return _applicationEyeSaverDealInMinutes; }
            set { _applicationEyeSaverDealInMinutes = value; OnPropertyChanged(nameof(ApplicationEyeSaverDealInMinutes)); }
        }
        public bool ApplicationEyeSaverIsOn
        {
            get { return _applicationEyeSaverIsOn; }
            set
            {
                _applicationEyeSaverIsOn = value;
                OnPropertyChanged(nameof(ApplicationEyeSaverIsOn));
                if (_isViewLoaded)
                {
                    // After load, each toggle is written to the database at once.
                    SaveCommandExecute();
                }
            }
        }

        public User CurrentLoggedUser { get => _currentLoggedUser; set { _currentLoggedUser = value; OnPropertyChanged(nameof(CurrentLoggedUser)); } }

        public ICommand SaveCommand => _saveCommand.Value;

        private void SaveCommandExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Rereads the user before editing, so only the two eye-saver values change on the
                // latest stored copy rather than on a copy loaded earlier.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
                var userSettings = CurrentLoggedUser.GetUserSettings();
                userSettings.ApplicationEyeSaverDealInMinutes = ApplicationEyeSaverDealInMinutes;
                userSettings.ApplicationEyeSaverIsOn = ApplicationEyeSaverIsOn;
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
                _log.Info(LanguageTranslator.Instance["SettingsApplicationEyeSaver.TheApplicationEyeSaverSettingsWasChanged"], true);
            }
            catch (Exception)
            {
                // Any failure, including a null CurrentLoggedUser, is logged as a localized error
                // and not rethrown; the finally block restores the cursor either way.
                _log.Error(LanguageTranslator.Instance["SettingsApplicationEyeSaver.TheApplicationEyeSaverSettingsWasNotChanged"], true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        public void SynchronizeData(CommonLayout.Synchronization.Interface.IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {
        }

        public void SynchronizeData(CommonLayout.Synchronization.Interface.IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {
        }
        /// <summary>
        /// Runs under a static lock shared by all instances; the wait below releases that lock
        /// so ViewLoaded in any instance is not held off while it waits.
        /// </summary>
        public void SynchronizeData(CommonLayout.Synchronization.Interface.IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {
            lock (_locker)
            {
                if(_synchronisationIsAllowed==true && ApplicationEyeSaverIsOn==true)
                {
                    // Whole minutes since midnight. At 10:30:12 this is 630 and seconds is 12.
                    int minutes = (int)(DateTime.Now.TimeOfDay.TotalSeconds / 60);
                    int seconds = (DateTime.Now.TimeOfDay.Seconds);

                    // A packet in seconds 0–26 arms the reminder for the current minute.
                    if (seconds < 27 && showInfoEyeOneTime == false)
                    {
                        showInfoEyeOneTime = true;
                    }

                    // With a 15-minute interval, 630 % 15 == 0, so an armed check fires at 10:30.
                    // A zero interval would throw DivideByZeroException here; ViewLoaded replaces
                    // a stored 0 with 15.
                    if (minutes % ApplicationEyeSaverDealInMinutes == 0 && showInfoEyeOneTime == true)
                    {
                        // Monitor.Wait releases _locker while this thread blocks for 27 seconds
                        // unless pulsed. By the time it returns the minute is past second 26, so a
                        // later packet in the same minute does not re-arm.
                        System.Threading.Monitor.Wait(_locker, 27 * 1000);
                        showInfoEyeOneTime = false;

                        // Posts the warning to the UI thread at background priority without
                        // waiting for it to run.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            _log.Warning("👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀 👀", true);
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }


        private void ShowNonModalDialogInformation(Action<UserInterface.Dialogs.NonModal.Informations.InformationDialogViewModel> show,
                                                 string headerText,
                                                 string notification,
                                                 Dialogs.Enums.DialogImageType dialogImageType)
        {
            var vm = new UserInterface.Dialogs.NonModal.Informations.InformationDialogViewModel(headerText, notification, dialogImageType);

            show(vm);
        }
        private static bool _synchronisationIsAllowed = true;

        private async void UpdateAlarmsAsync()
        {
            try
            {

            }
            catch
            {
            }
        }

        #region BaseOverride
        protected async override void Refresh(RefreshType? refreshType = null)
        {

        }
        protected override void ViewLoaded(object obj)
        {
            // Takes the same static lock as SynchronizeData; this is why that method's wait must
            // release it.
            lock (_locker)
            {
                _synchronisationIsAllowed = true;
            }

            var applicationEyeSaverIsOn = false;
            var applicationEyeSaverDealInMinutes = 15;

            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            var userSettings = CurrentLoggedUser.GetUserSettings();
            applicationEyeSaverIsOn = userSettings.ApplicationEyeSaverIsOn;
            applicationEyeSaverDealInMinutes = userSettings.ApplicationEyeSaverDealInMinutes;

            ApplicationEyeSaverIsOn = applicationEyeSaverIsOn;
            // A stored 0 is treated as unset and becomes 15, which also keeps the modulo in
            // SynchronizeData off zero.
            if(applicationEyeSaverDealInMinutes==0)
            {
                ApplicationEyeSaverDealInMinutes = 15;
            }
            else
            {
                ApplicationEyeSaverDealInMinutes = applicationEyeSaverDealInMinutes;
            }

            // Set only after both properties are assigned, so their setters above do not write the
            // just-read values back.
            _isViewLoaded = true;

            Mouse.OverrideCursor = null;
        }
        protected override void ViewUnloaded(object obj)
        {
            // Cleared first so that no property change during unloading triggers another save.
            _isViewLoaded = false;
            SaveCommandExecute();
            // Writes the same two values again outside any try block, so exceptions from these
            // calls reach the caller.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            var userSettings = CurrentLoggedUser.GetUserSettings();
            userSettings.ApplicationEyeSaverDealInMinutes = ApplicationEyeSaverDealInMinutes;
            userSettings.ApplicationEyeSaverIsOn = ApplicationEyeSaverIsOn;
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationAndControl;
        }
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Applications.ApplicationSetting.ApplicationEyeSaver"];
        }
        #endregion
    }
}
