/*
 * Backs a WPF panel that keeps the logged-in user's list of RSS feeds, shows their latest items
 * and opens them in an embedded WebView2 browser. Feed definitions and the visited-address history
 * are stored in that user's settings. Each edit reads the settings from CurrentLoggedUser, changes
 * them, writes them back with SetUserSettings and saves them with UpdateUser. ViewLoaded has to
 * run first: it stores the FeedNewspaperUC whose WebViewer every browsing command uses, and then
 * fills ListWithFeedNewspaperModels from the feeds. Choosing a news item, pressing Return in the
 * address box or running GoWebsiteCommand all lead to GoToPage, which normalizes the address,
 * navigates and records history.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Web.WebView2.Core;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteTextBox;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.NewspaperFeed;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication;
using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;
using CodeHollow.FeedReader;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// Registered as a synchronization observer in the constructor, so the synchronization manager
    /// can call the SynchronizeData overloads on this instance.
    /// </summary>
    internal class FeedNewspaperVM : BaseMvvmViewModel, IFeedNewspaperVM, IDataSynchronizationObserver
    {

        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _saveCommand;
        private int _applicationEyeSaverDealInMinutes;
        private User _currentLoggedUser;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        private readonly IManageSynchronizationData _manageSynchronizationData;
        private bool _applicationEyeSaverIsOn;
        private readonly IDialogService _dialogService;
        private readonly IManageEventManager _manageEventManager;
        /// <summary>
        /// Static, so every instance shares one value, and each constructor call sets it back to
        /// true.
        /// </summary>
        private static bool _synchronisationIsAllowed = true;
        private readonly Lazy<ICommand> _addSaveFeedNewspaperCommand;
        private readonly Lazy<ICommand> _deleteFeedNewspaperCommand;
        private readonly Lazy<ICommand> _goWebsiteCommand;
        private readonly Lazy<ICommand> _browseBackCommand;
        private readonly Lazy<ICommand> _browseForwardCommand;
        private readonly Lazy<ICommand> _refreshBrowserCommand;
        private readonly Lazy<ICommand> _openInBrowserCommand;
        private readonly IManageProcess _manageProcess;
        private readonly Lazy<ICommand> _refreshCommand;
        private Lazy<ICommand> _selectedNewsModelChangedCommand;
        private FeedNewspaper _currentFeedNewspaper;
        private bool _isSaveFilterButtonEnabled = false;
        private ObservableCollection<EnumEnumerationMember> _feedNewspapers;
        private FeedNewspaper _selectedFeedNewspaper;

        private ObservableCollection<EnumEnumerationMember> _fontColorsTypes;

        private string _webBrowserUrl;

        private List<string> _emailAutocompleteList;



        private bool _isViewLoaded = false;

        private bool _isFilterButtonEnabled;
        /// <summary>
        /// Stays null until ViewLoaded assigns it with an "as" cast, so it also stays null if the
        /// loaded view is not a FeedNewspaperUC.
        /// </summary>
        private FeedNewspaperUC _browserUC = null;
        /// <summary>
        /// Backing store that the ListWithFeedNewspaperModels getter replaces with a freshly sorted
        /// copy on every read after the first.
        /// </summary>
        private ObservableCollection<FeedNewspaperModel> _listWithFeedNewspaperModels;
        private readonly Lazy<ICommand> _filterCommand;

        /// <summary>
        /// Static, so one lock serializes news-item selection across all instances of this view
        /// model.
        /// </summary>
        private static readonly object _locker = new object();
        /// <summary>
        /// Subscribes to synchronization and application-close events, loads the current user
        /// synchronously, and sets up the commands lazily. Each command's CanExecute always returns
        /// true, so no bound button is ever disabled through its command.
        /// </summary>
        public FeedNewspaperVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase managaDatabase, IManageConfiguration manageConfiguration, ILog log, IDialogService dialogService, IManageDatabase manageDatabase, IManageSynchronizationData manageSynchronizationData, IManageEventManager manageEventManager, IManageProcess manageProcess) : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            _manageSynchronizationData = manageSynchronizationData;
            _manageSynchronizationData.Subscribe(this);
            _synchronisationIsAllowed = true;
            _dialogService = dialogService;
            _manageEventManager = manageEventManager;
            _manageEventManager.ApplicationClosed += _manageEventManager_ApplicationClosed;
            _manageProcess = manageProcess;
            var configuration = _manageConfiguration.GetConfiguration();
            // Blocks on the database task, and reading CurrentUserID.Value throws
            // InvalidOperationException when no user ID is set, so a logged-in user is a
            // precondition for constructing this view model.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;


            _addSaveFeedNewspaperCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSaveFeedNewspaperCommandExecute, () => true));

            _deleteFeedNewspaperCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteFeedNewspaperCommandExecute, () => true));


            _goWebsiteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnGoToWebsiteCommandExecute, () => true));
            _browseBackCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnBrowseBackWebsiteCommandExecute, () => true));
            _browseForwardCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnBrowseForwardWebsiteCommandExecute, () => true));
            _refreshBrowserCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnRefreshWebsiteCommandExecute, () => true));
            _openInBrowserCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnOpenInBrowserWebsiteCommandExecute, () => true));

            _filterCommand = new Lazy<ICommand>(() => new RelayCommand(FilterCommandExecute, () => true));
            _refreshCommand = new Lazy<ICommand>(() => new RelayCommand(OnRefreshCommandExecute, () => true));
            // Starts the edit form with an empty feed, so the Add/Save and Delete handlers can
            // read CurrentFeedNewspaper without a null check.
            CurrentFeedNewspaper = new FeedNewspaper();
            IsFilterButtonEnabled = false;
            _selectedNewsModelChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedNewsModelChangedCommandExecute, () => true));
        }


        public ICommand SelectedNewsModelChangedCommand
        {
            get
            {
                return _selectedNewsModelChangedCommand.Value;
            }
        }





        public ICommand AddSaveFeedNewspaperCommand
        {
            get
            {
                return _addSaveFeedNewspaperCommand?.Value;
            }
        }

        public ICommand DeleteFeedNewspaperCommand
        {
            get
            {
                return _deleteFeedNewspaperCommand?.Value;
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

        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand.Value;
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
        public ICommand RefreshBrowser
        {
            get
            {
                return _refreshBrowserCommand.Value;
            }
        }

        /// <summary>
        /// Reloads the user and re-reads every configured feed, replacing all shown news items.
        /// </summary>
        private void OnRefreshCommandExecute()
        {
            InitializeListWithFeedNewspaperModels();
        }



        /// <summary>
        /// Works on _browserUC, which only ViewLoaded sets. When the viewer is missing or has no
        /// history in that direction, the handler logs a warning and does nothing else.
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
        /// Unlike back and forward, refresh goes through IsWebViewValid, which also requires
        /// CoreWebView2 to exist and absorbs the exceptions a disposed control throws.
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
        /// Returns true only when the WebView2 control exists and its core has been created, for
        /// example after GoToPage has awaited EnsureCoreWebView2Async. It returns false, instead of
        /// throwing, when the control has been disposed.
        /// </summary>
        private bool IsWebViewValid()
        {
            try
            {
                // Zkus přistoupit k jedné z vlastností nebo metod webView
                // Pokud webView je odstraněný, tato kontrola bude fungovat
                return _browserUC.WebViewer != null && _browserUC.WebViewer.CoreWebView2 != null;
            }
            catch (ObjectDisposedException)
            {
                // Objekt WebView je odstraněný
                return false;
            }
            catch (InvalidOperationException)
            {
                // Objekt WebView je odstraněný
                return false;
            }
        }
        /// <summary>
        /// Navigates to whatever is in the address box, with history saving left at its default of
        /// true.
        /// </summary>
        private void OnGoToWebsiteCommandExecute(object obj)
        {
            GoToPage(WebBrowserUrl);
        }

        /// <summary>
        /// Hands the address box's URL to the system's default browser through IManageProcess
        /// instead of the embedded viewer. Any exception is logged as an error.
        /// </summary>
        private void OnOpenInBrowserWebsiteCommandExecute(object obj)
        {
            try
            {
                string rawUrl = WebBrowserUrl;
                Uri uri = null;

                // Uses the same address rules as GoToPage, without the search fallback, and opens
                // only http and https addresses. Anything else only logs a warning.
                if (Uri.IsWellFormedUriString(rawUrl, UriKind.Absolute))
                {
                    uri = new Uri(rawUrl);
                }
                else if (!string.IsNullOrEmpty(rawUrl) && !rawUrl.Contains(" ") && rawUrl.Contains("."))
                {

                    uri = new Uri("http://" + rawUrl);
                }
                if (uri != null && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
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
        /// Reloads the user from the database. If the call fails, it returns false and keeps the
        /// previous CurrentLoggedUser.
        /// </summary>
        public bool RefreshCurrentLoggedUser()
        {
            try
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                return true;

            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Subscribed in the constructor. Its body is empty, so application close triggers no work
        /// here.
        /// </summary>
        private void _manageEventManager_ApplicationClosed(object sender, System.EventArgs e)
        {
        }

        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand.Value;
            }
        }
        /// <summary>
        /// One of three SynchronizeData overloads required by the observer interface. All three
        /// have empty bodies, so synchronization packets change nothing in this view model.
        /// </summary>
        public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {

        }

        public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {

        }

        protected override void Refresh(RefreshType? refreshType = null)
        {

        }

        /// <summary>
        /// Runs when the view loads. It refreshes the user, resets the colour list and its default,
        /// builds the address autocomplete list, keeps a reference to the view for browsing, and
        /// then loads every feed. The feed load comes last because it is the slow step.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID).Result;




            InitializeFontColors();

            // GetEmailAutocompleteList reloads the user from the database a second time before it
            // reads the history.
            EmailAutocompleteList = GetEmailAutocompleteList();

            _browserUC = obj as FeedNewspaperUC;


              
            IsFilterButtonEnabled = false;
            // Clears any wait cursor that GoToPage or another handler may have left set.
            Mouse.OverrideCursor = null;
            InitializeListWithFeedNewspaperModels();
        }

        protected override void ViewUnloaded(object obj)
        {

        }
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.BaseUserControl;
        }


        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Applications.ApplicationSetting.ApplicationFeedNewspaper"];
        }

        public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {

        }

        public FeedNewspaper CurrentFeedNewspaper
        {
            get
            {
                return _currentFeedNewspaper;
            }
            set
            {
                // Compares by reference, so assigning the same FeedNewspaper object raises no
                // change notification.
                if (value == _currentFeedNewspaper)
                    return;
                _currentFeedNewspaper = value;
                OnPropertyChanged(nameof(CurrentFeedNewspaper));
            }
        }

        /// <summary>
        /// Adds a feed or, when a feed with the same Name already exists, replaces it. The updated
        /// list is saved in the user's settings and the form is cleared afterwards. Name and
        /// PathToRssFeed must both be non-empty; otherwise only an error is logged.
        /// </summary>
        private void AddSaveFeedNewspaperCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(CurrentFeedNewspaper.Name) || string.IsNullOrEmpty(CurrentFeedNewspaper.PathToRssFeed))
            {
                _log.Error("The FeedRssAddress  and Name can not be empty", true);
            }
            else
            {
                var userSettings = CurrentLoggedUser.GetUserSettings();



                List<FeedNewspaper> currentFeedNewspapers = null;

                currentFeedNewspapers = userSettings.GetFeedNewspaperSettings<FeedNewspaper>();
                if (currentFeedNewspapers == null)
                {
                    currentFeedNewspapers = new List<FeedNewspaper>();
                }

                // Name is the only key. Feeds that differ only in address count as the same entry,
                // and the first match wins if duplicates exist.
                var existingFilter = currentFeedNewspapers.FirstOrDefault(x => x?.Name == CurrentFeedNewspaper?.Name);
                if (existingFilter != null)
                {
                    currentFeedNewspapers.Remove(existingFilter);
                    // The replacement goes to the end of the stored list. Display order is
                    // unaffected, because FeedNewspapers sorts by OrderNewsNumber.
                    currentFeedNewspapers.Add(CurrentFeedNewspaper);
                    _log.Info("Existing feed rss address application " + existingFilter.Name + " was adjusted.Old path " + CurrentFeedNewspaper.Name + " was removed", true);
                }
                else
                {
                    currentFeedNewspapers.Add(CurrentFeedNewspaper);
                    _log.Info("New rss feed address application " + CurrentFeedNewspaper.Name + " was added.", true);
                }


                // The settings must be written back to the user before UpdateUser, otherwise the
                // database save would not include the changed feed list.
                userSettings.SetFeedNewspaperSettings(currentFeedNewspapers);
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);

                // FeedNewspapers is rebuilt whenever it is read, so raising this notification is
                // enough to refresh the list in the view.
                OnPropertyChanged(nameof(FeedNewspapers));
                // The form gets a fresh object, so later edits do not change the instance that was
                // just stored in the list.
                CurrentFeedNewspaper = new FeedNewspaper();
                Mouse.OverrideCursor = null;
            }


        }
        /// <summary>
        /// Enables the save button only when the text box holds a name that no stored feed uses.
        /// For example, with a stored feed "News", focusing a box that contains "News" disables the
        /// button, and focusing one with "Sport" enables it. Senders that are not a TextBox are
        /// ignored.
        /// </summary>
        public void GotFocusFilterName(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {


            TextBox textBoxTaskFilter = sender as TextBox;

            if (textBoxTaskFilter != null)
            {

                var userSettings = CurrentLoggedUser.GetUserSettings();
                List<FeedNewspaper> currentFeedNewspapers = null;
                currentFeedNewspapers = userSettings.GetFeedNewspaperSettings<FeedNewspaper>();
                var existingFilter = currentFeedNewspapers != null ? currentFeedNewspapers.FirstOrDefault(x => x?.Name == textBoxTaskFilter?.Text) : null;
                if (existingFilter != null)
                {
                    IsSaveFilterButtonEnabled = false;
                }
                else
                {
                    IsSaveFilterButtonEnabled = true;
                }
            }
        }



        public bool IsSaveFilterButtonEnabled
        {
            get
            {
                return _isSaveFilterButtonEnabled;
            }
            set
            {
                _isSaveFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsSaveFilterButtonEnabled));
            }
        }

        /// <summary>
        /// Rebuilds the same collection instance from the user's settings on every read. This is
        /// why raising PropertyChanged for it is enough to show added or deleted feeds.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> FeedNewspapers
        {
            get
            {

                if (_feedNewspapers == null)
                {
                    _feedNewspapers = new ObservableCollection<EnumEnumerationMember>();
                }
                _feedNewspapers.Clear();
                // The first entry is always an empty choice with a null Value. Picking it makes
                // SelectedFeedNewspaper fall back to a new empty feed.
                _feedNewspapers.Add(new EnumEnumerationMember() { Value = null, Description = "" });

                var userSettings = CurrentLoggedUser.GetUserSettings();
                List<FeedNewspaper> currentFeedNewspapers = null;
                currentFeedNewspapers = userSettings.GetFeedNewspaperSettings<FeedNewspaper>();

                if (currentFeedNewspapers == null)
                {
                    currentFeedNewspapers = new List<FeedNewspaper>();
                }

                if (currentFeedNewspapers != null)
                {
                    if (currentFeedNewspapers.Count > 0)
                    {
                        // Sorted ascending by OrderNewsNumber. OrderBy is stable, so feeds with
                        // the same number keep their stored order.
                        var list = new List<FeedNewspaper>(currentFeedNewspapers.OrderBy(x => x?.OrderNewsNumber));
                        foreach (FeedNewspaper existingFilter in list)
                        {

                            _feedNewspapers.Add(new EnumEnumerationMember() { Value = existingFilter, Description = existingFilter?.Name });

                        }

                    }

                }
                return _feedNewspapers;
            }



        }

        /// <summary>
        /// Selecting a stored feed loads that same object into the edit form, so changes in the
        /// form edit that instance until it is saved.
        /// </summary>
        public FeedNewspaper SelectedFeedNewspaper
        {

            get
            {
                return _selectedFeedNewspaper;
            }
            set
            {
                // A null selection, such as the empty first entry, is turned into a new empty
                // feed, so CurrentFeedNewspaper is never set to null through this path.
                if (value != null)
                {
                    _selectedFeedNewspaper = value;
                    CurrentFeedNewspaper = _selectedFeedNewspaper;
                    InitializeTaskFilter(_selectedFeedNewspaper);

                }
                else
                {
                    // Assigns through the property again with a non-null value, which runs the
                    // first branch. The branch sets the field and CurrentFeedNewspaper, and then
                    // the notification is raised.
                    SelectedFeedNewspaper = new FeedNewspaper();
                    OnPropertyChanged(nameof(SelectedFeedNewspaper));
                }


            }

        }
        private void InitializeTaskFilter(FeedNewspaper emailFilter)
        {
        }



        /// <summary>
        /// Lazily created. InitializeFontColors replaces the instance, so the view picks up the new
        /// list through the PropertyChanged that method raises.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> FontColorsTypes
        {
            get
            {
                if (_fontColorsTypes == null)
                {
                    _fontColorsTypes = new ObservableCollection<EnumEnumerationMember>();
                }

                return _fontColorsTypes;
            }
        }

        /// <summary>
        /// Fills the colour choices from the ColorDocumentType enum and preselects LightGreen as
        /// the font colour of the feed being edited.
        /// </summary>
        private void InitializeFontColors()
        {
            _fontColorsTypes?.Clear();
            ObservableCollection<EnumEnumerationMember> fontColorsTypesTypes = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(ColorDocumentType), false));

            _fontColorsTypes = fontColorsTypesTypes;
            // Looks up LightGreen among the generated members and casts its Value back to the
            // enum, then uses it as the default colour.
            if (CurrentFeedNewspaper != null) CurrentFeedNewspaper.FontColor = (ColorDocumentType)_fontColorsTypes.FirstOrDefault(x => (ColorDocumentType)x.Value == ColorDocumentType.LightGreen).Value;
            OnPropertyChanged(nameof(FontColorsTypes));
        }


        /// <summary>
        /// Removes the stored feed whose Name matches the one in the form. The list is saved and
        /// the feed choices are refreshed even when no feed matches, so the settings are saved
        /// unchanged in that case.
        /// </summary>
        private void DeleteFeedNewspaperCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(CurrentFeedNewspaper?.Name))
            {
                _log.Error("The Rss feed name can not be empty", true);
            }
            else
            {
                var userSettings = CurrentLoggedUser.GetUserSettings();
                List<FeedNewspaper> currentFeedNewspapers = null;
                currentFeedNewspapers = userSettings.GetFeedNewspaperSettings<FeedNewspaper>();

                if (currentFeedNewspapers == null)
                {
                    currentFeedNewspapers = new List<FeedNewspaper>();
                }

                // This lambda reads x.Name directly, unlike the add handler's x?.Name.
                var existingFilter = currentFeedNewspapers.FirstOrDefault(x => x.Name == CurrentFeedNewspaper?.Name);
                if (existingFilter != null)
                {
                    _log.Info("Rss feed name " + existingFilter.Name + " was deleted.", true);
                    currentFeedNewspapers.Remove(existingFilter);
                }
                userSettings.SetFeedNewspaperSettings(currentFeedNewspapers);
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);
                OnPropertyChanged(nameof(FeedNewspapers));
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Bound to the address box. Setting it, for example when a news item is selected, only
        /// changes the text; navigation happens in GoToPage.
        /// </summary>
        public string WebBrowserUrl
        {
            get
            {
                return _webBrowserUrl;
            }
            set
            {
                _webBrowserUrl = value;
                OnPropertyChanged(nameof(WebBrowserUrl));
            }
        }

        public List<string> EmailAutocompleteList
        {
            get
            {

                return _emailAutocompleteList;
            }
            set
            {
                _emailAutocompleteList = value;
                OnPropertyChanged(nameof(EmailAutocompleteList));

            }
        }
        /// <summary>
        /// Reloads the user and returns the non-empty entries of the stored history in stored
        /// order. SaveWebsiteHistory keeps that order with the newest entry first.
        /// </summary>
        private List<string> GetEmailAutocompleteList()
        {
            List<string> list = new List<string>();
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID).Result;
            var userSettings = CurrentLoggedUser.GetUserSettings();
            if (userSettings?.LastSelectedBrowserWebsitesRssFeedList != null && userSettings?.LastSelectedBrowserWebsitesRssFeedList.Count > 0)
            {
                foreach (var url in userSettings?.LastSelectedBrowserWebsitesRssFeedList)
                {
                    if (!string.IsNullOrEmpty(url))
                        list.Add(url);
                }
            }
            return list;
        }
        /// <summary>
        /// Moves webUrl to the front of the user's history, or inserts it there if it is new, saves
        /// the user, and then rebuilds the autocomplete list. Empty URLs are ignored.
        /// </summary>
        private void SaveWebsiteHistory(string webUrl)
        {
            if (!string.IsNullOrEmpty(webUrl))
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID).Result;
                var userSettings = CurrentLoggedUser.GetUserSettings();
                // A user without history gets an empty list, so the Take call below has a list to
                // work on.
                if (userSettings?.LastSelectedBrowserWebsitesRssFeedList == null)
                    userSettings.LastSelectedBrowserWebsitesRssFeedList = new List<string>();

                // At most the first 111 stored entries are kept before the insert, so the saved
                // list holds at most 112.
                var slicedListOfUrls = userSettings.LastSelectedBrowserWebsitesRssFeedList.Take(111).ToList();

                if (!slicedListOfUrls.Contains(webUrl))
                {
                    // Reverse, Add, Reverse together put the new URL at index 0. For example, [a,
                    // b] plus c becomes [b, a], then [b, a, c], then [c, b, a].
                    slicedListOfUrls.Reverse();
                    slicedListOfUrls.Add(webUrl);
                    slicedListOfUrls.Reverse();

                    userSettings.LastSelectedBrowserWebsitesRssFeedList = slicedListOfUrls;
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    _manageDatabase.UpdateUser(CurrentLoggedUser);
                }
                else
                {
                    // An existing URL is removed first so it appears only once. For example, [a,
                    // b] with b becomes [a] and then [b, a].
                    slicedListOfUrls.Remove(webUrl);
                    slicedListOfUrls.Reverse();
                    slicedListOfUrls.Add(webUrl);
                    slicedListOfUrls.Reverse();

                    userSettings.LastSelectedBrowserWebsitesRssFeedList = slicedListOfUrls;
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    _manageDatabase.UpdateUser(CurrentLoggedUser);
                }
                // Rebuilt from the database after the save, so the address box offers the updated
                // order straight away.
                EmailAutocompleteList = GetEmailAutocompleteList();
            }
        }



        /// <summary>
        /// Right-clicking the address area clears the typed address.
        /// </summary>
        public void AreaSeekWWW_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WebBrowserUrl = "";
        }

        /// <summary>
        /// Double-clicking the address area clears the typed address.
        /// </summary>
        public void AreaSeekWWW_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WebBrowserUrl = "";
        }

        /// <summary>
        /// Only Return triggers navigation. Focus moves to the view's hBTN button first, and then
        /// GoToPage runs with the current WebBrowserUrl.
        /// </summary>
        public void AreaSeekWWW_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                AutocompleteTextBoxUC autocompleteTextBoxUC = (AutocompleteTextBoxUC)sender;
                _browserUC.hBTN.Focus();
                if (autocompleteTextBoxUC != null)
                {
                    GoToPage(WebBrowserUrl);
                }
            }
        }

        /// <summary>
        /// Async void: callers get control back at the first await and never see its exceptions,
        /// which are logged here instead. The wait cursor is reset in finally on every path.
        /// </summary>
        private async void GoToPage(string url, bool saveHistory = true)
        {
            try
            {
                bool isOK = false;
                Mouse.OverrideCursor = Cursors.Wait;
                // Creates the WebView2 core if it does not exist yet. CoreWebView2.Navigate below
                // needs it.
                await _browserUC.WebViewer.EnsureCoreWebView2Async(null);
                string rawUrl = url;
                Uri uri = null;

                if (Uri.IsWellFormedUriString(rawUrl, UriKind.Absolute))
                {
                    uri = new Uri(rawUrl);
                    isOK = true;
                }
                else if (!string.IsNullOrEmpty(rawUrl) && !rawUrl.Contains(" ") && rawUrl.Contains("."))
                {

                    uri = new Uri("http://" + rawUrl);
                    isOK = true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(rawUrl))
                    {
                        // Any other non-empty text becomes a Google search. The text is escaped,
                        // split on "%20" and joined with "+", so "rss news" becomes "q=rss+news".
                        // Empty text leaves uri null, and no navigation happens.
                        uri = new Uri("https://google.com/search?q=" + string.Join("+", Uri.EscapeDataString(rawUrl).Split(new string[] { "%20" }, StringSplitOptions.RemoveEmptyEntries)));
                    }
                }

                if (uri != null) _browserUC.WebViewer.CoreWebView2.Navigate(uri?.ToString());
                // Search queries are never saved to history, because isOK stays false for them.
                // Callers can also turn off saving through saveHistory.
                if (uri != null & isOK & saveHistory == true)
                {
                    SaveWebsiteHistory(uri?.ToString());
                }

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
        /// Toggled by FilterCommand. The setter skips notification when the value does not change.
        /// </summary>
        public bool IsFilterButtonEnabled
        {
            get
            {
                return _isFilterButtonEnabled;
            }
            set
            {
                if (value == _isFilterButtonEnabled)
                    return;
                _isFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsFilterButtonEnabled));
            }
        }
        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand.Value;
            }
        }

        private void FilterCommandExecute()
        {
            IsFilterButtonEnabled = !IsFilterButtonEnabled;
        }
        public ObservableCollection<FeedNewspaperModel> ListWithFeedNewspaperModels
        {
            get
            {
                if (_listWithFeedNewspaperModels == null)
                {
                    _listWithFeedNewspaperModels = new ObservableCollection<FeedNewspaperModel>();
                }
                else
                {
                    // OrderByDescending is stable, so the items end up newest first, and items
                    // with equal dates stay in ascending OrderNewsNumber order. Every read returns
                    // a new collection with the same item objects.
                    _listWithFeedNewspaperModels = new ObservableCollection<FeedNewspaperModel>(_listWithFeedNewspaperModels.OrderBy(x => x.OrderNewsNumber).OrderByDescending(x => x.PublishingDate).ToList());
                }
                return _listWithFeedNewspaperModels;
            }

        }

        /// <summary>
        /// Reloads the user, then reads each configured feed in turn and adds up to the allowed
        /// number of newest items per feed. When it finishes, it notifies the view, whose next read
        /// gets the combined list sorted.
        /// </summary>
        private void InitializeListWithFeedNewspaperModels()
        {
            // The getter stores its sorted copy in the field before returning it, so this Clear
            // empties the same instance that the loop below adds to.
            ListWithFeedNewspaperModels.Clear();
            // One counter across all feeds, so every model built in one reload gets a distinct Id.
            int i = 0;
            
            // The user is reloaded before the feeds are read, so feed settings saved through
            // AddSaveFeedNewspaperCommand or DeleteFeedNewspaperCommand are the ones used.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID).Result;
            var userSettings = CurrentLoggedUser.GetUserSettings();
            var feedNewspaperSettings = userSettings.GetFeedNewspaperSettings<FeedNewspaper>();

            if (feedNewspaperSettings != null && feedNewspaperSettings.Count > 0 )
            {
                
                // Each feed has its own try blocks, so a failure is logged as a warning naming the
                // address and the loop continues with the next feed.
                foreach (FeedNewspaper feedNewspaper in feedNewspaperSettings)
                {
                    var urlPathToRssFeed = feedNewspaper.PathToRssFeed;
                    try
                    {

                        try
                        {
                            Task<Feed> feed = null;
                            try
                            {
                                feed = FeedReader.ReadAsync(urlPathToRssFeed);
                                // The items below are read through feed.Result, which blocks until
                                // the download finishes, so the feeds are fetched one after
                                // another.
                                feed.ConfigureAwait(false);
                            }
                            catch
                            {
                                // Only reached if ReadAsync throws before it returns a task. It
                                // looks for feed links on the page and takes the first one found,
                                // or keeps the configured address when none are found.
                                var listUrls = FeedReader.GetFeedUrlsFromUrlAsync(feedNewspaper.PathToRssFeed).Result;
                                if (listUrls.Count() < 1)
                                    urlPathToRssFeed = feedNewspaper.PathToRssFeed;
                                else if (listUrls.Count() == 1)
                                    urlPathToRssFeed = listUrls.First().Url;
                                else if (listUrls.Count() == 2)
                                    urlPathToRssFeed = listUrls.First().Url;
                                else
                                {
                                    urlPathToRssFeed = listUrls.First().Url;
                                }

                            }

                            int counter = 0;
                            // The number of items to take. With MaxCountOfNews 3 the limit is 2:
                            // items are added at counter 1, 2 and 3, and the loop stops after the
                            // third. With 0 the limit is 5, so up to six items are added.
                            var endReadingRssItem = feedNewspaper.MaxCountOfNews == 0 ? 5 : feedNewspaper.MaxCountOfNews - 1;
                            // Items are taken newest first, so the limit keeps the most recent
                            // entries of each feed.
                            foreach (var item in feed?.Result?.Items?.OrderByDescending(x => x.PublishingDate))
                            {
                                counter++;
                                FeedNewspaperModel feedNewspaperModel = new FeedNewspaperModel();


                                // Each Id is the boxed value of the shared counter. Selection
                                // handling uses it to find the same item again.
                                feedNewspaperModel.Id = ((object)i++);
                                feedNewspaperModel.OrderNewsNumber = feedNewspaper.OrderNewsNumber;
                                feedNewspaperModel.Name = feedNewspaper.Name;
                                feedNewspaperModel.PathToRssFeedUrl = feedNewspaper.PathToRssFeed;

                                feedNewspaperModel.FontColor = feedNewspaper.FontColor;

                                feedNewspaperModel.MaxCountOfNews = feedNewspaper.MaxCountOfNews;


                                feedNewspaperModel.Title = item.Title;
                                feedNewspaperModel.Description = item.Description;
                                // This image belongs to the whole feed, so every item from one
                                // feed gets the same ImageUrl.
                                feedNewspaperModel.ImageUrl = feed?.Result?.ImageUrl;

                              
                                feedNewspaperModel.PublishingDate = item.PublishingDate;
                                feedNewspaperModel.PublishingDateString = item.PublishingDateString;
                                feedNewspaperModel.Link = item.Link;

                                _listWithFeedNewspaperModels.Add(feedNewspaperModel);

                                // The check runs after the item is added, which is why the limit
                                // is MaxCountOfNews minus one.
                                if (counter > endReadingRssItem)
                                {
                                    break;
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Warning("Can not read rss from " + urlPathToRssFeed, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Warning("Can not read rss from " + feedNewspaper.PathToRssFeed, true);
                    }

                }

            }
            // The view reads the property again on this notification and gets the combined list
            // sorted by date.
            OnPropertyChanged(nameof(ListWithFeedNewspaperModels));
        }
        /// <summary>
        /// Shows a clicked news item: copies its link into the address box, leaves only that item
        /// marked as selected, and opens the link in the embedded viewer. An empty link only logs a
        /// warning.
        /// </summary>
        private void OnSelectedNewsModelChangedCommandExecute(object obj)
        {
            // GoToPage returns at its first await, so the lock covers the selection flags and the
            // start of navigation, not the page load.
            lock (_locker)
            {

                FeedNewspaperModel newsModel = obj as FeedNewspaperModel;


                if (!string.IsNullOrEmpty(newsModel.Link))
                {


                    WebBrowserUrl = newsModel.Link;
                    // The getter returns new collections that hold the same item objects, so
                    // clearing the flags here also affects the items the view shows.
                    ListWithFeedNewspaperModels.ToList().ForEach(x => x.IsItemSelected = false);
                    newsModel.IsItemSelected = true;
                    // The item is found again by Id, or by Link if no Id matches, so the copy held
                    // by the list is marked too.
                    var sameNewsModel = ListWithFeedNewspaperModels.FirstOrDefault(x => x.Id == newsModel.Id);
                    if (sameNewsModel != null)
                        sameNewsModel.IsItemSelected = true;
                    else
                    {
                        var sameLinkNewsModel = ListWithFeedNewspaperModels.FirstOrDefault(x => x.Link == newsModel.Link);
                        if (sameLinkNewsModel != null)
                            sameLinkNewsModel.IsItemSelected = true;
                    }
                    // Navigates with history saving on, so opened articles also appear in the
                    // address autocomplete list.
                    GoToPage(newsModel.Link);
                }
                else
                {
                    _log.Warning("Link is empty ", true);
                }
            }
        }
    }

}
