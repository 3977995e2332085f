/*
 * Constructs the email information panel view model. It stores the injected services and registers
 * the instance for data-synchronization notifications. It then loads the logged-in user and that
 * user's settings, and wraps the panel's handlers in lazily created relay commands. User settings
 * supply the cache, download and archive folders, the toolbar toggles and the incoming-rule
 * filters, while the general settings supply the disk-space limit. Several database reads block
 * through Task.Result, so construction waits for them, and the user has to be loaded before any
 * setting can be read.
 */
using Autofac;
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Models;
using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        #region Properties application
        #region Document
        /// <summary>
        /// Starts as an empty list rather than null, so readers can enumerate it before anything is
        /// loaded.
        /// </summary>
        private IList<FreeDay> _freeDays = new List<FreeDay>();
        #endregion
        #endregion

        #region Fields
        /// <summary>
        /// Also starts empty, so it can be enumerated without a null check.
        /// </summary>
        private IList<FreeDay> _freeDaysTemplate = new List<FreeDay>();

        private readonly int EMAIL_FROM_LAST_MONTH_COUNT = -36;

        /// <summary>
        /// A fresh filter object exists from field initialization, before the constructor body
        /// runs.
        /// </summary>
        private EmailFilter _currentEmailFilter = new EmailFilter();

        /// <summary>
        /// Starts empty and is replaced by the full user list loaded later in the constructor.
        /// </summary>
        private List<User> _usersFromdatabaseCache = new List<User>();

        /// <summary>
        /// Null only until the constructor finishes; the constructor ends by holding either the
        /// loaded rules or an empty list here.
        /// </summary>
        private List<EmailFilter> _emailRulesFilters = null;

        /// <summary>
        /// This private object is only a placeholder; the last statement of the constructor
        /// replaces it with the application's common lock.
        /// </summary>
        private object _lock = new object();

        private EmailUC _emailUC = null;

        private IList<EmailMessage> _emailMessagesCache = null;

        private string _pathToDocumentCacheDocumentViewer = null;

        /// <summary>
        /// default(FileType) is the enum member whose underlying value is zero.
        /// </summary>
        private FileType _fileTypeOfEmailBodyDocumentViewer = default(FileType);

        private string _absolutePathToEmailBodyDocumentViewer = "https://www.google.com/";

        private string _absolutePathToEmailBodyHtmlEditor = "";
        #endregion

        #region Constructor
        /// <summary>
        /// Receives its services through its parameters, including an Autofac IComponentContext
        /// kept for later resolution. Steps run in a fixed order: store services, subscribe, load
        /// the user, create commands, read settings, run the initializers, then load filters and
        /// users. The base class receives only the application agent and the observable-object
        /// manager.
        /// </summary>
        public EmailVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageSynchronizationData manageSynchronizationData,
                ICommandPanelBinderVM commandPanelBinderVM, IManageAlarm manageAlarm, IManageDatabase manageDatabase, INavigationPanelVM navigationPanelVM, INavigationManager navigationManager,
                IManagePermissions managePermissions, IDialogService dialogService, ILog log, IManageDatabaseAlarmContext manageDatabaseAlarmContext, IManageProcess manageProcess, 
                IManageEmailClient manageEmailClient, IComponentContext container,IManageLicence manageLicence) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _navigationManager = navigationManager;
            _log = log;
            _dialogService = dialogService;
            _manageAlarm = manageAlarm;
            _managePermissions = managePermissions;
            _commandPanelBinderVM = commandPanelBinderVM;
            _manageProcess = manageProcess;
            _container = container;
            _manageEmailClient = manageEmailClient;
            // The worker is created here, but this constructor attaches no handlers and never
            // starts it.
            _backgroundWorker = new BackgroundWorker();

            _navigationPanelVM = navigationPanelVM;
            _manageLicence = manageLicence;

            // Synchronization starts allowed, so notifications received after subscribing are not
            // suppressed by this flag at first.
            _synchronisationIsAllowed = true;

            #region Synchronization
            _manageSynchronizationData = manageSynchronizationData;
            // Registers this instance, which implements IDataSynchronizationObserver, with the
            // synchronization manager before the rest of the setup finishes.
            this._manageSynchronizationData.Subscribe(this);
            #endregion

            // Blocks on the asynchronous query through Result. The user it returns is needed
            // further down, where the settings are read from it.
            CurrentLoggedUser = _manageDatabase.GetUserAsync((long)_applicationAgent?.CurrentUserID,false)?.Result;

            #region Add to control
            
            #region Commands

            // Each command is wrapped in Lazy, so the RelayParameterCommand object is only built
            // the first time its Value is read. Every can-execute delegate here returns true, so
            // these commands never report themselves as disabled.
            _addNewEmailFolderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddNewEmailFolderCommandExecute, () => true));

            _saveEmailFolderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveAddEditEmailFolderCommandExecute, () => true));

            _editEmailFolderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEditEmailFolderCommandExecute, () => true));

            _deleteDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteDocumentItemCommandExecute, () => true));

            _upDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(UpDocumentItemCommandExecute, () => true));

            _downDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DownDocumentItemCommandExecute, () => true));

            _cancelDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CancelDocumentCommandExecute, () => true));

            _cancelEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CancelEmailCommandExecute, () => true));

            #endregion

            _contactsButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnContactsButtonCommandExecute, () => true));
            _selectedTreeViewItemClickedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SelectedTreeViewItemClickedCommandExecute, () => true));

            _generalSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnGeneralSettingsButtonCommandExecute, () => true));
            _visitscardsSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnVisitscardsSettingsCommandExecute, () => true));
            _signatureSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSignatureSettingsCommandExecute, () => true));
            _autoreplaySettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnAutoreplaySettingsCommandExecute, () => true));
            _rulesSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnRulesSettingsCommandExecute, () => true));
            _acountsSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnAcountsSettingsCommandExecute, () => true));
            _permissionSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnPermissionSettingsCommandExecute, () => true));

            _writeNewEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnWriteNewEmailCommandExecute, () => true));

            // This uses the parameterless RelayCommand, so FilterCommandExecute receives no
            // command parameter, unlike the RelayParameterCommand entries around it.
            _filterCommand = new Lazy<ICommand>(() => new RelayCommand(FilterCommandExecute, () => true));
            _selectedEmailModelChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedEmailModelChangedCommandExecute, () => true));
            _switchTasksSortCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SwitchTasksSortCommandExecute, () => true));
            _refreshEmailsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RefreshEmailsCommandExecute, () => true));
            _printEmailContentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnPrintEmailCommandExecute, () => true));
            _emailsButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEmailsButtonCommandExecute, () => true));
            _archivButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnArchivButtonCommandExecute, () => true));
            _spamButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSpamButtonCommandExecute, () => true));
            _deletedButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDeletedButtonCommandExecute, () => true));
            _deleteAllSelectedEmailsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDeleteAllSelectedEmailsCommandExecute, () => true));
            _draftButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDraftButtonCommandExecute, () => true));
            _sentButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSentButtonCommandExecute, () => true));
            _notSentButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnNotSentButtonCommandExecute, () => true));
            _deleteEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDeleteEmailCommandExecute, () => true));
            _moveEmailToMainFolderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnMoveEmailToMainFolderCommandExecute, () => true));
            _createCalendarMeetingFromEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCreateCalendarMeetingFromEmailCommandExecute, () => true));
            _moveEmailToMailsFolderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnMoveEmailToMailsFolderCommandCommandExecute, () => true));
            _moveEmailToArchivCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnMoveEmailToArchivCommandExecute, () => true));
            _moveEmailToSpamCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnMoveEmailToSpamCommandExecute, () => true));
            _closeStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CloseStateCommandExecute, () => true));
            _laterStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LaterStateCommandExecute, () => true));
            _inWorkStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(InWorkStateCommandExecute, () => true));
            _openStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OpenStateCommandExecute, () => true));
            _switchEmailReadUnreadtCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SwitchEmailReadUnreadtCommandExecute, () => true));
            _emailPriorityChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EmailPriorityChangedCommandExecute, () => true));
            _responseOneEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnResponseOneEmailCommandExecute, () => true));
            _responseEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnResponseEmailCommandExecute, () => true));
            _responseEmailForwardCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnResponseEmailForwardCommandExecute, () => true));
            // The field name and the handler name differ here; the binding goes through the field,
            // and the handler is the method that actually runs.
            _selectedHistoryEmailChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedLastTaskUpdatedChangedCommandExecute, () => true));
            _downloadDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDownloadDocumentCommandExecute, () => true));
            _copyDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyCommandExecute, () => true));
            _copyAllDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyAllAttachmentsCommandExecute, () => true));
            _closeTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CloseTaskCommandExecute, () => true));

            _changeFocusButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ChangeFocusButtonExecute, () => true));
            _sendEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSendEmailCommandExecute, () => true));
            _sendEmailToMyselfCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSendEmailToMyselfCommandExecute, () => true));
            _emailSetPriorityChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EmailSetPriorityChangedCommandExecute, () => true));
            _emailCCbuttonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEmailCCbuttonCommandExecute, () => true));
            _emailBCCbuttonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEmailBCCbuttonCommandExecute, () => true));
            _firstSignatureCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnFirstSignatureCommandExecute, () => true));
            _secondSignatureCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSecondSignatureCommandExecute, () => true));
            _emailDraftButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEmailDraftButtonCommandExecute, () => true));

            // These filter toggles also use parameterless RelayCommand. The priority and state
            // filters below take a parameter.
            _findDocumentsCommand = new Lazy<ICommand>(() => new RelayCommand(FindEmailsCommandExecute, () => true));
            _emailIsReadenFilterButtonCommand = new Lazy<ICommand>(() => new RelayCommand(OnEmailIsReadenFilterButtonCommandExecute, () => true));
            _emailIsUnreadenFilterButtonCommand = new Lazy<ICommand>(() => new RelayCommand(OnEmailIsUnreadenFilterButtonCommandExecute, () => true));
            _emailHasAttachmentsFilterCommand = new Lazy<ICommand>(() => new RelayCommand(OnEmailHasAttachmentsFilterCommandExecute, () => true));
            _emailIsSendOnlyToMeFilterButtonCommand = new Lazy<ICommand>(() => new RelayCommand(OnEmailIsSendOnlyToMeFilterButtonCommandExecute, () => true));
            _emailPriorityFilterbuttonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EmailPriorityFilterbuttonCommandExecute, () => true));
            _openStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OpenStateFilterButtonCommandExecute, () => true));
            _inWorkStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(IsInWorkStateFilterButtonCommandExecute, () => true));
            _laterStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LaterStateFilterButtonCommandExecute, () => true));
            _closeStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CloseStateFilterButtonCommandExecute, () => true));
            _addSaveTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSaveTaskFilterCommandExecute, () => true));
            _deleteTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTaskFilterCommandExecute, () => true));

            _exportAllSelectedEmailsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnExportAllSelectedEmailsCommandExecute, () => true));
            _importAllSelectedEmailsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnImportAllSelectedEmailsCommandExecute, () => true));

            _refreshMeetingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnRefreshMeetingsCommandExecute, () => true));



            // All three folder values start null and stay null when there is no settings object,
            // which sends them to the fallback branches below.
            String pathCache = null; String pathDownload = null; String pathArchiv = null;
            // Every settings value below comes from this one object, read through null-conditional
            // access.
            var settings = CurrentLoggedUser.GetUserSettings();
            pathCache = settings?.EmailCachePath;
            pathDownload = settings?.EmailDownloadPath;
            pathArchiv = settings?.EmailArchivPath;

            
            // A null or empty setting falls back to the user's Personal special folder. For
            // example, an empty EmailCachePath gives CachePath the same folder as
            // GetFolderPath(Personal).
            if(!String.IsNullOrEmpty(pathCache)) 
            {
                this.CachePath = pathCache;
            }
            else
            {
                this.CachePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }
            // Uses the same rule as the cache path: a configured download folder wins, otherwise
            // the Personal folder is used.
            if (!String.IsNullOrEmpty(pathDownload))
            {
                this.DownloadPath = pathDownload;
            }
            else
            {
                this.DownloadPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }
            // The archive folder follows the same fallback, so all three paths can end up as the
            // same Personal folder.
            if (!String.IsNullOrEmpty(pathArchiv))
            {
                this.ArchivPath = pathArchiv;
            }
            else
            {
                this.ArchivPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
            }
            
            // When there is no settings object, these toggles become false.
            IsButtonEmailCCActive = settings?.IsButtonEmailCCActive ?? false;
            IsButtonEmailBCCActive = settings?.IsButtonEmailBCCActive ?? false;

            IsEmailAttachmentAreaActive = settings?.IsEmailAttachmentAreaActive ?? false;

            // The filter button starts disabled and the refresh alarm starts off, whatever the
            // settings say.
            IsFilterButtonEnabled = false;

            IsRefreshEmailAlarmOn = false;
            // A new statistics model is assigned so bindings have an object to read before any
            // statistics are computed.
            StatisticEmailModel = new StatisticEmailModel();

            InitializeLastMonths();
            // The folder type is set to Emails before InitializeEmailFilter runs, so the filter
            // starts on the main mail folder.
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Emails;


       

            InitializeEmailFilter();
            InitializeColors();
            #endregion




            #region add to control
            // These initializers run after the paths, toggles and filter are assigned. They run
            // before the disk-space limit and the rule filters are loaded.
            InitializeAcceptanceCriteriaPartialConstructor();
            InitializeEmailAttachmentPartialConstructor();
            InitializeEmailFindContactsPartialConstructor();
            InitializeDocumentViewerPartialConstructor();
            InitializeTaskTypesWithNull();
            // An empty message model is assigned so the reply proxy is not null before any reply
            // is composed.
            ResponseEmailProxyMessageModel = new EmailMessageModel();
            InitializeFontColors();
            InitializeBinderTypesWithNull();
            #endregion

            // Reads the general settings synchronously and takes only the first row. When there
            // are no rows, generalSetting is null and the limit below reads as 0.
            Setting generalSetting = _manageDatabase.GetSettings(false).FirstOrDefault();
            int maxEmailDiscSpaceInMb = generalSetting?.MaxEmailDiscSpaceInMb ?? 0;
            // Only a positive configured value is used. For example, 500 gives MaxEmailSpaceSize =
            // 500, while 0, a negative value or a missing row gives 3333.
            if (maxEmailDiscSpaceInMb > 0)
                MaxEmailSpaceSize = maxEmailDiscSpaceInMb;
            else
                MaxEmailSpaceSize = 3333;

            // The limit is assigned first, so it is already in place when the space calculation
            // runs.
            CalculateEmailSpaceSize();

            CurrentEmailFilter.EmailRulesFolderFilterType = EmailFolderType.Emails;

            // With no settings object this yields null, which the check below turns into an empty
            // list.
            _emailRulesFilters = settings?.GetEmailFilterIncomingRulesSettings<EmailFilter>();

            // Blocks on the user query and copies the result into a List, giving the cache a
            // concrete collection.
            _usersFromdatabaseCache = _manageDatabase.GetUsersAsync(false).Result.ToList();

            // After this check _emailRulesFilters is never null, so later code can iterate it
            // without a guard.
            if (_emailRulesFilters == null)
                _emailRulesFilters = new List<EmailFilter>();


            InitializeAllCelebretiansPersonsBirthdayEtcString();

            // These two commands are created after everything else but follow the same Lazy,
            // always-enabled pattern as the others.
            _openEmailCommand             = new Lazy<ICommand>(() => new RelayParameterCommand(OnOpenEmailCommandCommandExecute, () => true));
            _openEmailClientInWebBrowserCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEmailClientInWebBrowserCommandExecute, () => true));

            // Swaps in the application's shared lock, so any lock on _lock after construction
            // synchronizes with other code that uses CommonLock.
            _lock = _applicationAgent.CommonLock;
        }
        #endregion

        #region Properties

        #region Private
        /// <summary>
        /// A separate, readonly lock that is never replaced. Unlike _lock, it is not shared with
        /// the application agent.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Starts false for each new instance of the view model.
        /// </summary>
        private bool _newEmailAutocompleteAddressWasAdded = false;
        #endregion
        #endregion
    }
}
