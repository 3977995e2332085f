/*
 * Holds the private state of a WPF view model that derives from BaseMvvmViewModel and serves as
 * both IProjectsMyProjectsVM and IBindersMyBindersVM. The state falls into three groups. Readonly
 * service references (logging, database, permissions, process, alarm, licence, navigation, dialogs
 * and an Autofac component context) can only be assigned during construction. A large set of
 * mutable backing fields holds selections, filters, flags, collections and references to WPF
 * controls. Command slots are held as Lazy<ICommand>, so an ICommand object is only created when
 * its Value is first read. Because the class is partial, any member of the class can read and
 * write all of these fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    #region Projects my Projects ViewModel

    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region Private variable

        /// <summary>
        /// Readonly, so this ILog and the other readonly service fields down to _navigationPanelVM
        /// can only be set in a constructor or field initializer. Each reference then stays the
        /// same for the life of the instance.
        /// </summary>
        private readonly ILog _log;

        /// <summary>
        /// Readonly like _log. Database access for this instance goes through the single
        /// IManageDatabase assigned at construction.
        /// </summary>
        private readonly IManageDatabase _manageDatabase;

        private readonly IApplicationAgent _applicationAgent;

        private readonly INavigationManager _navigationManager;

        /// <summary>
        /// The binder and project command panel view models are both held here as fixed references.
        /// This matches the class implementing both the project and the binder interfaces.
        /// </summary>
        private readonly ICommandPanelBinderVM _commandPanelBinderVM;

        private readonly ICommandPanelProjectVM _commandPanelProjectVM;

        private readonly IManagePermissions _managePermissions;

        private readonly IManageProcess _manageProcess;

        private readonly IManageAlarm _manageAlarm;

        private readonly IManageLicence _manageLicence;

        /// <summary>
        /// An Autofac IComponentContext that can resolve registered components at run time, beyond
        /// those held directly in the fields above. Resolving through it after its owning lifetime
        /// scope has been disposed throws ObjectDisposedException.
        /// </summary>
        private readonly IComponentContext _container;

        /// <summary>
        /// An MvvmDialogs IDialogService. It opens dialogs on behalf of a view model rather than a
        /// window, so dialogs can be shown without this class holding a Window reference.
        /// </summary>
        private readonly IDialogService _dialogService;

        private readonly INavigationPanelVM _navigationPanelVM;

        /// <summary>
        /// From here on the fields are mutable. Until assigned, bool fields are false, int and
        /// double fields are zero, and reference fields are null unless they have an initializer.
        /// </summary>
        private bool _isMyProjectsButtonActive;

        private string _cachePath;

        private string _downloadPath;

        /// <summary>
        /// Adding or removing items on an ObservableCollection raises CollectionChanged, which
        /// bound WPF views pick up. Assigning a new collection instance to the field does not raise
        /// that event by itself.
        /// </summary>
        private ObservableCollection<Models.Task.TaskModel> _lastUpdatedDocumentsItemModels;

        /// <summary>
        /// User is written unqualified here and resolved through the using directives. The member
        /// lists further down use Models.User, so values from this list and those lists are
        /// different types and cannot be mixed without conversion.
        /// </summary>
        private List<User> _usersFromDatabase;

        /// <summary>
        /// A List rather than an ObservableCollection, so adding or removing items raises no change
        /// notification. A bound view only sees a change if the list reference itself is replaced
        /// and reported.
        /// </summary>
        private List<EnumEnumerationMember> _userProjectList;

        private EnumEnumerationMember _selectedUserBinderListItem;

        private User _currentLoggedUser;

        /// <summary>
        /// Direct references to WPF TreeView controls. WPF controls have thread affinity, so these
        /// three, and _listView below, may only be touched on the thread that created them,
        /// normally the UI dispatcher thread. Holding them also keeps the controls reachable for as
        /// long as this view model is alive.
        /// </summary>
        private TreeView _helpDeskTreeViewTeams;

        private TreeView _treeViewTasks;

        private TreeView _treeViewTaskStructure;

        private bool _isDeletingDocumentation;

        private bool _isReorderingStructureOfTheDocument;

        private bool _showBinderContent;

        private bool _isDocumentItemClicked;

        private bool _isMyProjectsButtonArrowActive;

        private bool _isAddTaskButtonActive;

        private bool _isEditTaskButtonEnabled;

        /// <summary>
        /// Although the name mentions a document, this field is typed Models.Task.TaskModel, not
        /// Models.Document.DocumentItemModel. It cannot hold a value of the _documentItemModel type
        /// that follows.
        /// </summary>
        private Models.Task.TaskModel _currentDocumentItemModel;

        private string _descriptionTask;

        private Models.Document.DocumentItemModel _documentItemModel;

        private ObservableCollection<EnumEnumerationMember> _responsibleDocumentUsers;

        /// <summary>
        /// A reference-typed filter value, so it can be null. The same is true of
        /// _lastUpdatedByFilter. Any code that reads either one has to allow for null.
        /// </summary>
        private User _responsibleDocumentFilter;

        private ObservableCollection<EnumEnumerationMember> _lastDocumentUpdateUsers;

        private User _lastUpdatedByFilter;

        private ObservableCollection<EnumEnumerationMember> _numberCommonKeyTypesWithNullFilter;

        /// <summary>
        /// Nullable, so it can be null in addition to holding any NumberCommonKeyType value. Code
        /// reading it has to check HasValue before using Value.
        /// </summary>
        private NumberCommonKeyType? _numberCommonKeyTypeFilter;

        private ObservableCollection<EnumEnumerationMember> _documentMonths;

        private MonthType _documentMonthFilter;

        /// <summary>
        /// Defaults to false until assigned, unlike the enum-typed month and year filters around
        /// it, whose starting value is their type's default.
        /// </summary>
        private bool _documentIsArchivedFilter;

        private ObservableCollection<EnumEnumerationMember> _documentYears;

        private YearType _documentYearFilter;

        private bool _isFilterButtonEnabled;

        private ObservableCollection<EnumEnumerationMember> _lastMonths;

        private ObservableCollection<Models.User> _publicMembersModels;

        private ObservableCollection<Models.User> _privateMembersModels;

        private ObservableCollection<Models.User> _privateEditorsModels;

        private ObservableCollection<Models.User> _publicEditorsModels;

        /// <summary>
        /// Holds Models.Document.DocumentItemModel items. _selectedDocumentItemModelFromFilter
        /// below is typed Models.Task.TaskModel, so an item taken from this collection cannot be
        /// assigned to it directly.
        /// </summary>
        private ObservableCollection<Models.Document.DocumentItemModel> _filteredDocumentItemModels;

        private Models.Task.TaskModel _selectedDocumentItemModelFromFilter;

        private ObservableCollection<Models.User> _taskWatcherModels;

        private ObservableCollection<Models.User> _ownerModels;

        private ObservableCollection<Models.TaskRelation.TaskRelationModel> _taskRelationModels;

        private ObservableCollection<EnumEnumerationMember> _taskRelationTypes;

        private ObservableCollection<Models.Binder.BinderModel> _projectBinderModels;

        private ObservableCollection<Models.Task.TaskAcceptanceCriteriaModel> _taskAcceptanceCriteriaModels;

        private EnumEnumerationMember _selectedTaskAssigneeUsersList;

        private ObservableCollection<EnumEnumerationMember> _taskTypes;

        private bool _isTaskShowViewActive;

        private ObservableCollection<EnumEnumerationMember> _priorityTypes;

        private ObservableCollection<EnumEnumerationMember> _effortTypes;

        private EnumEnumerationMember _selectedTaskTestedBy;

        private bool _isAddNewTaskButtonActive;

        private bool _isEditTaskFromTaskViewEnabled;

        private ObservableCollection<EnumEnumerationMember> _notificationShowLevelTypes;

        private ObservableCollection<EnumEnumerationMember> _numberCommonKeyTypesWithNull;

        private ObservableCollection<EnumEnumerationMember> _fontColorsTypes;

        private bool _isDocumentViewerEnabled;

        /// <summary>
        /// Starts as null. _selectedTaskVersions below is created empty by its initializer, so only
        /// the selected dictionary is safe to read before anything is assigned.
        /// </summary>
        private Dictionary<string, object> _taskVersions;

        private bool _refreshSelectedTaskVersions;

        private bool _refreshTaskVersions;

        /// <summary>
        /// Initialized to an empty dictionary, so lookups and Count work on a new instance without
        /// a null check. Dictionary keys are case-sensitive strings under the default comparer.
        /// </summary>
        private Dictionary<string, object> _selectedTaskVersions = new Dictionary<string, object>();

        /// <summary>
        /// Starts as null, while _selectedTaskSprints is created empty. The same split between an
        /// unset and an empty dictionary as the version fields.
        /// </summary>
        private Dictionary<string, object> _taskSprints;

        private bool _refreshTaskSprints;

        private Dictionary<string, object> _selectedTaskSprints = new Dictionary<string, object>();

        private bool _refreshSelectedTaskSprints;

        private bool _taskHasGotCurrentSprint;

        private ObservableCollection<EnumEnumerationMember> _userCurrentChildrenIfLeader;

        private User _userLocalCache;

        private ObservableCollection<EnumEnumerationMember> _projectSprints;

        private ObservableCollection<EnumEnumerationMember> _taskTypesWithNUll;

        private ObservableCollection<EnumEnumerationMember> _projectVersions;

        private bool _isSaveFilterButtonEnabled;

        private bool _assigneeUpsanceTypeIsNotVisible;

        private bool _responsibleTypeIsNotVisible;

        private Models.Task.TaskFilter _currentWorkSpaceFilter;

        private bool _isMyDashboardActive;

        /// <summary>
        /// A double, so it starts at 0.0 until assigned. WPF treats a width of 0.0 as a real zero
        /// width, not as automatic sizing.
        /// </summary>
        private double _widthColumnTasks;

        private bool _isTreeViewActiveListViewInactive;

        private ObservableCollection<EnumEnumerationMember> _workspaceFilters;

        private bool _isMyHelpDeskActive;

        private bool _isMySupportButtonActive;

        private ObservableCollection<EnumEnumerationMember> _taskMainTypes;

        private bool _taskSupportIdeaButtonVisible;

        private ObservableCollection<EnumEnumerationMember> _projectSupportLabels;

        private ObservableCollection<EnumEnumerationMember> _taskAssigneeUsers;

        /// <summary>
        /// A plain List again, with no change notification. This is unlike _taskAssigneeUsers just
        /// above, which is an ObservableCollection.
        /// </summary>
        private List<EnumEnumerationMember> _taskAssigneeUsersList;

        /// <summary>
        /// Starts as null, as do _selectedSupportLabels and the document and attachment version
        /// dictionaries further down. Among the string-keyed dictionaries, only
        /// _selectedTaskVersions and _selectedTaskSprints have initializers.
        /// </summary>
        private Dictionary<string, object> _taskSupportLabels;

        private bool _refreshProjectSupportLabels;

        private bool _refreshSelectedSupportLabels;

        private Dictionary<string, object> _selectedSupportLabels;

        private bool _isMyWorkspaceActive;

        private bool _isMyNotWorkspaceActive;

        private bool _assigneeResponsibleWatcherInFilterVisible;

        private EnumEnumerationMember _selectedTaskAssigneeInViewUsersList;

        private bool _maWorkspaceAndAllProjectSelectedAreNotTogetherSelected;

        private ObservableCollection<Models.SupportLabel.SupportLabelModel> _projectSupportLabelModels;

        private bool _findButtonIsActive;

        private string _findTextBox;

        /// <summary>
        /// Another non-notifying List of EnumEnumerationMember. Changes to its contents are
        /// invisible to bindings unless the list reference is replaced.
        /// </summary>
        private List<EnumEnumerationMember> _taskAssigneeFilterUsersList;

        private ObservableCollection<EnumEnumerationMember> _documentResponsibleUsers2;

        private bool _isMyPlaningButtonActive;

        private bool _isAscendingEnabled;

        private bool _isPlanningViewActive;

        private bool _isPlanningButtonActive;

        /// <summary>
        /// A ProjectSprint reference, null until a sprint is assigned. Code that reads sprint
        /// details from it has to handle the null case.
        /// </summary>
        private ProjectSprint _selectedPlanningSprint;

        private bool _projectPlanningHasGotNextSprint;

        private bool _projectPlanningHasGotCurrentSprint;

        private ObservableCollection<Models.Task.TaskModel> _currentSprintTaskItemModels;

        /// <summary>
        /// Nullable bool, so it has three states: true, false and null. Null is also its starting
        /// value, and a plain truth test on it does not compile without handling null.
        /// </summary>
        private bool? _projectPlanningTaskArePlanned;

        private bool _manuyllySortIsActive;

        /// <summary>
        /// An int count of days, starting at zero. If it is ever used as a divisor before being
        /// assigned, integer division by zero throws DivideByZeroException.
        /// </summary>
        private int _reallyCountOfDaysOfSprint;

        /// <summary>
        /// A double, starting at 0.0. Double division by zero does not throw; it yields Infinity or
        /// NaN, which then flows on silently.
        /// </summary>
        private double _resultMaxEffortOfSprint;

        private double _workTimeProDayMiddle;

        /// <summary>
        /// Models.Sprint.UserSprintModel items in a notifying collection. In-place edits to an
        /// item's own properties raise no CollectionChanged; only adds, removes, moves and
        /// replacements do.
        /// </summary>
        private ObservableCollection<Models.Sprint.UserSprintModel> _userInSelectedSprintModels;

        private string _infoOfSelectedSprintText;

        private ObservableCollection<Models.Task.TaskModel> _currentSprintOpenTaskItemModels;

        private ObservableCollection<Models.Task.TaskModel> _currentSprintInProgressTaskItemModels;

        private ObservableCollection<Models.Task.TaskModel> _currentSprintClosedTaskItemModels;

        /// <summary>
        /// Value-typed PresenceType fields for assignee and responsible. They start at the type's
        /// default value, not at null.
        /// </summary>
        private PresenceType _assigneePresenceType;

        private PresenceType _responsiblePresenceType;

        private string _raportNameForSelectedSprint;

        /// <summary>
        /// Holds Models.Project.ProjectRaportModel items. _selectedProjectRaportModel below has the
        /// same type, so an item from this collection can be assigned to it directly.
        /// </summary>
        private ObservableCollection<Models.Project.ProjectRaportModel> _foundRaportsFilter;

        private string _findRaportTextBox;

        private Models.Project.ProjectRaportModel _selectedProjectRaportModel;

        private bool _isAddAcceptanceCriteriaButtonEnabled;

        private bool _isEditAcceptanceCriteriaButtonEnabled;

        private ObservableCollection<Models.Task.TaskAcceptanceCriteriaModel> _acceptanceCriteriaModels;

        private Models.Task.TaskAcceptanceCriteriaModel _currentAcceptanceCriteriaModel;

        private bool _isAddAttachmentButtonEnabled;

        private bool _isEditAttachmentButtonEnabled;

        private ObservableCollection<Models.Attachment.AttachmentTaskModel> _attachmentModels;

        private Models.Attachment.AttachmentTaskModel _currentAttachmentModel;

        private ObservableCollection<EnumEnumerationMember> _fileTypes;

        private Dictionary<string, object> _documentVersions;

        private Dictionary<string, object> _selectedAttachmentVersions;

        private bool _refreshDocumentVersions;

        private bool _refreshSelectedDocumentVersions;

        private bool _isVisibleForPublicMembers;

        private ObservableCollection<EnumEnumerationMember> _attachmentVersionsWithNull;

        /// <summary>
        /// Another WPF control reference, with the same thread-affinity rule as the TreeView fields
        /// above.
        /// </summary>
        private ListView _listView;

        private ObservableCollection<Models.TaskComment.TaskCommentModel> _documentComments;

        private Models.TaskComment.TaskCommentModel _selectedDocumentCommentModel;

        private bool _documentHasGotNewComments;

        private bool _onlyProjectMembersCanSeeTheComment;

        private bool _onlyProjectInternalUsersCanSeeTheComment;

        private string _absolutePathToAttachmentDocumentViewer;

        private bool _documentViewerIsBusy;

        /// <summary>
        /// A value-typed FileType, paired with the string path fields around it. It starts at its
        /// type's default until assigned.
        /// </summary>
        private FileType _fileTypeOfAttachmentDocumentViewer;

        private string _pathToDocumentCacheDocumentViewer;

        /// <summary>
        /// Verssion is an imported type and is used here as it stands. The field stays null until a
        /// value is assigned.
        /// </summary>
        private Verssion _currentShowAttachmentVerssion;

        private bool _showVersionComboBox;

        private bool _showVersionLabel;

        private ObservableCollection<Models.Attachment.AttachmentTaskModel> _atachmentModelsOfCurrentDocument = new ObservableCollection<Models.Attachment.AttachmentTaskModel>();

        private bool _isDocumentOpenedDirectly;

        private Models.Team.TeamItem _userSelectedTeam;

        private ObservableCollection<Models.Project.ProjectModel> _projectModels;

        private bool _showAttachmentsInHelpDesk;

        private string _starySupportTaskTitle;

        private string _starySupportTaskDescription;

        /// <summary>
        /// A TaskPriority value-typed field beside the two string fields above it, which start as
        /// null.
        /// </summary>
        private TaskPriority _starySupportTaskPriority;

        private ObservableCollection<Models.SupportLabel.SupportLabelModel> _helpDeskSupportLabelModels;

        private Models.Project.ProjectModel _selectedProjectByUser;

        private Models.SupportLabel.SupportLabelModel _selectedSupportByUser;

        private ObservableCollection<Models.Task.TaskModel> _lastUpdatedSupportTaskModels;

        /// <summary>
        /// Holds candidate members as Models.User. It sits next to the commented copy list and the
        /// _findTaskWatcherTextBox string, which starts as null.
        /// </summary>
        private ObservableCollection<Models.User> _watcherCandidateModels;

        /// <summary>
        /// A second member list kept next to _watcherCandidateModels, used together with
        /// _findTaskWatcherTextBox.
        /// </summary>
        private ObservableCollection<Models.User> _watcherCandidateCopyModels;

        private string _findTaskWatcherTextBox;

        private Models.User _selectedTaskWatcherMemberModel;

        private bool _criticalPriorityActive;

        private bool _veryHighPriorityActive;

        /// <summary>
        /// Declared without the leading underscore that its neighbours use, as is lowPriorityActive
        /// below. A search for the _ prefix will not find these two fields.
        /// </summary>
        private bool highPriorityActive;

        private bool lowPriorityActive;

        private bool _isSupportLabelEnabled;

        private string _findSupportTasksTextBox;

        private bool _isSOWAEnabled;

        /// <summary>
        /// A notifying collection of Models.Task.TaskModel. Like the other collections without an
        /// initializer, it is null until assigned.
        /// </summary>
        private ObservableCollection<Models.Task.TaskModel> _foundSupportTasksAfterFilter;

        private bool _isAddTaskRelationButtonEnabled;

        private bool _isEditTaskRelationButtonEnabled;

        private ObservableCollection<Models.TaskRelation.TaskRelationModel> _sortedTaskRelationModels;

        private Models.TaskRelation.TaskRelationModel _currentTaskRelationModel;

        /// <summary>
        /// Typed Models.Document.DocumentItemModel. _selectedLastUpdatedDocumentsItemModel below is
        /// a Models.Task.TaskModel, so the two selected-item fields cannot be assigned to each
        /// other.
        /// </summary>
        private Models.Document.DocumentItemModel _selectedDocumentItemModel;

        private Models.Task.TaskModel _selectedLastUpdatedDocumentsItemModel;

        /// <summary>
        /// Holds Models.Document.DocumentItemModel items.
        /// _selectedLastUpdatedByMeDocumentsItemModel below is typed Models.Task.TaskModel, so an
        /// item from this collection cannot be assigned to it directly.
        /// </summary>
        private ObservableCollection<Models.Document.DocumentItemModel> _lastUpdatedByMeDocumentsItemModels;

        private Models.Task.TaskModel _selectedLastUpdatedByMeDocumentsItemModel;

        private string _historyOfDocument;

        /// <summary>
        /// Static, so there is one value shared by every instance of this class, starting at false.
        /// A change made through one instance is seen by all others, and reads and writes from
        /// different threads are not synchronized by the field itself.
        /// </summary>
        private static bool _initialiseTreeViewIsAllowed;

        private bool _isMyReportActive;

        #endregion Private variable

        #region Command variables

        /// <summary>
        /// From here on the commands are Lazy&lt;ICommand&gt;. The wrapped ICommand is created the
        /// first time Value is read, and later reads return that same object. Readonly slots like
        /// this one can only be set during construction.
        /// </summary>
        private readonly Lazy<ICommand> _findRaportsCommand;

        private readonly Lazy<ICommand> _selectedRaportChangedCommand;

        private readonly Lazy<ICommand> _deleteRaportCommand;

        private readonly Lazy<ICommand> _exportReportsCommand;

        /// <summary>
        /// Not readonly, unlike the four report commands above. This slot can be given a new Lazy
        /// after construction, and code holding the old command object would then keep using the
        /// old one.
        /// </summary>
        private Lazy<ICommand> _addAcceptanceCriteriaCommand;

        private Lazy<ICommand> _cancelAcceptanceCriteriaCommand;

        private Lazy<ICommand> _saveAcceptanceCriteriaCommand;

        private Lazy<ICommand> _deleteAcceptanceCriteriaCommand;

        private Lazy<ICommand> _editAcceptanceCriteriaCommand;

        /// <summary>
        /// The attachment command slots, down to _controlPasteFileExplorerPathCommand, are all
        /// non-readonly and can be replaced after construction.
        /// </summary>
        private Lazy<ICommand> _addAttachmentCommand;

        private Lazy<ICommand> _cancelAttachmentCommand;

        private Lazy<ICommand> _saveAttachmentCommand;

        private Lazy<ICommand> _deleteAttachmentCommand;

        private Lazy<ICommand> _editAttachmentCommand;

        private Lazy<ICommand> _selectAttachmentPathCommand;

        private Lazy<ICommand> _selectAttachmentFileExplorerPathCommand;

        private Lazy<ICommand> _controlPasteFileExplorerPathCommand;

        /// <summary>
        /// The document comment command slots, down to
        /// _onlyInternalUsersEmployeeCanSeeTheCommentCommand, are also non-readonly.
        /// </summary>
        private Lazy<ICommand> _addNewDocumentCommentCommand;

        private Lazy<ICommand> _refreshDocumentCommentsCommand;

        private Lazy<ICommand> _deleteDocumentCommentCommand;

        private Lazy<ICommand> _answerDocumentCommentCommand;

        private Lazy<ICommand> _onlyProjectMembersCanSeeTheCommentCommand;

        private Lazy<ICommand> _onlyInternalUsersEmployeeCanSeeTheCommentCommand;

        private Lazy<ICommand> _findProjectsCommand;

        private Lazy<ICommand> _selectedProjectChangedCommand;

        private Lazy<ICommand> _selectedSupportChangedCommand;

        /// <summary>
        /// The three task watcher commands are readonly, while the four priority commands that
        /// follow are not. Only the priority slots can be reassigned later.
        /// </summary>
        private readonly Lazy<ICommand> _addTaskWatcherCommand;

        private readonly Lazy<ICommand> _deleteTaskWatcherCommand;

        private readonly Lazy<ICommand> _findTaskWatchersCommand;

        private Lazy<ICommand> _lowPriorityCommand;

        private Lazy<ICommand> _highPriorityCommand;

        private Lazy<ICommand> _veryHighPriorityCommand;

        private Lazy<ICommand> _criticalPriorityCommand;

        /// <summary>
        /// Readonly, and placed between the reassignable priority commands and the reassignable
        /// task relation commands that follow.
        /// </summary>
        private readonly Lazy<ICommand> _findSupportTasksCommand;

        private Lazy<ICommand> _addTaskRelationCommand;

        private Lazy<ICommand> _cancelTaskRelationCommand;

        private Lazy<ICommand> _saveTaskRelationCommand;

        private Lazy<ICommand> _deleteTaskRelationCommand;

        private Lazy<ICommand> _editTaskRelationCommand;

        /// <summary>
        /// From this slot through _addRemoveUserFromWatchingTheTaskCommand, all slots are readonly
        /// except _addUserToEditorsCommand, which can be reassigned.
        /// </summary>
        private readonly Lazy<ICommand> _goToProjectsCommand;

        private readonly Lazy<ICommand> _addOrRemoveUserFromBinderCommand;

        private Lazy<ICommand> _addUserToEditorsCommand;

        private readonly Lazy<ICommand> _userFollowsOrUnfollowsBinderCommand;

        private readonly Lazy<ICommand> _addRemoveUserFromWatchingTheTaskCommand;

        /// <summary>
        /// The document commands from here through _copyLinkOfDocumentCommand are all readonly Lazy
        /// slots, fixed once construction ends.
        /// </summary>
        private readonly Lazy<ICommand> _addNewDocumentCommand;

        private readonly Lazy<ICommand> _saveDocumentCommand;

        private readonly Lazy<ICommand> _editDocumentCommand;

        private readonly Lazy<ICommand> _deleteDocumentItemCommand;

        private readonly Lazy<ICommand> _upDocumentItemCommand;

        private readonly Lazy<ICommand> _downDocumentItemCommand;

        private readonly Lazy<ICommand> _lockUnlockDocumentCommand;

        private readonly Lazy<ICommand> _refreshDocumentCommand;

        private readonly Lazy<ICommand> _closeTaskCommand;

        private readonly Lazy<ICommand> _saveRaportOfSelectedSprintCommand;

        private readonly Lazy<ICommand> _closePlanningTaskCommand;

        private readonly Lazy<ICommand> _openDocumentDirectCommand;

        private readonly Lazy<ICommand> _saveDocumentDirectCommand;

        private readonly Lazy<ICommand> _cancelDocumentCommand;

        private readonly Lazy<ICommand> _filterCommand;

        private readonly Lazy<ICommand> _findDocumentsCommand;

        private readonly Lazy<ICommand> _changeFocusButtonCommand;

        private readonly Lazy<ICommand> _downloadDocumentCommand;

        private readonly Lazy<ICommand> _uploadDocumentCommand;

        private readonly Lazy<ICommand> _openDirectDocumentCommand;

        private readonly Lazy<ICommand> _copyDocumentCommand;

        private readonly Lazy<ICommand> _documentHistoryCommand;

        private readonly Lazy<ICommand> _infoOfSelectedSprintCommand;

        private readonly Lazy<ICommand> _copyLinkOfDocumentCommand;

        /// <summary>
        /// Readonly, whereas the next slot, _selectedTreeViewItemClickedCommand, is not. The
        /// preview variant just after it is readonly again.
        /// </summary>
        private readonly Lazy<ICommand> _addNewTaskCommand;

        private Lazy<ICommand> _selectedTreeViewItemClickedCommand;

        private readonly Lazy<ICommand> _selectedTreeViewItemClickedPreviewCommand;

        /// <summary>
        /// This slot and the five selection-changed commands below it are non-readonly and can be
        /// replaced after construction.
        /// </summary>
        private Lazy<ICommand> _versionComboBoxChangedCommand;

        private Lazy<ICommand> _selectedAttachmentOfCurrentDocumentChangedCommand;

        private Lazy<ICommand> _selectedLastTaskUpdatedChangedCommand;

        private Lazy<ICommand> _selectedProjectBinderChangedCommand;

        private Lazy<ICommand> _selectedTaskRelationChangedCommand;

        private Lazy<ICommand> _selectedTaskAcceptanceCriteriaChangedCommand;

        /// <summary>
        /// The task assignment, sprint, solution and state commands from here through
        /// _rejectedStateCommand are all readonly.
        /// </summary>
        private readonly Lazy<ICommand> _assigneTaskToMeCommand;

        private readonly Lazy<ICommand> _addRemoveSprintFromTaskCommand;

        private readonly Lazy<ICommand> _addRemoveNextSprintToTaskCommand;

        private readonly Lazy<ICommand> _assigneTestedByToMeCommand;

        private readonly Lazy<ICommand> _assigneTaskToResponsibleCommand;

        private readonly Lazy<ICommand> _saveTaskSolutionCommand;

        private readonly Lazy<ICommand> _inWorkStateCommand;

        private readonly Lazy<ICommand> _openStateCommand;

        private readonly Lazy<ICommand> _questionStateCommand;

        private readonly Lazy<ICommand> _answerStateCommand;

        private readonly Lazy<ICommand> _laterStateCommand;

        private readonly Lazy<ICommand> _closeStateCommand;

        private readonly Lazy<ICommand> _acceptStateCommand;

        private readonly Lazy<ICommand> _rejectedStateCommand;

        private readonly Lazy<ICommand> _switchTaskTreeViewListViewCommand;

        private readonly Lazy<ICommand> _refreshTasksCommand;

        private readonly Lazy<ICommand> _ideaTaskFilterButtonCommand;

        private readonly Lazy<ICommand> _taskFilterButtonCommand;

        private readonly Lazy<ICommand> _supportFilterButtonCommand;

        /// <summary>
        /// The state filter commands from here through _rejectedStateFilterCommand are readonly,
        /// one slot for each state command above.
        /// </summary>
        private readonly Lazy<ICommand> _openStateFilterCommand;

        private readonly Lazy<ICommand> _questionStateFilterCommand;

        private readonly Lazy<ICommand> _answerStateFilterCommand;

        private readonly Lazy<ICommand> _inWorkStateFilterCommand;

        private readonly Lazy<ICommand> _laterStateFilterCommand;

        private readonly Lazy<ICommand> _closeStateFilterCommand;

        private readonly Lazy<ICommand> _acceptStateFilterCommand;

        private readonly Lazy<ICommand> _rejectedStateFilterCommand;

        private readonly Lazy<ICommand> _taskIsPlannedFilterCommand;

        private readonly Lazy<ICommand> _taskIsInTimeFilterCommand;

        private readonly Lazy<ICommand> _taskIsVisibleForSupportHelpDeskFilterCommand;

        private readonly Lazy<ICommand> _projectPlanningTaskArePlannedCommand;

        private readonly Lazy<ICommand> _taskIsTestedCommand;

        private readonly Lazy<ICommand> _taskIsActiveFilterCommand;

        private readonly Lazy<ICommand> _refreshLastUpdatedTasksCommand;

        private readonly Lazy<ICommand> _calculateEffortRefreshCommand;

        private readonly Lazy<ICommand> _returnToTaskViewCommand;

        private readonly Lazy<ICommand> _returnToMainTaskFromRelationTaskViewCommand;

        /// <summary>
        /// The filter save, delete and export command slots are readonly, like every command slot
        /// from _assigneTaskToMeCommand onward.
        /// </summary>
        private readonly Lazy<ICommand> _addSaveTaskFilterCommand;

        private readonly Lazy<ICommand> _deleteTaskFilterCommand;

        private readonly Lazy<ICommand> _exportTasksCommand;

        private readonly Lazy<ICommand> _switchTasksSortCommand;

        private readonly Lazy<ICommand> _switchBetweenPlanningAndTaskViewCommand;

        private readonly Lazy<ICommand> _activeInactiveTasksCommand;

        /// <summary>
        /// The sprint planning navigation and ordering commands through _upPlanningTaskItemCommand
        /// are readonly Lazy slots.
        /// </summary>
        private readonly Lazy<ICommand> _selectCurrentProjectSprintPlanningCommand;

        private readonly Lazy<ICommand> _selectNextCurrentProjectSprintPlanningCommand;

        private readonly Lazy<ICommand> _goToNextSprintCommand;

        private readonly Lazy<ICommand> _goToPreviousSprintCommand;

        private readonly Lazy<ICommand> _addTaskToPlanningToSelectedSprintCommand;

        private readonly Lazy<ICommand> _removeTaskFromPlanningFromSelectedSprintCommand;

        private readonly Lazy<ICommand> _manuallySortIsActiveCommand;

        private readonly Lazy<ICommand> _downPlanningTaskItemCommand;

        private readonly Lazy<ICommand> _upPlanningTaskItemCommand;

        private readonly Lazy<ICommand> _responseEmailButtonCommand;

        private readonly Lazy<ICommand> _taskHasSprintsFilterCommand;

        /// <summary>
        /// The last command slot. It is readonly, so like every readonly command it keeps the Lazy
        /// assigned at construction, and its ICommand is built at most once, on first access to
        /// Value.
        /// </summary>
        private readonly Lazy<ICommand> _showAdditionalMenuInProjectCommand;

        #endregion Command variables
    }

    #endregion Projects my Projects ViewModel
}
