/*
 * Runs the panel for email autoreply settings: it lists the given user's email accounts that the
 * logged-in user created or holds full permission on, loads the signatures of the chosen account
 * into a list, and adds, edits and deletes those signatures through IManageDatabase. Choosing an
 * account goes from SelectedUserEmailAccount to SelectedUserEmailAccountSignatureList and then
 * rebuilds the signature models, and every save rebuilds them again. Add and edit share one form
 * model, EmailAccountSignatureModel. The flags IsAddButtonSelected and IsEditButtonSelected decide
 * which path Save takes and whether the form is shown. Choosing a provider preconfiguration builds
 * an HTML link that is pushed into the WebView2 control captured in ViewLoaded, and column widths
 * follow the navigation panel on size refreshes.
 */
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Autofac;
    using BusinessLayout.Database.Interfaces;
    using BusinessLayout.ObservableObject.Interfaces;
    using BusinessLayout.ObservableObject.Enums;
    using CommonLayout.Database.Enums;
    using CommonLayout.Database.Models;
    using CommonLayout.Interfaces;
    using Interfaces.InformationPanels.InformationPanelEmail;
    using Models.Email;
    using MvvmDialogs;
    using UserControls.InformationPanels.InformationPanelEmail;
    using Caldaria.WorkOrganizer.Common.Enums;
    using Common;
    using Common.Models;
    using Common.Localization;
    using Microsoft.Web.WebView2.Core;

    #endregion

    /// <summary>
    /// Overrides the Refresh, ViewLoaded, ViewUnloaded, panel type and view title hooks of its base
    /// view model; commands reach the ListView through an untyped object parameter that is cast to
    /// ListView.
    /// </summary>
    internal class EmailAutoreplaySettingsVM : BaseMvvmViewModel, IEmailAutoreplaySettingsVM
    {
        /// <summary>
        /// Each read of EmailAccountSignaturesModels replaces this field with a newly sorted
        /// collection, so Add, Remove and Clear here act on whatever instance the last read
        /// produced.
        /// </summary>
        private ObservableCollection<EmailAccountSignatureModel> _emailAccountSignaturesModels;
        /// <summary>
        /// Both widths are set from Refresh when the view size changes.
        /// </summary>
        private double _widthFirstColumn;
        private double _widthColumnSecond;
        /// <summary>
        /// The form model: in add mode it is a new empty model, and in edit mode it is the same
        /// instance as SelectedEmailAccountSignatureModelCache.
        /// </summary>
        private EmailAccountSignatureModel _emailAccountSignatureModel;
        private bool _isAddButtonSelected;
        private bool _isEditButtonSelected;
        private EmailAccountSignatureModel _selectedEmailAccountSignatureModel;
        /// <summary>
        /// A copy of the selected list item made by EditCommandExecute, so edits in the form leave
        /// the listed item unchanged until Save copies them back with MapData.
        /// </summary>
        private EmailAccountSignatureModel _selectedEmailAccountSignatureModelCache;

        private ObservableCollection<EmailAccountSignatureModel> _teamModels;

        private EmailAccountPermission? _selectedTeamModel;

        /// <summary>
        /// Loaded once in the constructor and used by InitializeEmailAccounts to filter accounts by
        /// creator or permission.
        /// </summary>
        private User? _currentLoggedUser;

        /// <summary>
        /// Backs SelectedUserEmailAccountSignatureList; its Value holds the EmailAccount that
        /// SelectedUserEmailAccount unwraps.
        /// </summary>
        private EnumEnumerationMember? _selectedUserEmailPermissionAccount;

        /// <summary>
        /// Entries use the account ID as ID, the SMTP address as Description and the EmailAccount
        /// as Value.
        /// </summary>
        private List<EnumEnumerationMember>? _userEmailAccountsSignatureList;

        private readonly IManageDatabase _manageDatabase;

        private ObservableCollection<EnumEnumerationMember>? _systemUsers;

        private readonly IApplicationAgent _applicationAgent;

        private readonly ILog _log;

        private readonly IComponentContext _container;

        /// <summary>
        /// Stays null until ViewLoaded runs, so link updates made before that are skipped by the
        /// null-conditional call.
        /// </summary>
        private  EmailAutoreplaySettingsUC _mailAutoreplaySettingsUC = null;

        private List<User?>? _usersFromDatabase;

        private ObservableCollection<EnumEnumerationMember>? _emailSignatureTypes;

        private ObservableCollection<EnumEnumerationMember>? _emailFilters;

        private EmailAccountPreConfiguration _currentEmailAccountPreConfiguration;

        private string _text;

        public EmailAutoreplaySettingsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log, IDialogService dialogService, IComponentContext container)
            : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            _container = container;
            // Waits synchronously on the user lookup, so CurrentLoggedUser is already set when the
            // constructor returns; CurrentUserID must hold a value for the cast.
            CurrentLoggedUser = _manageDatabase.GetUserAsync((long)_applicationAgent.CurrentUserID!, false).Result;
            _emailAccountSignaturesModels = new ObservableCollection<EmailAccountSignatureModel>();
            _emailAccountSignatureModel = new EmailAccountSignatureModel();
            _selectedEmailAccountSignatureModelCache = new EmailAccountSignatureModel();
            // The flags already default to false and their setters return early on equal values,
            // so this raises no notifications here.
            ResetAllActiveButtons();
            OnPropertyChanged("IsGroupBoxEmailAccountDescriptionVisible");
        }

        /// <summary>
        /// Every assignment, null included, rebuilds Text and pushes it to the web view.
        /// </summary>
        public EmailAccountPreConfiguration CurrentEmailAccountPreConfiguration
        {
            get { return _currentEmailAccountPreConfiguration; }
            set
            {
                _currentEmailAccountPreConfiguration = value;
                InitializeEmailProviderTextLink();
                OnPropertyChanged("CurrentEmailAccountPreConfiguration");
            }
        }

        private void InitializeEmailProviderTextLink()
        {
            // Builds two anchors to the same address, the second opening in a new window. For an
            // address U the result is <a href="U">U</a><br><a href="U" target="_blank">U</a>; with
            // no preconfiguration or a null address the anchors come out with empty href and text.
            Text = "<a href=\"" + CurrentEmailAccountPreConfiguration?.AutoreplayVacationWww + "\">" + CurrentEmailAccountPreConfiguration?.AutoreplayVacationWww + "</a>" +
                   "<br>" +
                   "<a href=\"" + CurrentEmailAccountPreConfiguration?.AutoreplayVacationWww + "\" target=\"_blank\">" + CurrentEmailAccountPreConfiguration?.AutoreplayVacationWww + "</a>";

           // Renders the HTML string in the WebView2 control rather than through binding; the
           // null-conditional skips this when the view has not been loaded.
           _mailAutoreplaySettingsUC?.AutoreplayTextWebView.NavigateToString(Text);
            // The description box's visibility depends on the address, so it is re-evaluated after
            // each change.
            OnPropertyChanged("IsGroupBoxEmailAccountDescriptionVisible");
        }

        public bool IsGroupBoxEmailAccountDescriptionVisible
        {
            get
            {
                // Visible only when a preconfiguration is set and its AutoreplayVacationWww is
                // neither null nor empty.
                return !string.IsNullOrEmpty(CurrentEmailAccountPreConfiguration?.AutoreplayVacationWww);
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        /// <summary>
        /// Each read rebuilds the list from the stored settings and also resets
        /// CurrentEmailAccountPreConfiguration, which rebuilds Text and refreshes the web view, so
        /// every binding read has these side effects.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember>? EmailFilters
        {
            get
            {
                if (_emailFilters == null)
                {
                    _emailFilters = new ObservableCollection<EnumEnumerationMember>();
                }

                _emailFilters.Clear();

                // A leading blank entry with a null Value lets the user choose no provider.
                _emailFilters.Add(new EnumEnumerationMember()
                {

                    Value = null,
                    Description = ""
                });
                // Provider preconfigurations come from the first settings record only; a null
                // result is replaced by an empty list, which leaves only the blank entry.
                var appsetting = _manageDatabase.GetSettings().FirstOrDefault();
                List<EmailAccountPreConfiguration>? mailProviders = null;
                mailProviders = appsetting.GetEmailAccountPreConfigurationSettings<EmailAccountPreConfiguration>();
                if (mailProviders == null)
                {
                    mailProviders = new List<EmailAccountPreConfiguration>();
                }

                List<EmailAccountPreConfiguration>? users = null;
                if (mailProviders != null && mailProviders.Count > 0)
                {
                    // Providers are sorted by name, so names B and A give the list [blank, A, B].
                    users = new List<EmailAccountPreConfiguration>(mailProviders.OrderBy(x => x?.EmailProviderName));

                    foreach (var user in users)
                    {
                        _emailFilters.Add(new EnumEnumerationMember()
                        {
                            Value = user,
                            Description = user?.EmailProviderName
                        });
                    }
                }
                // Each read leaves the current preconfiguration as a new, empty object rather than
                // any entry of the list.
                CurrentEmailAccountPreConfiguration = new EmailAccountPreConfiguration();
                return _emailFilters;
            }
        }


        public User? CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }

            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged("CurrentLoggedUser");
            }
        }


        public double WidthColumnSecond
        {
            get
            {
                return _widthColumnSecond;
            }

            set
            {
                // The equality guard avoids a notification when a size refresh yields the same
                // width.
                if (value == _widthColumnSecond)
                {
                    return;
                }

                _widthColumnSecond = value;
                OnPropertyChanged("WidthColumnSecond");
            }
        }

        public double WidthFirstColumn
        {
            get
            {
                return _widthFirstColumn;
            }

            set
            {
                // Same guard as the second column: an unchanged width raises no notification.
                if (value == _widthFirstColumn)
                {
                    return;
                }

                _widthFirstColumn = value;
                OnPropertyChanged("WidthFirstColumn");
            }
        }

        public EmailAccountSignatureModel EmailAccountSignatureModel
        {
            get
            {
                return _emailAccountSignatureModel;
            }

            set
            {
                _emailAccountSignatureModel = value;
                OnPropertyChanged("EmailAccountSignatureModel");
            }
        }

        /// <summary>
        /// Derived from the two mode flags; their setters raise its notification, so no field backs
        /// it.
        /// </summary>
        public bool IsGroupBoxVisible
        {
            get
            {
                return (IsAddButtonSelected || IsEditButtonSelected);
            }
        }

        public bool IsAddButtonSelected
        {
            get
            {
                return _isAddButtonSelected;
            }

            set
            {
                if (value == _isAddButtonSelected)
                {
                    return;
                }

                // Notifying IsGroupBoxVisible here keeps the form's visibility in step with the
                // mode.
                _isAddButtonSelected = value;
                OnPropertyChanged("IsAddButtonSelected");
                OnPropertyChanged("IsGroupBoxVisible");
            }
        }

        public bool IsEditButtonSelected
        {
            get
            {
                return _isEditButtonSelected;
            }

            set
            {
                if (value == _isEditButtonSelected)
                {
                    return;
                }

                _isEditButtonSelected = value;
                OnPropertyChanged("IsEditButtonSelected");
                OnPropertyChanged("IsGroupBoxVisible");
            }
        }

       

        public EmailAccountSignatureModel SelectedEmailAccountSignatureModel
        {
            get
            {
                return _selectedEmailAccountSignatureModel;
            }

            set
            {
                // Reselecting the same item raises no notification.
                if (value == _selectedEmailAccountSignatureModel)
                {
                    return;
                }

                _selectedEmailAccountSignatureModel = value;
                OnPropertyChanged("SelectedEmailAccountSignatureModel");
            }
        }


        public EmailAccountSignatureModel SelectedEmailAccountSignatureModelCache
        {
            get
            {
                return _selectedEmailAccountSignatureModelCache;
            }

            // Assigning a different cache instance also calls InitializeTeamModels before
            // notifying.
            set
            {
                if (value == _selectedEmailAccountSignatureModelCache)
                {
                    return;
                }

                _selectedEmailAccountSignatureModelCache = value;
                InitializeTeamModels();
                OnPropertyChanged("SelectedEmailAccountSignatureModelCache");
            }
        }

        public List<EnumEnumerationMember>? UserEmailAccountsSignatureList
        {
            get
            {
                return _userEmailAccountsSignatureList;
            }

            set
            {
                // Replacing the list with a new instance is what lets a bound control notice the
                // change, since List raises no collection events.
                _userEmailAccountsSignatureList = value;
                OnPropertyChanged("UserEmailAccountsSignatureList");
            }
        }


        public EnumEnumerationMember? SelectedUserEmailAccountSignatureList
        {
            get
            {
                return _selectedUserEmailPermissionAccount;
            }

            // Every set, even with the same entry, reloads the signature models from the newly
            // chosen account.
            set
            {
                _selectedUserEmailPermissionAccount = value;
                OnPropertyChanged("SelectedUserEmailAccountSignatureList");
                InitializeEmailAccountSignatureModels();
            }
        }

        public EmailAccount? SelectedUserEmailAccount
        {
            get
            {
                // Unwraps the selected entry's Value as an EmailAccount, or returns null when
                // nothing is selected.
                return SelectedUserEmailAccountSignatureList != null ? (EmailAccount?)SelectedUserEmailAccountSignatureList.Value : null;
            }

            set
            {
                // Looks the account up by ID in the entry list, which must already exist; a null
                // value or an ID that is not listed selects nothing.
                SelectedUserEmailAccountSignatureList = _userEmailAccountsSignatureList.FirstOrDefault(x => x.ID == value?.ID);
                OnPropertyChanged("SelectedUserEmailAccount");
            }
        }


        /// <summary>
        /// A null user returns at once and leaves the account list and selection as they were.
        /// </summary>
        public void InitializeEmailAccounts(User? currentUser)
        {
            if (currentUser == null)
            {
                return;
            }

            if (_userEmailAccountsSignatureList == null)
            {
                _userEmailAccountsSignatureList = new List<EnumEnumerationMember>();
            }
            UserEmailAccountsSignatureList.Clear();
            // Keeps accounts the logged-in user created, or on which the logged-in user holds a
            // permission of type All; any other permission type leaves the account out. The result
            // is ordered by SMTP address.
            var emailAccounts = currentUser.EmailAccounts?.Where(x => x.CreatedBy.ID == CurrentLoggedUser.ID || x.Permissions.Any(y => y.User.ID == CurrentLoggedUser.ID && y.EmailPermissionType == EmailPermissionType.All)).OrderBy(x=> x.EmailSmtp).ToList(); 
            if (emailAccounts != null && emailAccounts.Count > 0)
            {
                foreach (var emailAccount in emailAccounts)
                {
                    EnumEnumerationMember? chkItem = null;
                    EnumEnumerationMember? newItem = new EnumEnumerationMember();
                    newItem.Description = emailAccount.EmailSmtp ?? "";
                    newItem.ID = emailAccount.ID;
                    newItem.Value = emailAccount;
                    // The list was just cleared, so this ID check only drops duplicate accounts
                    // inside currentUser.EmailAccounts.
                    chkItem = _userEmailAccountsSignatureList.FirstOrDefault(x => x.ID == emailAccount.ID);
                    if (chkItem == null)
                    {
                        UserEmailAccountsSignatureList.Add(newItem);
                    }
                }

                // Reassigning a copy through the property hands bindings a new list instance after
                // the in-place changes above.
                UserEmailAccountsSignatureList = new List<EnumEnumerationMember>(_userEmailAccountsSignatureList);
                OnPropertyChanged("UserEmailAccountsSignatureList");
                // Runs only when at least one account passed the filter; with none, the list is
                // empty but the earlier selection is kept.
                SelectLastActiveUserEmailAccount();
            }
        }

        /// <summary>
        /// Restores the account the agent remembers as last active when its ID is non-zero;
        /// otherwise it takes the first entry, which is the lowest SMTP address.
        /// </summary>
        private void SelectLastActiveUserEmailAccount()
        {
            if (_applicationAgent.SelectLastActiveUserEmailAccountID != 0)
            {
                // A remembered ID that is not in the list yields null, so nothing ends up
                // selected.
                SelectedUserEmailAccount = (EmailAccount?)_userEmailAccountsSignatureList!.FirstOrDefault(x => x.ID == _applicationAgent.SelectLastActiveUserEmailAccountID)?.Value;
            }
            else
            {
                SelectedUserEmailAccount = (EmailAccount?)_userEmailAccountsSignatureList!.FirstOrDefault()?.Value;
            }
        }


        #region Functions

        /// <summary>
        /// Each read sorts by Name and rewrites Index as the row position. For names B and A, A
        /// gets Index 0 and B gets Index 1; the list view helpers rely on Index matching the row.
        /// </summary>
        public ObservableCollection<EmailAccountSignatureModel> EmailAccountSignaturesModels
        {
            get
            {
                int i = 0;
                _emailAccountSignaturesModels = new ObservableCollection<EmailAccountSignatureModel>(_emailAccountSignaturesModels.OrderBy(x=> x.Name));
                foreach (var karteiActionTypesModel in _emailAccountSignaturesModels)
                {
                    karteiActionTypesModel.Index = i++;
                }
                return _emailAccountSignaturesModels;
            }
        }
        private void ResetAllActiveButtons()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
        }

        /// <summary>
        /// Only the form model is dropped; the listed item is untouched, because edits went to the
        /// cache copy.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
            EmailAccountSignatureModel = new EmailAccountSignatureModel();
        }

        /// <summary>
        /// The form starts from a new empty model, and AllowDrop is cleared on every realized row
        /// so no row stays marked.
        /// </summary>
        private void AddCommandExecute(object userListView)
        {
            ResetAllActiveButtons();
            EmailAccountSignatureModel = new EmailAccountSignatureModel();
            IsAddButtonSelected = true;
            ClearFocusOnCurrentUserListView(userListView);
        }

        /// <summary>
        /// Needs a selected signature, because MapData reads it. The selected item is copied into a
        /// new cache, and the form is bound to that cache, so cancelling leaves the list as it was.
        /// </summary>
        private void EditCommandExecute(object userListView)
        {
            ResetAllActiveButtons();
            IsEditButtonSelected = true;
            SelectedEmailAccountSignatureModelCache = new EmailAccountSignatureModel();
            MapData(SelectedEmailAccountSignatureModelCache, SelectedEmailAccountSignatureModel);
            EmailAccountSignatureModel = SelectedEmailAccountSignatureModelCache;
            SetFocusOnCurrentUserListViewItem(userListView);
            InitializeTeamModels();
        }

        /// <summary>
        /// Copies only ID, Index, default type, name and text; IsFirstDefault and IsSecondDefault
        /// are not carried over.
        /// </summary>
        private void MapData(EmailAccountSignatureModel target, EmailAccountSignatureModel source)
        {
            target.ID = source.ID;
            target.Index = source.Index;
            target.EmailSignatureDefaultType = source.EmailSignatureDefaultType;
            target.Name = source.Name;
            target.TextDescription = source.TextDescription;
        }

        /// <summary>
        /// Marks the selected row with AllowDrop true and every other realized row with false, then
        /// scrolls the selected row into view. ContainerFromIndex returns null for rows that have
        /// no container yet, and those rows are skipped.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            var employeListView = (ListView)userListView;

            if (SelectedEmailAccountSignatureModel == null)
            {
                return;
            }

            foreach (object item in employeListView.Items)
            {
                if (((EmailAccountSignatureModel)item).Index != SelectedEmailAccountSignatureModel.Index)
                {
                    // Uses the model's Index as the row position, which holds while the items are
                    // in the sorted order set by the EmailAccountSignaturesModels getter.
                    var rowListView = (ListViewItem)employeListView.ItemContainerGenerator.ContainerFromIndex(((EmailAccountSignatureModel)item).Index);
                    if (rowListView != null)
                    {
                        rowListView.AllowDrop = false;
                    }
                }
            }

            var currentListViewRowInListView = (ListViewItem)employeListView.ItemContainerGenerator.ContainerFromIndex(SelectedEmailAccountSignatureModel.Index);
            if (currentListViewRowInListView != null)
            {
                currentListViewRowInListView.AllowDrop = true;
            }

            employeListView.ScrollIntoView(currentListViewRowInListView);
        }

        /// <summary>
        /// Leaves both modes, removes the selected signature from the database and from the local
        /// list, and logs it; any exception thrown here is logged and not rethrown.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                ResetAllActiveButtons();
                _manageDatabase.DeleteEmailAccountSignatureAsync(SelectedEmailAccountSignatureModel.ID);
                _log.Info($"The email signature with id /{SelectedEmailAccountSignatureModel.ID}/ was deleted", true);
                _emailAccountSignaturesModels.Remove(SelectedEmailAccountSignatureModel);
                OnPropertyChanged("EmailAccountSignaturesModels");
            }
            catch (Exception exception)
            {
                _log.Error(exception.Message, true);
            }
        }

        private void SaveCommandExecute(object userListView)
        {
            if (IsAddButtonSelected)
            {
                // Names are compared exactly with ==, so a name that differs only in case counts
                // as new; a duplicate logs an error and keeps add mode open.
                var found = _emailAccountSignaturesModels?.FirstOrDefault(x => x.Name == EmailAccountSignatureModel.Name);

                if (found != null)
                {
                    _log.Error("The email account with the user " + EmailAccountSignatureModel.Name + " exist yet ", true);
                    return;
                }

                // The new record is tied to the selected account, which must be set because its ID
                // is read here; a fresh GUID is generated for each added signature.
                var emailAccountSignature = new EmailAccountSignature()
                {
                    EmailSignatureDefaultType = EmailAccountSignatureModel.EmailSignatureDefaultType,
                    Name = EmailAccountSignatureModel.Name,
                    Text = EmailAccountSignatureModel.TextDescription,
                    EmailAccount = SelectedUserEmailAccount,
                    EmailAccountId = SelectedUserEmailAccount.ID,
                    GUID = Guid.NewGuid()
                };
                // A default type other than None is first taken away from every listed
                // signature that has it, so each default type ends up on at most one signature.
                if (EmailAccountSignatureModel.EmailSignatureDefaultType != EmailSignatureDefaultType.None)
                {
                    ResetAllDefaultSignatures(EmailAccountSignatureModel.EmailSignatureDefaultType);
                }
                // Waits for the database to return the new ID and stores it on the form model,
                // which is then added to the list as is.
                var newId = _manageDatabase.AddEmailAccountSignatureAsync(emailAccountSignature).Result;
                EmailAccountSignatureModel.ID = newId;
                _emailAccountSignaturesModels.Add(EmailAccountSignatureModel);
                _log.Info($"The signature with the id:/{EmailAccountSignatureModel.ID}/ was added", true);
                OnPropertyChanged("EmailAccountSignaturesModels");
                ResetAllActiveButtons();
                // Selects and scrolls to the new row by its database ID.
                ScrollToListViewIndex((ListView)userListView, newId);
            }
            else if (IsEditButtonSelected)
            {
                // The stored record is reloaded by the cache's ID; if it is missing, Save returns
                // with edit mode still active.
                var emailAccountSignature = _manageDatabase.GetEmailAccountSignatureAsync(SelectedEmailAccountSignatureModelCache.ID, false).Result;
                if (emailAccountSignature == null)
                {
                    return;
                }
                if (SelectedEmailAccountSignatureModelCache.EmailSignatureDefaultType != EmailSignatureDefaultType.None)
                {
                    // The record being edited is itself in the list, so if it already has this
                    // type it is reset to None first and then given the type again just below.
                    ResetAllDefaultSignatures(SelectedEmailAccountSignatureModelCache.EmailSignatureDefaultType);
                }
                emailAccountSignature.EmailSignatureDefaultType = SelectedEmailAccountSignatureModelCache.EmailSignatureDefaultType;
                emailAccountSignature.Name = SelectedEmailAccountSignatureModelCache.Name;
                emailAccountSignature.Text = SelectedEmailAccountSignatureModelCache.TextDescription;
                _manageDatabase.UpdateEmailAccountSignatureAsync(emailAccountSignature);
                // The listed model with the same ID receives the edited values, so the list shows
                // the change without reloading.
                var emailAccountSignatureAdd = _emailAccountSignaturesModels.Where(x => x.ID == EmailAccountSignatureModel.ID).FirstOrDefault();
                MapData(emailAccountSignatureAdd, EmailAccountSignatureModel);
                _log.Info($"The email signature with id :/{EmailAccountSignatureModel.ID}/ was updated", true);
                OnPropertyChanged("EmailAccountSignaturesModels");
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, EmailAccountSignatureModel.ID);
            }

            // After either path the list is rebuilt from the selected account's Signatures, which
            // replaces the models added or edited above.
            InitializeEmailAccountSignatureModels();
        }

        /// <summary>
        /// Only the stored records are reset to None. The in-memory models keep their old type
        /// until the list is rebuilt from the selected account.
        /// </summary>
        private void ResetAllDefaultSignatures(EmailSignatureDefaultType emailSignatureDefaultType)
        {
            if (_emailAccountSignaturesModels != null && _emailAccountSignaturesModels.Count > 0)
            {
                // Matches are taken from the in-memory list, so only signatures of the selected
                // account are affected.
                var emailSignatureFromUiList = _emailAccountSignaturesModels.Where(x => x.EmailSignatureDefaultType == emailSignatureDefaultType).ToList();
                if (emailSignatureFromUiList != null && emailSignatureFromUiList.Count > 0)
                {
                    foreach (var emailSignatureFromUi in emailSignatureFromUiList)
                    {
                        // Each match is reloaded by ID and saved with None; two listed signatures
                        // that both have the type lead to two reloads and two updates.
                        var emailSignature = _manageDatabase.GetEmailAccountSignatureAsync(emailSignatureFromUi.ID, false).Result;
                        emailSignature.EmailSignatureDefaultType = EmailSignatureDefaultType.None;
                        _manageDatabase.UpdateEmailAccountSignatureAsync(emailSignature);
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the main email accounts directory and this account's subfolder exist; both
        /// branches end by creating or confirming the subfolder, and only IOException is caught.
        /// </summary>
        private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
        {
            // Passing an empty name asks the agent for the main directory path itself.
            var pathToEmailAccountMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");
            try
            {
                if (!Directory.Exists(pathToEmailAccountMainDirectoryName))
                {
                    Directory.CreateDirectory(pathToEmailAccountMainDirectoryName);

                    var path = GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                    if (path == null)
                    {
                        return;
                    }
                }
                else
                {
                    var path2 = GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                    if (path2 == null)
                    {
                        return;
                    }
                }
            }
            catch (IOException exception)
            {
                _log.Error(exception.Message, true);
            }
        }

        /// <summary>
        /// Combines the main directory with the folder name the agent derives from the account ID
        /// and creates the folder if it is missing. It returns the path, or null after logging an
        /// IOException.
        /// </summary>
        private string GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long emailAccountID)
        {
            string pathToEmailAccountDirectory = null;
            try
            {
                var folderName = _applicationAgent.EmailAccountFolderName(emailAccountID);
                pathToEmailAccountDirectory = Path.Combine(pathToEmailAccountMainDirectoryName, folderName);

                if (!Directory.Exists(pathToEmailAccountDirectory))
                {
                    Directory.CreateDirectory(pathToEmailAccountDirectory);
                }
            }
            catch (IOException exception)
            {
                _log.Error(exception.Message, true);
                return null;
            }


            return pathToEmailAccountDirectory;
        }

        /// <summary>
        /// Finds the item whose ID matches, selects it so its container can be found, marks that
        /// row with AllowDrop true, then clears the selection and scrolls to the row. With ID 7 at
        /// Index 2, Items[2] is selected and scrolled to.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long signatureID)
        {
            foreach (EmailAccountSignatureModel? item in listView.Items)
            {
                if (item.ID == signatureID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);
                    var rowListView = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (rowListView != null)
                    {
                        rowListView.AllowDrop = true;
                    }

                    listView.SelectedItem = null;
                    listView.ScrollIntoView(rowListView);
                }
            }
        }

        /// <summary>
        /// Clears AllowDrop on every realized row, so no row stays marked while a new signature is
        /// being added.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            var employeListView = (ListView)userListView;


            foreach (EmailAccountSignatureModel? item in employeListView.Items)
            {
                var rowListView = (ListViewItem)employeListView.ItemContainerGenerator.ContainerFromIndex(((EmailAccountSignatureModel)item).Index);
                if (rowListView != null)
                {
                    rowListView.AllowDrop = false;
                }
            }
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Column widths are calculated only when the view size changes.
            if (refreshType == RefreshType.RefreshViewSize)
            {
                // With a panel width of 1200 and a command panel of 200, the remaining 1000 gives
                // 440 for the second column and 510 for the first, leaving 50 unused.
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }
        }

        protected override void ViewLoaded(object obj)
        {
            // Keeps the user control so later link updates can reach its web view; the cast gives
            // null when the argument is not that control.
            _mailAutoreplaySettingsUC = obj as EmailAutoreplaySettingsUC;
            // Starts WebView2 initialization with the default environment and options without
            // waiting for it to finish.
            _mailAutoreplaySettingsUC.AutoreplayTextWebView.EnsureCoreWebView2Async(null, null);
        }

        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            // 51 percent of the width left beside the command panel.
            return ((actualWidth - currentCommandPanelWidth) * 51) / 100;
        }

        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            // 44 percent of the same remaining width.
            return ((actualWidth - currentCommandPanelWidth) * 44) / 100;
        }

        /// <summary>
        /// Clears first, so when no account is selected or it has no signatures the list ends up
        /// empty. Each stored signature maps to a model carrying both default flags and the type;
        /// Index is filled on the next read of the list property.
        /// </summary>
        private void InitializeEmailAccountSignatureModels()
        {
            _emailAccountSignaturesModels.Clear();

            if (SelectedUserEmailAccount != null && SelectedUserEmailAccount?.Signatures != null)
            {
                foreach (var emailAccountSignature in SelectedUserEmailAccount?.Signatures)
                {
                    _emailAccountSignaturesModels.Add(new EmailAccountSignatureModel()
                    {
                        ID = emailAccountSignature.ID,
                        Name = emailAccountSignature.Name,
                        TextDescription = emailAccountSignature.Text,
                        IsFirstDefault = emailAccountSignature.IsFirstDefault,
                        IsSecondDefault = emailAccountSignature.IsSecondDefault,
                        EmailSignatureDefaultType = emailAccountSignature.EmailSignatureDefaultType,
                    });
                }
            }

            OnPropertyChanged("EmailAccountSignaturesModels");
        }
        #endregion

        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// Tells the base class to treat this view as an information panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            // The title is a localized string looked up by key through the shared translator.
            return (string)LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMaintainCosttragers"];
        }
        /// <summary>
        /// Created empty on first read and filled only by InitializeEmailSignatureType.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember>? EmailSignatureTypes
        {
            get
            {
                if (_emailSignatureTypes == null)
                {
                    _emailSignatureTypes = new ObservableCollection<EnumEnumerationMember>();
                }

                return _emailSignatureTypes;
            }
        }

        /// <summary>
        /// New signatures start with None. The cast needs that member to be among the enum
        /// values.
        /// </summary>
        private void InitializeEmailSignatureType()
        {
            _emailSignatureTypes?.Clear();
            // Replacing the collection gives bindings a new instance holding every value of
            // EmailSignatureDefaultType.
            _emailSignatureTypes = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(EmailSignatureDefaultType)));
            EmailAccountSignatureModel.EmailSignatureDefaultType = (EmailSignatureDefaultType)EmailSignatureTypes.FirstOrDefault(x=> (EmailSignatureDefaultType?)x.Value == EmailSignatureDefaultType.None).Value;
            OnPropertyChanged("EmailSignatureTypes");
        }

        /// <summary>
        /// Each read replaces the field with a new collection sorted by Description, so the Clear
        /// call in InitializeResponsibleUsersForSignaturess empties the instance now held in the
        /// field.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember>? SystemUsers
        {
            get
            {
                if (_systemUsers == null)
                {
                    _systemUsers = new ObservableCollection<EnumEnumerationMember>();
                }

                _systemUsers = new ObservableCollection<EnumEnumerationMember>(_systemUsers.OrderBy(x => x.Description));
                return _systemUsers;
            }
        }

        /// <summary>
        /// Adds only active users, labelled last name then first name, with (o.) added for external
        /// employees. LastName L and FirstName F give "L F (o.)" for an external user and "L F "
        /// for another.
        /// </summary>
        private void InitializeResponsibleUsersForSignaturess()
        {
            SystemUsers.Clear();
            if (_usersFromDatabase != null)
            {
                foreach (var user in _usersFromDatabase)
                {
                    if (!user.IsInactive)
                    {
                        EnumEnumerationMember newUser = new EnumEnumerationMember();
                        var externalEmployee = user.IsExternalEmployee ? "(o.)" : "";
                        if (_usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID) is { })
                        {
                            newUser.Description = user.LastName + ' ' + user.FirstName + ' ' + externalEmployee;
                            newUser.ID = user.ID;
                            newUser.Value = _usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID);
                            // The ID check keeps a user that appears twice in the source list from
                            // being added twice.
                            if (_systemUsers.FirstOrDefault(x => x.ID == user.ID) == null)
                            {
                                _systemUsers.Add(newUser);
                            }
                        }
                    }
                }
            }

            OnPropertyChanged("SystemUsers");
        }

        private void InitializeTeamModels()
        {
         
        }
    }
}
