/*
 * Holds the e-mail panel's view model state: injected services, lazily built commands and bound
 * properties, together with its load, unload and polling cycle. When the view loads, the panel
 * control and the logged user are fetched, the background worker's handlers are attached and the
 * user's accounts are listed. A navigation parameter carrying a reply from a task or a meeting
 * then fills the mail editor. The worker pushes its progress into ProgressBarValue and, when it
 * finishes, hides the progress bar and runs the sync-completed step. Periodic empty
 * synchronisation packets poll the selected account's server under a lock, and skip while the
 * worker is busy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// The fields and the plain state of the e-mail view model that its other pieces use.
    /// </summary>
    internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        #region Services
        /// <summary>
        /// _manageDatabase and _applicationAgent supply the logged user on each load and in
        /// RefreshCurrentLoggedUser. _navigationManager carries the reply parameter read on load,
        /// and _manageEmailClient answers the periodic new-mail poll.
        /// </summary>
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;
        private readonly INavigationManager _navigationManager;
        private readonly ILog _log;
        private readonly IDialogService _dialogService;
        private readonly IManageAlarm _manageAlarm;
        private readonly IManagePermissions _managePermissions;
        private readonly ICommandPanelBinderVM _commandPanelBinderVM;
        private readonly IManageProcess _manageProcess;
        private readonly IComponentContext _container;
        private readonly IManageEmailClient _manageEmailClient;
        /// <summary>
        /// The same worker instance serves every load of the view. Its IsBusy flag makes the
        /// periodic poll step aside while a fetch is running.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker;
        private readonly INavigationPanelVM _navigationPanelVM;
        private readonly IManageLicence _manageLicence;
        private readonly IManageSynchronizationData _manageSynchronizationData;
        #endregion

        #region Commands
        /// <summary>
        /// Each Lazy field must be assigned before its public property below is first read, because
        /// the property dereferences it without a null check. The command itself is built on that
        /// first read and reused afterwards.
        /// </summary>
        private Lazy<ICommand> _acountsSettingsCommand;
        private Lazy<ICommand> _addAcceptanceCriteriaCommand;
        private Lazy<ICommand> _addNewEmailFolderCommand;
        private Lazy<ICommand> _addNewEmailTaskCommand;
        private Lazy<ICommand> _addSaveTaskFilterCommand;
        private Lazy<ICommand> _archivButtonCommand;
        private Lazy<ICommand> _autoreplaySettingsCommand;
        private Lazy<ICommand> _cancelAcceptanceCriteriaCommand;
        private Lazy<ICommand> _cancelDocumentCommand;
        private Lazy<ICommand> _cancelEmailCommand;
        private Lazy<ICommand> _changeFocusButtonCommand;
        private Lazy<ICommand> _closeStateCommand;
        private Lazy<ICommand> _closeStateFilterCommand;
        private Lazy<ICommand> _closeTaskCommand;
        private Lazy<ICommand> _contactsButtonCommand;
        private Lazy<ICommand> _copyAllDocumentCommand;
        private Lazy<ICommand> _copyDocumentCommand;
        private Lazy<ICommand> _createCalendarMeetingFromEmailCommand;
        private Lazy<ICommand> _createNewEmailTaskCommand;
        private Lazy<ICommand> _deleteAcceptanceCriteriaCommand;
        private Lazy<ICommand> _deleteAllSelectedEmailsCommand;
        private Lazy<ICommand> _deleteDocumentItemCommand;
        private Lazy<ICommand> _deleteEmailCommand;
        private Lazy<ICommand> _deleteTaskFilterCommand;
        private Lazy<ICommand> _deletedButtonCommand;
        private Lazy<ICommand> _downDocumentItemCommand;
        private Lazy<ICommand> _downloadDocumentCommand;
        private Lazy<ICommand> _draftButtonCommand;
        private Lazy<ICommand> _editEmailFolderCommand;
        private Lazy<ICommand> _emailBCCbuttonCommand;
        private Lazy<ICommand> _emailCCbuttonCommand;
        private Lazy<ICommand> _emailDraftButtonCommand;
        private Lazy<ICommand> _emailHasAttachmentsFilterCommand;
        private Lazy<ICommand> _emailIsReadenFilterButtonCommand;
        private Lazy<ICommand> _emailIsSendOnlyToMeFilterButtonCommand;
        private Lazy<ICommand> _emailIsUnreadenFilterButtonCommand;
        private Lazy<ICommand> _emailPriorityChangedCommand;
        private Lazy<ICommand> _emailPriorityFilterbuttonCommand;
        private Lazy<ICommand> _emailSetPriorityChangedCommand;
        private Lazy<ICommand> _emailsButtonCommand;
        private Lazy<ICommand> _exportAllSelectedEmailsCommand;
        private Lazy<ICommand> _filterCommand;
        private Lazy<ICommand> _findDocumentsCommand;
        private Lazy<ICommand> _firstSignatureCommand;
        private Lazy<ICommand> _generalSettingsCommand;
        private Lazy<ICommand> _importAllSelectedEmailsCommand;
        private Lazy<ICommand> _inWorkStateCommand;
        private Lazy<ICommand> _inWorkStateFilterCommand;
        private Lazy<ICommand> _laterStateCommand;
        private Lazy<ICommand> _laterStateFilterCommand;
        private Lazy<ICommand> _moveEmailToArchivCommand;
        private Lazy<ICommand> _moveEmailToMailsFolderCommand;
        private Lazy<ICommand> _moveEmailToMainFolderCommand;
        private Lazy<ICommand> _moveEmailToSpamCommand;
        private Lazy<ICommand> _notSentButtonCommand;
        private Lazy<ICommand> _openEmailClientInWebBrowserCommand;
        private Lazy<ICommand> _openEmailCommand;
        private Lazy<ICommand> _openStateCommand;
        private Lazy<ICommand> _openStateFilterCommand;
        private Lazy<ICommand> _permissionSettingsCommand;
        private Lazy<ICommand> _printEmailContentCommand;
        private Lazy<ICommand> _refreshEmailsCommand;
        private Lazy<ICommand> _refreshMeetingsCommand;
        private Lazy<ICommand> _responseEmailCommand;
        private Lazy<ICommand> _responseEmailForwardCommand;
        private Lazy<ICommand> _responseOneEmailCommand;
        private Lazy<ICommand> _rulesSettingsCommand;
        private Lazy<ICommand> _saveAcceptanceCriteriaCommand;
        private Lazy<ICommand> _saveEmailFolderCommand;
        private Lazy<ICommand> _secondSignatureCommand;
        private Lazy<ICommand> _selectedEmailModelChangedCommand;
        private Lazy<ICommand> _selectedEmailTaskChangedCommand;
        private Lazy<ICommand> _selectedHistoryEmailChangedCommand;
        private Lazy<ICommand> _selectedTreeViewItemClickedCommand;
        private Lazy<ICommand> _sendEmailCommand;
        private Lazy<ICommand> _sendEmailToMyselfCommand;
        private Lazy<ICommand> _sentButtonCommand;
        private Lazy<ICommand> _signatureSettingsCommand;
        private Lazy<ICommand> _spamButtonCommand;
        private Lazy<ICommand> _switchEmailReadUnreadtCommand;
        private Lazy<ICommand> _switchTasksSortCommand;
        private Lazy<ICommand> _upDocumentItemCommand;
        private Lazy<ICommand> _visitscardsSettingsCommand;
        private Lazy<ICommand> _writeNewEmailCommand;
        #endregion

        #region Commands the view binds
        /// <summary>
        /// Each bound command is read through Lazy.Value. It is constructed when the view's binding
        /// first asks for it, and every later read returns that same ICommand instance.
        /// </summary>
        public ICommand AcountsSettingsCommand => _acountsSettingsCommand.Value;
        public ICommand AddNewEmailFolderCommand => _addNewEmailFolderCommand.Value;
        public ICommand ArchivButtonCommand => _archivButtonCommand.Value;
        public ICommand AutoreplaySettingsCommand => _autoreplaySettingsCommand.Value;
        public ICommand CancelDocumentCommand => _cancelDocumentCommand.Value;
        public ICommand CancelEmailCommand => _cancelEmailCommand.Value;
        public ICommand ChangeFocusButtonCommand => _changeFocusButtonCommand.Value;
        public ICommand CloseStateCommand => _closeStateCommand.Value;
        public ICommand CloseStateFilterCommand => _closeStateFilterCommand.Value;
        public ICommand CloseTaskCommand => _closeTaskCommand.Value;
        public ICommand ContactsButtonCommand => _contactsButtonCommand.Value;
        public ICommand CopyAllDocumentCommand => _copyAllDocumentCommand.Value;
        public ICommand CopyDocumentCommand => _copyDocumentCommand.Value;
        public ICommand CreateCalendarMeetingFromEmailCommand => _createCalendarMeetingFromEmailCommand.Value;
        public ICommand DeleteAllSelectedEmailsCommand => _deleteAllSelectedEmailsCommand.Value;
        public ICommand DeleteDocumentItemCommand => _deleteDocumentItemCommand.Value;
        public ICommand DeleteEmailCommand => _deleteEmailCommand.Value;
        public ICommand DeletedButtonCommand => _deletedButtonCommand.Value;
        public ICommand DownDocumentItemCommand => _downDocumentItemCommand.Value;
        public ICommand DownloadDocumentCommand => _downloadDocumentCommand.Value;
        public ICommand DraftButtonCommand => _draftButtonCommand.Value;
        public ICommand EditEmailFolderCommand => _editEmailFolderCommand.Value;
        public ICommand EmailBCCbuttonCommand => _emailBCCbuttonCommand.Value;
        public ICommand EmailCCbuttonCommand => _emailCCbuttonCommand.Value;
        public ICommand EmailDraftButtonCommand => _emailDraftButtonCommand.Value;
        public ICommand EmailHasAttachmentsFilterCommand => _emailHasAttachmentsFilterCommand.Value;
        public ICommand EmailIsReadenFilterButtonCommand => _emailIsReadenFilterButtonCommand.Value;
        public ICommand EmailIsSendOnlyToMeFilterButtonCommand => _emailIsSendOnlyToMeFilterButtonCommand.Value;
        public ICommand EmailIsUnreadenFilterButtonCommand => _emailIsUnreadenFilterButtonCommand.Value;
        public ICommand EmailPriorityChangedCommand => _emailPriorityChangedCommand.Value;
        public ICommand EmailPriorityFilterbuttonCommand => _emailPriorityFilterbuttonCommand.Value;
        public ICommand EmailSetPriorityChangedCommand => _emailSetPriorityChangedCommand.Value;
        public ICommand EmailsButtonCommand => _emailsButtonCommand.Value;
        public ICommand ExportAllSelectedEmailsCommand => _exportAllSelectedEmailsCommand.Value;
        public ICommand FilterCommand => _filterCommand.Value;
        public ICommand FindDocumentsCommand => _findDocumentsCommand.Value;
        public ICommand FirstSignatureCommand => _firstSignatureCommand.Value;
        public ICommand GeneralSettingsCommand => _generalSettingsCommand.Value;
        public ICommand ImportAllSelectedEmailsCommand => _importAllSelectedEmailsCommand.Value;
        public ICommand InWorkStateCommand => _inWorkStateCommand.Value;
        public ICommand InWorkStateFilterCommand => _inWorkStateFilterCommand.Value;
        public ICommand LaterStateCommand => _laterStateCommand.Value;
        public ICommand LaterStateFilterCommand => _laterStateFilterCommand.Value;
        public ICommand MoveEmailToArchivCommand => _moveEmailToArchivCommand.Value;
        public ICommand MoveEmailToMailsFolderCommand => _moveEmailToMailsFolderCommand.Value;
        public ICommand MoveEmailToMainFolderCommand => _moveEmailToMainFolderCommand.Value;
        public ICommand MoveEmailToSpamCommand => _moveEmailToSpamCommand.Value;
        public ICommand NotSentButtonCommand => _notSentButtonCommand.Value;
        public ICommand OpenEmailClientInWebBrowserCommand => _openEmailClientInWebBrowserCommand.Value;
        public ICommand OpenEmailCommand => _openEmailCommand.Value;
        public ICommand OpenStateCommand => _openStateCommand.Value;
        public ICommand OpenStateFilterCommand => _openStateFilterCommand.Value;
        public ICommand PermissionSettingsCommand => _permissionSettingsCommand.Value;
        public ICommand PrintEmailContentCommand => _printEmailContentCommand.Value;
        public ICommand RefreshEmailsCommand => _refreshEmailsCommand.Value;
        public ICommand RefreshMeetingsCommand => _refreshMeetingsCommand.Value;
        public ICommand ResponseEmailCommand => _responseEmailCommand.Value;
        public ICommand ResponseEmailForwardCommand => _responseEmailForwardCommand.Value;
        public ICommand ResponseOneEmailCommand => _responseOneEmailCommand.Value;
        public ICommand RulesSettingsCommand => _rulesSettingsCommand.Value;
        public ICommand SaveEmailFolderCommand => _saveEmailFolderCommand.Value;
        public ICommand SecondSignatureCommand => _secondSignatureCommand.Value;
        public ICommand SelectedEmailModelChangedCommand => _selectedEmailModelChangedCommand.Value;
        public ICommand SelectedHistoryEmailChangedCommand => _selectedHistoryEmailChangedCommand.Value;
        public ICommand SelectedTreeViewItemClickedCommand => _selectedTreeViewItemClickedCommand.Value;
        public ICommand SentButtonCommand => _sentButtonCommand.Value;
        public ICommand SignatureSettingsCommand => _signatureSettingsCommand.Value;
        public ICommand SpamButtonCommand => _spamButtonCommand.Value;
        public ICommand SwitchEmailReadUnreadtCommand => _switchEmailReadUnreadtCommand.Value;
        public ICommand SwitchTasksSortCommand => _switchTasksSortCommand.Value;
        public ICommand UpDocumentItemCommand => _upDocumentItemCommand.Value;
        public ICommand VisitscardsSettingsCommand => _visitscardsSettingsCommand.Value;
        public ICommand WriteNewEmailCommand => _writeNewEmailCommand.Value;
        #endregion

        #region Fields
        /// <summary>
        /// These flags start false, since nothing here initialises them.
        /// </summary>
        private bool _isAddAcceptanceCriteriaButtonEnabled;
        private bool _isAddNewEmailTaskButtonEnabled;
        private bool _isAddNewTaskButtonActive;
        private bool _isAddTaskButtonActive;
        private bool _isEditAcceptanceCriteriaButtonEnabled;
        private bool _isEditTaskButtonEnabled;
        private bool _isSaveFilterButtonEnabled;
        private string _allCelebretiansPersonsBirthdayEtcString = "";
        private EmailTaskRelationModel _currentEmailTaskRelationModel;
        private EmailFilter _currentWorkSpaceFilter;
        private ObservableCollection<EnumEnumerationMember> _emailFilters;
        private ObservableCollection<EnumEnumerationMember> _emailFolderTypesWithNUll;
        private ObservableCollection<EnumEnumerationMember> _emailSignatures;
        private ObservableCollection<EmailTaskRelationModel> _emailTaskRelationModels;
        private ObservableCollection<EnumEnumerationMember> _fontColorsTypes;
        private ObservableCollection<MeetingModel> _listOfCurrentDayMeetingModels;
        /// <summary>
        /// ListWithEmailMessageModels has no setter and raises no property change, so the view only
        /// ever sees the one collection created here. Refilling it must go through Clear and Add,
        /// because assigning a new collection to this field would leave the bound view on the old
        /// one.
        /// </summary>
        private ObservableCollection<EmailMessageModel> _listWithEmailMessageModels = new ObservableCollection<EmailMessageModel>();
        private ObservableCollection<EnumEnumerationMember> _numberCommonKeyTypesWithNull;
        private EmailAccountSignature _selectedEmailAccountSignature;
        private EnumEnumerationMember _selectedUserBinderListItem;
        /// <summary>
        /// Both account lists start empty rather than null. InitializeEmailAccounts replaces them
        /// with new lists rather than clearing them.
        /// </summary>
        private List<EnumEnumerationMember> _userEmailAccountsList = new List<EnumEnumerationMember>();
        private List<EnumEnumerationMember> _userFromEmailAccountsList = new List<EnumEnumerationMember>();
        private List<EnumEnumerationMember> _userProjectList;
        /// <summary>
        /// Taken from the panel control in ViewLoaded. It stays null when the loaded object was not
        /// an EmailUC.
        /// </summary>
        private TreeView _treeViewEmailFolders;
        private User _userLocalCache;
        private User _currentLoggedUser;
        private EmailAccount _selectedUserEmailAccount;
        private EmailAccount _selectedFromEmailAccount;
        private EmailFolderModel _currentEmailFolderModel;
        private EmailMessageModel _currentEmailMessageModel;
        private int _progressBarValue;
        #endregion


        #region Data of the panel
        /// <summary>
        /// Assigned from the database on each load and by RefreshCurrentLoggedUser. Every
        /// assignment raises the notification, even if the same user comes back.
        /// </summary>
        public User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        /// <summary>
        /// The accounts of the logged user, as InitializeEmailAccounts lists them.
        /// </summary>
        public List<EnumEnumerationMember> UserEmailAccountsList
        {
            // The getter returns the live list. InitializeEmailAccounts replaces the backing field
            // directly and then raises this property's notification, so the view re-reads and
            // picks up the new list.
            get { return _userEmailAccountsList; }
            set
            {
                _userEmailAccountsList = value;
                OnPropertyChanged(nameof(UserEmailAccountsList));
            }
        }

        /// <summary>
        /// Choosing an account shows its folders and mails and synchronises it with its server.
        /// </summary>
        public EmailAccount SelectedUserEmailAccount
        {
            get { return _selectedUserEmailAccount; }
            set
            {
                // The field is stored and both notifications are raised before
                // InitialiseViewEmailsList runs, so that call sees the new account. There is no
                // equality check: assigning the same account again, or null, repeats the whole
                // load with that value. UserCanEditMail is re-announced alongside, so its binding
                // is read again for the new account.
                _selectedUserEmailAccount = value;
                OnPropertyChanged(nameof(SelectedUserEmailAccount));
                OnPropertyChanged(nameof(UserCanEditMail));
                InitialiseViewEmailsList(value);
            }
        }

        /// <summary>
        /// The account a new or answered mail is sent from; its signatures are offered.
        /// </summary>
        public EmailAccount SelectedFromEmailAccount
        {
            get { return _selectedFromEmailAccount; }
            set
            {
                // InitializeSignatures runs after the field is stored, on every assignment,
                // including a repeat of the same account or null.
                _selectedFromEmailAccount = value;
                OnPropertyChanged(nameof(SelectedFromEmailAccount));
                InitializeSignatures();
            }
        }

        public EmailFilter CurrentEmailFilter
        {
            get { return _currentEmailFilter; }
            set
            {
                _currentEmailFilter = value;
                OnPropertyChanged(nameof(CurrentEmailFilter));
            }
        }

        /// <summary>
        /// Created with a default instance, so it is not null after construction. It has no change
        /// notification, so replacing the object does not update bindings on it.
        /// </summary>
        public EmailContactFilter CurrentEmailContactFilter { get; set; } = new EmailContactFilter();

        public EmailFolderModel CurrentEmailFolderModel
        {
            get { return _currentEmailFolderModel; }
            set
            {
                _currentEmailFolderModel = value;
                OnPropertyChanged(nameof(CurrentEmailFolderModel));
            }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no change notification.
        /// </summary>
        public EmailFolderModel CurrentParentEmailFolderModel { get; set; }

        public EmailMessageModel CurrentEmailMessageModel
        {
            get { return _currentEmailMessageModel; }
            set
            {
                // CurrentEmailMessageModelExists is computed from this value and has no setter, so
                // the view only refreshes it through the notification raised here.
                // TaskRelationExpanderIsAvailable is re-announced for the same reason. A new mail
                // with ID 0 counts as not existing; a stored one with ID 12 counts as existing.
                _currentEmailMessageModel = value;
                OnPropertyChanged(nameof(CurrentEmailMessageModel));
                OnPropertyChanged(nameof(CurrentEmailMessageModelExists));
                OnPropertyChanged(nameof(TaskRelationExpanderIsAvailable));
            }
        }

        /// <summary>
        /// True when the current mail is one stored in the database.
        /// </summary>
        public bool CurrentEmailMessageModelExists => CurrentEmailMessageModel != null && CurrentEmailMessageModel.ID > 0;

        /// <summary>
        /// The mail being written, answered or forwarded.
        /// </summary>
        public EmailMessageModel ResponseEmailProxyMessageModel { get; set; }

        /// <summary>
        /// Read-only view of the single collection kept in _listWithEmailMessageModels.
        /// </summary>
        public ObservableCollection<EmailMessageModel> ListWithEmailMessageModels => _listWithEmailMessageModels;

        /// <summary>
        /// The files attached to the mail being written.
        /// </summary>
        public ObservableCollection<EmailAttachmentModel> EmailAttachmentModels { get; } = new ObservableCollection<EmailAttachmentModel>();

        /// <summary>
        /// The attachments of the current mail.
        /// </summary>
        public ObservableCollection<Models.Attachment.AttachmentEmailModel> AtachmentModelsOfCurrentDocument { get; set; } = new ObservableCollection<Models.Attachment.AttachmentEmailModel>();

        public string AbsolutePathToEmailBodyDocumentViewer
        {
            get { return _absolutePathToEmailBodyDocumentViewer; }
            set
            {
                _absolutePathToEmailBodyDocumentViewer = value;
                OnPropertyChanged(nameof(AbsolutePathToEmailBodyDocumentViewer));
            }
        }

        /// <summary>
        /// No backing field and no notification; it stays null until something assigns it.
        /// </summary>
        public List<string> EmailAutocompleteList { get; set; }

        /// <summary>
        /// Plain text with no notification. A two-way binding can write to it, but a value set from
        /// code is not pushed back to the view.
        /// </summary>
        public string FindRaportTextBox { get; set; }

        /// <summary>
        /// The contacts and colleagues found for the address fields.
        /// </summary>
        public ObservableCollection<ContactModel> FoundRaportsFilter { get; } = new ObservableCollection<ContactModel>();

        /// <summary>
        /// The collection instance is fixed by the getter-only property, so its contents can only
        /// change through the collection's own methods such as Add and Clear.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> LastMonths { get; } = new ObservableCollection<EnumEnumerationMember>();

        /// <summary>
        /// The colleagues the logged user leads; they see their absence reasons.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> UserCurrentChildrenIfLeader { get; } = new ObservableCollection<EnumEnumerationMember>();

        /// <summary>
        /// CachePath, DownloadPath and ArchivPath are plain auto-properties without notification. A
        /// binding reads them when it attaches and does not see later changes.
        /// </summary>
        public string CachePath { get; set; }

        public string DownloadPath { get; set; }

        public string ArchivPath { get; set; }

        /// <summary>
        /// Empty: the e-mail accounts keep their mails in the default main folder, as the other
        /// pieces ask for it.
        /// </summary>
        private string EmailAccountsFolderName => string.Empty;

        /// <summary>
        /// Receives the worker's reported percentage. Completion does not reset it, so it keeps the
        /// last value reported.
        /// </summary>
        public int ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged(nameof(ProgressBarValue));
            }
        }

        /// <summary>
        /// The disk space the mails of an account may take, in MB.
        /// </summary>
        public int MaxEmailSpaceSize { get; set; }

        public StatisticEmailModel StatisticEmailModel { get; set; }
        #endregion


        #region View
        /// <summary>
        /// Takes the panel, attaches the synchronisation worker and lists the accounts of the
        /// logged user; choosing the last active account then shows and synchronises its mails.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                // The wait cursor is cleared in finally, so it is reset whether loading succeeds
                // or throws.
                Mouse.OverrideCursor = Cursors.Wait;
                // The as cast yields null for any other object. The null-conditional reads that
                // follow then skip the tree view and the HTML editor instead of throwing.
                _emailUC = obj as EmailUC;
                _treeViewEmailFolders = _emailUC?.TreeViewEmailFolders;
                // Blocks on the asynchronous lookup with .Result, reading the user ID through
                // .Value. A failure in either lands in the catch below and is logged, and none of
                // the later setup steps run.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;

                // BackgroundWorker.ReportProgress throws InvalidOperationException while
                // WorkerReportsProgress is false. It must be true for the ProgressChanged handler
                // attached below to receive anything.
                _backgroundWorker.WorkerReportsProgress = true;
                // Added on every load and removed in ViewUnloaded, so each run is handled once.
                _backgroundWorker.DoWork += BackgroundWorker_DoWork;
                _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
                _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;

                // Order matters here. The button flags are cleared first, then the main content is
                // shown and the day's meetings are loaded. The accounts are listed last, because
                // listing them can select an account, and that selection starts loading its mails.
                SetAllActiveButtonsOnInactive();
                IsEmailMainContentActive = true;
                InitializeListOfCalendarUserControlMeetings();
                InitializeEmailAccounts(CurrentLoggedUser);

                // A reply asked for from a task or a meeting opens the editor filled with its
                // values; the parameter is used once.
                if (_navigationManager.NavigationParameter is IMyEmailParameter data
                    && (data.NaviagtionParameterType == NaviagtionParameterType.ResponseEmailFromTask
                        || data.NaviagtionParameterType == NaviagtionParameterType.ResponseEmailFromCalendar))
                {
                    // Cleared before the editor opens, so a later load, including a Refresh with
                    // ReloadView, does not open the same reply again.
                    _navigationManager.NavigationParameter = null;
                    // This call must come first. The lines after it write into
                    // ResponseEmailProxyMessageModel and EmailAttachmentModels, and they
                    // dereference ResponseEmailProxyMessageModel without a null check.
                    OnWriteNewEmailCommandExecute(null);
                    ResponseEmailProxyMessageModel.Subject = data.Subject;
                    // A null recipient becomes an empty string. The trigger on the next line is
                    // raised explicitly after the assignment so the view re-reads the recipient
                    // field.
                    ResponseEmailProxyMessageModel.ToListString = data.ToEmail ?? "";
                    ResponseEmailProxyMessageModel.PropertyChangedTrigger(nameof(ResponseEmailProxyMessageModel.ToListString));
                    // A null list of paths counts as empty, so no attachment is added.
                    foreach (var attachmentPath in data.AttachmentPaths ?? new List<string>())
                    {
                        // Each entry holds the path, a space and the name shown.
                        int separator = attachmentPath.IndexOf(' ');
                        EmailAttachmentModels.Add(new EmailAttachmentModel()
                        {
                            Path = separator < 0 ? attachmentPath : attachmentPath.Substring(0, separator),
                            Name = separator < 0 ? System.IO.Path.GetFileName(attachmentPath) : attachmentPath.Substring(separator + 1).Trim()
                        });
                    }

                    // An ObservableCollection already notifies on each Add. This extra
                    // notification makes bindings on the property itself read it again.
                    OnPropertyChanged(nameof(EmailAttachmentModels));
                    if (!string.IsNullOrEmpty(data.DescriptionSolution))
                    {
                        // Line breaks are turned into <br> because the text goes into the HTML
                        // editor. Nothing is inserted when the panel control is missing.
                        _emailUC?.HtmlEmailEditor.InsertNewLineWithText(data.DescriptionSolution.Replace(Environment.NewLine, "<br>"));
                    }
                }
            }
            catch (Exception exception)
            {
                // Only the exception message is logged, prefixed with the method name, and the
                // second argument is passed as true. The exception is not rethrown, so a failed
                // load leaves the panel partly set up.
                _log.Error("EmailVM.ViewLoaded " + exception.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Detaches the three handlers attached in ViewLoaded. A run still in progress keeps going,
        /// but its progress and completion events no longer reach this view model.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
            _backgroundWorker.DoWork -= BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted -= BackgroundWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Only ReloadView does anything: it repeats the whole load on the control kept from the
        /// last load, so the user and the accounts are fetched again. Any other type, or null, is
        /// ignored.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            if (refreshType == RefreshType.ReloadView)
            {
                ViewLoaded(_emailUC);
            }
        }

        /// <summary>
        /// BackgroundWorker raises ProgressChanged through the synchronization context captured
        /// when the run started, so the bound value can be set directly. The percentage is whatever
        /// the work passes to ReportProgress.
        /// </summary>
        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressBarValue = e.ProgressPercentage;
        }

        /// <summary>
        /// Runs on the UI thread once the fetched mails are stored: the list and the folders are
        /// built again from the database.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The bar is hidden first, then the completion step runs. e.Error and e.Cancelled are
            // not examined, so this path also runs after a run that threw or was cancelled.
            IsProgressBarVisible = false;
            BackGroundWorkerSyncCompleted();
        }
        #endregion

        #region IEmailVM
        /// <summary>
        /// Returns true once the user is reloaded and stored. Any exception, whether from reading
        /// the current user ID or from the lookup, returns false and keeps the previous
        /// CurrentLoggedUser.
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

        /// <summary>
        /// Lists the accounts the user created or was given a permission on, ordered by address,
        /// and selects the last active one. A null user leaves the lists empty.
        /// </summary>
        public void InitializeEmailAccounts(User currentUser)
        {
            // New lists are created rather than cleared, so anyone still holding the old list
            // keeps its old contents.
            _userEmailAccountsList = new List<EnumEnumerationMember>();
            _userFromEmailAccountsList = new List<EnumEnumerationMember>();

            // An account qualifies if the user created it, or if one of its permissions names the
            // user with a type other than None. For example, an account created by someone else
            // with only a None permission for this user is left out, while any other permission
            // type lists it. A null user or a null account list gives an empty list. OrderBy uses
            // the default string comparer, so accounts with a null address sort first.
            var emailAccounts = currentUser?.EmailAccounts?
                .Where(x => x.CreatedBy?.ID == currentUser.ID
                    || (x.Permissions != null && x.Permissions.Any(y => y.User?.ID == currentUser.ID && y.EmailPermissionType != EmailPermissionType.None)))
                .OrderBy(x => x.EmailSmtp)
                .ToList() ?? new List<EmailAccount>();

            // Both lists get separate EnumEnumerationMember objects for the same account, so
            // changing an entry in one leaves the other as it was. A null address is shown as an
            // empty description.
            foreach (var emailAccount in emailAccounts)
            {
                _userEmailAccountsList.Add(new EnumEnumerationMember() { ID = emailAccount.ID, Description = emailAccount.EmailSmtp ?? "", Value = emailAccount });
                _userFromEmailAccountsList.Add(new EnumEnumerationMember() { ID = emailAccount.ID, Description = emailAccount.EmailSmtp ?? "", Value = emailAccount });
            }

            // The notification is raised only after both lists are filled, so the view reads a
            // complete list.
            OnPropertyChanged(nameof(UserEmailAccountsList));

            // With a null user no selection is made, and SelectedUserEmailAccount keeps whatever
            // value it had.
            if (currentUser != null)
            {
                SelectLastActiveUserEmailAccount();
            }
        }

        /// <summary>
        /// Hands the selected account's servers and credentials to the e-mail client again.
        /// </summary>
        public void AdjustEmailClientConfiguration()
        {
            // Passes the current selection, which is still null if no account has been chosen.
            AdjustEmailClientConfiguration(SelectedUserEmailAccount);
        }
        #endregion

        #region IDataSynchronizationObserver
        /// <summary>
        /// Main packets and server-notification packets are accepted and ignored; only the empty
        /// tick packet below does any work.
        /// </summary>
        public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {
        }

        public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {
        }

        /// <summary>
        /// On each tick the server of the selected account is asked whether new mail waits; the
        /// refresh alarm shows the answer. A failing server leaves the alarm as it was.
        /// </summary>
        public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {
            // _locker serialises the ticks, so two overlapping ticks cannot poll the server at the
            // same time.
            lock (_locker)
            {
                // Skips when polling is switched off, when no account is selected, or while the
                // worker is fetching, so a poll is not started during a fetch.
                if (!_synchronisationIsAllowed || SelectedUserEmailAccount == null || _backgroundWorker.IsBusy)
                {
                    return;
                }

                try
                {
                    // Assigned from the server's answer on every successful poll, so the alarm
                    // also turns off when the server reports no new mail. An exception skips the
                    // assignment and is swallowed.
                    IsRefreshEmailAlarmOn = _manageEmailClient.NewEmailsExist();
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region State of the buttons and panels
        /// <summary>
        /// Each flag below stores its value and raises its own change notification on every
        /// assignment, even when the value is unchanged. None of these setters reads or changes any
        /// other flag.
        /// </summary>
        private bool _isAddEmailFolderButtonActive;
        public bool IsAddEmailFolderButtonActive
        {
            get { return _isAddEmailFolderButtonActive; }
            set
            {
                _isAddEmailFolderButtonActive = value;
                OnPropertyChanged(nameof(IsAddEmailFolderButtonActive));
            }
        }

        private bool _isButtonAccountsSettingsActive;
        public bool IsButtonAccountsSettingsActive
        {
            get { return _isButtonAccountsSettingsActive; }
            set
            {
                _isButtonAccountsSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonAccountsSettingsActive));
            }
        }

        private bool _isButtonArchivActive;
        public bool IsButtonArchivActive
        {
            get { return _isButtonArchivActive; }
            set
            {
                _isButtonArchivActive = value;
                OnPropertyChanged(nameof(IsButtonArchivActive));
            }
        }

        private bool _isButtonAutoreplaySettingsActive;
        public bool IsButtonAutoreplaySettingsActive
        {
            get { return _isButtonAutoreplaySettingsActive; }
            set
            {
                _isButtonAutoreplaySettingsActive = value;
                OnPropertyChanged(nameof(IsButtonAutoreplaySettingsActive));
            }
        }

        private bool _isButtonContactsActive;
        public bool IsButtonContactsActive
        {
            get { return _isButtonContactsActive; }
            set
            {
                _isButtonContactsActive = value;
                OnPropertyChanged(nameof(IsButtonContactsActive));
            }
        }

        private bool _isButtonDeletedActive;
        public bool IsButtonDeletedActive
        {
            get { return _isButtonDeletedActive; }
            set
            {
                _isButtonDeletedActive = value;
                OnPropertyChanged(nameof(IsButtonDeletedActive));
            }
        }

        private bool _isButtonDraftActive;
        public bool IsButtonDraftActive
        {
            get { return _isButtonDraftActive; }
            set
            {
                _isButtonDraftActive = value;
                OnPropertyChanged(nameof(IsButtonDraftActive));
            }
        }

        private bool _isButtonEmailBCCActive;
        public bool IsButtonEmailBCCActive
        {
            get { return _isButtonEmailBCCActive; }
            set
            {
                _isButtonEmailBCCActive = value;
                OnPropertyChanged(nameof(IsButtonEmailBCCActive));
            }
        }

        private bool _isButtonEmailCCActive;
        public bool IsButtonEmailCCActive
        {
            get { return _isButtonEmailCCActive; }
            set
            {
                _isButtonEmailCCActive = value;
                OnPropertyChanged(nameof(IsButtonEmailCCActive));
            }
        }

        private bool _isButtonEmailDraftActive;
        public bool IsButtonEmailDraftActive
        {
            get { return _isButtonEmailDraftActive; }
            set
            {
                _isButtonEmailDraftActive = value;
                OnPropertyChanged(nameof(IsButtonEmailDraftActive));
            }
        }

        private bool _isButtonEmailsActive;
        public bool IsButtonEmailsActive
        {
            get { return _isButtonEmailsActive; }
            set
            {
                _isButtonEmailsActive = value;
                OnPropertyChanged(nameof(IsButtonEmailsActive));
            }
        }

        private bool _isButtonForwardEmailActive;
        public bool IsButtonForwardEmailActive
        {
            get { return _isButtonForwardEmailActive; }
            set
            {
                _isButtonForwardEmailActive = value;
                OnPropertyChanged(nameof(IsButtonForwardEmailActive));
            }
        }

        private bool _isButtonGeneralSettingsActive;
        public bool IsButtonGeneralSettingsActive
        {
            get { return _isButtonGeneralSettingsActive; }
            set
            {
                _isButtonGeneralSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonGeneralSettingsActive));
            }
        }

        private bool _isButtonNotSentActive;
        public bool IsButtonNotSentActive
        {
            get { return _isButtonNotSentActive; }
            set
            {
                _isButtonNotSentActive = value;
                OnPropertyChanged(nameof(IsButtonNotSentActive));
            }
        }

        private bool _isButtonPermissionsSettingsActive;
        public bool IsButtonPermissionsSettingsActive
        {
            get { return _isButtonPermissionsSettingsActive; }
            set
            {
                _isButtonPermissionsSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonPermissionsSettingsActive));
            }
        }

        private bool _isButtonResponseAllEmailActive;
        public bool IsButtonResponseAllEmailActive
        {
            get { return _isButtonResponseAllEmailActive; }
            set
            {
                _isButtonResponseAllEmailActive = value;
                OnPropertyChanged(nameof(IsButtonResponseAllEmailActive));
            }
        }

        private bool _isButtonResponseOneEmailActive;
        public bool IsButtonResponseOneEmailActive
        {
            get { return _isButtonResponseOneEmailActive; }
            set
            {
                _isButtonResponseOneEmailActive = value;
                OnPropertyChanged(nameof(IsButtonResponseOneEmailActive));
            }
        }

        private bool _isButtonRulesSettingsActive;
        public bool IsButtonRulesSettingsActive
        {
            get { return _isButtonRulesSettingsActive; }
            set
            {
                _isButtonRulesSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonRulesSettingsActive));
            }
        }

        private bool _isButtonSentActive;
        public bool IsButtonSentActive
        {
            get { return _isButtonSentActive; }
            set
            {
                _isButtonSentActive = value;
                OnPropertyChanged(nameof(IsButtonSentActive));
            }
        }

        private bool _isButtonSignatureSettingsActive;
        public bool IsButtonSignatureSettingsActive
        {
            get { return _isButtonSignatureSettingsActive; }
            set
            {
                _isButtonSignatureSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonSignatureSettingsActive));
            }
        }

        private bool _isButtonSpamActive;
        public bool IsButtonSpamActive
        {
            get { return _isButtonSpamActive; }
            set
            {
                _isButtonSpamActive = value;
                OnPropertyChanged(nameof(IsButtonSpamActive));
            }
        }

        private bool _isButtonVisitscardsSettingsActive;
        public bool IsButtonVisitscardsSettingsActive
        {
            get { return _isButtonVisitscardsSettingsActive; }
            set
            {
                _isButtonVisitscardsSettingsActive = value;
                OnPropertyChanged(nameof(IsButtonVisitscardsSettingsActive));
            }
        }

        private bool _isEditEmailFolderButtonActive;
        public bool IsEditEmailFolderButtonActive
        {
            get { return _isEditEmailFolderButtonActive; }
            set
            {
                _isEditEmailFolderButtonActive = value;
                OnPropertyChanged(nameof(IsEditEmailFolderButtonActive));
            }
        }

        private bool _isEmailAttachmentAreaActive;
        public bool IsEmailAttachmentAreaActive
        {
            get { return _isEmailAttachmentAreaActive; }
            set
            {
                _isEmailAttachmentAreaActive = value;
                OnPropertyChanged(nameof(IsEmailAttachmentAreaActive));
            }
        }

        /// <summary>
        /// Switched on during each ViewLoaded, after the button flags have been reset.
        /// </summary>
        private bool _isEmailMainContentActive;
        public bool IsEmailMainContentActive
        {
            get { return _isEmailMainContentActive; }
            set
            {
                _isEmailMainContentActive = value;
                OnPropertyChanged(nameof(IsEmailMainContentActive));
            }
        }

        private bool _isFilterButtonEnabled;
        public bool IsFilterButtonEnabled
        {
            get { return _isFilterButtonEnabled; }
            set
            {
                _isFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsFilterButtonEnabled));
            }
        }

        private bool _isMainContentActive;
        public bool IsMainContentActive
        {
            get { return _isMainContentActive; }
            set
            {
                _isMainContentActive = value;
                OnPropertyChanged(nameof(IsMainContentActive));
            }
        }

        /// <summary>
        /// Set to false when the worker completes; ProgressBarValue is left at its last percentage.
        /// </summary>
        private bool _isProgressBarVisible;
        public bool IsProgressBarVisible
        {
            get { return _isProgressBarVisible; }
            set
            {
                _isProgressBarVisible = value;
                OnPropertyChanged(nameof(IsProgressBarVisible));
            }
        }

        /// <summary>
        /// Written by the periodic poll while _locker is held. The view reads it to show the
        /// refresh alarm.
        /// </summary>
        private bool _isRefreshEmailAlarmOn;
        public bool IsRefreshEmailAlarmOn
        {
            get { return _isRefreshEmailAlarmOn; }
            set
            {
                _isRefreshEmailAlarmOn = value;
                OnPropertyChanged(nameof(IsRefreshEmailAlarmOn));
            }
        }

        #endregion
    }
}
