/*
 * Builds the calendar panel's view model and holds the helpers its commands use. The constructor
 * stores the injected services and subscribes the object for synchronization notices. It then
 * loads the logged-in user, that user's settings and the full user list. Next it creates the
 * commands as lazily built relays and runs the section initializers in a fixed order. The helper
 * methods test time overlaps for free-time and room-capacity checks, rebuild the task-relation and
 * attachment lists of CurrentMeetingModel, toggle or cycle flags on CurrentEmailFilter, and export
 * the listed meetings to a text file.
 */
using Autofac;
using GalaSoft.MvvmLight.Command;
using HtmlAgilityPack;
using MimeKit;
using MvvmDialogs;
using OpenPop.Mime;
using OpenPop.Mime.Header;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Email;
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
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowsInput;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {

        /// <summary>
        /// Any exception inside the try stops the remaining steps and is only logged as a warning.
        /// The constructor still returns, with whatever was set up before the failing step.
        /// </summary>
        public CalendarVM(
            IApplicationAgent applicationAgent,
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
            IComponentContext container,
            IManageLicence manageLicence,
            IManageDatabaseMeetingContext manageDatabaseMeetingContext) : base(applicationAgent, manageObservableObject)
        {
            try
            {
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
                // Only created here. Nothing in this constructor wires handlers to it or starts
                // it.
                _backgroundWorker = new BackgroundWorker();
                _navigationPanelVM = navigationPanelVM;
                _manageLicence = manageLicence;
                _manageDatabaseMeetingContext = manageDatabaseMeetingContext;
                CurrentEmailFilter = new MeetingFilter();
                _synchronisationIsAllowed = true;
                ProgressBarValue = 20;
                _manageSynchronizationData = manageSynchronizationData;
                // Registers this object as an observer of synchronization data. This happens
                // before the user lookup, so the registration stays in place even if a later step
                // throws.
                _manageSynchronizationData.Subscribe(this);
                // CurrentUserID.Value throws InvalidOperationException when no user ID is set. The
                // catch below then ends construction with a warning.
                CurrentLoggedUser = _manageDatabaseMeetingContext.GetUser(_applicationAgent.CurrentUserID.Value);
                // Settings read once here. They feed the button states and the cache and download
                // paths further down.
                UserSettings _userSettings = CurrentLoggedUser.GetUserSettings();
                // The Lazy wrappers build each relay command only on first access to Value. Every
                // command here uses "() => true" as its can-execute test, so the UI never greys
                // them out. Whether an action applies is left to its handler.
                _addNewMeetingCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnAddNewMeetingCommandExecute, () => true));
                _sendEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSendEmailCommandExecute, () => true));
                _permissionSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnPermissionSettingsCommandExecute, () => true));
                _refreshMeetingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RefreshMeetingsCommandExecute, () => true));
                _switchTasksSortCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SwitchTasksSortCommandExecute, () => true));
                _filterCommand = new Lazy<ICommand>(() => new RelayCommand(FilterCommandExecute, () => true));
                _findDocumentsCommand = new Lazy<ICommand>(() => new RelayCommand(FindMeetingsCommandExecute, () => true));
                _lockUnlockDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LockUnlockDocumentCommandExecute, () => true));
                _remoteMeetingCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RemoteMeetingCommandExecute, () => true));
                _meetingDecisionTypeInProgressCommand = new Lazy<ICommand>(() => new RelayCommand(OnMeetingDecisionTypeInProgressCommandExecute, () => true));
                _meetingDecisionTypeDeclinedCommand = new Lazy<ICommand>(() => new RelayCommand(OnMeetingDecisionTypeDeclinedCommandExecute, () => true));
                _meetingDecisionTypeAcceptedCommand = new Lazy<ICommand>(() => new RelayCommand(OnMeetingDecisionTypeAcceptedCommandExecute, () => true));
                _meetingDecisionTypeAcceptedFilterCommand = new Lazy<ICommand>(() => new RelayCommand(OnMeetingDecisionTypeAcceptedFilterCommandExecute, () => true));
                _meetingDecisionTypeHistoryFilterCommand = new Lazy<ICommand>(() => new RelayCommand(OnMeetingDecisionTypeHistoryFilterCommandExecute, () => true));
                _meetingDecisionTypeDeclinedFilterCommand = new Lazy<ICommand>(() => new RelayCommand(OnMeetingDecisionTypeDeclinedFilterCommandExecute, () => true));
                _meetingHasAttachmentsFilterCommand = new Lazy<ICommand>(() => new RelayCommand(OnEmailHasAttachmentsFilterCommandExecute, () => true));
                _meetingIsSendOnlyToMeFilterButtonCommand = new Lazy<ICommand>(() => new RelayCommand(OnMeetingIsSendOnlyToMeFilterButtonCommandExecute, () => true));
                _meetingSetPriorityChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EmailSetPriorityChangedCommandExecute, () => true));
                _meetingPriorityFilterbuttonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EmailPriorityFilterbuttonCommandExecute, () => true));
                _meetingIsPrivateFilterButtonCommand = new Lazy<ICommand>(() => new RelayCommand(OnMeetingIsPrivateFilterButtonCommandExecute, () => true));
                _selectedUserIsOrganizerFilterButtonCommand = new Lazy<ICommand>(() => new RelayCommand(OnSelectedUserIsOrganizerFilterButtonCommandExecute, () => true));
                IsFilterButtonEnabled = false;
                IsRefreshMeetingsAlarmOn = false;
                // Blocks until the async user query finishes, because .Result is used. A failed
                // query surfaces as an AggregateException, which the catch below logs. This must
                // run before the next line, which builds the birthday text from this cache.
                _usersFromdatabaseCache = _manageDatabaseMeetingContext.GetUsersAsync(false).Result.ToList();
                InitializeAllCelebretiansPersonsBirthdayEtcString();
                InitializeCalendarAttachmentPartialConstructor();
                InitializeCalendarFindContactsPartialConstructor();
                // The three toggles of the meeting view start as the user last left them in their
                // settings.
                IsButtonMeetingEmailsToActive = _userSettings.IsButtonMeetingEmailsActive;
                IsButtonMeetingLocationActive = _userSettings.IsButtonMeetingLocationActive;
                IsMeetingAttachmentAreaActive = _userSettings.IsMeetingAttachmentAreaActive;
                _meetingGuestsToButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnMeetingGuestsToButtonCommandExecute, () => true));
                // The location button is bound to the handler named
                // OnEmailBCCbuttonCommandExecute.
                _meetingLocationButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEmailBCCbuttonCommandExecute, () => true));
                _businessTravelsButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnBusinessTravelsButtonCommandExecute, () => true));
                _contactsButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnContactsButtonCommandExecute, () => true));
                _notesButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnNotesButtonCommandExecute, () => true));
                _calendarViewButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCalendarViewButtonCommandExecute, () => true));
                _roomsButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnRoomsButtonCommandExecute, () => true));
                InitializeRepeatMeetingTypes();
                _generalSettingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnGeneralSettingsButtonCommandExecute, () => true));
                _showCalendarPlanningViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnGoToCalendarPlanningViewCommandExecute, () => true));
                _selectCurrentDayForCurrenMeetingsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectCurrentDayForCurrenMeetingsCommandExecute, () => true));
                _acceptMeetingCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnAcceptMeetingCommandExecute, () => true));
                _rejectMeetingCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnRejectMeetingCommandExecute, () => true));
                _noMeetingReminderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnNoMeetingReminderCommandExecute, () => true));
                String calendarCachePath_ = null;
                String calendarDownloadPath_ = null;
                calendarCachePath_ = _userSettings.CalendarCachePath;
                calendarDownloadPath_ = _userSettings.CalendarDownloadPath;
                // An empty or missing setting falls back to the user's Personal (documents)
                // folder. The download path below follows the same rule.
                if (!String.IsNullOrEmpty(calendarCachePath_))
                {
                    CachePath = calendarCachePath_;
                }
                else
                {
                    CachePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal).ToString();
                }
                if (!String.IsNullOrEmpty(calendarDownloadPath_))
                {
                    DownloadPath = calendarDownloadPath_;
                }
                else
                {
                    DownloadPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal).ToString();
                }
                _selectedMeetingModelChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedMeetingModelChangedCommandExecute, () => true));
                _selectedRightMeetingModelChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedRightColumnMeetingModelChangedCommandExecute, () => true));
                InitializeEmailAccounts(CurrentLoggedUser);
                InitializeDocumentViewerPartialConstructor();
                InitializeEmailFilter();
                InitializeCurrentDayMeetingsFilter();
                InitializeListOfCurrentDayPLusOneMeetingModels();
                // Starts with an empty meeting before any is selected. The members below read its
                // ID, priority, attachments and task relations.
                CurrentMeetingModel = new MeetingModel();
                _copyAllDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyAllAttachmentsCommandExecute, () => true));
                _closeTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CloseTaskCommandExecute, () => true));
                _printEmailContentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnPrintEmailCommandExecute, () => true));
                _copyDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyCommandExecute, () => true));
                _downloadDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDownloadDocumentCommandExecute, () => true));
                _uploadDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnUploadDocumentCommandExecute, () => true));
                _editMeetingCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEditMeetingCommandExecute, () => true));
                // The cancel command and the close-view command (168) run the same handler.
                _cancelEmailCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnButtonCloseMeetingViewCommandExecute, () => true));
                _deleteMeetingCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDeleteMeetingCommandExecute, () => true));
                // Shares its handler with the planning view's own return command (408).
                _returnToCalendarMainViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnReturnToCalendarMainViewFromPlanningCommandExecute, () => true));
                _buttonCloseMeetingViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnButtonCloseMeetingViewCommandExecute, () => true));
                _exportMeetingsToTextFileCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnExportMeetingsToTextFileCommandExecute, () => true));
                _selectedFreeTimeChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedFreeTimeChangedCommandExecute, () => true));
                _goToCalendarViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OngoToCalendarViewChangedCommandExecute, () => true));
                _calendarAddFirstLinkToMeetingDescriptionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCalendarAddFirstLinkToMeetingDescriptionCommandExecute, () => true));
                _calendarAddSecondLinkToMeetingDescriptionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCalendarAddSecondLinkToMeetingDescriptionCommandExecute, () => true));
                _calendarAddThirdLinkToMeetingDescriptionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCalendarAddThirdLinkToMeetingDescriptionCommandExecute, () => true));
                InitializeCalendarViewPartialConstructor();
                InitializeCalendarPlanningViewPartialConstructor();
                // This runs under lock(_lock) while _lock is still the object made by its field
                // initializer. The next step replaces it.
                InitializeCalendarTaskRelationsPartialConstructor();
                _openCalendarCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnOpenCalendarCommandCommandExecute, () => true));
                // From here on, _lock is the application agent's shared lock. Later lock(_lock)
                // sections of this view model therefore exclude every other holder of that same
                // object.
                _lock = _applicationAgent.CommonLock;
                // Last step; it reads the CurrentLoggedUser loaded above.
                InitializeUserCurrentChildrenIfLeader(CurrentLoggedUser);
            }
            catch (Exception exception_)
            {
                _log.Warning("CalendarVM constructor " + exception_.Message, false);
            }
        }
        /// <summary>
        /// Creates the task-relation and task commands, resets their buttons and loads the
        /// user's projects, selecting the first one.
        /// </summary>
        private void InitializeCalendarTaskRelationsPartialConstructor()
        {
            lock (_lock)
            {
                _addTaskRelationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddTaskRelationCommandExecute, () => true));
                _addNewEmailTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddNewEmailTaskCommandExecute, () => true));
                _createNewEmailTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CreateNewEmailTaskCommandExecute, () => true));
                _saveTaskRelationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveTaskRelationCommandExecute, () => true));
                _cancelTaskRelationCommand = new Lazy<ICommand>(() => new RelayCommand(CancelTaskRelationCommandExecute, () => true));
                _deleteTaskRelationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTaskRelationCommandExecute, () => true));
                _selectedEmailTaskChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedEmailTaskChangedChangedCommandExecute, () => true));
                ResetAllActiveTaskRelationButtons();
                InitializeUserProjects(CurrentLoggedUser);
                // FirstOrDefault leaves the selection at its default, with nothing selected, when
                // the user has no projects.
                SelectedUserBinderListItem = UserProjectsList.FirstOrDefault();
            }
        }
        /// <summary>
        /// Set by the attachment selection handler and cleared by the document viewer initializer.
        /// </summary>
        private Models.Attachment.AttachmentEmailModel _selectedAttachmentModel = null;
        private List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Room> _roomsCache = new List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Room>();
        private List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.User> _selectedPlanningUsers = new List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.User>();
        private Boolean _planningViewWasLoaded = false;
        private int _currrentCalendarWeekNumber = 0;
        private Caldaria.WorkOrganizer.CommonLayout.Database.Models.User _selectedCalendarPersonUser = null;
        private List<Int64> _lastSelectedPersons = new List<long>();
        private List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Meeting> _allMeetingsOfSelectedCalendarPersonCache = new List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Meeting>();
        private IList<Caldaria.WorkOrganizer.CommonLayout.Database.Models.FreeDay> _freeDays = new List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.FreeDay>();
        private IList<Caldaria.WorkOrganizer.CommonLayout.Database.Models.FreeDay> _freeDaysTemplate = new List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.FreeDay>();
        private CalendarPlanningViewPartialUC calendarPlanningViewPartialUC = null;
        /// <summary>
        /// Users read once in the constructor. The birthday text is computed from this list, not
        /// from a fresh query.
        /// </summary>
        private List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.User> _usersFromdatabaseCache = new List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.User>();
        /// <summary>
        /// Replaced in the constructor by the application agent's common lock. The initial object
        /// guards only what runs before that point.
        /// </summary>
        private System.Object _lock = new object();
        private Boolean _newEmailAutocompleteAddressWasAdded = false;
        private Boolean _newEmailAutocompleteAddressWasAddedGuests = false;
        /// <summary>
        /// Starts null. Handlers that use it, such as the general settings one, need the view to
        /// have set it first.
        /// </summary>
        private CalendarUC _calendarUC = null;
        private Boolean _viewIsLoaded = false;
        private List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Meeting> _userMeetingsCache = new List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Meeting>();
        private List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Meeting> _allMeetingsCache = new List<Caldaria.WorkOrganizer.CommonLayout.Database.Models.Meeting>();
        private CalendarViewPartialUC _calendarViewPartialUC = null;
        /// <summary>
        /// Each Lazy&lt;ICommand&gt; field in this block is assigned in the constructor or in one
        /// of the Initialize methods it calls, unless an earlier step throws.
        /// </summary>
        private Lazy<ICommand> _acceptMeetingCommand;
        private Lazy<ICommand> _addTaskRelationCommand;
        private Lazy<ICommand> _addNewEmailTaskCommand;
        private Lazy<ICommand> _addNewMeetingCommand;
        private Lazy<ICommand> _businessTravelsButtonCommand;
        private Lazy<ICommand> _buttonCloseMeetingViewCommand;
        private Lazy<ICommand> _calendarAddFirstLinkToMeetingDescriptionCommand;
        private Lazy<ICommand> _calendarAddSecondLinkToMeetingDescriptionCommand;
        private Lazy<ICommand> _calendarAddThirdLinkToMeetingDescriptionCommand;
        private CalendarFilter _calendarFilter;
        private string _calendarOwner;
        private string _calendarOwnerToolTip;
        private Lazy<ICommand> _calendarViewButtonCommand;
        private int _calendarWeekNumber;
        private Lazy<ICommand> _cancelTaskRelationCommand;
        private Lazy<ICommand> _cancelEmailCommand;
        private Lazy<ICommand> _closeTaskCommand;
        private Lazy<ICommand> _contactsButtonCommand;
        private Lazy<ICommand> _copyAllDocumentCommand;
        private Lazy<ICommand> _copyDocumentCommand;
        private int _countOfFreeTimeConflicts;
        private Lazy<ICommand> _createNewEmailTaskCommand;
        private CalendarFilter _currentCalendarFilter;
        private DateTime _currentDayDateFilter;
        private MeetingFilter _currentEmailFilter;
        private CalendarTaskRelationModel _currentEmailTaskRelationModel;
        private DateTime _currentPlanningDate;
        private Lazy<ICommand> _deleteTaskRelationCommand;
        private Lazy<ICommand> _deleteMeetingCommand;
        private Lazy<ICommand> _downloadDocumentCommand;
        private Lazy<ICommand> _editMeetingCommand;
        private Lazy<ICommand> _exportMeetingsToTextFileCommand;
        private Lazy<ICommand> _filterCommand;
        private string _findCalendarPerson;
        private Lazy<ICommand> _findDocumentsCommand;
        private DateTime _fromRangeDate;
        private Lazy<ICommand> _generalSettingsCommand;
        private Lazy<ICommand> _goToCalendarDayViewFromPlanningViewCommand;
        private Lazy<ICommand> _goToCalendarViewCommand;
        private bool _isAddTaskRelationButtonEnabled;
        private bool _isAddMeetingViewActive;
        private bool _isAddNewEmailTaskButtonEnabled;
        private bool _isButtonCalendarPlanningViewActive;
        private bool _isButtonCalendarViewActive;
        private bool _isButtonContactsSettingsActive;
        private bool _isButtonNotesSettingsActive;
        private bool _isButtonPermissionsSettingsActive;
        private bool _isButtonRoomsSettingsActive;
        private bool _isCountOfFreeTimeConflictsControlVisible;
        private bool _isEditTaskRelationButtonEnabled;
        private bool _isEditMeetingViewActive;
        private bool _isFilterCalendaPersonsButtonEnabled;
        private bool _isMeetingAttachmentAreaActive;
        private bool _isMyCalendarShown;
        private bool _isProgressBarVisible;
        private bool _isSaveFilterButtonEnabled;
        private bool _isShowMeetingViewActive;
        private bool _leftColumnMeetingmodelWasSelected;
        private System.Collections.ObjectModel.ObservableCollection<MeetingModel> _listOfCurrentDayMeetingModels;
        private Lazy<ICommand> _lockUnlockDocumentCommand;
        private int _maximalCountOfFreeTimeConflicts;
        private Lazy<ICommand> _meetingDecisionTypeAcceptedCommand;
        private Lazy<ICommand> _meetingDecisionTypeAcceptedFilterCommand;
        private Lazy<ICommand> _meetingDecisionTypeDeclinedCommand;
        private Lazy<ICommand> _meetingDecisionTypeDeclinedFilterCommand;
        private Lazy<ICommand> _meetingDecisionTypeHistoryFilterCommand;
        private Lazy<ICommand> _meetingDecisionTypeInProgressCommand;
        private Lazy<ICommand> _meetingGuestsToButtonCommand;
        private string _meetingGuestsToolTip;
        private Lazy<ICommand> _meetingHasAttachmentsFilterCommand;
        private Lazy<ICommand> _meetingIsPrivateFilterButtonCommand;
        private Lazy<ICommand> _meetingIsSendOnlyToMeFilterButtonCommand;
        private Lazy<ICommand> _meetingLocationButtonCommand;
        private Lazy<ICommand> _meetingPriorityFilterbuttonCommand;
        private Lazy<ICommand> _meetingSetPriorityChangedCommand;
        private Lazy<ICommand> _noMeetingReminderCommand;
        private Lazy<ICommand> _notesButtonCommand;
        private Lazy<ICommand> _openCalendarCommand;
        private Lazy<ICommand> _permissionSettingsCommand;
        private Lazy<ICommand> _printEmailContentCommand;
        private double _progressBarValue;
        private Lazy<ICommand> _refreshMeetingsCommand;
        private Lazy<ICommand> _rejectMeetingCommand;
        private Lazy<ICommand> _remoteMeetingCommand;
        private Lazy<ICommand> _returnToCalendarMainViewCommand;
        private Lazy<ICommand> _returnToCalendarMainViewFromPlanningCommand;
        private bool _rightColumnMeetingmodelWasSelected;
        private Lazy<ICommand> _roomsButtonCommand;
        private Lazy<ICommand> _saveTaskRelationCommand;
        private Lazy<ICommand> _selectCurrentDayForCurrenMeetingsCommand;
        private DateTime _selectaedDate;
        private Caldaria.WorkOrganizer.CommonLayout.Database.Models.User _selectedCalendarUser;
        private ContactModel _selectedCalendarPerson;
        private Lazy<ICommand> _selectedMeetingModelChangedCommand;
        private Lazy<ICommand> _selectedEmailTaskChangedCommand;
        private Lazy<ICommand> _selectedFreeTimeChangedCommand;
        private Lazy<ICommand> _selectedRightMeetingModelChangedCommand;
        private EnumEnumerationMember _selectedUserEmailAccount;
        private Lazy<ICommand> _selectedUserIsOrganizerFilterButtonCommand;
        private Lazy<ICommand> _sendEmailCommand;
        private Lazy<ICommand> _showCalendarPlanningViewCommand;
        private double _sliderValue;
        private int _startHour;
        private Lazy<ICommand> _switchTasksSortCommand;
        private DateTime _toRangeDate;
        private Lazy<ICommand> _uploadDocumentCommand;
        private List<EnumEnumerationMember> _userEmailAccountsList;
        private IApplicationAgent _applicationAgent;
        private ILog _log;
        private IComponentContext _container;
        private IDialogService _dialogService;
        private IManageAlarm _manageAlarm;
        private INavigationPanelVM _navigationPanelVM;
        private INavigationManager _navigationManager;
        private IManagePermissions _managePermissions;
        private ICommandPanelBinderVM _commandPanelBinderVM;
        private IManageProcess _manageProcess;
        private IManageEmailClient _manageEmailClient;
        private IManageLicence _manageLicence;
        private IManageDatabaseMeetingContext _manageDatabaseMeetingContext;
        private IManageSynchronizationData _manageSynchronizationData;
        private BackgroundWorker _backgroundWorker;
        private Lazy<ICommand> _addSaveCalendarFilterCommand;
        private Lazy<ICommand> _deleteCalendarFilterCommand;
        private Lazy<ICommand> _filterCalendarPersonCommand;
        private Lazy<ICommand> _goToCalendarDayViewCommand;
        private Lazy<ICommand> _goToCalendarPlanningViewCommand;
        private Lazy<ICommand> _goToCurrentWeekViewCommand;
        private Lazy<ICommand> _goToMyCalendarViewCommand;
        private Lazy<ICommand> _selectCalendarPersonCommand;
        private Lazy<ICommand> _selectedCalendarPersonChangedCommand;
        private Lazy<ICommand> _unselectCalendarPersonCommand;
        private Lazy<ICommand> _findCalendarPersons;
        private System.Collections.ObjectModel.ObservableCollection<EnumEnumerationMember> _calendarFilters;
        private System.Collections.ObjectModel.ObservableCollection<ContactModel> _calendarPersons;
        private List<string> _emailAutocompleteList;
        private List<string> _emailAutocompleteListGuests;
        private System.Collections.ObjectModel.ObservableCollection<CalendarTaskRelationModel> _emailTaskRelationModels;
        private System.Collections.ObjectModel.ObservableCollection<MeetingModel> _listOfCalendarPersonMeetingModels;
        private System.Collections.ObjectModel.ObservableCollection<MeetingModel> _listOfCurrentDayPLusOneMeetingModels;
        private System.Collections.ObjectModel.ObservableCollection<GuestRoomModel> _listOfFGuestRoomModels;
        private System.Collections.ObjectModel.ObservableCollection<FindFreeTimeModel> _listOfFindFreeTimeModels;
        private System.Collections.ObjectModel.ObservableCollection<GuestModel> _listOfGuestsOfCurrentMeetingModels;
        private System.Collections.ObjectModel.ObservableCollection<CalendarDayModel> _listOfPlanningCalendarDaysModels;
        private System.Collections.ObjectModel.ObservableCollection<CalendarDayModel> _listOfUserCalendarDaysModels;
        private System.Collections.ObjectModel.ObservableCollection<MeetingModel> _listWithMeetingModels;
        private System.Collections.ObjectModel.ObservableCollection<EnumEnumerationMember> _repeaMeetingTypes;
        private Caldaria.WorkOrganizer.CommonLayout.Database.Models.User _userLocalCache;
        private List<EnumEnumerationMember> _userProjectList;
        private EnumEnumerationMember _selectedUserBinderListItem;
        private Point _dragStartPoint;
        private bool _isRefreshMeetingsAlarmOn;
        /// <summary>
        /// Starts as an empty string, so bindings read "" rather than null before the birthday text
        /// is computed.
        /// </summary>
        private string _allCelebretiansPersonsBirthdayEtcString = "";
        /// <summary>
        /// Empty until the constructor's last step fills it from the teams the user leads.
        /// </summary>
        private List<EnumEnumerationMember> _userCurrentChildrenIfLeader = new List<EnumEnumerationMember>();

        #region Members the pieces call

        /// <summary>
        /// The calendar view's commands: day, week and own-calendar navigation, the calendar persons
        /// list and its filters, and the way to the planning view; and the filter whose name the
        /// view edits before saving the selected persons under it.
        /// </summary>
        private void InitializeCalendarViewPartialConstructor()
        {
            _goToCalendarDayViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OngoToCalendarDayViewChangedCommandExecute, () => true));
            _goToMyCalendarViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnGoToMyCalendarViewCommandExecute, () => true));
            _goToCurrentWeekViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnGoToCurrentWeekViewCommandExecute, () => true));
            _goToCalendarPlanningViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnGoToCalendarPlanningViewCommandExecute, () => true));
            _findCalendarPersons = new Lazy<ICommand>(() => new RelayCommand(FindCalendarPersonsCommandExecute, () => true));
            _filterCalendarPersonCommand = new Lazy<ICommand>(() => new RelayCommand(FilterCalendarPersonsCommandExecute, () => true));
            _selectCalendarPersonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectCalendarPersonCommandExecute, () => true));
            _unselectCalendarPersonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnUnselectCalendarPersonCommandExecute, () => true));
            _selectedCalendarPersonChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedCalendarPersonChangedCommandExecute, () => true));
            _addSaveCalendarFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSaveTaskFilterCommandExecute, () => true));
            _deleteCalendarFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTaskFilterCommandExecute, () => true));
            CalendarFilter = new CalendarFilter();
        }

        /// <summary>
        /// Creates the planning view's two commands: one to a calendar day view and one back to the
        /// main calendar view.
        /// </summary>
        private void InitializeCalendarPlanningViewPartialConstructor()
        {
            _goToCalendarDayViewFromPlanningViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnToCalendarDayViewFromPlanningViewCommanddExecute, () => true));
            _returnToCalendarMainViewFromPlanningCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnReturnToCalendarMainViewFromPlanningCommandExecute, () => true));
        }

        /// <summary>
        /// Every type and visibility filter of the contact list starts on, so all contacts and
        /// rooms are listed until the user narrows them.
        /// </summary>
        private void InitializeCalendarFindContactsPartialConstructor()
        {
            CurrentEmailContactFilter = new EmailContactFilter
            {
                IsEmailFilterOnlyPersonnActive = true,
                IsEmailFilterOnlyGroupActive = true,
                IsPublicFilterActive = true,
                IsPrivateFilterActive = true,
                IsParallelFilterActive = true,
                IsNotParallelFilterActive = true
            };
        }

        /// <summary>
        /// Empties the meeting's attachment list and the current document's attachment list, so no
        /// attachments show before a meeting is loaded.
        /// </summary>
        private void InitializeCalendarAttachmentPartialConstructor()
        {
            EmailAttachmentModels.Clear();
            AtachmentModelsOfCurrentDocument.Clear();
        }

        /// <summary>
        /// Starts with no attachment chosen or shown and with the document viewer disabled.
        /// </summary>
        private void InitializeDocumentViewerPartialConstructor()
        {
            _selectedAttachmentModel = null;
            CurrentAttachementToShow = null;
            IsDocumentViewerEnabled = false;
        }

        /// <summary>
        /// Members of the teams the user leads; their presence type stays visible to the user.
        /// </summary>
        private void InitializeUserCurrentChildrenIfLeader(User user)
        {
            // A null user or one who leads no team gives an empty list. Distinct drops repeats of
            // the same member object. For example, teams {a, b} and {b, c} yield a, b and c once
            // each. Each entry shows "FirstName LastName" and carries the member itself as Value.
            _userCurrentChildrenIfLeader = (user?.TeamLeaderInTeams ?? new List<Team>())
                .SelectMany(t => t.Members).Distinct()
                .Select(x => new EnumEnumerationMember { ID = x.ID, Description = x.FirstName + " " + x.LastName, Value = x })
                .ToList();
        }

        /// <summary>
        /// Builds the text of users to be congratulated today. A user is listed when they allowed
        /// it (InformaAboutMyBirthday) and the date part of BirthadayDate equals DateTime.Today.
        /// </summary>
        private void InitializeAllCelebretiansPersonsBirthdayEtcString()
        {
            string result = "";

            var itemsWhereBirthday = _usersFromdatabaseCache.Where(x => x.InformaAboutMyBirthday && x.BirthadayDate.Date == DateTime.Today.Date).ToList();
            // One "LastName FirstName" line per match, each ended by a newline. Two matches give
            // "L1 F1⏎L2 F2⏎", and the Trim below removes the final newline. With no match the text
            // stays "".
            itemsWhereBirthday.ForEach(x => result += x.LastName + " " + x.FirstName + System.Environment.NewLine);

            AllCelebretiansPersonsBirthdayEtcString = result.Trim();
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public string AllCelebretiansPersonsBirthdayEtcString
        {
            get
            {
                return _allCelebretiansPersonsBirthdayEtcString;
            }
            set
            {
                _allCelebretiansPersonsBirthdayEtcString = value;
                OnPropertyChanged(nameof(AllCelebretiansPersonsBirthdayEtcString));
            }
        }

        /// <summary>
        /// Free when no meeting of the list overlaps the time from-to; meetings that only touch it
        /// (one ends when the other starts) do not overlap.
        /// </summary>
        private bool IsFreeRoomOrGuest(DateTime from, DateTime to, List<Meeting> meetings)
        {
            // Example with a meeting from 10:00 to 11:00. Asking 11:00–12:00 gives From (10:00) <
            // 12:00 true but To (11:00) > 11:00 false, so the slot is free. Asking 10:30–11:30
            // makes both tests true, so it is busy. An empty list is always free.
            return !meetings.Any(m => m.From < to && m.To > from);
        }

        /// <summary>
        /// The guests of the meetings overlapping from-to who have not declined: the places of a
        /// shared room already taken at that time.
        /// </summary>
        private int CalculateUserCapacityOfRoom(DateTime from, DateTime to, List<Meeting> meetings)
        {
            // Example: two overlapping meetings, one with three guests of whom one declined and
            // one with two guests, give 2 + 2 = 4. Guests with any other decision, including
            // undecided ones, are counted. No overlap gives 0.
            return meetings.Where(m => m.From < to && m.To > from)
                .Sum(m => m.Guestsss.Count(g => g.DecisionType != MeetingDecisionType.Declined));
        }

        /// <summary>
        /// The selected calendar user's other meetings that they accepted and that are not
        /// removed: the ones a newly accepted meeting can conflict with.
        /// </summary>
        private bool IsOtherMeetingAcceptedBySelectedUser(Meeting meeting)
        {
            // The ID test keeps the current meeting from conflicting with itself.
            // SelectedCalendarUser must be set, because its ID is read for every guest.
            return meeting.ID != CurrentMeetingModel.ID && meeting.MessageType != MeetingMessageType.Removed
                && meeting.Guestsss.Any(g => g.UserID == SelectedCalendarUser.ID && g.DecisionType == MeetingDecisionType.Accepted);
        }

        /// <summary>
        /// Sets IsAddMeAsGastButtonActive when the selected calendar user already appears in the
        /// meeting's To list. The token is "Last.First_ID" with spaces in the names turned into
        /// dots; for last name "A B", first name "C" and ID 7 it is "A.B.C_7". The To list is split
        /// on spaces and semicolons. A null list counts as empty, so the button is then off.
        /// </summary>
        private void RefreshAddMeAsGuestButton()
        {
            var guestName = $"{SelectedCalendarUser.LastName.Replace(" ", ".")}.{SelectedCalendarUser.FirstName.Replace(" ", ".")}_{SelectedCalendarUser.ID}".Trim();
            IsAddMeAsGastButtonActive = (CurrentMeetingModel.ToListString ?? "").Split(' ', ';').Any(x => x.Trim() == guestName);
        }

        /// <summary>
        /// Rebuilds the task relation list from the current meeting's relations.
        /// </summary>
        private void InitializeTaskRelationModels()
        {
            // A new collection replaces the old one instead of being cleared. PropertyChanged is
            // raised so bindings pick up the new instance. Null relations give an empty list.
            _emailTaskRelationModels = new System.Collections.ObjectModel.ObservableCollection<CalendarTaskRelationModel>(
                (CurrentMeetingModel.TaskRelations ?? new List<TaskRelationOfMeeting>())
                .Select(x => new CalendarTaskRelationModel { TaskID = x.TaskID, TaskName = x.TaskName }));
            OnPropertyChanged(nameof(EmailTaskRelationModels));
        }

        /// <summary>
        /// The stored attachments of the current meeting, each with its full path in the meeting's
        /// attachment folder.
        /// </summary>
        private void InitializeAtachmentModelsOfCurrentDocument()
        {
            // Cleared first so that reloading the same or another meeting does not append
            // duplicates.
            AtachmentModelsOfCurrentDocument.Clear();
            foreach (var attachment in CurrentMeetingModel.Attachments ?? new List<AttachmentMeeting>())
            {
                var attachmentModel = new AttachmentEmailModel { ID = attachment.ID, Name = attachment.Name, FileType = attachment.FileType, Path = attachment.Path };
                // May be null when the meeting folder or the stored path is missing, as the helper
                // below returns null then.
                attachmentModel.AbsolutePath = GetAbsolutePathToEmailAttachmentDocumentViewer(CurrentMeetingModel, attachmentModel);
                AtachmentModelsOfCurrentDocument.Add(attachmentModel);
            }
            OnPropertyChanged(nameof(AtachmentModelsOfCurrentDocument));
        }

        /// <summary>
        /// The attachment's path (a GUID file name) inside the meeting's attachment folder, or null
        /// when the meeting folder cannot be had.
        /// </summary>
        private string GetAbsolutePathToEmailAttachmentDocumentViewer(MeetingModel meetingModel, AttachmentEmailModel attachment)
        {
            var pathMeetingDirName = GetPathToCalendarMeetingDirectory(_applicationAgent.PathToCalendarMeetingMainDirectoryName(""), meetingModel.ID);
            // Null when the meeting has no folder or when the attachment, or its stored Path, is
            // null or empty.
            if (pathMeetingDirName == null || string.IsNullOrEmpty(attachment?.Path)) return null;

            // Path.Combine returns attachment.Path alone when that path is rooted; otherwise it is
            // joined under the meeting folder's attachment subfolder.
            return System.IO.Path.Combine(pathMeetingDirName, CommonLayout.Constants.Constants.CALENDARMEETINGS_FOLDER_ATTACHMENTS, attachment.Path);
        }

        private void OnSelectedAttachmentOfCurrentDocumentChangedCommandExecute(object obj)
        {
            // A parameter that is not an AttachmentEmailModel yields null, which clears the shown
            // attachment.
            _selectedAttachmentModel = obj as AttachmentEmailModel;
            CurrentAttachementToShow = _selectedAttachmentModel;
            // Dropping Mouse.OverrideCursor restores the normal cursor after any application-wide
            // override, such as a wait cursor. The handlers below end the same way.
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The contacts and rooms for the meeting's guests and location: the address lists offered
        /// while typing are built again from the selected calendar user's stored lists.
        /// </summary>
        private void FindEmailContactsRooms()
        {
            EmailAutocompleteList = GetEmailAutocompleteList();
            // The change is announced here whether or not the property setter already does so. The
            // same applies to the guest list below.
            OnPropertyChanged(nameof(EmailAutocompleteList));
            EmailAutocompleteListGuests = GetEmailAutocompleteListGuests();
            OnPropertyChanged(nameof(EmailAutocompleteListGuests));
        }

        /// <summary>
        /// Turns every toggle button off and shows the calendar's main content. Both the close and
        /// the cancel commands run this.
        /// </summary>
        private void OnButtonCloseMeetingViewCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsCalendarMainContentActive = true;
            Mouse.OverrideCursor = null;
        }

        private void OnGeneralSettingsButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonGeneralSettingsActive = true;
            // Stays null when no container was injected, and the settings control is then built
            // with a null view model.
            ICalendarGeneralSettingsVM centralHubVmNew = null;

            if (_container != null)
            {
                // Autofac resolves the settings view model, creating whatever its registration
                // dictates.
                centralHubVmNew = _container.Resolve<ICalendarGeneralSettingsVM>();
            }

            _calendarUC.MainContentControl.Content = new CalendarGeneralSettingsUC(centralHubVmNew);
        }

        private void OnOpenCalendarCommandCommandExecute(object obj)
        {
            // Every execution opens one more non-modal window sharing this container; nothing
            // tracks or reuses earlier ones.
            var calendarWindow = new Windows.CalendarWindow(_container);
            calendarWindow.Show();
        }

        /// <summary>
        /// Writes the listed meetings, one line each (from, to, subject, location), to a text file
        /// in the download folder.
        /// </summary>
        private void OnExportMeetingsToTextFileCommandExecute(object obj)
        {
            // Each line is tab-separated: From and To in the "g" format (current culture's short
            // date and time), Subject, then BccListString. An empty list writes an empty file.
            var lines = ListWithMeetingModels.Select(x => $"{x.From:g}\t{x.To:g}\t{x.Subject}\t{x.BccListString}");
            // The timestamp is to the second. WriteAllLines overwrites an existing file, so two
            // exports within the same second leave only the second one.
            var fileName = System.IO.Path.Combine(DownloadPath, $"Meetings_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
            System.IO.File.WriteAllLines(fileName, lines);
            _log.Info($"The meetings were exported to {fileName}", true);
        }

        /// <summary>
        /// Each decision-type and flag handler from here on flips one bool of CurrentEmailFilter. A
        /// second click restores the previous state.
        /// </summary>
        private void OnMeetingDecisionTypeInProgressCommandExecute()
        {
            CurrentEmailFilter.IsMeetingDecisionTypeInProgress = !CurrentEmailFilter.IsMeetingDecisionTypeInProgress;
            Mouse.OverrideCursor = null;
        }

        private void OnMeetingDecisionTypeDeclinedCommandExecute()
        {
            CurrentEmailFilter.IsMeetingDecisionTypeDeclined = !CurrentEmailFilter.IsMeetingDecisionTypeDeclined;
            Mouse.OverrideCursor = null;
        }

        private void OnMeetingDecisionTypeAcceptedCommandExecute()
        {
            CurrentEmailFilter.IsMeetingDecisionTypeAccepted = !CurrentEmailFilter.IsMeetingDecisionTypeAccepted;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Switches the attachment filter between off (null) and only meetings with attachments.
        /// </summary>
        private void OnEmailHasAttachmentsFilterCommandExecute()
        {
            // null becomes true and true becomes null; false also becomes null. So the filter only
            // ever moves between "off" and "only with attachments".
            CurrentEmailFilter.HasAttachments = CurrentEmailFilter.HasAttachments == null ? true : (bool?)null;
            Mouse.OverrideCursor = null;
        }

        private void OnMeetingIsSendOnlyToMeFilterButtonCommandExecute()
        {
            CurrentEmailFilter.IsMeetingSendOnlyToMeButtonActive = !CurrentEmailFilter.IsMeetingSendOnlyToMeButtonActive;
            Mouse.OverrideCursor = null;
        }

        private void OnMeetingIsPrivateFilterButtonCommandExecute()
        {
            CurrentEmailFilter.IsPrivateFilter = !CurrentEmailFilter.IsPrivateFilter;
            Mouse.OverrideCursor = null;
        }

        private void OnSelectedUserIsOrganizerFilterButtonCommandExecute()
        {
            CurrentEmailFilter.SelectedUserIsOrganizer = !CurrentEmailFilter.SelectedUserIsOrganizer;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Each click cycles the priority filter None (no filter), High, Low and back to None.
        /// </summary>
        private void EmailPriorityFilterbuttonCommandExecute(object obj)
        {
            // Any value other than None or High, such as Low or VeryHigh, falls to the else branch
            // and resets the filter to None.
            if (CurrentEmailFilter.MeetingPriorityFilter == MeetingPriority.None)
                CurrentEmailFilter.MeetingPriorityFilter = MeetingPriority.High;
            else if (CurrentEmailFilter.MeetingPriorityFilter == MeetingPriority.High)
                CurrentEmailFilter.MeetingPriorityFilter = MeetingPriority.Low;
            else
                CurrentEmailFilter.MeetingPriorityFilter = MeetingPriority.None;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Each click cycles the current meeting's priority Low, High, VeryHigh and back to Low.
        /// </summary>
        private void EmailSetPriorityChangedCommandExecute(object obj)
        {
            // Any priority that is neither Low nor High, including None and VeryHigh, becomes Low.
            // A meeting starting at None therefore goes to Low on the first click.
            if (CurrentMeetingModel.MeetingPriority == MeetingPriority.Low)
                CurrentMeetingModel.MeetingPriority = MeetingPriority.High;
            else if (CurrentMeetingModel.MeetingPriority == MeetingPriority.High)
                CurrentMeetingModel.MeetingPriority = MeetingPriority.VeryHigh;
            else
                CurrentMeetingModel.MeetingPriority = MeetingPriority.Low;
        }

        #endregion
    }
}
