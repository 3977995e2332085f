/*
 * Runs an embedded WebView2 browser panel: it turns typed text into a web address or a search
 * query, navigates the view, and keeps a per-user list of public, saved and recently visited
 * sites. ViewLoaded receives the BrowserUC, restores the user's home, search and translate
 * addresses and the last page, and builds the site list. Most commands reach the control through
 * _browserUC, so they assume ViewLoaded has already run. Navigation flows from WebBrowserUrl or a
 * command into GoToPage, which records real addresses in the user's history and rebuilds
 * WebsiteModels. History, pins and start pages live in the UserSettings of the User record;
 * methods reload that record, change the settings and write them back. ViewUnloaded clears part of
 * the browsing data, disposes the view and stores the last address.
 */
using Autofac;

using MvvmDialogs;

using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteTextBox;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBrowser;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.Models.Browser;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBrowser;
using Caldaria.WorkOrganizer.UserInterface.Windows;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

using Cursors = System.Windows.Input.Cursors;
using Microsoft.Web.WebView2.Core;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBrowser
{
    /// <summary>
    /// ViewLoaded and ViewUnloaded are the overrides that bracket this class's work with the
    /// browser control, and ReturnPatternPanelType and ReturnViewTitle describe how the view is
    /// hosted.
    /// </summary>
    internal class BrowserVM : BaseMvvmViewModel, IBrowserVM
    {
        private readonly ILog _log;
        private readonly IManageProcess _manageProcess;
        private readonly IDialogService _dialogService;
        private readonly Lazy<ICommand> _goWebsiteCommand;
        private readonly Lazy<ICommand> _browseBackCommand;
        private readonly Lazy<ICommand> _browseForwardCommand;
        private readonly Lazy<ICommand> _refreshBrowserCommand;
        private readonly Lazy<ICommand> _openInBrowserCommand;
        private readonly Lazy<ICommand> _generalSettingsCommand;
        private readonly Lazy<ICommand> _websitesButtonCommand;
        private readonly IComponentContext _container;
        private readonly Lazy<ICommand> _goToHomeWebsiteCommand;
        private readonly Lazy<ICommand> _goToSearchWebsiteCommand;
        private readonly Lazy<ICommand> _goToTranslateWebsiteCommand;
        private readonly Lazy<ICommand> _browserViewButtonCommand;
        private User _currentLoggedUser;
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _saveWebBrowserUrlCommand;
        private Lazy<ICommand> _selectedWebsiteChangedCommand;
        private readonly Lazy<ICommand> _privateFilterCommand;
        private readonly Lazy<ICommand> _publicFilterCommand;
        private readonly Lazy<ICommand> _historyFilterCommand;
        private readonly Lazy<ICommand> _clearCacheCommand;
        private readonly Lazy<ICommand> _openBrowserCommand;
        private readonly Lazy<ICommand> _pinOrderCommand;
        private readonly Lazy<ICommand> _deleteLinkCommand;
        private readonly Lazy<ICommand> _goToDefaultUserBrowserCommand;
        private readonly INavigationPanelVM _navigationPanelVM;
        /// <summary>
        /// Starts as a private object, but the constructor replaces it with the application's
        /// CommonLock. The lock blocks in this class therefore exclude any other code that locks
        /// that shared object, not only other calls on this instance.
        /// </summary>
        private object _locker = new();
        /// <summary>
        /// Assigned only in ViewLoaded from the object the view passes in. Every method that
        /// touches the WebView2 or swaps the settings panels reads it, so those commands depend on
        /// the view having loaded first.
        /// </summary>
        private BrowserUC _browserUC = null;
        private List<string> _websiteAutocompleteList;
        private string _webBrowserUrl;
        /// <summary>
        /// Overwritten by GetWebsiteUserOrderType with a fresh copy of the user's pinned list on
        /// each call.
        /// </summary>
        private List<PinnedBrowserWebsite> _userPinnedWebsites = null;
        private bool _isMainContentActive;
        private bool _isButtonGeneralSettingsActive;
        private BrowserUC _browserPartialUC = null;
        private bool _isBrowserMainContentActive;
        private string _homeWebsiteTextBox;
        private string _searchWebsiteTextBox;
        private string _translateWebsiteTextBox;
        private bool _isButtonBrowserViewActive;
        private bool _isButtonWebsitesSettingsActive;
        private string _nameWebBrowserUrl;
        /// <summary>
        /// Backing store for WebsiteModels. The getter replaces it with a newly sorted copy on
        /// every read, so code that fills the list adds to this field directly.
        /// </summary>
        private ObservableCollection<BrowserWebsiteModel> _websiteModels;
        private bool _isHistoryFilter;
        private bool _isPrivateFilter;
        private bool _isPublicFilter;
        /// <summary>
        /// Static, so every instance shares one value. It is set only when Enter is pressed in the
        /// autocomplete address box.
        /// </summary>
        private static bool _enterInBrowserFieldWasPushed;

        /// <summary>
        /// Loads the current user synchronously by blocking on the async call; CurrentUserID.Value
        /// throws if the agent holds no user ID. Each command is wrapped in Lazy, so its
        /// RelayParameterCommand is built on the first read of its property. Every command reports
        /// that it can always execute.
        /// </summary>
        public BrowserVM(IApplicationAgent applicationAgent,
                          IManageObservableObject manageObservableObject,
                          IManageSynchronizationData manageSynchronizationData,
                          ICommandPanelBinderVM commandPanelBinderVM,
                          IManageAlarm manageAlarm,
                          INavigationPanelVM navigationPanelVM,
                          INavigationManager navigationManager,
                          IManagePermissions managePermissions,
                          IDialogService dialogService,
                          ILog log,
                          IManageDatabaseAlarmContext manageDatabaseAlarmContext,
                          IManageProcess manageProcess,
                          IManageEmailClient manageEmailClient,
                          IManageDatabase manageDatabase,
                          IComponentContext container,
                          IManageLicence manageLicence,
                          IManageDatabaseMeetingContext manageDatabaseMeetingContext)
                          : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageProcess = manageProcess;
            _container = container;
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _dialogService = dialogService;
            _navigationPanelVM = navigationPanelVM;
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;

            _goWebsiteCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnGoToWebsiteCommandExecute(obj), () => true));
            _browseBackCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnBrowseBackWebsiteCommandExecute(obj), () => true));
            _browseForwardCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnBrowseForwardWebsiteCommandExecute(obj), () => true));
            _refreshBrowserCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnRefreshWebsiteCommandExecute(obj), () => true));
            _openInBrowserCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnOpenInBrowserWebsiteCommandExecute(obj), () => true));
            _generalSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnGeneralSettingsButtonCommandExecute(obj), () => true));
            _websitesButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnWebsitesButtonCommandExecute(obj), () => true));
            _goToHomeWebsiteCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnGoToHomeButtonCommandExecute(obj), () => true));
            _goToSearchWebsiteCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnGoToSearchButtonCommandExecute(obj), () => true));
            _goToTranslateWebsiteCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnGoToTranslateButtonCommandExecute(obj), () => true));
            _browserViewButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnBrowserViewButtonCommandExecute(obj), () => true));
            _saveWebBrowserUrlCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnSaveWebBrowserUrlCommandExecute(obj), () => true));
            _selectedWebsiteChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnSelectedWebsiteChangedCommandExecute(obj), () => true));
            _privateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnPrivateFilterChangedCommandExecute(obj), () => true));
            _publicFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnPublicFilterChangedCommandExecute(obj), () => true));
            _historyFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnHistoryFilterChangedCommandExecute(obj), () => true));
            _clearCacheCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnClearCacheCommandExecute(obj), () => true));
            _openBrowserCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnOpenBrowserCommandCommandExecute(obj), () => true));
            _pinOrderCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnPinWebsiteCommandExecute(obj), () => true));
            _deleteLinkCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnDeleteLinkCommandExecute(obj), () => true));
            _goToDefaultUserBrowserCommand = new Lazy<ICommand>(() => new RelayParameterCommand((obj) => OnGoToDefaultUserBrowserCommandExecute(obj), () => true));


            // All three list filters start switched on, so the first list build shows public,
            // private and history entries together. ViewLoaded sets them again each time the view
            // loads.
            IsPrivateFilter = true;
            IsPublicFilter = true;
            IsHistoryFilter = true;
            _locker = _applicationAgent.CommonLock;
        }

        /// <summary>
        /// Opens a listed site in the system's default browser by starting a process with its
        /// address.
        /// </summary>
        private void OnGoToDefaultUserBrowserCommandExecute(object obj)
        {
            var browserWebsiteModel = obj as BrowserWebsiteModel;
            try
            {
                string inputString = browserWebsiteModel.WebUrl;
                Uri uri = null;

                if (Uri.IsWellFormedUriString(inputString, UriKind.Absolute))
                {
                    uri = new Uri(inputString);
                }
                else
                {
                    if (!string.IsNullOrEmpty(inputString) && !inputString.Contains(" ") && inputString.Contains("."))
                    {
                        uri = new Uri("http://" + inputString);
                    }
                }
                _manageProcess.ProcessStart(uri.ToString() ?? "");
            }
            catch (Exception ex)
            {
                _log.Error("Can not open default  user browser " + ex.Message, true);
            }
        }

        public ICommand GoToDefaultUserBrowserCommand
        {
            get
            {
                return _goToDefaultUserBrowserCommand.Value;
            }
        }

        /// <summary>
        /// Removes one entry from the list; public entries are left untouched. History entries
        /// exist only as URLs in the user's settings, so they are removed there, while saved
        /// private sites are deleted as database rows.
        /// </summary>
        private void OnDeleteLinkCommandExecute(object obj)
        {
            BrowserWebsiteModel CurrentBrowserWebsiteModel = obj as BrowserWebsiteModel;
            if (CurrentBrowserWebsiteModel.IsPublic)
                return;
            if (CurrentBrowserWebsiteModel.IsHistory)
            {
                // The user is reloaded first so that the URL is removed from the latest stored
                // settings rather than from an older copy.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
                UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                userSettings.LastSelectedBrowserWebsitesList?.Remove(CurrentBrowserWebsiteModel.WebUrl);
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
            }
            else
            {
                _manageDatabase.DeleteBrowserWebsiteAsync(CurrentBrowserWebsiteModel.ID).Wait();
                // Reloading the user refreshes CurrentLoggedUser.BrowserWebsites, which
                // InitializeWebsiteModels reads to build the private group.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            }
            WebsiteModels.Remove(WebsiteModels.FirstOrDefault(x => x.ID == CurrentBrowserWebsiteModel.ID));
            // The rebuild reloads every group from storage under the current filters, so the shown
            // list matches what was just deleted.
            InitializeWebsiteModels();
        }

        /// <summary>
        /// Opens a separate BrowserWindow and passes it the same component context.
        /// </summary>
        private void OnOpenBrowserCommandCommandExecute(object obj)
        {
            var browserWindow = new BrowserWindow(_container);
            browserWindow.Show();
        }

        public ICommand DeleteLinkCommand
        {
            get
            {
                return _deleteLinkCommand.Value;
            }
        }

        /// <summary>
        /// Cycles the item's pin level None, Order1, Order2, Order3, then back to None; any other
        /// value falls back to None. Example: an item at Order2 moves to Order3, and the next click
        /// unpins it.
        /// </summary>
        private void OnPinWebsiteCommandExecute(object obj)
        {
            BrowserWebsiteModel CurrentBrowserWebsiteModel = obj as BrowserWebsiteModel;
            if (CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType == BrowserWebsiteUserOrderType.None) CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType = BrowserWebsiteUserOrderType.Order1;
            else if (CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType == BrowserWebsiteUserOrderType.Order1) CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType = BrowserWebsiteUserOrderType.Order2;
            else if (CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType == BrowserWebsiteUserOrderType.Order2) CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType = BrowserWebsiteUserOrderType.Order3;
            else if (CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType == BrowserWebsiteUserOrderType.Order3) CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType = BrowserWebsiteUserOrderType.None;
            else CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType = BrowserWebsiteUserOrderType.None;

            // The pin list lives in the user's settings. The latest user record is read, the list
            // is copied, one entry is added or updated by website ID, and the copy is written back
            // and saved.
            CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);
            UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
            if (userSettings?.PinnedBrowserWebsiteList == null) userSettings.PinnedBrowserWebsiteList = new List<PinnedBrowserWebsite>();

            List<PinnedBrowserWebsite> listOfViews = userSettings?.PinnedBrowserWebsiteList?.ToList(); ;
            var view = listOfViews.FirstOrDefault(x => x.BrowserWebsiteID == CurrentBrowserWebsiteModel.ID);

            // A site pinned for the first time gets a new entry. A site already listed only has
            // its level changed, so this code never adds a second entry for the same ID.
            if (view == null)
            {
                listOfViews.Add(new PinnedBrowserWebsite(CurrentBrowserWebsiteModel.ID, CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType));
                userSettings.PinnedBrowserWebsiteList = listOfViews;
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
            }
            else
            {
                view.BrowserWebsiteUserOrderType = CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType;
                userSettings.PinnedBrowserWebsiteList = listOfViews;
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
            }

            // The clicked item may belong to an earlier collection instance, because the
            // WebsiteModels getter rebuilds the collection. The matching item in the current
            // collection therefore gets the new level as well, before the list is announced again
            // and re-sorted.
            var currentBrowserWebsiteModel = WebsiteModels.FirstOrDefault(x => x.ID == CurrentBrowserWebsiteModel.ID);

            if (currentBrowserWebsiteModel != null) currentBrowserWebsiteModel.BrowserWebsiteUserOrderType = CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType;

            OnPropertyChanged("WebsiteModels");

            // Raises the change on the clicked item itself so that its own pin display updates.
            CurrentBrowserWebsiteModel.PropertyChangedTrigger(nameof(CurrentBrowserWebsiteModel.BrowserWebsiteUserOrderType));
            
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Returns the pin level stored for one website in the user's settings, or None when the
        /// site has no entry. It reloads the user on every call, so building the list costs one
        /// user read per public or private site.
        /// </summary>
        private BrowserWebsiteUserOrderType GetWebsiteUserOrderType(Caldaria.WorkOrganizer.CommonLayout.Database.Models.BrowserWebsite website)
        {
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
            if (userSettings?.PinnedBrowserWebsiteList == null)userSettings.PinnedBrowserWebsiteList = new List<PinnedBrowserWebsite>();
            _userPinnedWebsites = userSettings?.PinnedBrowserWebsiteList?.ToList(); ;

            var pinnedWebsite = _userPinnedWebsites.FirstOrDefault(x => x.BrowserWebsiteID == website.ID);
            if (pinnedWebsite != null)
            {
                return pinnedWebsite.BrowserWebsiteUserOrderType;
            }
            else
            {
                return BrowserWebsiteUserOrderType.None;
            }
        }

        public ICommand PinOrderCommand
        {
            get
            {
                return _pinOrderCommand.Value;
            }
        }

        /// <summary>
        /// Asks for confirmation first. A dialog closed without an answer returns null, which is
        /// treated as No.
        /// </summary>
        private void OnClearCacheCommandExecute(object obj)
        {
            var val = new QuestionDialogViewModel(
                         LanguageTranslator.Instance["Browser.Cookies"],
                         string.Format(LanguageTranslator.Instance["Browser.Browser.DouYouReallyWantToDeleteBrowserCahceWithCookies?"], "text else TEST"));
            bool result = _dialogService.ShowCustomDialog<QuestionDialog>(this, val) ?? false;

            if (result)
            {
                ClearBrowserCacheData();

            }
        }

        /// <summary>
        /// Clears every listed data kind for the range from 777 days ago up to now. Nothing happens
        /// if the WebView2 core does not exist yet; GoToPage creates it with
        /// EnsureCoreWebView2Async.
        /// </summary>
        private async void ClearBrowserCacheData()
        {
            if (_browserUC.WebViewer.CoreWebView2 != null)
            {
                await _browserUC.WebViewer.CoreWebView2.Profile.ClearBrowsingDataAsync(
             CoreWebView2BrowsingDataKinds.AllDomStorage | CoreWebView2BrowsingDataKinds.Cookies | CoreWebView2BrowsingDataKinds.AllSite |
             CoreWebView2BrowsingDataKinds.DiskCache | CoreWebView2BrowsingDataKinds.DownloadHistory | CoreWebView2BrowsingDataKinds.GeneralAutofill |
             CoreWebView2BrowsingDataKinds.BrowsingHistory | CoreWebView2BrowsingDataKinds.AllProfile,
             DateTime.Now.AddDays(-777),
             DateTime.Now
             );
            }
        }

        public ICommand ClearCacheCommand
        {
            get
            {
                return _clearCacheCommand.Value;
            }
        }

        public ICommand OpenBrowserCommand
        {
            get
            {
                return _openBrowserCommand.Value;
            }
        }

        /// <summary>
        /// Each filter command flips its flag and rebuilds the list, so the three groups can be
        /// shown in any combination, including none.
        /// </summary>
        private void OnPrivateFilterChangedCommandExecute(object obj)
        {
            IsPrivateFilter = !IsPrivateFilter;
            InitializeWebsiteModels();
        }

        private void OnPublicFilterChangedCommandExecute(object obj)
        {
            IsPublicFilter = !IsPublicFilter;
            InitializeWebsiteModels();
        }

        private void OnHistoryFilterChangedCommandExecute(object obj)
        {
            IsHistoryFilter = !IsHistoryFilter;
            InitializeWebsiteModels();
        }

        /// <summary>
        /// InitializeWebsiteModels reads this flag and the two below to decide which groups to
        /// load. Each setter notifies only when the value really changes.
        /// </summary>
        public bool IsPublicFilter
        {
            get
            {
                return _isPublicFilter;
            }
            set
            {
                if (value == _isPublicFilter) return;
                _isPublicFilter = value;
                OnPropertyChanged(nameof(IsPublicFilter));
            }
        }

        public bool IsPrivateFilter
        {
            get
            {
                return _isPrivateFilter;
            }
            set
            {
                if (value == _isPrivateFilter) return;
                _isPrivateFilter = value;
                OnPropertyChanged(nameof(IsPrivateFilter));
            }
        }

        public bool IsHistoryFilter
        {
            get
            {
                return _isHistoryFilter;
            }
            set
            {
                if (value == _isHistoryFilter) return;
                _isHistoryFilter = value;
                OnPropertyChanged(nameof(IsHistoryFilter));
            }
        }

        public ICommand PrivateFilterCommand
        {
            get
            {
                return _privateFilterCommand.Value;
            }
        }

        public ICommand PublicFilterCommand
        {
            get
            {
                return _publicFilterCommand.Value;
            }
        }

        public ICommand HistoryFilterCommand
        {
            get
            {
                return _historyFilterCommand.Value;
            }
        }

        public ICommand SelectedWebsiteChangedCommand
        {
            get
            {
                return _selectedWebsiteChangedCommand.Value;
            }
        }

        /// <summary>
        /// Runs under the shared lock. It clears the selection flag on every listed item, then sets
        /// it on the chosen item and on its counterpart in the current collection, found by ID or,
        /// failing that, by URL. Assigning WebBrowserUrl then navigates when the address differs
        /// from the current one. An entry without a URL only logs a warning.
        /// </summary>
        private void OnSelectedWebsiteChangedCommandExecute(object obj)
        {
            lock (_locker)
            {
                BrowserWebsiteModel websiteModel = obj as BrowserWebsiteModel;

                if (!string.IsNullOrEmpty(websiteModel.WebUrl))
                {
                    WebsiteModels.ToList().ForEach(x => x.IsItemSelected = false);

                    websiteModel.IsItemSelected = true;
                    BrowserWebsiteModel selectedWebsiteModel = WebsiteModels.FirstOrDefault(x => x.ID == websiteModel.ID);
                    if (selectedWebsiteModel != null) selectedWebsiteModel.IsItemSelected = true;
                    else
                    {
                        BrowserWebsiteModel websiteModelWithSameUrl = WebsiteModels.FirstOrDefault(x => x.WebUrl == websiteModel.WebUrl);
                        if (websiteModelWithSameUrl != null) websiteModelWithSameUrl.IsItemSelected = true;
                    }

                    WebBrowserUrl = websiteModel.WebUrl;
                }
                else
                {
                    _log.Warning("Link is empty ", true);
                }
            }


        }

        /// <summary>
        /// Stores the page now shown as a private site of the current user, under the typed name.
        /// The address comes from the WebView2 Source, not from the address box, so it is the URL
        /// the view actually ended on. An empty name only logs a warning and nothing is saved.
        /// </summary>
        private void OnSaveWebBrowserUrlCommandExecute(object obj)
        {
            if (!string.IsNullOrEmpty(NameWebBrowserUrl))
            {

                var browserWebsite = new CommonLayout.Database.Models.BrowserWebsite()
                {
                    Name = NameWebBrowserUrl,
                    WebUrl = _browserUC.WebViewer.Source.ToString(),
                    IsPublic = false,
                    IsHistory = false,
                    UpdatedDate = DateTime.Now,
                    CurrentUserId = CurrentLoggedUser.ID,
                    GUID = Guid.NewGuid()
                };

                var id = _manageDatabase.AddBrowserWebsiteAsync(browserWebsite).Result;
                InitializeWebsiteModels();
                NameWebBrowserUrl = "";
            }
            else
            {
                _log.Warning("The name can not be empty", true);
            }


        }

        /// <summary>
        /// Every read builds a new sorted collection and stores it back. LINQ's OrderBy is stable
        /// and each later OrderBy re-sorts the whole sequence, so the last key counts most. Items
        /// go by descending BrowserWebsiteUserOrderType value, then non-history before history,
        /// then public before private. Example: with equal pin levels, a saved private site, a
        /// history URL and a public site come out as public, private, history.
        /// </summary>
        public ObservableCollection<BrowserWebsiteModel> WebsiteModels
        {
            get
            {
                if (_websiteModels == null)
                {
                    _websiteModels = new ObservableCollection<BrowserWebsiteModel>();
                }
                else
                {
                    _websiteModels = new ObservableCollection<BrowserWebsiteModel>(_websiteModels.OrderBy(x => !x.IsPublic)
                                                                .OrderBy(x => x.IsHistory)
                                                                .OrderByDescending(p => p.BrowserWebsiteUserOrderType).ToList());
                }
                return _websiteModels;
            }
        }

        /// <summary>
        /// Replaced as a whole after each history change; the setter always raises the change
        /// notification.
        /// </summary>
        public List<string> WebsiteAutocompleteList
        {
            get
            {
                return _websiteAutocompleteList;
            }
            set
            {
                _websiteAutocompleteList = value;
                OnPropertyChanged(nameof(WebsiteAutocompleteList));
            }
        }

        /// <summary>
        /// Builds the suggestions from the user's stored history list, skipping null or empty URLs
        /// and keeping the stored order, which SaveWebsiteHistory writes most recent first. Returns
        /// an empty list when there is no history.
        /// </summary>
        private List<string> GetWebsiteAutocompleteList()
        {
            List<string> autolist = new List<string>();
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
            if (userSettings?.LastSelectedBrowserWebsitesList != null && userSettings?.LastSelectedBrowserWebsitesList.Count > 0)
            {
                foreach (var webUrl in userSettings?.LastSelectedBrowserWebsitesList)
                {
                    if (!string.IsNullOrEmpty(webUrl))
                        autolist.Add(webUrl);
                }
            }

            return autolist;
        }

        /// <summary>
        /// Rebuilds the list from three sources chosen by the filters: public sites from the
        /// website query, the user's own sites that are neither public nor history, and history
        /// URLs from the user's settings. History entries are built in memory from the URL alone,
        /// so their name is the URL and their ID is left at its default.
        /// </summary>
        private void InitializeWebsiteModels()
        {
            // Clear goes through the getter, which first swaps in a new collection. The adds below
            // go straight to _websiteModels, which now holds that new collection.
            WebsiteModels.Clear();

            if (IsPublicFilter)
            {
                var storedWebsites = _manageDatabase.GetBrowserWebsitesAsync(false).Result?.Where(x => x.IsPublic)?.ToList();
                if (storedWebsites != null && storedWebsites.Count > 0)
                {
                    foreach (var websites in storedWebsites)
                    {
                        var websitesModel = GetBrowserWebsiteModelFromBrowserWebsite(websites, true, false);

                        _websiteModels.Add(websitesModel);
                    }
                }
            }

            if (IsPrivateFilter)
            {
                // Private sites come from the websites attached to CurrentLoggedUser, so callers
                // reload the user before rebuilding when those rows change.
                var storedWebsites = CurrentLoggedUser.BrowserWebsites.Where(x => !x.IsPublic && !x.IsHistory).ToList();
                if (storedWebsites != null && storedWebsites.Count > 0)
                {
                    foreach (var websites in storedWebsites)
                    {
                        var websitesModel = GetBrowserWebsiteModelFromBrowserWebsite(websites, false, false);

                        _websiteModels.Add(websitesModel);
                    }
                }
            }

            if (IsHistoryFilter)
            {
                // The user is read again here so that the history group reflects URLs saved since
                // the last load.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
                UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                List<string> lastBrowserWebsitesUrl = userSettings.LastSelectedBrowserWebsitesList;
                if (lastBrowserWebsitesUrl != null && lastBrowserWebsitesUrl.Count > 0)
                {
                    foreach (var webUrl in lastBrowserWebsitesUrl)
                    {
                        var websitesModel = new BrowserWebsiteModel
                        {
                            Name = webUrl,
                            WebUrl = webUrl,
                            IsPublic = false,
                            IsHistory = true,
                            UpdatedDate = DateTime.Now,
                            CreatedUser = CurrentLoggedUser.LastName + " " + CurrentLoggedUser.FirstName
                        };
                        _websiteModels.Add(websitesModel);
                    }
                }

            }
            // The notification makes bindings read the getter again, which returns the list in
            // sorted order.
            OnPropertyChanged("WebsiteModels");

        }

        /// <summary>
        /// Maps a stored website to a list item and looks up its pin level. The creator is written
        /// as LastName then FirstName; when the site has no user loaded, this gives a single space.
        /// </summary>
        private BrowserWebsiteModel GetBrowserWebsiteModelFromBrowserWebsite(Caldaria.WorkOrganizer.CommonLayout.Database.Models.BrowserWebsite website, bool isPublic, bool isHistory)
        {
            var websitesModel = new BrowserWebsiteModel
            {
                ID = website.ID,
                Name = website.Name,
                WebUrl = website.WebUrl,
                IsPublic = isPublic,
                IsHistory = isHistory,
                UpdatedDate = website.UpdatedDate,
                CreatedUser = website.CurrentUser?.LastName + " " + website.CurrentUser?.FirstName,
                BrowserWebsiteUserOrderType = GetWebsiteUserOrderType(website)
            };
            return websitesModel;
        }

        /// <summary>
        /// Shortens a display name. Text longer than 93 characters keeps its first 90 and gains
        /// "... ", so a 100-character name becomes 94 characters, while a 93-character name stays
        /// whole. Null becomes an empty string.
        /// </summary>
        private string GetNameWebBrowserUrl(string nameWebBrowserUrl)
        {
            var str = nameWebBrowserUrl ?? "";
            if (str.Length > 93)
            {
                str = str.Substring(0, 90) + "... ";
            }
            return str;
        }

        /// <summary>
        /// Shows the websites settings panel. The flag resets leave only the main content area and
        /// the websites button active. The panel's view model is resolved from the container, and
        /// the new control replaces whatever the main content host showed.
        /// </summary>
        private void OnWebsitesButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonWebsitesSettingsActive = true;

            // When the container is missing, the settings control is built with a null view model.
            IBrowserWebsitesSettingsVM browserWebsitesSettingsVM = null;
            if (_container != null)
            {
                browserWebsitesSettingsVM = _container.Resolve<IBrowserWebsitesSettingsVM>();
            }

            var browserWebsitesSettingsUC = new BrowserWebsitesSettingsUC(browserWebsitesSettingsVM);
            _browserUC.MainContentControl.Content = browserWebsitesSettingsUC;
        }

        public bool IsButtonWebsitesSettingsActive
        {
            get
            {
                return _isButtonWebsitesSettingsActive;
            }
            set
            {
                if (value == _isButtonWebsitesSettingsActive) return;
                _isButtonWebsitesSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonWebsitesSettingsActive));
            }
        }

        /// <summary>
        /// Switches the flags back to the browser content area and its button, after clearing all
        /// the others. The busy cursor lasts only while these property changes run.
        /// </summary>
        private void OnBrowserViewButtonCommandExecute(object obj)
        {

            lock (_locker)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                SetAllActiveButtonsOnInactive();
                IsBrowserMainContentActive = true;
                SetAllActiveCommandButtonsOnInactive();
                IsButtonBrowserViewActive = true;
                Mouse.OverrideCursor = null;
            }
        }

        public ICommand SaveWebBrowserUrlCommand
        {
            get
            {
                return _saveWebBrowserUrlCommand.Value;
            }
        }

        public ICommand BrowserViewButtonCommand
        {
            get
            {
                return _browserViewButtonCommand.Value;
            }
        }

        public ICommand GoToTranslateWebsiteCommand
        {
            get
            {
                return _goToTranslateWebsiteCommand.Value;
            }
        }

        public ICommand GoToSearchWebsiteCommand
        {
            get
            {
                return _goToSearchWebsiteCommand.Value;
            }
        }

        public ICommand GoToHomeWebsiteCommand
        {
            get
            {
                return _goToHomeWebsiteCommand.Value;
            }
        }

        public ICommand OpenInBrowserCommand
        {
            get
            {
                return _openInBrowserCommand.Value;
            }
        }

        public ICommand GoWebsiteCommand
        {
            get
            {
                return _goWebsiteCommand.Value;
            }
        }

        public ICommand BrowseBack
        {
            get
            {
                return _browseBackCommand.Value;
            }
        }

        public ICommand BrowseForward
        {
            get
            {
                return _browseForwardCommand.Value;
            }
        }

        public ICommand WebsitesButtonCommand
        {
            get
            {
                return _websitesButtonCommand.Value;
            }
        }

        public ICommand RefreshBrowser
        {
            get
            {
                return _refreshBrowserCommand.Value;
            }
        }

        public ICommand GeneralSettingsCommand
        {
            get
            {
                return _generalSettingsCommand.Value;
            }
        }

        /// <summary>
        /// A new, non-empty value is stored and also starts navigation, so binding the address box
        /// here navigates as soon as the user commits text. An empty value or the current value is
        /// not stored and starts nothing, but the change notification still fires so that bindings
        /// read the current address again.
        /// </summary>
        public string WebBrowserUrl
        {
            get => _webBrowserUrl;
            set
            {
                if (_webBrowserUrl != value && !string.IsNullOrEmpty(value))
                {
                    _webBrowserUrl = value;
                    
                    GoToPage(WebBrowserUrl);
                }

                OnPropertyChanged(nameof(WebBrowserUrl));
            }
        }

        /// <summary>
        /// Holds the name typed for the next saved site; the save command reads it and then clears
        /// it.
        /// </summary>
        public string NameWebBrowserUrl
        {
            get => _nameWebBrowserUrl;
            set
            {
                _nameWebBrowserUrl = value;
                OnPropertyChanged(nameof(NameWebBrowserUrl));
            }
        }

        public bool IsMainContentActive
        {
            get
            {
                return _isMainContentActive;
            }
            set
            {
                if (value == _isMainContentActive) return;
                _isMainContentActive = value;
                OnPropertyChanged(nameof(IsMainContentActive));
            }
        }

        public bool IsButtonBrowserViewActive
        {
            get
            {
                return _isButtonBrowserViewActive;
            }
            set
            {
                if (value == _isButtonBrowserViewActive) return;
                _isButtonBrowserViewActive = value;
                OnPropertyChanged(nameof(IsButtonBrowserViewActive));
            }
        }

        public bool IsButtonGeneralSettingsActive
        {
            get
            {
                return _isButtonGeneralSettingsActive;
            }
            set
            {
                if (value == _isButtonGeneralSettingsActive) return;
                _isButtonGeneralSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonGeneralSettingsActive));
            }
        }

        public bool IsBrowserMainContentActive
        {
            get
            {
                return _isBrowserMainContentActive;
            }
            set
            {
                if (value == _isBrowserMainContentActive) return;
                _isBrowserMainContentActive = value;
                OnPropertyChanged(nameof(IsBrowserMainContentActive));
            }
        }

        /// <summary>
        /// Shows the general settings panel, in the same way as the websites panel: flags reset,
        /// only main content and this button active, view model resolved from the container,
        /// control placed in the main content host.
        /// </summary>
        private void OnGeneralSettingsButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonGeneralSettingsActive = true;
            IBrowserGeneralSettingsVM browserGeneraltSettingsVM = null;
            if (_container != null)
            {
                browserGeneraltSettingsVM = _container.Resolve<IBrowserGeneralSettingsVM>();
            }

            var browserGeneralSettingsUC = new BrowserGeneralSettingsUC(browserGeneraltSettingsVM);
            _browserUC.MainContentControl.Content = browserGeneralSettingsUC;
        }

        /// <summary>
        /// Resets both content-area flags; callers then switch on the one that matches the panel
        /// they show.
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {
            IsBrowserMainContentActive = false;
            IsMainContentActive = false;
        }

        /// <summary>
        /// Resets all three toolbar button flags, so that the caller can mark just one as active.
        /// </summary>
        private void SetAllActiveCommandButtonsOnInactive()
        {
            IsButtonGeneralSettingsActive = false;
            IsButtonBrowserViewActive = false;
            IsButtonWebsitesSettingsActive = false;
        }

        /// <summary>
        /// Hands the address box text to the system as a process start, after the same address
        /// rules GoToPage uses but without its search fallback. Text that is neither an absolute
        /// URI nor a dotted word without spaces only logs a warning. Example: "news today" is
        /// refused here, while GoToPage would search for it.
        /// </summary>
        private void OnOpenInBrowserWebsiteCommandExecute(object obj)
        {
            try
            {
                string inputString = WebBrowserUrl;
                Uri uri = null;

                if (Uri.IsWellFormedUriString(inputString, UriKind.Absolute))
                {
                    uri = new Uri(inputString);
                }
                else
                {
                    if (!string.IsNullOrEmpty(inputString) && !inputString.Contains(" ") && inputString.Contains("."))
                    {
                        uri = new Uri("http://" + inputString);
                    }
                }
                if (uri != null)
                {
                    _manageProcess.ProcessStart(uri?.ToString() ?? "");
                }
                else
                {
                    _log.Warning("Can not start webbrowser you mus write really www address", true);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Can not open default  browser " + ex.Message, true);
            }
        }

        /// <summary>
        /// Both mouse gestures on the address area assign an empty string. WebBrowserUrl does not
        /// store empty values, so this only raises its change notification again.
        /// </summary>
        public void AreaSeekWWW_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            WebBrowserUrl = "";
        }

        public void AreaSeekWWW_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            WebBrowserUrl = "";
        }

        /// <summary>
        /// Records Enter only when it comes from an AutocompleteTextBoxUC; any other key or sender
        /// leaves the flag as it was.
        /// </summary>
        public void AreaSeekWWW_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var uc = sender as AutocompleteTextBoxUC;
                if (uc != null)
                {
                    _enterInBrowserFieldWasPushed = true;
                }
            }
        }

        private async void GoToPage(string url, bool saveHistory = true)
        {
            try
            {
                // As an async void method, it returns to its caller at the first await. The busy
                // cursor stays until the finally block runs, after navigation has been requested
                // or an error has been logged.
                Mouse.OverrideCursor = Cursors.Wait;
                await _browserUC.WebViewer.EnsureCoreWebView2Async(null);

                string inputString = url;
                Uri uri = null;
                bool validWeb = false;
                if (Uri.IsWellFormedUriString(inputString, UriKind.Absolute))
                {
                    uri = new Uri(inputString);
                    validWeb = true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(inputString) && !inputString.Contains(" ") && inputString.Contains("."))
                    {
                        uri = new Uri("http://" + inputString);
                        validWeb = true;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(inputString))
                        {
                            uri = new Uri("https://google.com/search?q=" + string.Join("+", Uri.EscapeDataString(inputString).Split(new[] { "%20" }, StringSplitOptions.RemoveEmptyEntries)));
                        }
                    }
                }
                if( !string.IsNullOrEmpty(uri?.ToString())) _browserUC.WebViewer?.CoreWebView2?.Navigate(uri?.ToString());
                // Only real addresses go into history, and a caller can pass false for saveHistory
                // to skip even those. Search queries are never stored.
                if (!string.IsNullOrEmpty(uri?.ToString()) && validWeb && saveHistory)
                {
                    SaveWebsiteHistory(uri?.ToString());
                }

                inputString = null;
                uri = null;
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message ?? "", true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Keeps the user's visited addresses as a most-recent-first list in the settings, saves
        /// the user, and then rebuilds both the site list and the autocomplete suggestions. Null or
        /// empty URLs change nothing.
        /// </summary>
        private void SaveWebsiteHistory(string webUrl)
        {
            if (!string.IsNullOrEmpty(webUrl))
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
                UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                if (userSettings?.LastSelectedBrowserWebsitesList == null) userSettings.LastSelectedBrowserWebsitesList = new List<string>();
                // Only the first 111 stored entries are kept before the new one is placed, so the
                // saved list holds at most 112 URLs.
                List<string> lastBrowserWebsites = userSettings.LastSelectedBrowserWebsitesList.Take(111).ToList();
                if (!lastBrowserWebsites.Contains(webUrl))
                {
                    // Reverse, Add, Reverse puts the URL at the front: [a, b] plus c becomes [b,
                    // a], then [b, a, c], then [c, a, b].
                    lastBrowserWebsites.Reverse();
                    lastBrowserWebsites.Add(webUrl);
                    lastBrowserWebsites.Reverse();
                    userSettings.LastSelectedBrowserWebsitesList = lastBrowserWebsites;
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    _manageDatabase.UpdateUser(CurrentLoggedUser);
                    InitializeWebsiteModels();
                }
                else
                {
                    // An address already in the list is removed and put back at the front, so
                    // revisiting c in [a, b, c] gives [c, a, b] with no duplicate.
                    lastBrowserWebsites.Remove(webUrl);
                    lastBrowserWebsites.Reverse();
                    lastBrowserWebsites.Add(webUrl);
                    lastBrowserWebsites.Reverse();
                    userSettings.LastSelectedBrowserWebsitesList = lastBrowserWebsites;
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    _manageDatabase.UpdateUser(CurrentLoggedUser);
                    InitializeWebsiteModels();
                }
                WebsiteAutocompleteList = GetWebsiteAutocompleteList();
            }
        }

        /// <summary>
        /// Setting WebBrowserUrl navigates on its own when the address differs and is not empty.
        /// The explicit GoToPage call still navigates when the address was already the current one.
        /// </summary>
        private void OnGoToTranslateButtonCommandExecute(object obj)
        {
            WebBrowserUrl = TranslateWebsiteTextBox;
            GoToPage(TranslateWebsiteTextBox);
        }

        /// <summary>
        /// Same pattern as the translate command, using the home address restored in ViewLoaded.
        /// </summary>
        private void OnGoToHomeButtonCommandExecute(object obj)
        {
            WebBrowserUrl = HomeWebsiteTextBox;
            GoToPage(HomeWebsiteTextBox);
        }

        /// <summary>
        /// Same pattern, using the search address restored in ViewLoaded.
        /// </summary>
        private void OnGoToSearchButtonCommandExecute(object obj)
        {
            WebBrowserUrl = SearchWebsiteTextBox;
            GoToPage(SearchWebsiteTextBox);
        }

        /// <summary>
        /// Goes back only when the viewer exists and has history to go back to; otherwise it logs a
        /// warning.
        /// </summary>
        private void OnBrowseBackWebsiteCommandExecute(object obj)
        {
            if (_browserUC.WebViewer != null && _browserUC.WebViewer.CanGoBack)
            {
                _browserUC.WebViewer.GoBack();
            }
            else
            {
                _log.Warning("Can not go back", true);
            }
        }

        /// <summary>
        /// Goes forward only when the viewer exists and has a forward entry; otherwise it logs a
        /// warning.
        /// </summary>
        private void OnBrowseForwardWebsiteCommandExecute(object obj)
        {
            if (_browserUC.WebViewer != null && _browserUC.WebViewer.CanGoForward)
            {
                _browserUC.WebViewer.GoForward();
            }
            else
            {
                _log.Warning("Can not go forward", true);
            }
        }

        /// <summary>
        /// Reloads only when IsWebViewValid confirms that the core exists; otherwise it logs a
        /// warning.
        /// </summary>
        private void OnRefreshWebsiteCommandExecute(object obj)
        {
            if (IsWebViewValid())
                _browserUC.WebViewer.Reload();
            else
            {
                _log.Warning("Can not refresh", true);
            }
        }

        /// <summary>
        /// Reports whether the viewer and its CoreWebView2 both exist. ObjectDisposedException and
        /// InvalidOperationException raised while reading them are mapped to false, so callers see
        /// an unusable view instead of an exception.
        /// </summary>
        private bool IsWebViewValid()
        {
            try
            {
                return _browserUC.WebViewer != null && _browserUC.WebViewer.CoreWebView2 != null;
            }
            catch (Exception ex) when (ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Navigates to the address box text even when it is unchanged, which assigning
        /// WebBrowserUrl alone would not do.
        /// </summary>
        private void OnGoToWebsiteCommandExecute(object obj)
        {
            GoToPage(WebBrowserUrl);
        }

        private async void ClearBrowserCache()
        {
        }


        /// <summary>
        /// Clears the listed data kinds only within the window from 111 days ago to 31 days ago;
        /// anything newer than 31 days is kept. ViewUnloaded calls it.
        /// </summary>
        private async void ClearAutofillData()
        {
            if (_browserUC.WebViewer.CoreWebView2 != null)
            {
                await _browserUC.WebViewer.CoreWebView2.Profile.ClearBrowsingDataAsync(
                    CoreWebView2BrowsingDataKinds.AllDomStorage | CoreWebView2BrowsingDataKinds.Cookies | CoreWebView2BrowsingDataKinds.AllSite |
                    CoreWebView2BrowsingDataKinds.DiskCache | CoreWebView2BrowsingDataKinds.DownloadHistory | CoreWebView2BrowsingDataKinds.GeneralAutofill |
                    CoreWebView2BrowsingDataKinds.BrowsingHistory | CoreWebView2BrowsingDataKinds.AllProfile,
                    DateTime.Now.AddDays(-111),
                    DateTime.Now.AddDays(-31)
                );
            }
        }

        private async void ClearBrowsingDataCmdExecuted(object target,
           System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            string dataKindString = e.Parameter.ToString();
            CoreWebView2BrowsingDataKinds dataKinds

                = dataKindString switch
                {
                    "Cookies" => CoreWebView2BrowsingDataKinds.Cookies,
                    "DOM Storage" => CoreWebView2BrowsingDataKinds.AllDomStorage,
                    "Site" => CoreWebView2BrowsingDataKinds.AllSite,
                    "Disk Cache" => CoreWebView2BrowsingDataKinds.DiskCache,
                    "Download History" => CoreWebView2BrowsingDataKinds.DownloadHistory,
                    "Autofill" => CoreWebView2BrowsingDataKinds.GeneralAutofill | CoreWebView2BrowsingDataKinds.PasswordAutosave ,
                    "Browsing History" => CoreWebView2BrowsingDataKinds.BrowsingHistory,
                    _ => CoreWebView2BrowsingDataKinds.AllProfile
                };
            DateTime endTime = DateTime.Now;
            DateTime startTime = DateTime.Now.AddHours(-1);
        }

        /// <summary>
        /// Many methods reassign this from the database before reading settings, so each
        /// read-modify-write starts from the stored state. The setter notifies on every assignment.
        /// </summary>
        public User CurrentLoggedUser
        {
            get => _currentLoggedUser;
            set
            {
                _currentLoggedUser = value; OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }



        protected override void Refresh(RefreshType? refreshType = null)
        {

        }

        /// <summary>
        /// Runs under the shared lock each time the view loads. It marks the browser entry in the
        /// navigation panel, reloads the user, resets the filters and the active panel, restores
        /// the start addresses and last page, and builds the site list and suggestions. Any
        /// exception is logged instead of being thrown.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {

            lock (_locker)
            {
                try
                {
                    _navigationPanelVM.IsBrowserButtonActive = true;
                    CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                    IsPrivateFilter = true;
                    IsPublicFilter = true;
                    IsHistoryFilter = true;

                    // The control passed by the view becomes the target of all later WebView2 and
                    // panel operations.
                    _browserUC = obj as BrowserUC;
                    SetAllActiveButtonsOnInactive();
                    IsBrowserMainContentActive = true;
                    IsButtonBrowserViewActive = true;
                    UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                    string translate = userSettings?.BrowserTranslateWebsite;
                    string search = userSettings?.BrowserSearchWebsite;
                    string home = userSettings?.BrowserHomeWebsite;
                    // Each of the three start addresses falls back to the same fixed default when
                    // the user's setting is null or empty.
                    if (!string.IsNullOrEmpty(translate)) { TranslateWebsiteTextBox = translate; }
                    else { TranslateWebsiteTextBox = "www.startpage.example"; }
                    if (!string.IsNullOrEmpty(home)) { HomeWebsiteTextBox = home; }
                    else { HomeWebsiteTextBox = "www.startpage.example"; }
                    if (!string.IsNullOrEmpty(search)) { SearchWebsiteTextBox = search; }
                    else { SearchWebsiteTextBox = "www.startpage.example"; }


                    // Restores the page saved by ViewUnloaded. The setter already navigates when
                    // it differs from the current address, and the explicit call covers the case
                    // where it does not.
                    WebBrowserUrl = userSettings.BrowserLastWebsite;

                    GoToPage(WebBrowserUrl);
                    InitializeWebsiteModels();
                    WebsiteAutocompleteList = GetWebsiteAutocompleteList();
                }
                catch (Exception ex)
                {

                    _log.Error("BrowserVM.ViewLoaded 1005202322550 " + ex.Message, true);
                }
                finally
                {
                    // Clears the cursor here as well, since GoToPage may have set it before its
                    // first await returned control.
                    Mouse.OverrideCursor = null;
                }
            }


        }

        public string HomeWebsiteTextBox
        {
            get => _homeWebsiteTextBox;
            set
            {
                if (_homeWebsiteTextBox == value) return;
                _homeWebsiteTextBox = value;
                OnPropertyChanged(nameof(HomeWebsiteTextBox));
            }
        }

        public string SearchWebsiteTextBox
        {
            get => _searchWebsiteTextBox;
            set
            {
                if (_searchWebsiteTextBox == value) return;
                _searchWebsiteTextBox = value;
                OnPropertyChanged(nameof(SearchWebsiteTextBox));
            }
        }

        public string TranslateWebsiteTextBox
        {
            get => _translateWebsiteTextBox;
            set
            {
                if (_translateWebsiteTextBox == value) return;
                _translateWebsiteTextBox = value;
                OnPropertyChanged(nameof(TranslateWebsiteTextBox));
            }
        }

        /// <summary>
        /// Clears the older browsing data, disposes the WebView2, and stores the shown address as
        /// BrowserLastWebsite, which ViewLoaded restores the next time. The user is reloaded first
        /// so that settings written elsewhere in the meantime are kept. Any exception during unload
        /// is swallowed.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
            lock (_locker)
            {
                try
                {
                    ClearAutofillData();
                    _browserUC.WebViewer.Dispose();
                    CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
                    UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
                    userSettings.BrowserLastWebsite = WebBrowserUrl;
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    _manageDatabase.UpdateUser(CurrentLoggedUser);
                }
                catch
                {
                }
            }
        }




        /// <summary>
        /// Places this view in the main panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.MainPanel;
        }
        /// <summary>
        /// Looks up the view title in the localization table by key.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Browser.ViewTitle.NaviagtionPanelBrowser"];
        }
    }
}
