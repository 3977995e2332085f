/*
 * Declares the cache, user-control, filter, sprint, running-task and work-time fields of this view
 * model, and builds it from its injected services. The constructor first copies each service into
 * a field. It then loads the logged-in user synchronously from the database service. Next it wraps
 * every command handler in a Lazy<ICommand>, so no command object exists until something first
 * reads its Value. After that it runs five initializers, sets two default flags, swaps the lock
 * object and passes the loaded user to InitialUserCurrentChildrenIfLeader; each step reads fields
 * that an earlier step assigned.
 */
using Autofac;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectSprint;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Windows;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Task = System.Threading.Tasks.Task;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region private fields > caches

        /// <summary>
        /// This list, _projectsCache and both task caches start as empty lists rather than null, so
        /// they can be enumerated before anything is loaded into them.
        /// </summary>
        private List<ProjectReport> _cacheReports = new List<ProjectReport>();
        /// <summary>
        /// Starts as a non-null string, so string operations on it need no null check before it is
        /// first set.
        /// </summary>
        private string commentText = string.Empty;
        private List<Project> _projectsCache = new List<Project>();

        /// <summary>
        /// A separate list object from _tasksCache, so adding to or clearing one leaves the other
        /// unchanged.
        /// </summary>
        private ICollection<Taask> _supportTasksCache = new List<Taask>();

        #endregion private fields > caches

        #region private fields

        /// <summary>
        /// Typed ProjectModel and created empty here, so it is never null when first read.
        /// </summary>
        private ProjectModel _binderModel = new ProjectModel();
        /// <summary>
        /// ObservableCollection raises CollectionChanged on each add, remove or clear, so a WPF
        /// control bound to it refreshes without the collection being replaced.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _documentResponsibleUsers = new ObservableCollection<EnumEnumerationMember>();
        /// <summary>
        /// The object created here is held only until the end of the constructor, where the field
        /// is reassigned to the application agent's common lock.
        /// </summary>
        private object _lock = new object();
        private ICollection<Taask> _tasksCache = new List<Taask>();

        /// <summary>
        /// List and dictionary are filled independently; the ConcurrentDictionary gives lookup by a
        /// long key and tolerates concurrent adds and reads without an outer lock, which the list
        /// does not.
        /// </summary>
        private List<TaskModel> _treeViewTasksCache = new List<TaskModel>();
        private ConcurrentDictionary<long, TaskModel> _treeViewTasksCacheDictionary = new ConcurrentDictionary<long, TaskModel>();

        /// <summary>
        /// Unlike _lock, this field is never reassigned in the constructor, so it stays a lock
        /// object private to this instance.
        /// </summary>
        private object _lock2 = new object();

        #endregion private fields

        #region private filds > user controls

        /// <summary>
        /// Typed object, so any kind of tree view item can be stored; it starts null, and readers
        /// must allow for that.
        /// </summary>
        private object? _lastSelectedTreeViewItem = null;
        /// <summary>
        /// The constructor sets none of these user-control references, so each stays null until it
        /// is assigned later and must be null-checked before use.
        /// </summary>
        private ProjectsMyProjectsUC? _projectsMyProjectsUC = null;
        private ProjectMyWorkspaceUC? _projectMyWorkspaceUC = null;
        private ProjectSupportUC? _projectSupportUC = null;
        private ProjectHelpDeskUC? _projectHelpDeskUC = null;
        private ProjectPlanningReportUC? _projectPlanningReportUC = null;
        private ProjectPlanningUC? _projectPlanningUC = null;
        private ProjectDashboardUC? _projectDashboardUC = null;

        #endregion private filds > user controls

        #region private fields > tasks

        /// <summary>
        /// A fresh filter per view model instance, so filter changes here do not affect other
        /// instances.
        /// </summary>
        private TaskFilter _currentTaskFilter = new TaskFilter();
        /// <summary>
        /// Two distinct instances, so updating the values of one progress bar model never changes
        /// the other.
        /// </summary>
        private StaticticProgressBarModel _staticticProgressBarModel = new StaticticProgressBarModel();
        private StaticticProgressBarModel _staticticCurrentSprintProgressBarModel = new StaticticProgressBarModel();
        /// <summary>
        /// Start as empty lists, so they can be counted or searched before any free days are
        /// loaded.
        /// </summary>
        private IList<FreeDay> _freeDays = new List<FreeDay>();
        private IList<FreeDay> _presenceFreeDaysTemplate = new List<FreeDay>();

        #endregion private fields > tasks

        #region private fields > sprints

        /// <summary>
        /// Starts true, before any task model has been checked.
        /// </summary>
        private bool _currentTaskModelExists = true;
        /// <summary>
        /// Created empty, so the current sprint model is never null even before a sprint is chosen.
        /// </summary>
        private ProjectSprintModel _currentProjectSprintModel = new ProjectSprintModel();

        #endregion private fields > sprints

        #region private fields > running tasks

        /// <summary>
        /// Starts null, meaning no running task is held yet; code that awaits or inspects it must
        /// check for null first.
        /// </summary>
        private System.Threading.Tasks.Task? _currentRunningTask = null;

        #endregion private fields > running tasks

        #region private fields > work time

        /// <summary>
        /// Kept apart from _freeDays and _presenceFreeDaysTemplate. Each list is filled independently.
        /// </summary>
        private IList<FreeDay> _freeDaysTemplate = new List<FreeDay>();
        /// <summary>
        /// Stays null until a work-time template is assigned; readers must handle that case.
        /// </summary>
        private WorkTimeTemplate? _workTimeTemplate = null;

        #endregion private fields > work time

        /// <summary>
        /// Only applicationAgent and manageObservableObject go to the base class; the rest are kept
        /// in fields of this class. The order in the body matters: services first, then the user
        /// lookup that needs them, then commands and initializers, and last the call that uses the
        /// loaded user.
        /// </summary>
        public ProjectsMyProjectsVM(

            IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject,
            IManageDatabase managaDatabase,
            IManageConfiguration manageConfiguration,
            ILog log,
            IManageDatabase manageDatabase,
            INavigationManager navigationManager,
            IDialogService dialogService,
            IManageAlarm manageAlarm,
            IManagePermissions managePermissions,
            ICommandPanelProjectVM commandPanelProjectVM,
            IManageProcess manageProcess,
            IManageLicence manageLicence,
            INavigationPanelVM navigationPanelVM,
            ICommandPanelBinderVM commandPanelBinderVM,
            IComponentContext container

            ) : base(applicationAgent, manageObservableObject)
        {
            // Any exception in setup is logged and rethrown, so no instance with only some fields
            // assigned is returned. For example, if GetUserAsync fails, construction fails.
            try
            {
                // Every service field is assigned before anything else runs, because the user
                // lookup, the initializers and the final call all read these fields.
                _manageDatabase = managaDatabase;
                _applicationAgent = applicationAgent;
                _navigationManager = navigationManager;
                // The catch block logs through _log, so it must be set before any later step that
                // can throw.
                _log = log;
                _dialogService = dialogService;
                _manageAlarm = manageAlarm;
                _managePermissions = managePermissions;
                _commandPanelProjectVM = commandPanelProjectVM;
                _manageProcess = manageProcess;
                _manageLicence = manageLicence;
                _navigationPanelVM = navigationPanelVM;
                _commandPanelBinderVM = commandPanelBinderVM;
                _container = container;

                // Task.Result blocks the constructing thread until the lookup finishes; if the
                // task faults, Result throws an AggregateException that wraps the original error,
                // and the catch logs that. The call needs the application agent to already hold
                // the current user ID.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;

                // Lazy<T> runs the factory only on the first read of Value, and by default only
                // one thread runs it, so each field yields one command instance. MvvmLight
                // RelayCommand takes a parameterless handler, and its can-execute predicate here
                // always returns true, so the command is always enabled.
                _goToProjectsCommand = new Lazy<ICommand>(() => new RelayCommand(GoToProjectsCommandExecute, () => (true)));
                _addOrRemoveUserFromBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddOrRemoveUserFromBinderCommandExecute, () => (true)));
                _addUserToEditorsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddUserToEditorsCommandExecute, () => (true)));
                _userFollowsOrUnfollowsBinderCommand = new Lazy<ICommand>(() => new RelayParameterCommand(UserFollowsOrUnfollowsBinderCommandExecute, () => (true)));
                _addRemoveUserFromWatchingTheTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddRemoveUserFromWatchingTheTaskCommandExecute, () => (true)));

                // Document commands. Field and handler names do not always match:
                // _saveDocumentCommand runs SaveAddEditDocumentCommandExecute and
                // _editDocumentCommand runs OnEditDocumentCommandExecute, so search by handler
                // name when tracing a binding.
                _addNewDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddNewDocumentCommandExecute, () => (true)));
                _saveDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveAddEditDocumentCommandExecute, () => (true)));
                _editDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnEditDocumentCommandExecute, () => (true)));
                _deleteDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteDocumentItemCommandExecute, () => (true)));
                _upDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(UpDocumentItemCommandExecute, () => (true)));
                _downDocumentItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DownDocumentItemCommandExecute, () => (true)));
                _lockUnlockDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LockUnlockDocumentCommandExecute, () => (true)));
                _refreshDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RefreshDocumentCommandExecute, () => (true)));
                _cancelDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CancelDocumentCommandExecute, () => (true)));

                // These two wrap parameterless handlers in RelayCommand, while the two after them
                // use RelayParameterCommand; the command type must match how each handler is
                // declared.
                _filterCommand = new Lazy<ICommand>(() => new RelayCommand(FilterCommandExecute, () => (true)));
                _findDocumentsCommand = new Lazy<ICommand>(() => new RelayCommand(FindDocumentsCommandExecute, () => (true)));
                _changeFocusButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ChangeFocusButtonExecute, () => (true)));
                // The preview-click field runs SelectedTreeViewItemPreviewClickedCommandExecute,
                // which is a different handler from the plain click command below, so the two
                // clicks can be handled apart.
                _selectedTreeViewItemClickedPreviewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SelectedTreeViewItemPreviewClickedCommandExecute, () => (true)));
                _selectedTreeViewItemClickedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SelectedTreeViewItemClickedCommandExecute, () => (true)));
                _openDocumentDirectCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OpenDocumentDirectCommandExecute, () => (true)));

                // Selection-changed commands; the version combo box field runs
                // OnVersionComboBoxChangedByClickCommandExecute, whose name carries an extra
                // "ByClick" that the field name lacks.
                _versionComboBoxChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnVersionComboBoxChangedByClickCommandExecute, () => (true)));
                _selectedAttachmentOfCurrentDocumentChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedAttachmentOfCurrentDocumentChangedCommandExecute, () => (true)));
                _selectedLastTaskUpdatedChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedLastTaskUpdatedChangedCommandExecute, () => (true)));
                _selectedProjectBinderChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedProjectBinderChangedCommandExecute, () => (true)));
                _selectedTaskRelationChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedTaskRelationChangedCommandExecute, () => (true)));
                _selectedTaskAcceptanceCriteriaChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedTaskAcceptanceCriteriaChangedCommandExecute, () => (true)));

                // _copyDocumentCommand runs OnCopyCommandExecute, not a handler named after the
                // field.
                _downloadDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDownloadDocumentCommandExecute, () => (true)));
                _uploadDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnUploadDocumentCommandExecute, () => (true)));
                _copyDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyCommandExecute, () => (true)));

                _documentHistoryCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnHistoryDocumentCommandExecute, () => (true)));
                _infoOfSelectedSprintCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnInfoOfSelectedSprintCommandExecute, () => (true)));
                _copyLinkOfDocumentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnCopyLinkOfDocumentCommandExecute, () => (true)));

                // Closing a task and closing a planning task use separate handlers, so a change to
                // one close path does not reach the other.
                _closeTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CloseTaskCommandExecute, () => (true)));
                _saveRaportOfSelectedSprintCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveRaportOfSelectedSprintCommandExecute, () => (true)));
                _closePlanningTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ClosePlanningTaskCommandExecute, () => (true)));

                _addNewTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddNewTaskCommandExecute, () => (true)));

                // Task assignment and sprint membership commands; each field maps one-to-one to a
                // handler with a matching name.
                _assigneTaskToMeCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AssigneTaskToMeCommandExecute, () => (true)));
                _addRemoveSprintFromTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddRemoveSprintFromTaskCommandExecute, () => (true)));
                _addRemoveNextSprintToTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddRemoveNextSprintToTaskCommandExecute, () => (true)));
                _assigneTestedByToMeCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AssigneTestedByToMeCommandExecute, () => (true)));
                _saveTaskSolutionCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveTaskSolutionCommandExecute, () => (true)));
                _assigneTaskToResponsibleCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AssigneTaskToResponsibleCommandExecute, () => (true)));

                // One command per task state, eight in all, each with its own handler. Since each
                // is lazy, only the state commands that are actually read get built.
                _inWorkStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(InWorkStateCommandExecute, () => (true)));
                _openStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OpenStateCommandExecute, () => (true)));
                _questionStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(QuestionStateCommandExecute, () => (true)));
                _answerStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AnswerStateCommandExecute, () => (true)));
                _laterStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LaterStateCommandExecute, () => (true)));
                _closeStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CloseStateCommandExecute, () => (true)));
                _acceptStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AcceptStateCommandExecute, () => (true)));
                _rejectedStateCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RejectedStateCommandExecute, () => (true)));

                // Switching between tree and list view and refreshing the tasks are separate
                // commands, so a refresh does not by itself change the view mode.
                _switchTaskTreeViewListViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SwitchTaskTreeViewListViewCommandExecute, () => (true)));
                _refreshTasksCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RefreshTasksCommandExecute, () => (true)));

                // The three filter buttons for ideas, tasks and support have separate handlers.
                _ideaTaskFilterButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(IdeaTaskFilterButtonCommandExecute, () => (true)));
                _taskFilterButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(TaskFilterButtonCommandExecute, () => (true)));
                _supportFilterButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SupportFilterButtonCommandExecute, () => (true)));

                // Eight state-filter commands mirror the eight state commands above;
                // _inWorkStateFilterCommand runs IsInWorkStateFilterButtonCommandExecute, with an
                // "Is" prefix the field lacks.
                _openStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OpenStateFilterButtonCommandExecute, () => (true)));
                _inWorkStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(IsInWorkStateFilterButtonCommandExecute, () => (true)));
                _questionStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(QuestionStateFilterButtonCommandExecute, () => (true)));
                _answerStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AnswerStateFilterButtonCommandExecute, () => (true)));
                _laterStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LaterStateFilterButtonCommandExecute, () => (true)));
                _closeStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CloseStateFilterButtonCommandExecute, () => (true)));
                _acceptStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AcceptStateFilterButtonCommandExecute, () => (true)));
                _rejectedStateFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RejectedStateFilterButtonCommandExecute, () => (true)));

                // Boolean task filters; _projectPlanningTaskArePlannedCommand sits among them but
                // is paired with the ProjectPlanningTaskArePlanned property set to true further
                // down.
                _taskIsPlannedFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(TaskIsPlannedFilterCommandExecute, () => (true)));
                _taskIsInTimeFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(TaskIsInTimeFilterCommandExecute, () => (true)));
                _taskIsVisibleForSupportHelpDeskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(TaskIsVisibleForSupportHelpDeskFilterCommandExecute, () => (true)));
                _projectPlanningTaskArePlannedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ProjectPlanningTaskArePlannedCommandExecute, () => (true)));

                // _taskIsTestedCommand lacks the "Filter" suffix of its neighbours but sits with
                // the filter commands.
                _taskIsTestedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(TaskIsTestedCommandExecute, () => (true)));
                _taskIsActiveFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(TaskIsActiveFilterCommandExecute, () => (true)));

                _taskHasSprintsFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(TaskHasSprintsFilterCommandExecute, () => (true)));
                _refreshLastUpdatedTasksCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RefreshLastUpdatedTasksCommandExecute, () => (true)));
                _calculateEffortRefreshCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CalculateEffortRefreshCommandExecute, () => (true)));

                // Two return paths: one back to the task view, one from a relation task back to
                // its main task.
                _returnToTaskViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ReturnToTaskViewCommandExecute, () => (true)));
                _returnToMainTaskFromRelationTaskViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ReturnToMainTaskFromRelationTaskViewCommandExecute, () => (true)));

                // Saving, deleting and exporting task filters and tasks; each handler takes its
                // input through RelayParameterCommand.
                _addSaveTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddSaveTaskFilterCommandExecute, () => (true)));
                _deleteTaskFilterCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTaskFilterCommandExecute, () => (true)));
                _exportTasksCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ExportTasksCommandExecute, () => (true)));

                _activeInactiveTasksCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ActiveInactiveTasksCommandExecute, () => (true)));

                #region sprint

                // Sprint planning commands: selecting the current or next sprint, stepping between
                // sprints, moving tasks in and out of the selected sprint and reordering planning
                // items.
                _selectCurrentProjectSprintPlanningCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SelectCurrentProjectSprintPlanningCommandExecute, () => (true)));
                _selectNextCurrentProjectSprintPlanningCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SelectNextCurrentProjectSprintPlanningCommandExecute, () => (true)));

                _goToNextSprintCommand = new Lazy<ICommand>(() => new RelayParameterCommand(GoToNextSprintCommandExecute, () => (true)));
                _goToPreviousSprintCommand = new Lazy<ICommand>(() => new RelayParameterCommand(GoToPreviousSprintCommandExecute, () => (true)));

                _addTaskToPlanningToSelectedSprintCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddTaskToPlanningToSelectedSprintCommandExecute, () => (true)));
                _removeTaskFromPlanningFromSelectedSprintCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RemoveTaskFromPlanningFromSelectedSprintCommandExecute, () => (true)));
                _manuallySortIsActiveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(ManuallySortIsActiveCommandExecute, () => (true)));
                _downPlanningTaskItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DownPlanningTaskItemCommandExecute, () => (true)));
                _upPlanningTaskItemCommand = new Lazy<ICommand>(() => new RelayParameterCommand(UpPlanningTaskItemCommandExecute, () => (true)));

                #endregion sprint

                // Uses RelayCommand, so OnShowAdditionalMenuInProjectCommandExecute is
                // parameterless, unlike the three commands after it.
                _showAdditionalMenuInProjectCommand = new Lazy<ICommand>(() => new RelayCommand(OnShowAdditionalMenuInProjectCommandExecute, () => (true)));
                _switchTasksSortCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SwitchTasksSortCommandExecute, () => (true)));
                _switchBetweenPlanningAndTaskViewCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SwitchBetweenPlanningAndTaskViewCommandExecute, () => (true)));
                _selectedSupportChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SelectedSupportChangedCommandExecute, () => (true)));

                // Commands for managing public members of a binder.
                // FindTaskWatchersCommandExecute takes no parameter.
                _addTaskWatcherCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddTaskWatcherCommandExecute, () => (true)));
                // _findTaskWatchersCommand uses RelayCommand for its parameterless handler; the
                // add and delete commands use RelayParameterCommand.
                _deleteTaskWatcherCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTaskWatcherCommandExecute, () => (true)));
                _findTaskWatchersCommand = new Lazy<ICommand>(() => new RelayCommand(FindTaskWatchersCommandExecute, () => (true)));

                // Four priority commands, each with its own handler.
                _lowPriorityCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LowPriorityCommandExecute, () => (true)));
                _highPriorityCommand = new Lazy<ICommand>(() => new RelayParameterCommand(HighPriorityCommandExecute, () => (true)));
                _veryHighPriorityCommand = new Lazy<ICommand>(() => new RelayParameterCommand(VeryHighPriorityCommandExecute, () => (true)));
                _criticalPriorityCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CriticalPriorityCommandExecute, () => (true)));

                // The two find commands are parameterless RelayCommand instances; selecting,
                // deleting and exporting reports use RelayParameterCommand.
                _findSupportTasksCommand = new Lazy<ICommand>(() => new RelayCommand(FindSupportTasksCommandExecute, () => (true)));
                _findRaportsCommand = new Lazy<ICommand>(() => new RelayCommand(FindRaportsCommandExecute, () => (true)));
                _selectedRaportChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedRaportChangedCommandExecute, () => (true)));
                _deleteRaportCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDeleteRaportCommandExecute, () => (true)));
                _exportReportsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnExportReportsCommandExecute, () => (true)));

                // These run after every service field and the commands above are assigned, so they
                // can rely on those fields; if one throws, the later ones are skipped.
                InitializeAttachmentPartialConstructor();
                InitializeDocumentViewerPartialConstructor();
                InitializeCommentsPartialConstructor();
                InitializeRelationsPartialConstructor();
                InitializeAcceptanceCriteriAPartialConstructor();

                // Set through the properties after the initializers, so the setters run with all
                // services already in place.
                IsAscendingEnabled = true;
                // This default pairs with _projectPlanningTaskArePlannedCommand created above.
                ProjectPlanningTaskArePlanned = true;

                // Assigned after the initializers, so until this point these lazy fields are still
                // null.
                _findProjectsCommand = new Lazy<ICommand>(() => new RelayCommand(FindProjectsCommandExecute, () => (true)));

                _selectedProjectChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedProjectChangedCommandExecute, () => (true)));

                _responseEmailButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnResponseEmailButtonCommandExecute, () => (true)));

                // From here on, any lock taken on _lock uses the application agent's common lock
                // object rather than one private to this instance; _lock2 stays private.
                _lock = _applicationAgent.CommonLock;

                // Runs last, with the user loaded above, once every field, command and lock is in
                // place.
                InitialUserCurrentChildrenIfLeader(CurrentLoggedUser);
            }
            catch (Exception ex)
            {
                // Passing the exception to string.Format uses Exception.ToString, which includes
                // the type, message, stack trace and inner exceptions; the long literal is a fixed
                // code placed in the message.
                _log.Error(string.Format("ProjectsMyProjects.Constructor {0} {1}", 1005202318051L, ex), true);
                // A bare throw rethrows the caught exception with its original stack trace, so the
                // caller sees where the failure started and gets no view model.
                throw;
            }
        }
    }
}
