/*
 * Lets the logged-in user view and edit three browser addresses (home, search and translate) kept
 * in that user's settings. The constructor loads the current user synchronously from the database.
 * ViewLoaded then fills the three bound text properties from the user's settings, putting a fixed
 * fallback address in any empty one. SaveCommand copies the edited properties back into the
 * settings, persists the user and logs whether that worked. Both commands are built lazily on
 * first access, and saving depends on CurrentLoggedUser having been set by the constructor.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBrowser;
using System;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBrowser
{
    internal class BrowserGeneralSettingsVM : BaseMvvmViewModel, IBrowserGeneralSettingsVM
    {
        private readonly Caldaria.WorkOrganizer.CommonLayout.Interfaces.IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _saveCommand;
        private string _binderPathTextBox;
        private string _translateWebsiteTextBox;
        /// <summary>
        /// User loaded in the constructor; ViewLoaded reads its settings and SaveCommandExecute
        /// writes and persists them.
        /// </summary>
        private User _currentLoggedUser;
        private string _searchWebsiteTextBox;
        private string _homeWebsiteTextBox;
        private readonly Lazy<ICommand> _selectPathToEmailArchivCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;

        public BrowserGeneralSettingsVM(Caldaria.WorkOrganizer.CommonLayout.Interfaces.IApplicationAgent applicationAgent,
                                        Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces.IManageObservableObject manageObservableObject,
                                        IManageDatabase managaDatabase,
                                        IManageConfiguration manageConfiguration,
                                        ILog log,
                                        IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            // Lazy delays building each RelayCommand until the view first reads the matching
            // command property.
            _selectPathToEmailArchivCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SelectArchivPathCommandExecute));
            // The second argument is MvvmLight's keepTargetAlive flag, so the command keeps a
            // strong reference to this view model's save method.
            _saveCommand = new System.Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(SaveCommandExecute, true));
            var applicationConfiguration = _manageConfiguration.GetConfiguration();
            // Result blocks the constructing thread until the user is fetched, so
            // CurrentLoggedUser is set before any view event can run.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
        }

        public string HomeWebsiteTextBox
        {
            get
            {
                return _homeWebsiteTextBox;
            }

            set
            {
                // Skipping equal values means a repeated assignment, such as ViewLoaded writing
                // the same address twice, raises no PropertyChanged event.
                if (_homeWebsiteTextBox == value)
                {
                    return;
                }
                _homeWebsiteTextBox = value;
                OnPropertyChanged(nameof(HomeWebsiteTextBox));
            }
        }

        public string SearchWebsiteTextBox
        {
            get
            {
                return _searchWebsiteTextBox;
            }

            set
            {
                if (_searchWebsiteTextBox == value)
                {
                    return;
                }
                _searchWebsiteTextBox = value;
                OnPropertyChanged(nameof(SearchWebsiteTextBox));
            }
        }

        public string TranslateWebsiteTextBox
        {
            get
            {
                return _translateWebsiteTextBox;
            }

            set
            {
                if (_translateWebsiteTextBox == value)
                {
                    return;
                }
                _translateWebsiteTextBox = value;
                OnPropertyChanged(nameof(TranslateWebsiteTextBox));
            }
        }

        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }

            set
            {
                // Unlike the text properties, this setter raises PropertyChanged on every
                // assignment, even when the same user is set again.
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        public ICommand SelectPathToEmailArchivCommand => _selectPathToEmailArchivCommand.Value;
        public ICommand SaveCommand => _saveCommand.Value;

        private void SelectArchivPathCommandExecute()
        {
        }

        private void SaveCommandExecute()
        {
            // The wait cursor stays on until the finally block resets it, whether the save
            // succeeds or throws.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // All three fields are copied from the text properties, so any address left
                // unedited is saved with the value ViewLoaded put there, including the fallback.
                var userSettings = CurrentLoggedUser.GetUserSettings();
                userSettings.BrowserSearchWebsite = SearchWebsiteTextBox;
                userSettings.BrowserHomeWebsite = HomeWebsiteTextBox;
                userSettings.BrowserTranslateWebsite = TranslateWebsiteTextBox;
                // The changed settings go back on the user before UpdateUser runs, so the database
                // write carries the new addresses.
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
                _log.Info(LanguageEmailTranslator.Instance["Browser.TheBrowserSettingsWereChanged"], true);
            }
            catch (Exception)
            {
                _log.Error(LanguageEmailTranslator.Instance["Browser.TheBrowserSettingsWereNotChanged"], true);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        protected override void Refresh(Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {
        }

        protected override void ViewLoaded(object obj)
        {
            string homeWebside = null;
            string translateWwebside = null;
            string searchWebside = null;

            var userSettings = CurrentLoggedUser.GetUserSettings();
            translateWwebside = userSettings.BrowserTranslateWebsite;
            searchWebside = userSettings.BrowserSearchWebsite;
            homeWebside = userSettings.BrowserHomeWebsite;
            // A null or empty stored value counts as unset. For example, with
            // BrowserTranslateWebsite equal to "", the translate box gets the fallback address
            // instead of staying blank.
            if (!string.IsNullOrEmpty(translateWwebside))
            {
                TranslateWebsiteTextBox = translateWwebside;
            }
            else
            {
                TranslateWebsiteTextBox = "www.homepage.example";
            }
            if (!string.IsNullOrEmpty(homeWebside))
            {
                HomeWebsiteTextBox = homeWebside;
            }
            else
            {
                HomeWebsiteTextBox = "www.homepage.example";
            }
            if (!string.IsNullOrEmpty(searchWebside))
            {
                SearchWebsiteTextBox = searchWebside;
            }
            else
            {
                SearchWebsiteTextBox = "www.homepage.example";
            }

            // Clears any override cursor once the fields are filled, so the pointer returns to
            // normal after the view appears.
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        internal override PanelType ReturnPatternPanelType()
        {
            // The panel is reported as a partial view, not a full one.
            return PanelType.PartialView;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageEmailTranslator.Instance["Calendar.ViewTitle.CalendarGeneralSettings"];
        }
    }
}
