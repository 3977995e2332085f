using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// The fields and the plain state of the e-mail view model that its other pieces use.
    /// </summary>
    internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        #region Services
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
        private readonly BackgroundWorker _backgroundWorker;
        private readonly INavigationPanelVM _navigationPanelVM;
        private readonly IManageLicence _manageLicence;
        private readonly IManageSynchronizationData _manageSynchronizationData;
        #endregion

        #region Commands
        private readonly Lazy<ICommand> _acountsSettingsCommand;
        private readonly Lazy<ICommand> _addAcceptanceCriteriaCommand;
        private readonly Lazy<ICommand> _addNewEmailFolderCommand;
        private readonly Lazy<ICommand> _addNewEmailTaskCommand;
        private readonly Lazy<ICommand> _addSaveTaskFilterCommand;
        private readonly Lazy<ICommand> _archivButtonCommand;
        private readonly Lazy<ICommand> _autoreplaySettingsCommand;
        private readonly Lazy<ICommand> _cancelAcceptanceCriteriaCommand;
        private readonly Lazy<ICommand> _cancelDocumentCommand;
        private readonly Lazy<ICommand> _cancelEmailCommand;
        private readonly Lazy<ICommand> _changeFocusButtonCommand;
        private readonly Lazy<ICommand> _closeStateCommand;
        private readonly Lazy<ICommand> _closeStateFilterCommand;
        private readonly Lazy<ICommand> _closeTaskCommand;
        private readonly Lazy<ICommand> _contactsButtonCommand;
        private readonly Lazy<ICommand> _copyAllDocumentCommand;
        private readonly Lazy<ICommand> _copyDocumentCommand;
        private readonly Lazy<ICommand> _createCalendarMeetingFromEmailCommand;
        private readonly Lazy<ICommand> _createNewEmailTaskCommand;
        private readonly Lazy<ICommand> _deleteAcceptanceCriteriaCommand;
        private readonly Lazy<ICommand> _deleteAllSelectedEmailsCommand;
        private readonly Lazy<ICommand> _deleteDocumentItemCommand;
        private readonly Lazy<ICommand> _deleteEmailCommand;
        private readonly Lazy<ICommand> _deleteTaskFilterCommand;
        private readonly Lazy<ICommand> _deletedButtonCommand;
        private readonly Lazy<ICommand> _downDocumentItemCommand;
        private readonly Lazy<ICommand> _downloadDocumentCommand;
        private readonly Lazy<ICommand> _draftButtonCommand;
        private readonly Lazy<ICommand> _editEmailFolderCommand;
        private readonly Lazy<ICommand> _emailBCCbuttonCommand;
        private readonly Lazy<ICommand> _emailCCbuttonCommand;
        private readonly Lazy<ICommand> _emailDraftButtonCommand;
        private readonly Lazy<ICommand> _emailHasAttachmentsFilterCommand;
        private readonly Lazy<ICommand> _emailIsReadenFilterButtonCommand;
        private readonly Lazy<ICommand> _emailIsSendOnlyToMeFilterButtonCommand;
        private readonly Lazy<ICommand> _emailIsUnreadenFilterButtonCommand;
        private readonly Lazy<ICommand> _emailPriorityChangedCommand;
        private readonly Lazy<ICommand> _emailPriorityFilterbuttonCommand;
        private readonly Lazy<ICommand> _emailSetPriorityChangedCommand;
        private readonly Lazy<ICommand> _emailsButtonCommand;
        private readonly Lazy<ICommand> _exportAllSelectedEmailsCommand;
        private readonly Lazy<ICommand> _filterCommand;
        private readonly Lazy<ICommand> _findDocumentsCommand;
        private readonly Lazy<ICommand> _firstSignatureCommand;
        private readonly Lazy<ICommand> _generalSettingsCommand;
        private readonly Lazy<ICommand> _importAllSelectedEmailsCommand;
        private readonly Lazy<ICommand> _inWorkStateCommand;
        private readonly Lazy<ICommand> _inWorkStateFilterCommand;
        private readonly Lazy<ICommand> _laterStateCommand;
        private readonly Lazy<ICommand> _laterStateFilterCommand;
        private readonly Lazy<ICommand> _moveEmailToArchivCommand;
        private readonly Lazy<ICommand> _moveEmailToMailsFolderCommand;
        private readonly Lazy<ICommand> _moveEmailToMainFolderCommand;
        private readonly Lazy<ICommand> _moveEmailToSpamCommand;
        private readonly Lazy<ICommand> _notSentButtonCommand;
        private readonly Lazy<ICommand> _openEmailClientInWebBrowserCommand;
        private readonly Lazy<ICommand> _openEmailCommand;
        private readonly Lazy<ICommand> _openStateCommand;
        private readonly Lazy<ICommand> _openStateFilterCommand;
        private readonly Lazy<ICommand> _permissionSettingsCommand;
        private readonly Lazy<ICommand> _printEmailContentCommand;
        private readonly Lazy<ICommand> _refreshEmailsCommand;
        private readonly Lazy<ICommand> _refreshMeetingsCommand;
        private readonly Lazy<ICommand> _responseEmailCommand;
        private readonly Lazy<ICommand> _responseEmailForwardCommand;
        private readonly Lazy<ICommand> _responseOneEmailCommand;
        private readonly Lazy<ICommand> _rulesSettingsCommand;
        private readonly Lazy<ICommand> _saveAcceptanceCriteriaCommand;
        private readonly Lazy<ICommand> _saveEmilFolderCommand;
        private readonly Lazy<ICommand> _secondSignatureCommand;
        private readonly Lazy<ICommand> _selectedEmailModelChangedCommand;
        private readonly Lazy<ICommand> _selectedEmailTaskChangedCommand;
        private readonly Lazy<ICommand> _selectedHistoryEmailChangedCommand;
        private readonly Lazy<ICommand> _selectedTreeViewItemClickedCommand;
        private readonly Lazy<ICommand> _sendEmailCommand;
        private readonly Lazy<ICommand> _sendEmailToMyselfCommand;
        private readonly Lazy<ICommand> _sentButtonCommand;
        private readonly Lazy<ICommand> _signatureSettingsCommand;
        private readonly Lazy<ICommand> _spamButtonCommand;
        private readonly Lazy<ICommand> _switchEmailReadUnreadtCommand;
        private readonly Lazy<ICommand> _switchTasksSortCommand;
        private readonly Lazy<ICommand> _upDocumentItemCommand;
        private readonly Lazy<ICommand> _visitscardsSettingsCommand;
        private readonly Lazy<ICommand> _writeNewEmailCommand;
        #endregion

        #region Fields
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
        private ObservableCollection<EmailMessageModel> _listWithEmailMessageModels = new ObservableCollection<EmailMessageModel>();
        private ObservableCollection<EnumEnumerationMember> _numberCommonKeyTypesWithNull;
        private EmailAccountSignature _selectedEmailAccountSignature;
        private EnumEnumerationMember _selectedUserBinderListItem;
        private List<EnumEnumerationMember> _userEmailAccountsList = new List<EnumEnumerationMember>();
        private List<EnumEnumerationMember> _userFromEmailAccountsList = new List<EnumEnumerationMember>();
        private List<EnumEnumerationMember> _userProjectList;
        private TreeView _treeViewEmailFolders;
        private User _userLocalCache;
        private User _currentLoggedUser;
        private EmailAccount _selectedUserEmailAccount;
        private EmailAccount _selectedFromEmailAccount;
        private EmailFolderModel _currentEmailFolderModel;
        private EmailMessageModel _currentEmailMessageModel;
        private int _progressBarValue;
        #endregion

        #region State of the buttons and panels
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
