/*
 * Backs the settings view where a user adds, edits and deletes their e-mail accounts and resets
 * e-mail synchronisation. Accounts are loaded from the logged-in user's data into
 * EmailAccountModel items, with passwords decrypted. The add and edit commands fill one shared
 * EmailAccountModel form and set a mode flag, which the save command reads to decide between
 * inserting and updating a database record. After a save or delete, the view model refreshes the
 * resolved e-mail view model and keeps a per-account folder on disk in step with the database.
 * Most database calls block on Task.Result or Wait, so they run on the calling thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail 
{
    /// <summary>
    /// A two-mode editor: IsAddButtonSelected and IsEditButtonSelected pick which branch
    /// SaveCommandExecute takes, and ResetAllActiveButtons clears both before every mode change, so
    /// at most one of them is set at a time.
    /// </summary>
    class EmailAccountSettingsVM : BaseMvvmViewModel, IEmailAccountSettingsVM
    {
        #region fields
        /// <summary>
        /// Save encrypts both passwords with this array and InitializeEmailAccountModels decrypts
        /// them with it, so the two stay paired; changing it leaves stored passwords unreadable by
        /// this code.
        /// </summary>
        private static readonly int[] DefaultArrayForEncryption = new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 };
        /// <summary>
        /// Backing list for EmailAccountModels. The getter replaces this instance with a sorted
        /// copy on every read, so a reference held from earlier can go stale.
        /// </summary>
        private ObservableCollection<EmailAccountModel> _emailAccountModels;
        private double _widthFirstColumn;
        private double _widthColumnSecond;
        private EmailAccountModel _emailAccountModel;
        private bool _isAddButtonSelected;
        private bool _isEditButtonSelected;
        private EmailAccountModel _selectedEmailAccountModel;
        /// <summary>
        /// Working copy used in edit mode. EditCommandExecute fills it from the selected item and
        /// also makes it the form's EmailAccountModel, so both names point at the same object while
        /// editing.
        /// </summary>
        private EmailAccountModel _selectedEmailAccountModelCache;
        private ObservableCollection<EmailAccountPermissionModel> _permissionModels;
        private EmailAccountPermission _selectedPermission;
        private User _currentLoggedUser;
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _addPermissionToEmailAccountCommand;
        private readonly Lazy<ICommand> _removePermissionFromEmailAccountCommand;
        private readonly IComponentContext _container;
        private ObservableCollection<EnumEnumerationMember> _emailFilters;
        private EmailAccountPreConfiguration _currentEmailAccountPreConfiguration;
        private readonly Lazy<ICommand> _resetSynchroniseEmailsFromServerCommand;
        private readonly BusinessLayout.Email.Interfaces.IManageEmailClient _manageEmailClient;
        private readonly IDialogService _dialogService;
        #endregion

        #region properties
        /// <summary>
        /// Dependencies are stored first because the later steps use them. The current user must be
        /// loaded before InitializeEmailAccountModels, which reads that user's accounts. The
        /// commands are wrapped in Lazy, so each one is built on first access and then reused.
        /// </summary>
        public EmailAccountSettingsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log, IDialogService dialogService, IComponentContext container, BusinessLayout.Email.Interfaces.IManageEmailClient manageEmailClient) :
                                       base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            _container = container;
            _dialogService = dialogService;
            _manageEmailClient = manageEmailClient;

            // Blocks on the async load. CurrentUserID must have a value, or reading .Value throws
            // and the view model is never built.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;

            _emailAccountModels = new ObservableCollection<EmailAccountModel>();
            _emailAccountModel = new EmailAccountModel();
            _selectedEmailAccountModelCache = new EmailAccountModel();

            ResetAllActiveButtons();
            _addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCommandExecute, () => true));
            _cancelCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));
            // Runs before _permissionModels is created, so nothing reached from this call may
            // touch the permission list.
            InitializeEmailAccountModels();

            _permissionModels = new ObservableCollection<EmailAccountPermissionModel>();
            _addPermissionToEmailAccountCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddPermissionToEmailAccountCommandExecute, () => true));
            _removePermissionFromEmailAccountCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RemovePermissionFromEmailAccountCommandExecute, () => true));
            _resetSynchroniseEmailsFromServerCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnResetSynchroniseEmailsFromServerCommandExecute, () => true));

            OnPropertyChanged("IsGroupBoxEmailAccountDescriptionVisible");
        }

        /// <summary>
        /// Asks for confirmation, and only on a true dialog result clears StopSynchronisation in
        /// the stored e-mail client configuration and writes it back. Then it reloads the user and
        /// tells the e-mail view model to re-read the configuration. Cancelling or closing the
        /// dialog changes nothing.
        /// </summary>
        private void OnResetSynchroniseEmailsFromServerCommandExecute(object obj)
        {
            QuestionDialogViewModel current = new QuestionDialogViewModel(LanguageTranslator.Instance["Email.RESET_EMAIL_SYNCHRONISATION"], 
                                                                          string.Format(LanguageTranslator.Instance["Email.DoYouReallyWantToResetEmailSynchronisationOnlEmailFromLast24HoursWillBeSynchronised"], "..."));
            if (_dialogService.ShowCustomDialog<QuestionDialog>(this, current) == true)
            {
                // Get, change, set: the configuration is read as a whole, one field is changed and
                // the whole object is stored again.
                CommonLayout.Interfaces.IEmailClientConfiguration emailClientConfiguration = _manageEmailClient.GetEmailClientConfiguration();
                emailClientConfiguration.StopSynchronisation = null;
                _manageEmailClient.SetEmailClientConfiguration(emailClientConfiguration);

                Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail.IEmailVM emailVM = null;
                if (_container != null)
                {
                    // Resolves the e-mail view model from the container on each call rather than
                    // holding it. The user is reloaded with true as the second argument, whereas
                    // the constructor and ViewLoaded pass false.
                    emailVM = _container.Resolve<Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail.IEmailVM>();
                    CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, true).Result;
                    emailVM.AdjustEmailClientConfiguration();
                }
            }
        }

        public ICommand ResetSynchroniseEmailsFromServerCommand
        {
            get { return _resetSynchroniseEmailsFromServerCommand?.Value; }
        }

        /// <summary>
        /// Rebuilds the list on every read from the first Setting record. The first entry is a
        /// blank one with a null Value, and provider pre-configurations follow, sorted by provider
        /// name. For example, stored providers "Zeta" and "Alpha" give the list blank, Alpha, Zeta.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> EmailFilters
        {
            get
            {
                if (_emailFilters == null)
                {
                    _emailFilters = new ObservableCollection<EnumEnumerationMember>();
                }
                // The same collection instance is cleared and refilled, so a bound view keeps its
                // reference and sees the new contents.
                _emailFilters.Clear();

                _emailFilters.Add(new EnumEnumerationMember() { Value = null, Description = "" });

                Setting setting = _manageDatabase.GetSettings().FirstOrDefault();
                System.Collections.Generic.List<EmailAccountPreConfiguration> emailAccountPreConfigurations = null;
                emailAccountPreConfigurations = setting.GetEmailAccountPreConfigurationSettings<EmailAccountPreConfiguration>();
                
                if (emailAccountPreConfigurations == null)
                {
                    emailAccountPreConfigurations = new System.Collections.Generic.List<EmailAccountPreConfiguration>();
                }

                if (emailAccountPreConfigurations != null && emailAccountPreConfigurations.Count > 0)
                {
                    // OrderBy uses x?.EmailProviderName, so a null entry sorts with a null key
                    // instead of throwing, and is added with a null description.
                    System.Collections.Generic.List<EmailAccountPreConfiguration> itemsOrdered = new System.Collections.Generic.List<EmailAccountPreConfiguration>(emailAccountPreConfigurations.OrderBy(x => x?.EmailProviderName));
                    foreach (EmailAccountPreConfiguration emailPreConfig in itemsOrdered)
                    {
                        _emailFilters.Add(new EnumEnumerationMember() { Value = emailPreConfig, Description = emailPreConfig?.EmailProviderName });
                    }
                }

                // Each read of the filter list also swaps the backing field for a fresh empty
                // pre-configuration. This writes the field directly, so the setter logic and
                // change notification do not run.
                _currentEmailAccountPreConfiguration = new EmailAccountPreConfiguration();

                return _emailFilters;
            }
        }

        /// <summary>
        /// Choosing a provider copies its server names and ports into the form through
        /// InitializeEmailProviderTextLink before listeners are notified.
        /// </summary>
        public EmailAccountPreConfiguration CurrentEmailAccountPreConfiguration
        {
            get
            {
                return _currentEmailAccountPreConfiguration;
            }
            set
            {
                _currentEmailAccountPreConfiguration = value;
                InitializeEmailProviderTextLink();
                    
                OnPropertyChanged("CurrentEmailAccountPreConfiguration");

            }
        }

        /// <summary>
        /// Writes into whatever object EmailAccountModel currently is, which in edit mode is the
        /// cache. It copies the SMTP and POP servers, the ports and the trimmed description, then
        /// re-evaluates whether the description box is shown. A null selection, such as the blank
        /// filter entry's null Value, leaves the form untouched.
        /// </summary>
        private void InitializeEmailProviderTextLink()
        {
            if (CurrentEmailAccountPreConfiguration == null) return;
            EmailAccountModel.SmtpServer = CurrentEmailAccountPreConfiguration.SmtpServer;
            EmailAccountModel.PopServer = CurrentEmailAccountPreConfiguration.PopServer;
            EmailAccountModel.SmtpServerPort = CurrentEmailAccountPreConfiguration.SmtpServerPort;
            EmailAccountModel.PopServerPort = CurrentEmailAccountPreConfiguration.PopServerPort;
            EmailAccountModel.EmailProviderDescription = CurrentEmailAccountPreConfiguration?.EmailProviderDescription?.Trim();

            OnPropertyChanged("IsGroupBoxEmailAccountDescriptionVisible");

        }

        public bool IsGroupBoxEmailAccountDescriptionVisible
        {
            get
            {
                // True only when the current form has a non-empty provider description. A null
                // EmailAccountModel counts as empty.
                return !string.IsNullOrEmpty(this.EmailAccountModel?.EmailProviderDescription);
            }
        }

        public User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged("CurrentLoggedUser");
            }
        }

        public double WidthColumnSecond
        {
            get { return _widthColumnSecond; }
            set
            {
                if (value == _widthColumnSecond) return;
                _widthColumnSecond = value;
                OnPropertyChanged("WidthColumnSecond");
            }
        }

        public double WidthFirstColumn
        {
            get { return _widthFirstColumn; }
            set
            {
                if (value == _widthFirstColumn) return;
                _widthFirstColumn = value;
                OnPropertyChanged("WidthFirstColumn");
            }
        }

        public EmailAccountModel EmailAccountModel
        {
            get
            {
                return _emailAccountModel;
            }
            set
            {
                _emailAccountModel = value;
                OnPropertyChanged("EmailAccountModel");
            }
        }

        public ICommand AddCommand
        {
            get { return _addCommand.Value; }
        }

        /// <summary>
        /// Derived from the two mode flags. Their setters raise this name too, so a bound group box
        /// shows or hides whenever either flag changes.
        /// </summary>
        public bool IsGroupBoxVisible
        {
            get
            {
                return IsAddButtonSelected || IsEditButtonSelected;
            }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand.Value; }
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand.Value; }
        }

        public ICommand DeleteCommand
        {
            get { return _deleteCommand.Value; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand.Value; }
        }

        public bool IsAddButtonSelected
        {
            get
            {
                return _isAddButtonSelected;
            }
            set
            {
                // The equality guard skips notifications when the value does not change, so
                // ResetAllActiveButtons on already-cleared flags raises nothing.
                if (value == _isAddButtonSelected) return;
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
                if (value == _isEditButtonSelected) return;
                _isEditButtonSelected = value;
                OnPropertyChanged("IsEditButtonSelected");
                OnPropertyChanged("IsGroupBoxVisible");
            }
        }

        public EmailAccountModel SelectedEmailAccountModel
        {
            get
            {
                return _selectedEmailAccountModel;
            }
            set
            {
                if (value == _selectedEmailAccountModel) return;
                _selectedEmailAccountModel = value;
                OnPropertyChanged("SelectedEmailAccountModel");
            }
        }

        /// <summary>
        /// Setting a different instance re-runs InitializePermissionModels before the change
        /// notification. Assigning the same reference does nothing.
        /// </summary>
        public EmailAccountModel SelectedEmailAccountModelCache
        {
            get
            {
                return _selectedEmailAccountModelCache;
            }
            set
            {
                if (value == _selectedEmailAccountModelCache) return;
                _selectedEmailAccountModelCache = value;
                InitializePermissionModels();
                OnPropertyChanged("SelectedEmailAccountModelCache");
            }
        }

        /// <summary>
        /// Each read sorts by EmailSmtp and renumbers Index from 0. For example, items "b@x" and
        /// "a@x" become a@x with Index 0 and b@x with Index 1. The focus and scroll helpers use
        /// Index as a container position, which matches only when the ListView shows this sorted
        /// order.
        /// </summary>
        public ObservableCollection<EmailAccountModel> EmailAccountModels
        {
            get
            {
                int idx = 0;
                _emailAccountModels = new ObservableCollection<EmailAccountModel>(_emailAccountModels.OrderBy(x => x.EmailSmtp));
                foreach (EmailAccountModel emailAccountModel in _emailAccountModels)
                {
                    emailAccountModel.Index = idx++;
                }

                return _emailAccountModels;
            }
        }

        /// <summary>
        /// Clears both modes through the property setters, so IsGroupBoxVisible updates as well.
        /// </summary>
        private void ResetAllActiveButtons()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
        }

        /// <summary>
        /// Leaves both modes and puts an empty model in the form. Edits made to the cache object
        /// are left behind with it and are not written to the list or the database.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
            EmailAccountModel = new EmailAccountModel();
        }

        /// <summary>
        /// Starts add mode with a blank model whose LastSynchronisedDate is the current time. The
        /// parameter must be the ListView, because ClearFocusOnCurrentUserListView casts it.
        /// </summary>
        private void AddCommandExecute(object userListView)
        {
            ResetAllActiveButtons();
            EmailAccountModel = new EmailAccountModel();
            EmailAccountModel.LastSynchronisedDate = DateTime.Now;
            IsAddButtonSelected = true;
            ClearFocusOnCurrentUserListView(userListView);
            InitializePermissionModels();
        }

        /// <summary>
        /// Does nothing with no selection. Otherwise it copies the selected item into a new cache
        /// object and edits that copy, so typing in the form does not change the list row until a
        /// save maps it back.
        /// </summary>
        private void EditCommandExecute(object userListView)
        {
            if (SelectedEmailAccountModel == null) return;
            ResetAllActiveButtons();
            IsEditButtonSelected = true;
            SelectedEmailAccountModelCache = new EmailAccountModel();
            MapData(SelectedEmailAccountModelCache, SelectedEmailAccountModel);
            EmailAccountModel = SelectedEmailAccountModelCache;
            SetFocusOnCurrentUserListViewItem(userListView);
            InitializePermissionModels();
        }
        /// <summary>
        /// Field-by-field copy. Permissions, BelongsToUsers and EmailFolder are copied as
        /// references, so the source and target share those collections and that folder object.
        /// </summary>
        private void MapData(EmailAccountModel target, EmailAccountModel source)
        {
            target.ID = source.ID;
            target.Index = source.Index;
            target.EmailSmtp = source.EmailSmtp;
            target.PasswordSmtp = source.PasswordSmtp;
            target.EmailPop = source.EmailPop;
            target.PasswordPop = source.PasswordPop;
            target.LastSynchronisedDate = source.LastSynchronisedDate;
            target.CreatedBy = source.CreatedBy;
            target.CreatedDate = source.CreatedDate;
            target.SmtpServer = source.SmtpServer;
            target.SmtpServerPort = source.SmtpServerPort;
            target.SmtpServerSslIsEnabled = source.SmtpServerSslIsEnabled;
            target.PopServer = source.PopServer;
            target.PopServerPort = source.PopServerPort;
            target.PopServerSslIsEnabled = source.PopServerSslIsEnabled;
            target.GUID = source.GUID;
            target.Permissions = source.Permissions;
            target.BelongsToUsers = source.BelongsToUsers;
            target.EmailFolder = source.EmailFolder;
        }

        /// <summary>
        /// Marks the selected row's container by setting AllowDrop true and every other realised
        /// container false, then scrolls to the row. ContainerFromIndex returns null for rows whose
        /// container has not been generated, and those rows are skipped.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            ListView view = (ListView)userListView;
            if (SelectedEmailAccountModel == null) return;
            ListViewItem listViewItem = null;
            foreach (EmailAccountModel emailAccountModel in view.Items)
            {
                if (emailAccountModel.Index != SelectedEmailAccountModel.Index)
                {
                    listViewItem = (ListViewItem)(view.ItemContainerGenerator.ContainerFromIndex(emailAccountModel.Index));
                    if (listViewItem != null)
                    {
                        listViewItem.AllowDrop = false;
                    }
                }
            }
            // Looks up the selected row by its Index, which assumes Index equals the row's
            // position in the view.
            listViewItem = (ListViewItem)view.ItemContainerGenerator.ContainerFromIndex(SelectedEmailAccountModel.Index);
            if (listViewItem != null)
            {
                listViewItem.AllowDrop = true;
            }

            view.ScrollIntoView(SelectedEmailAccountModel);
        }

        /// <summary>
        /// The order is: database delete, log, remove from the list, refresh the e-mail view model,
        /// then delete the account folder from disk. Any exception, including one from a null
        /// selection or a missing folder, goes to the catch and is logged. Steps that already ran
        /// stay done.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                ResetAllActiveButtons();

                long emailAccountID = SelectedEmailAccountModel.ID;
                // The ID is read into a local first, because the folder path built later needs it
                // after the item has left the list.
                _manageDatabase.DeleteEmailAccountAsync(emailAccountID).Wait();
                _log.Info(string.Format("The email acount with id /{0}/ was deleted", SelectedEmailAccountModel.ID), true);
                _emailAccountModels.Remove(SelectedEmailAccountModel);
                OnPropertyChanged("EmailAccountModels");

                Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail.IEmailVM emailVM = null;
                if (_container != null)
                {
                    emailVM = _container.Resolve<Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail.IEmailVM>();
                    CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, true).Result;
                    emailVM.InitializeEmailAccounts(CurrentLoggedUser);
                }


                string pathToEmailAccountMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName();
                string emailAccountFolderName = _applicationAgent.EmailAccountFolderName(emailAccountID);
                string pathToEmailAccountDirectory = System.IO.Path.Combine(pathToEmailAccountMainDirectoryName, emailAccountFolderName);
                // Recursive delete, so the folder goes with all its contents. If the folder does
                // not exist this throws, and the catch logs it after the database and list changes
                // have already happened.
                System.IO.Directory.Delete(pathToEmailAccountDirectory, true);


            }
            catch (Exception exc)
            {
                _log.Error(exc.Message);
            }
        }

        /// <summary>
        /// The parameter must be the ListView, which is cast for scrolling after either branch. If
        /// neither mode is set, only the e-mail view model refresh at the end runs.
        /// </summary>
        private void SaveCommandExecute(object userListView)
        {
            if (IsAddButtonSelected)
            {
                // Duplicate check on the SMTP address using string.CompareTo, so the match is
                // case-sensitive and culture-aware. A match logs an error and returns early,
                // leaving add mode open and skipping the refresh at the end.
                EmailAccountModel emailAccountModel = _emailAccountModels.FirstOrDefault(x => x.EmailSmtp.CompareTo(EmailAccountModel.EmailSmtp) == 0);
                if (emailAccountModel != null)
                {
                    _log.Error("The email account with the email " + EmailAccountModel.EmailSmtp + " exist yet ");
                    return;
                }

                EmailAccount emailAccount = new EmailAccount()
                {
                    EmailSmtp = EmailAccountModel.EmailSmtp,
                    PasswordSmtp = StringOperationHelper.EncryptWithDefaultPublicKey(EmailAccountModel.PasswordSmtp, DefaultArrayForEncryption),
                    EmailPop = EmailAccountModel.EmailPop,
                    PasswordPop = StringOperationHelper.EncryptWithDefaultPublicKey(EmailAccountModel.PasswordPop, DefaultArrayForEncryption),
                    LastSynchronisedDate = EmailAccountModel.LastSynchronisedDate,
                    CreatedBy = CurrentLoggedUser,
                    CreatedDate = DateTime.Now,
                    SmtpServer = EmailAccountModel.SmtpServer,
                    SmtpServerPort = EmailAccountModel.SmtpServerPort,
                    SmtpServerSslIsEnabled = EmailAccountModel.SmtpServerSslIsEnabled,
                    PopServer = EmailAccountModel.PopServer,
                    PopServerPort = EmailAccountModel.PopServerPort,
                    PopServerSslIsEnabled = EmailAccountModel.PopServerSslIsEnabled,
                    GUID = Guid.NewGuid()
                };
                // The creator is both CreatedBy and the first owner. InitializeEmailAccountModels
                // lists only accounts whose CreatedBy matches the current user.
                emailAccount.BelongsToUsers.Add(CurrentLoggedUser);

                emailAccount.EmailFolder = new EmailFolder()
                {
                    Name = "***",
                    FolderGuid = System.Guid.NewGuid(),
                    Parent = null,
                    CreatedBy = CurrentLoggedUser
                };
                // Permissions are copied one by one into the new entity's own collection, rather
                // than by assigning the model's collection.
                foreach (EmailAccountPermission emailAccountPermission in EmailAccountModel.Permissions)
                {
                    emailAccount.Permissions.Add(emailAccountPermission);
                }

                // Blocks until the insert returns the new ID. The model gets that ID before it is
                // added to the list, so later edits and deletes can find the record.
                long newEmailAccountId = _manageDatabase.AddEmailAccountAsync(emailAccount).Result;
                EmailAccountModel.ID = newEmailAccountId;

                CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(emailAccount);

                _emailAccountModels.Add(EmailAccountModel);
                _log.Info(string.Format("The email account with the id:/{0}/ was added", EmailAccountModel.ID), true);
                OnPropertyChanged("EmailAccountModels");
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, newEmailAccountId);
            }
            else if (IsEditButtonSelected)
            {
                // Loads the stored entity, overwrites its fields from the edit copy with passwords
                // re-encrypted, and writes it back. If no record is found it returns at once,
                // without leaving edit mode or refreshing.
                EmailAccount emailAccount = _manageDatabase.GetEmailAccountAsync(SelectedEmailAccountModelCache.ID, false).Result;
                if (emailAccount == null) return;
                emailAccount.EmailSmtp = SelectedEmailAccountModelCache.EmailSmtp;
                emailAccount.PasswordSmtp = StringOperationHelper.EncryptWithDefaultPublicKey(SelectedEmailAccountModelCache.PasswordSmtp, DefaultArrayForEncryption);
                emailAccount.EmailPop = SelectedEmailAccountModelCache.EmailPop;
                emailAccount.PasswordPop = StringOperationHelper.EncryptWithDefaultPublicKey(SelectedEmailAccountModelCache.PasswordPop, DefaultArrayForEncryption);
                emailAccount.LastSynchronisedDate = SelectedEmailAccountModelCache.LastSynchronisedDate;
                emailAccount.CreatedDate = SelectedEmailAccountModelCache.CreatedDate;
                emailAccount.SmtpServer = SelectedEmailAccountModelCache.SmtpServer;
                emailAccount.SmtpServerPort = SelectedEmailAccountModelCache.SmtpServerPort;
                emailAccount.SmtpServerSslIsEnabled = SelectedEmailAccountModelCache.SmtpServerSslIsEnabled;
                emailAccount.PopServer = SelectedEmailAccountModelCache.PopServer;
                emailAccount.PopServerPort = SelectedEmailAccountModelCache.PopServerPort;
                emailAccount.PopServerSslIsEnabled = SelectedEmailAccountModelCache.PopServerSslIsEnabled;
                emailAccount.GUID = SelectedEmailAccountModelCache.GUID;
                emailAccount.Permissions = SelectedEmailAccountModelCache.Permissions;
                emailAccount.BelongsToUsers = SelectedEmailAccountModelCache.BelongsToUsers;
                emailAccount.EmailFolder = SelectedEmailAccountModelCache.EmailFolder;

                _manageDatabase.UpdateEmailAccountAsync(emailAccount).Wait();
                // Finds the list row by ID and copies the saved values into it, which updates the
                // row the user sees.
                EmailAccountModel selectedEmailAccountModel = _emailAccountModels.Where(x => x.ID == EmailAccountModel.ID).FirstOrDefault();
                MapData(selectedEmailAccountModel, EmailAccountModel);

                CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(emailAccount);

                _log.Info(string.Format("The email account with id :/{0}/ was updated", EmailAccountModel.ID), true);
                OnPropertyChanged("EmailAccountModels");
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, EmailAccountModel.ID);
            }
            // Runs after both branches that complete. It reloads the user and rebuilds the e-mail
            // view model's account list so that panel matches the saved state.
            Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail.IEmailVM emailVM = null;
            if (_container != null)
            {
                emailVM = _container.Resolve<Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail.IEmailVM>();
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, true).Result;
                emailVM.InitializeEmailAccounts(CurrentLoggedUser);
            }
        }


        /// <summary>
        /// Makes sure the main accounts directory and this account's sub-folder exist. The
        /// sub-folder is named by the application agent from the account ID. Only IOException is
        /// caught here, so other exceptions, such as UnauthorizedAccessException, reach the caller.
        /// </summary>
        private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
        {
            string pathToEmailAccountMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName();
            try
            {
                if (!System.IO.Directory.Exists(pathToEmailAccountMainDirectoryName))
                {
                    System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(pathToEmailAccountMainDirectoryName);
                    GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                }
                else
                {
                    GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                }
            }
            catch (IOException exc)
            {
                _log.Error(exc.Message);
            }
        }

        /// <summary>
        /// Builds the account folder path, creates the folder if needed and returns the path, or
        /// null after logging an IOException. The caller in this file discards the return value.
        /// </summary>
        private string GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long emailAccountID)
        {
            string directoryEmailAccountPath = null;
            try
            {
                string emailAccountFolderName = _applicationAgent.EmailAccountFolderName(emailAccountID);
                directoryEmailAccountPath = System.IO.Path.Combine(pathToEmailAccountMainDirectoryName, emailAccountFolderName);

                if (!System.IO.Directory.Exists(directoryEmailAccountPath))
                {
                    System.IO.DirectoryInfo new_folderDI = System.IO.Directory.CreateDirectory(directoryEmailAccountPath);
                }

            }
            catch (IOException exc)
            {
                _log.Error(exc.Message);
                return null;
            }
            return directoryEmailAccountPath;
        }

        /// <summary>
        /// Finds the row with the given ID, selects it, scrolls to it and marks its container with
        /// AllowDrop true, then clears the selection again. Only the marker and the scroll position
        /// remain, and SelectedEmailAccountModel is not set by this method.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long emailAccountID)
        {
            foreach (EmailAccountModel emailAccountModel in listView.Items)
            {
                if (emailAccountModel.ID == emailAccountID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(emailAccountModel.Index);
                    listView.ScrollIntoView(listView.Items[emailAccountModel.Index]);
                    ListViewItem listViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (listViewItem != null)
                    {
                        listViewItem.AllowDrop = true;
                    }
                    // Clearing SelectedItem after the container lookup keeps the row scrolled into
                    // view and marked, but not selected.
                    listView.SelectedItem = null;
                    listView.ScrollIntoView(listViewItem);
                }
            }
        }
        /// <summary>
        /// Sets AllowDrop false on every realised row container, so no row stays marked while a new
        /// account is being added.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            ListView view = (ListView)userListView;
            foreach (EmailAccountModel emailAccountModel in view.Items)
            {
                ListViewItem listViewItem = (ListViewItem)(view.ItemContainerGenerator.ContainerFromIndex(emailAccountModel.Index));
                if (listViewItem != null)
                {
                    listViewItem.AllowDrop = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// Only the view-size refresh is handled here. It recomputes both column widths from the
        /// navigation panel width minus the command panel width, and any other refresh type is
        /// ignored.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            if (refreshType == RefreshType.RefreshViewSize)
            {
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }
        }

        /// <summary>
        /// Reloads the user and rebuilds the account list each time the view loads, so data changed
        /// elsewhere is picked up. Any failure is logged and does not propagate to the view.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                // Clearing OverrideCursor puts back the normal mouse cursor.
                System.Windows.Input.Mouse.OverrideCursor = null;
                InitializeEmailAccountModels();
                InitializePermissionModels();
            }
            catch (Exception exc)
            {
                _log.Error("EmailAccountSettingsVM.ViewLoaded 1005202322121 " + exc.Message);
            }
        }

        /// <summary>
        /// Gives 51 percent of the free width to the list column. For example, 1200 minus 200 gives
        /// 1000, and 1000 * 51 / 100 is 510.
        /// </summary>
        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 51 / 100;
        }

        /// <summary>
        /// Gives 44 percent of the same free width to the edit column, 440 in the 1000-unit
        /// example, so the two columns together take 95 percent.
        /// </summary>
        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 44 / 100;
        }

        /// <summary>
        /// Clears and refills the same list instance from CurrentLoggedUser, which must be
        /// non-null. Only accounts the user created are taken, and a null CreatedBy never matches.
        /// Passwords are decrypted with the array used on save.
        /// </summary>
        private void InitializeEmailAccountModels()
        {
            _emailAccountModels.Clear();
            // Accounts the user only belongs to, without having created them, are not listed here.
            foreach (EmailAccount emailAccount in CurrentLoggedUser.EmailAccounts.Where(x => x.CreatedBy?.ID == CurrentLoggedUser.ID))
            {
                _emailAccountModels.Add(new EmailAccountModel
                {
                    ID = emailAccount.ID,
                    EmailSmtp = emailAccount.EmailSmtp,
                    PasswordSmtp = StringOperationHelper.DecryptWithDefaultPublicKey(emailAccount.PasswordSmtp, DefaultArrayForEncryption),
                    EmailPop = emailAccount.EmailPop,
                    PasswordPop = StringOperationHelper.DecryptWithDefaultPublicKey(emailAccount.PasswordPop, DefaultArrayForEncryption),
                    LastSynchronisedDate = emailAccount.LastSynchronisedDate,
                    CreatedDate = emailAccount.CreatedDate,
                    SmtpServer = emailAccount.SmtpServer,
                    SmtpServerPort = emailAccount.SmtpServerPort,
                    SmtpServerSslIsEnabled = emailAccount.SmtpServerSslIsEnabled,
                    PopServer = emailAccount.PopServer,
                    PopServerPort = emailAccount.PopServerPort,
                    PopServerSslIsEnabled = emailAccount.PopServerSslIsEnabled,
                    GUID = emailAccount.GUID,

                    BelongsToUsers = new ObservableCollection<User>(emailAccount.BelongsToUsers),
                    EmailFolder = emailAccount.EmailFolder,
                    Permissions = new ObservableCollection<EmailAccountPermission>(emailAccount.Permissions)
                });
            }
            // The notification makes bound views read the getter again, which sorts the items and
            // assigns their Index values.
            OnPropertyChanged("EmailAccountModels");
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        internal override Caldaria.WorkOrganizer.Common.Enums.PanelType ReturnPatternPanelType()
        {
            return Caldaria.WorkOrganizer.Common.Enums.PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMaintainCosttragers"];
        }
        public ICommand AddPermissionToEmailAccountCommand
        {
            get { return _addPermissionToEmailAccountCommand.Value; }
        }
        public ICommand RemovePermissionFromEmailAccountCommand
        {
            get { return _removePermissionFromEmailAccountCommand.Value; }
        }
        public EmailAccountPermission SelectedPermission
        {
            get
            {
                return _selectedPermission;
            }
            set
            {
                if (value == _selectedPermission) return;
                _selectedPermission = value;
                OnPropertyChanged("SelectedPermission");
            }
        }
        /// <summary>
        /// Each read returns a new collection sorted by the user's first name in descending order
        /// and replaces the backing field. Every item must have a non-null User, or the sort
        /// throws.
        /// </summary>
        public ObservableCollection<EmailAccountPermissionModel> PermissionModels
        {
            get
            {
                _permissionModels = new ObservableCollection<EmailAccountPermissionModel>(_permissionModels.OrderByDescending(x => x.User.FirstName));
                return _permissionModels;
            }
        }
        /// <summary>
        /// SelectedPermission must be set. The permission is reloaded from the database by its ID
        /// and added to the form model's collection. In edit mode that collection is shared with
        /// the list row through MapData.
        /// </summary>
        private void AddPermissionToEmailAccountCommandExecute(object obj)
        {
            EmailAccountPermission permission = _manageDatabase.GetEmailAccountPermissionAsync(SelectedPermission.ID, false).Result;
            EmailAccountModel.Permissions.Add(permission);

            InitializePermissionModels();
        }
        /// <summary>
        /// Removes the reloaded permission from the form model. ObservableCollection.Remove uses
        /// Equals, so something is removed only if an item equal to the freshly loaded instance is
        /// already in the collection.
        /// </summary>
        private void RemovePermissionFromEmailAccountCommandExecute(object obj)
        {
            EmailAccountPermission permission = _manageDatabase.GetEmailAccountPermissionAsync(SelectedPermission.ID, false).Result;
            EmailAccountModel.Permissions.Remove(permission);

            InitializePermissionModels();
        }
        #region
        private void InitializePermissionModels()
        {

        }
        #endregion
    }
}
