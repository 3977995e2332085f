/*
 * Supplies the bound properties of the project view model, the partial constructors that build its
 * lazy commands, and helpers and commands for sprint planning, task comments and the document
 * viewer. Every settable property raises PropertyChanged in its setter, and SelectedProject also
 * loads a project unless it is already SelectedProjectNow. Sprint planning revolves around
 * SelectedPlanningSprint. Commands that change it, or add the current task to it or remove the
 * task from it, call InitializePlannedTasksOfASelectedSprint. That method rebuilds
 * CurrentSprintTaskItemModels from the task tree and recounts the sprint statistics. Many helpers
 * write backing fields directly and then raise the change themselves.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectSprint;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Properties over the fields the other pieces declare, and the helpers they call.
    /// </summary>
    internal partial class ProjectsMyProjectsVM
    {
        #region Properties

        public string AbsolutePathToAttachmentDocumentViewer
        {
            get => _absolutePathToAttachmentDocumentViewer;
            set
            {
                _absolutePathToAttachmentDocumentViewer = value;
                OnPropertyChanged(nameof(AbsolutePathToAttachmentDocumentViewer));
            }
        }

        public bool AssigneeResponsibleWatcherInFilterVisible
        {
            get => _assigneeResponsibleWatcherInFilterVisible;
            set
            {
                _assigneeResponsibleWatcherInFilterVisible = value;
                OnPropertyChanged(nameof(AssigneeResponsibleWatcherInFilterVisible));
            }
        }

        public ObservableCollection<Models.Attachment.AttachmentTaskModel> AtachmentModelsOfCurrentDocument
        {
            get => _atachmentModelsOfCurrentDocument;
            set
            {
                _atachmentModelsOfCurrentDocument = value;
                OnPropertyChanged(nameof(AtachmentModelsOfCurrentDocument));
            }
        }

        public ProjectModel BinderModel
        {
            get => _binderModel;
            set
            {
                _binderModel = value;
                OnPropertyChanged(nameof(BinderModel));
            }
        }

        public string CachePath
        {
            get => _cachePath;
            set
            {
                _cachePath = value;
                OnPropertyChanged(nameof(CachePath));
            }
        }

        public User CurrentLoggedUser
        {
            get => _currentLoggedUser;
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        public ProjectSprintModel CurrentProjectSprintModel
        {
            get => _currentProjectSprintModel;
            set
            {
                _currentProjectSprintModel = value;
                OnPropertyChanged(nameof(CurrentProjectSprintModel));
            }
        }

        public Verssion CurrentShowAttachmentVerssion
        {
            get => _currentShowAttachmentVerssion;
            set
            {
                _currentShowAttachmentVerssion = value;
                OnPropertyChanged(nameof(CurrentShowAttachmentVerssion));
            }
        }

        public ObservableCollection<Models.Task.TaskModel> CurrentSprintTaskItemModels
        {
            get => _currentSprintTaskItemModels;
            set
            {
                _currentSprintTaskItemModels = value;
                OnPropertyChanged(nameof(CurrentSprintTaskItemModels));
            }
        }

        public TaskFilter CurrentTaskFilter
        {
            get => _currentTaskFilter;
            set
            {
                _currentTaskFilter = value;
                OnPropertyChanged(nameof(CurrentTaskFilter));
            }
        }

        public bool CurrentTaskModelExists
        {
            get => _currentTaskModelExists;
            set
            {
                _currentTaskModelExists = value;
                OnPropertyChanged(nameof(CurrentTaskModelExists));
            }
        }

        public bool DocumentIsArchivedFilter
        {
            get => _documentIsArchivedFilter;
            set
            {
                _documentIsArchivedFilter = value;
                OnPropertyChanged(nameof(DocumentIsArchivedFilter));
            }
        }

        public string DownloadPath
        {
            get => _downloadPath;
            set
            {
                _downloadPath = value;
                OnPropertyChanged(nameof(DownloadPath));
            }
        }

        public bool FindButtonIsActive
        {
            get => _findButtonIsActive;
            set
            {
                _findButtonIsActive = value;
                OnPropertyChanged(nameof(FindButtonIsActive));
            }
        }

        public bool IsAddNewTaskButtonActive
        {
            get => _isAddNewTaskButtonActive;
            set
            {
                _isAddNewTaskButtonActive = value;
                OnPropertyChanged(nameof(IsAddNewTaskButtonActive));
            }
        }

        /// <summary>
        /// The change is raised under the property name, which differs from the backing field's
        /// name.
        /// </summary>
        public bool IsDeletingDocument
        {
            get => _isDeletingDocumentation;
            set
            {
                _isDeletingDocumentation = value;
                OnPropertyChanged(nameof(IsDeletingDocument));
            }
        }

        public bool IsAscendingEnabled
        {
            get => _isAscendingEnabled;
            set
            {
                _isAscendingEnabled = value;
                OnPropertyChanged(nameof(IsAscendingEnabled));
            }
        }

        public bool IsDocumentItemClicked
        {
            get => _isDocumentItemClicked;
            set
            {
                _isDocumentItemClicked = value;
                OnPropertyChanged(nameof(IsDocumentItemClicked));
            }
        }

        public bool IsDocumentViewerEnabled
        {
            get => _isDocumentViewerEnabled;
            set
            {
                _isDocumentViewerEnabled = value;
                OnPropertyChanged(nameof(IsDocumentViewerEnabled));
            }
        }

        public bool IsEditTaskButtonEnabled
        {
            get => _isEditTaskButtonEnabled;
            set
            {
                _isEditTaskButtonEnabled = value;
                OnPropertyChanged(nameof(IsEditTaskButtonEnabled));
            }
        }

        public bool IsEditTaskFromTaskViewEnabled
        {
            get => _isEditTaskFromTaskViewEnabled;
            set
            {
                _isEditTaskFromTaskViewEnabled = value;
                OnPropertyChanged(nameof(IsEditTaskFromTaskViewEnabled));
            }
        }

        public bool IsFilterButtonEnabled
        {
            get => _isFilterButtonEnabled;
            set
            {
                _isFilterButtonEnabled = value;
                OnPropertyChanged(nameof(IsFilterButtonEnabled));
            }
        }

        public bool IsMyDashboardActive
        {
            get => _isMyDashboardActive;
            set
            {
                _isMyDashboardActive = value;
                OnPropertyChanged(nameof(IsMyDashboardActive));
            }
        }

        public bool IsMyHelpDeskActive
        {
            get => _isMyHelpDeskActive;
            set
            {
                _isMyHelpDeskActive = value;
                OnPropertyChanged(nameof(IsMyHelpDeskActive));
            }
        }

        public bool IsMyNotWorkspaceActive
        {
            get => _isMyNotWorkspaceActive;
            set
            {
                _isMyNotWorkspaceActive = value;
                OnPropertyChanged(nameof(IsMyNotWorkspaceActive));
            }
        }

        public bool IsMyPlaningActive
        {
            get => _isMyPlaningButtonActive;
            set
            {
                _isMyPlaningButtonActive = value;
                OnPropertyChanged(nameof(IsMyPlaningActive));
            }
        }

        public bool IsMyProjectsButtonActive
        {
            get => _isMyProjectsButtonActive;
            set
            {
                _isMyProjectsButtonActive = value;
                OnPropertyChanged(nameof(IsMyProjectsButtonActive));
            }
        }

        public bool IsMyProjectsButtonArrowActive
        {
            get => _isMyProjectsButtonArrowActive;
            set
            {
                _isMyProjectsButtonArrowActive = value;
                OnPropertyChanged(nameof(IsMyProjectsButtonArrowActive));
            }
        }

        public bool IsMyReportActive
        {
            get => _isMyReportActive;
            set
            {
                _isMyReportActive = value;
                OnPropertyChanged(nameof(IsMyReportActive));
            }
        }

        public bool IsMySupportActive
        {
            get => _isMySupportButtonActive;
            set
            {
                _isMySupportButtonActive = value;
                OnPropertyChanged(nameof(IsMySupportActive));
            }
        }

        public bool IsMyWorkspaceActive
        {
            get => _isMyWorkspaceActive;
            set
            {
                _isMyWorkspaceActive = value;
                OnPropertyChanged(nameof(IsMyWorkspaceActive));
            }
        }

        public bool IsPlanningButtonActive
        {
            get => _isPlanningButtonActive;
            set
            {
                _isPlanningButtonActive = value;
                OnPropertyChanged(nameof(IsPlanningButtonActive));
            }
        }

        public bool IsPlanningViewActive
        {
            get => _isPlanningViewActive;
            set
            {
                _isPlanningViewActive = value;
                OnPropertyChanged(nameof(IsPlanningViewActive));
            }
        }

        public bool IsReorderingStructureOfTheDocument
        {
            get => _isReorderingStructureOfTheDocument;
            set
            {
                _isReorderingStructureOfTheDocument = value;
                OnPropertyChanged(nameof(IsReorderingStructureOfTheDocument));
            }
        }

        public bool IsTaskShowViewActive
        {
            get => _isTaskShowViewActive;
            set
            {
                _isTaskShowViewActive = value;
                OnPropertyChanged(nameof(IsTaskShowViewActive));
            }
        }

        public User LastUpdatedByFilter
        {
            get => _lastUpdatedByFilter;
            set
            {
                _lastUpdatedByFilter = value;
                OnPropertyChanged(nameof(LastUpdatedByFilter));
            }
        }

        public NumberCommonKeyType? NumberCommonKeyTypeFilter
        {
            get => _numberCommonKeyTypeFilter;
            set
            {
                _numberCommonKeyTypeFilter = value;
                OnPropertyChanged(nameof(NumberCommonKeyTypeFilter));
            }
        }

        public ObservableCollection<Models.User> OwnerModels
        {
            get => _ownerModels;
            set
            {
                _ownerModels = value;
                OnPropertyChanged(nameof(OwnerModels));
            }
        }

        public ObservableCollection<Models.User> PrivateEditorsModels
        {
            get => _privateEditorsModels;
            set
            {
                _privateEditorsModels = value;
                OnPropertyChanged(nameof(PrivateEditorsModels));
            }
        }

        public ObservableCollection<Models.User> PrivateMembersModels
        {
            get => _privateMembersModels;
            set
            {
                _privateMembersModels = value;
                OnPropertyChanged(nameof(PrivateMembersModels));
            }
        }

        public bool? ProjectPlanningTaskArePlanned
        {
            get => _projectPlanningTaskArePlanned;
            set
            {
                _projectPlanningTaskArePlanned = value;
                OnPropertyChanged(nameof(ProjectPlanningTaskArePlanned));
            }
        }

        public ObservableCollection<Models.User> PublicEditorsModels
        {
            get => _publicEditorsModels;
            set
            {
                _publicEditorsModels = value;
                OnPropertyChanged(nameof(PublicEditorsModels));
            }
        }

        public ObservableCollection<Models.User> PublicMembersModels
        {
            get => _publicMembersModels;
            set
            {
                _publicMembersModels = value;
                OnPropertyChanged(nameof(PublicMembersModels));
            }
        }

        public int ReallyCountOfDaysOfSprint
        {
            get => _reallyCountOfDaysOfSprint;
            set
            {
                _reallyCountOfDaysOfSprint = value;
                OnPropertyChanged(nameof(ReallyCountOfDaysOfSprint));
            }
        }

        public User ResponsibleDocumentFilter
        {
            get => _responsibleDocumentFilter;
            set
            {
                _responsibleDocumentFilter = value;
                OnPropertyChanged(nameof(ResponsibleDocumentFilter));
            }
        }

        /// <summary>
        /// ResultMaxEffortOfSprintInDays and its text are derived from this value when read, but
        /// this setter raises the change only for this property.
        /// </summary>
        public double ResultMaxEffortOfSprintInHours
        {
            get => _resultMaxEffortOfSprint;
            set
            {
                _resultMaxEffortOfSprint = value;
                OnPropertyChanged(nameof(ResultMaxEffortOfSprintInHours));
            }
        }

        public ProjectSprint SelectedPlanningSprint
        {
            get => _selectedPlanningSprint;
            set
            {
                _selectedPlanningSprint = value;
                OnPropertyChanged(nameof(SelectedPlanningSprint));
            }
        }

        /// <summary>
        /// The keys are sprint names and the values are ProjectSprint objects, which GetTaskSprints
        /// reads back.
        /// </summary>
        public Dictionary<string, object> SelectedTaskSprints
        {
            get => _selectedTaskSprints;
            set
            {
                _selectedTaskSprints = value;
                OnPropertyChanged(nameof(SelectedTaskSprints));
            }
        }

        public Dictionary<string, object> SelectedTaskVersions
        {
            get => _selectedTaskVersions;
            set
            {
                _selectedTaskVersions = value;
                OnPropertyChanged(nameof(SelectedTaskVersions));
            }
        }

        public bool ShowVersionComboBox
        {
            get => _showVersionComboBox;
            set
            {
                _showVersionComboBox = value;
                OnPropertyChanged(nameof(ShowVersionComboBox));
            }
        }

        public bool ShowVersionLabel
        {
            get => _showVersionLabel;
            set
            {
                _showVersionLabel = value;
                OnPropertyChanged(nameof(ShowVersionLabel));
            }
        }

        public StaticticProgressBarModel StaticticCurrentSprintProgressBarModel
        {
            get => _staticticCurrentSprintProgressBarModel;
            set
            {
                _staticticCurrentSprintProgressBarModel = value;
                OnPropertyChanged(nameof(StaticticCurrentSprintProgressBarModel));
            }
        }

        public bool TaskSupportIdeaButtonVisible
        {
            get => _taskSupportIdeaButtonVisible;
            set
            {
                _taskSupportIdeaButtonVisible = value;
                OnPropertyChanged(nameof(TaskSupportIdeaButtonVisible));
            }
        }

        public ObservableCollection<EnumEnumerationMember> UserCurrentChildrenIfLeader
        {
            get => _userCurrentChildrenIfLeader;
            set
            {
                _userCurrentChildrenIfLeader = value;
                OnPropertyChanged(nameof(UserCurrentChildrenIfLeader));
            }
        }

        public List<EnumEnumerationMember> UserProjectsList
        {
            get => _userProjectList;
            set
            {
                _userProjectList = value;
                OnPropertyChanged(nameof(UserProjectsList));
            }
        }

        /// <summary>
        /// Backing field for CurrentParenTaskModel, declared here next to its property.
        /// </summary>
        private Models.Task.TaskModel _currentParenTaskModel;

        /// <summary>
        /// The task that was current when a new task was started, restored when the new one is cancelled.
        /// </summary>
        public Models.Task.TaskModel CurrentParenTaskModel
        {
            get => _currentParenTaskModel;
            set
            {
                _currentParenTaskModel = value;
                OnPropertyChanged(nameof(CurrentParenTaskModel));
            }
        }

        /// <summary>
        /// The project whose data is loaded, as opposed to the one merely chosen in
        /// SelectedProject.
        /// </summary>
        private Project _selectedProjectNow;

        public Project SelectedProjectNow
        {
            get => _selectedProjectNow;
            set
            {
                _selectedProjectNow = value;
                OnPropertyChanged(nameof(SelectedProjectNow));
            }
        }

        private Project _selectedProject;

        /// <summary>
        /// The project chosen in the list; a project other than SelectedProjectNow is loaded.
        /// </summary>
        public Project SelectedProject
        {
            get => _selectedProject;
            set
            {
                // The field is stored before InitializeProject runs, so that method already sees
                // the new choice.
                _selectedProject = value;
                // Choosing null, or the project that is already SelectedProjectNow, only updates
                // the field and skips loading.
                if (value != null && value != SelectedProjectNow)
                {
                    InitializeProject(value);
                }
                OnPropertyChanged(nameof(SelectedProject));
            }
        }

        public StaticticProgressBarModel StaticticProgressBarModel
        {
            get => _staticticProgressBarModel;
            set
            {
                _staticticProgressBarModel = value;
                OnPropertyChanged(nameof(StaticticProgressBarModel));
            }
        }

        /// <summary>
        /// Refreshes the filter controls from the given filter, which is already CurrentTaskFilter.
        /// </summary>
        private void InitializeTaskFilter(TaskFilter taskFilter)
        {
            // The parameter is not read. Raising the change makes the bound filter controls read
            // CurrentTaskFilter again.
            OnPropertyChanged(nameof(CurrentTaskFilter));
        }

        /// <summary>
        /// This is the first sprint in list order that is flagged current. It is null when no
        /// project is loaded, the project has no sprints, or no sprint is flagged.
        /// </summary>
        public ProjectSprint CurrentProjectSprint => SelectedProjectNow?.Sprints?.FirstOrDefault(x => x != null && x.IsCurrenSprint);

        /// <summary>
        /// This is the earliest sprint that starts strictly after the current sprint, and it is
        /// null without a current sprint. For example, if the current sprint starts on day 10 and
        /// the others on days 5, 20 and 30, the sprint starting on day 20 is returned.
        /// </summary>
        public ProjectSprint NextProjectSprint => SelectedProjectNow?.Sprints?.Where(x => x != null && CurrentProjectSprint != null && x.StartDate > CurrentProjectSprint.StartDate).OrderBy(x => x.StartDate).FirstOrDefault();

        /// <summary>
        /// This is the last active version in list order, or null when none is active.
        /// </summary>
        public ProjectVersion CurrentProjectVersion => SelectedProjectNow?.Versions?.LastOrDefault(x => x != null && x.IsActive);

        public IManageLicence ManageLicence => _manageLicence;

        /// <summary>
        /// The result is false when no project is loaded or the project has no owners list, because
        /// the comparison is made against true.
        /// </summary>
        public bool UserIsOwnerOfProject => SelectedProjectNow?.Owners?.Any(x => x?.ID == CurrentLoggedUser?.ID) == true;

        /// <summary>
        /// Owners pass directly. Anyone else needs UserIsMemberOfTheProject to accept them for the
        /// loaded project.
        /// </summary>
        public bool UserCanAddNewTask => UserIsOwnerOfProject || UserIsMemberOfTheProject(CurrentLoggedUser, SelectedProjectNow);

        /// <summary>
        /// The hours value is divided by 60 and then by WorkTimeProDayMiddle. For example, 960 / 60
        /// / 8 gives 2. A value of WorkTimeProDayMiddle that is zero or below returns 0 rather than
        /// dividing.
        /// </summary>
        public double ResultMaxEffortOfSprintInDays => WorkTimeProDayMiddle > 0 ? ResultMaxEffortOfSprintInHours / 60 / WorkTimeProDayMiddle : 0;

        /// <summary>
        /// The format keeps at most two decimals and drops trailing zeros, in the current culture.
        /// For example, 2.456 becomes "2.46", 2.5 stays "2.5" and 2 becomes "2".
        /// </summary>
        public string ResultMaxEffortOfSprintInDaysText => string.Format("{0:0.##}", ResultMaxEffortOfSprintInDays);

        public double MiddleEffortUserInProject => WorkTimeProDayMiddle;

        /// <summary>
        /// This is true only when the viewer is enabled and an attachment to show exists with its
        /// help desk public flag set.
        /// </summary>
        public bool DocumentViewwerIsEnabledAndAttachmentIsPublicForHelpDesk => IsDocumentViewerEnabled && CurrentAttachementToShow?.IsVisibleForPublicForHelpDesk == true;

        #endregion Properties

        #region Partial constructors

        /// <summary>
        /// The attachment command fields stay null until this runs. Parameter commands pass the
        /// view's command parameter to their handlers, and each command can always execute.
        /// </summary>
        private void InitializeAttachmentPartialConstructor()
        {
            _addAttachmentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddAttachmentCommandExecute, () => true));
            _saveAttachmentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveAttachmentCommandExecute, () => true));
            _cancelAttachmentCommand = new Lazy<ICommand>(() => new RelayCommand(CancelAttachmentCommandExecute, () => true));
            _editAttachmentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditAttachmentCommandExecute, () => true));
            _deleteAttachmentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteAttachmentCommandExecute, () => true));
            _selectAttachmentPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectAttachmentCommandExecute, () => true));
            _selectAttachmentFileExplorerPathCommand = new Lazy<ICommand>(() => new RelayCommand(SelectAttachmentFileExplorerPathCommandExecute, () => true));
            _controlPasteFileExplorerPathCommand = new Lazy<ICommand>(() => new RelayCommand(ControlPasteFileExplorerPathCommandCommandExecute, () => true));
        }

        /// <summary>
        /// A user setting that is missing or empty falls back to the user's Personal folder.
        /// CurrentLoggedUser must be set before this runs; otherwise both paths fall back.
        /// </summary>
        private void InitializeDocumentViewerPartialConstructor()
        {
            // Clears the shown attachment version without raising a change.
            _currentShowAttachmentVerssion = null;
            UserSettings userSettings = CurrentLoggedUser?.GetUserSettings();
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            CachePath = string.IsNullOrEmpty(userSettings?.BinderCachePath) ? personal : userSettings.BinderCachePath;
            DownloadPath = string.IsNullOrEmpty(userSettings?.BinderDownloadPath) ? personal : userSettings.BinderDownloadPath;
        }

        private void InitializeCommentsPartialConstructor()
        {
            _addNewDocumentCommentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnAddNewDocumentCommentCommandExecute, () => true));
            _refreshDocumentCommentsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnRefreshDocumentCommentsCommandExecute, () => true));
            _deleteDocumentCommentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnDeleteDocumentCommentCommandExecute, () => true));
            _answerDocumentCommentCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnAnswerDocumentCommentCommandExecute, () => true));
            // Each toggle flips its flag without raising a change.
            // OnAddNewDocumentCommentCommandExecute stores both flags on the next comment it adds.
            _onlyProjectMembersCanSeeTheCommentCommand = new Lazy<ICommand>(() => new RelayCommand(() => _onlyProjectMembersCanSeeTheComment = !_onlyProjectMembersCanSeeTheComment, () => true));
            _onlyInternalUsersEmployeeCanSeeTheCommentCommand = new Lazy<ICommand>(() => new RelayCommand(() => _onlyProjectInternalUsersCanSeeTheComment = !_onlyProjectInternalUsersCanSeeTheComment, () => true));
            // New view models start with no new comments flagged.
            _documentHasGotNewComments = false;
        }

        private void InitializeRelationsPartialConstructor()
        {
            _addTaskRelationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddTaskRelationCommandExecute, () => true));
            _saveTaskRelationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveTaskRelationCommandExecute, () => true));
            _cancelTaskRelationCommand = new Lazy<ICommand>(() => new RelayCommand(CancelTaskRelationCommandExecute, () => true));
            _editTaskRelationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditTaskRelationCommandExecute, () => true));
            _deleteTaskRelationCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteTaskRelationCommandExecute, () => true));
        }

        private void InitializeAcceptanceCriteriAPartialConstructor()
        {
            _addAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddAcceptanceCriteriaCommandExecute, () => true));
            _saveAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveAcceptanceCriteriaCommandExecute, () => true));
            _cancelAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandAceptanceCriteriaExecute, () => true));
            _editAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditAcceptanceCriteriaCommandExecute, () => true));
            _deleteAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteAcceptanceCriteriaCommandExecute, () => true));
        }

        /// <summary>
        /// The help desk shows its support tasks in its own task tree and chooses the team in its
        /// own team tree (TeamSelectedItemChanged).
        /// </summary>
        private void InitializeHelpDeskPartialConstructor()
        {
            // The help desk control's trees are reused as this view model's task trees. With live
            // sorting, the tree re-sorts items when values that its sort descriptions use change.
            _treeViewTasks = _projectHelpDeskUC.TreeViewDocuments;
            _treeViewTasks.Items.IsLiveSorting = true;
            // The team tree is assigned before InitialiseHelpDeskTreeViewTeams runs on the next
            // line.
            _helpDeskTreeViewTeams = _projectHelpDeskUC.TreeViewTeams;
            InitialiseHelpDeskTreeViewTeams();
            _treeViewTaskStructure = _projectHelpDeskUC.TreeViewTaskStructure;
            _treeViewTaskStructure.Items.IsLiveSorting = true;
        }

        private void InitializePlanningReportPartialConstructor()
        {
        }

        #endregion Partial constructors

        #region Helpers

        /// <summary>
        /// Collects the active members of every team the user leads or deputises, each listed once,
        /// labelled "LastName FirstName". A null user gives an empty collection.
        /// </summary>
        private void InitialUserCurrentChildrenIfLeader(User currentUser)
        {
            _userCurrentChildrenIfLeader = new ObservableCollection<EnumEnumerationMember>();
            // Leader teams and deputy teams are joined, so a user who leads one team and deputises
            // another gets the members of both.
            foreach (var user in (currentUser?.TeamLeaderInTeams ?? new List<Team>()).Concat(currentUser?.TeamDeputyInTeams ?? new List<Team>()).SelectMany(x => x.Members).Where(x => !x.IsInactive))
            {
                // Duplicates are checked by ID. A member of two of the user's teams is added only
                // the first time.
                if (_userCurrentChildrenIfLeader.FirstOrDefault(x => x.ID == user.ID) == null)
                {
                    _userCurrentChildrenIfLeader.Add(new EnumEnumerationMember { Description = user.LastName + " " + user.FirstName, ID = user.ID, Value = user });
                }
            }
            // The field was written directly, so the change is raised here once the collection is
            // complete.
            OnPropertyChanged(nameof(UserCurrentChildrenIfLeader));
        }

        private ICollection<ProjectSprint> GetTaskSprints(Dictionary<string, object> sprints)
        {
            // Only ProjectSprint values are kept, and values of any other type in the dictionary
            // are skipped.
            return sprints.Values.OfType<ProjectSprint>().ToList();
        }

        private ICollection<ProjectVersion> GetTaskVersions(Dictionary<string, object> versions)
        {
            // Only ProjectVersion values are kept, and values of any other type in the dictionary
            // are skipped.
            return versions.Values.OfType<ProjectVersion>().ToList();
        }

        /// <summary>
        /// The items that are not null, keyed by name; of items sharing a name the first is kept.
        /// </summary>
        private static Dictionary<string, object> ToNameDictionary<T>(IEnumerable<T> items, Func<T, string> name) where T : class
        {
            // A null source gives an empty dictionary. For example, the names "S1", "S2" and "S1"
            // give the keys S1 and S2, and S1 maps to the first item. A null name makes
            // ToDictionary throw, because dictionary keys cannot be null.
            return (items ?? Enumerable.Empty<T>()).Where(x => x != null).GroupBy(name).ToDictionary(x => x.Key, x => (object)x.First());
        }

        private void InitializeTaskSprints(Project project)
        {
            // Without a project the dictionary is empty.
            _taskSprints = ToNameDictionary(project?.Sprints, x => x.SprintName);
        }

        private void InitializeTaskVersion(Project project)
        {
            _taskVersions = ToNameDictionary(project?.Versions, x => x.VersionName);
        }

        private void InitializeSelectedTaskSprints()
        {
            // This takes the sprints of the current task, not of the project, and raises the
            // change because it writes the field directly.
            _selectedTaskSprints = ToNameDictionary(CurrentTaskModel?.Sprints, x => x.SprintName);
            OnPropertyChanged(nameof(SelectedTaskSprints));
        }

        private void InitializeSelectedTaskVersion()
        {
            _selectedTaskVersions = ToNameDictionary(CurrentTaskModel?.Versions, x => x.VersionName);
            OnPropertyChanged(nameof(SelectedTaskVersions));
        }

        private void InitializeTaskSupportLabels()
        {
            // The support labels are keyed by name, and an empty dictionary results when no
            // project is loaded.
            _taskSupportLabels = ToNameDictionary(SelectedProjectNow?.SupportLabels, x => x.Name);
        }

        private void InitializeAtachmentModelsOfCurrentDocument()
        {
            // The collection is cleared and refilled in place, so it must already exist, and
            // bindings keep the same instance.
            AtachmentModelsOfCurrentDocument.Clear();
            foreach (var attachment in CurrentTaskModel?.Attachments ?? new ObservableCollection<AttachmentTask>())
            {
                AtachmentModelsOfCurrentDocument.Add(new Models.Attachment.AttachmentTaskModel { ID = attachment.ID, Name = attachment.Name, FileType = attachment.FileType, Path = attachment.Path });
            }
            OnPropertyChanged(nameof(AtachmentModelsOfCurrentDocument));
        }

        private void InitializeDocumentComments(bool documentHasGotNewComments)
        {
            // Builds a new list from the task's comments. CurrentLoggedUser.ID is read for each
            // comment, so a null user throws only when the task has comments. The field is
            // replaced without raising a change.
            _documentComments = new ObservableCollection<Models.TaskComment.TaskCommentModel>(
                (CurrentTaskModel?.Comments ?? new ObservableCollection<TaskComment>()).Select(x => new Models.TaskComment.TaskCommentModel { ID = x.ID, What = x.What, When = x.When, Who = x.Who, Project = x.Project, CurrentTask = x.CurrentTask, CurrentLoggedUserID = CurrentLoggedUser.ID }));
            _documentHasGotNewComments = documentHasGotNewComments;
        }

        /// <summary>
        /// The comment text comes as the command parameter, else from CommentText; the two
        /// visibility toggles are stored with it.
        /// </summary>
        private void OnAddNewDocumentCommentCommandExecute(object obj)
        {
            // A string command parameter wins, and any other parameter falls back to the
            // commentText field.
            var text = obj as string ?? commentText;
            // Blank text, or no current task, adds nothing.
            if (string.IsNullOrWhiteSpace(text) || CurrentTaskModel == null)
                return;

            // The task is read again by ID, so the comment refers to the stored task rather than
            // to the model.
            var comment = new TaskComment
            {
                Who = CurrentLoggedUser,
                What = text,
                When = DateTime.Now,
                Project = CurrentTaskModel.Project,
                CurrentTask = _manageDatabase.GetTaskAsync(CurrentTaskModel.ID).Result,
                OnlyProjectMembersCanSee = _onlyProjectMembersCanSeeTheComment,
                OnlyInternUserCanSee = _onlyProjectInternalUsersCanSeeTheComment
            };
            // The ID returned by the add is kept on the comment, and .Result blocks until the
            // write finishes.
            comment.ID = _manageDatabase.AddTaskCommentAsync(comment).Result;
            CurrentTaskModel.Comments.Add(comment);
            // The model's comments now include the new one, so the list is rebuilt with the
            // new-comments flag set.
            InitializeDocumentComments(true);
        }

        private void OnAnswerDocumentCommentCommandExecute(object obj)
        {
            // The reply prefix has the form "@First Last: ". A comment with no author gives "@ :
            // ".
            if (obj is TaskComment comment)
                CommentText = "@" + comment.Who?.FirstName + " " + comment.Who?.LastName + ": ";
        }

        private void OnDeleteDocumentCommentCommandExecute(object obj)
        {
            if (!(obj is TaskComment comment))
                return;

            // The comment is deleted in the database first, and then the same object is removed
            // from the model's comments.
            _manageDatabase.DeleteTaskCommentAsync(comment.ID).Wait();
            CurrentTaskModel?.Comments.Remove(comment);
            // The new-comments flag keeps its previous value.
            InitializeDocumentComments(_documentHasGotNewComments);
        }

        /// <summary>
        /// Reads the task again, so that the comments of other users show.
        /// </summary>
        private void OnRefreshDocumentCommentsCommandExecute(object obj)
        {
            RefreshCurrentTaskModel();
            // After the reload, the rebuilt list is marked as having no new comments.
            InitializeDocumentComments(false);
            OnPropertyChanged(nameof(CurrentTaskModel));
        }

        private bool TaskHasGotSelectedPlanningSprint(Taask task)
        {
            // This is false when the task or its sprint list is null, or when no sprint matches by
            // ID.
            return task?.Sprints?.Any(x => x?.ID == SelectedPlanningSprint?.ID) == true;
        }

        private IEnumerable<Models.Task.TaskModel> GetAllTaskModels(IEnumerable<Models.Task.TaskModel> tasks)
        {
            // Flattens the tree depth first, with each parent before its children; null Children
            // count as empty. For example, A with children B (which has child C) and D gives A, B,
            // C, D.
            return tasks.SelectMany(x => new[] { x }.Concat(GetAllTaskModels(x.Children ?? new ObservableCollection<Models.Task.TaskModel>())));
        }

        /// <summary>
        /// The selected sprint's tasks in their planning order, and the sprint's statistics counted
        /// over the project's tasks.
        /// </summary>
        private void InitializePlannedTasksOfASelectedSprint()
        {
            // All tasks in the tree that carry the selected sprint, sorted by ascending planning
            // ordinal. Without a task tree the list is empty.
            CurrentSprintTaskItemModels = new ObservableCollection<Models.Task.TaskModel>(
                GetAllTaskModels(_treeViewTasks?.Items.OfType<Models.Task.TaskModel>() ?? new List<Models.Task.TaskModel>()).Where(x => x.Sprints?.Any(s => s?.ID == SelectedPlanningSprint?.ID) == true).OrderBy(x => x.PriorityOrdinalPLanning));
            // The counters start at zero and each call adds to them through ref, so they total
            // across every cached task.
            int open = 0, inWork = 0, question = 0, answered = 0, later = 0, closed = 0, accepted = 0, rejected = 0;
            int planned = 0, notPlanned = 0, plannedTasks = 0, plannedIdeas = 0, plannedSupports = 0, notPlannedTasks = 0, notPlannedIdeas = 0, notPlannedSupports = 0;
            double effort = 0;
            foreach (Taask task in _tasksCache)
            {
                CalculateTaskForStaticProgressBarForSelectedSprint(task, ref open, ref inWork, ref question, ref answered, ref later, ref closed, ref accepted, ref rejected, ref effort);
                // A second overload counts the planned and not planned tasks, ideas and supports
                // into their own counters.
                CalculateTaskForStaticProgressBarForSelectedSprint(task, ref planned, ref notPlanned, ref plannedTasks, ref plannedIdeas, ref plannedSupports, ref notPlannedTasks, ref notPlannedIdeas, ref notPlannedSupports);
            }
            InitializeSelectedSprintStaticProgressBar(open, inWork, question, answered, later, closed, accepted, rejected, planned, notPlanned, effort, plannedTasks, plannedIdeas, plannedSupports, notPlannedTasks, notPlannedIdeas, notPlannedSupports);
        }

        private void SelectItemInCurrentSprintTaskItemModels()
        {
            foreach (var item in CurrentSprintTaskItemModels ?? new ObservableCollection<Models.Task.TaskModel>())
            {
                // Every item is reset, so only the item whose ID matches the current task stays
                // selected. Without a current task, every item is deselected.
                item.IsItemSelected = item.ID == CurrentTaskModel?.ID;
            }
        }

        #endregion Helpers

        #region Commands

        private void ChangeFocusButtonExecute(object obj)
        {
            (obj as UIElement)?.Focus();
        }

        private void AddTaskToPlanningToSelectedSprintCommandExecute(object obj)
        {
            SetSelectedPlanningSprintOfCurrentTask(true);
        }

        private void RemoveTaskFromPlanningFromSelectedSprintCommandExecute(object obj)
        {
            SetSelectedPlanningSprintOfCurrentTask(false);
        }

        /// <summary>
        /// Adds the selected planning sprint to the current task or removes it, saves the task and reloads the plan.
        /// </summary>
        private void SetSelectedPlanningSprintOfCurrentTask(bool add)
        {
            // Nothing changes when adding a sprint the task already has or removing one it lacks.
            // The Any result equals add in exactly those two cases.
            if (CurrentTaskModel == null || SelectedPlanningSprint == null || CurrentTaskModel.Sprints.Any(x => x?.ID == SelectedPlanningSprint.ID) == add)
            {
                return;
            }
            if (add)
            {
                CurrentTaskModel.Sprints.Add(SelectedPlanningSprint);
            }
            else
            {
                // The entry is found by ID because the task may hold a different object for the
                // same sprint.
                CurrentTaskModel.Sprints.Remove(CurrentTaskModel.Sprints.First(x => x?.ID == SelectedPlanningSprint.ID));
            }
            // The order matters: the task's sprint dictionary is updated, the task is saved, the
            // sprint list is rebuilt, and then the current task is marked in it again.
            InitializeSelectedTaskSprints();
            SaveTaskSolutionCommandExecute(null);
            InitializePlannedTasksOfASelectedSprint();
            SelectItemInCurrentSprintTaskItemModels();
        }

        private void UpPlanningTaskItemCommandExecute(object obj)
        {
            MovePlanningTaskItem(obj as Models.Task.TaskModel, -1);
        }

        private void DownPlanningTaskItemCommandExecute(object obj)
        {
            MovePlanningTaskItem(obj as Models.Task.TaskModel, 1);
        }

        /// <summary>
        /// Swaps the planning order of the task with its neighbour in the sprint list and stores
        /// the new order of the sprint's tasks.
        /// </summary>
        private void MovePlanningTaskItem(Models.Task.TaskModel task, int direction)
        {
            // A null parameter moves the current task. For example, moving B up in [A, B, C] takes
            // index 1 to 0 and gives [B, A, C].
            int index = CurrentSprintTaskItemModels?.IndexOf(task ?? CurrentTaskModel) ?? -1;
            // Moving the top item up or the bottom item down does nothing, and so does a task that
            // is not in the list.
            if (index < 0 || index + direction < 0 || index + direction >= CurrentSprintTaskItemModels.Count)
            {
                return;
            }
            CurrentSprintTaskItemModels.Move(index, index + direction);
            // Positions are numbered from 1. In the example, B gets 1 and A gets 2, while C keeps
            // 3 and is not written.
            for (int i = 0; i < CurrentSprintTaskItemModels.Count; i++)
            {
                // Only the tasks whose place changed are stored again.
                if (CurrentSprintTaskItemModels[i].PriorityOrdinalPLanning == i + 1)
                {
                    continue;
                }
                CurrentSprintTaskItemModels[i].PriorityOrdinalPLanning = i + 1;
                // The stored task is read by ID and only its planning ordinal is changed before
                // the update.
                Taask storedTask = _manageDatabase.GetTaskAsync(CurrentSprintTaskItemModels[i].ID, false).Result;
                storedTask.PriorityOrdinalPLanning = i + 1;
                _manageDatabase.UpdateTaskAsync(storedTask);
            }
        }

        private void GoToNextSprintCommandExecute(object obj)
        {
            GoToSprint(1);
        }

        private void GoToPreviousSprintCommandExecute(object obj)
        {
            GoToSprint(-1);
        }

        private void GoToSprint(int direction)
        {
            // Sprints are ordered by start date, so next and previous follow the calendar rather
            // than list order.
            var sprints = SelectedProjectNow?.Sprints?.Where(x => x != null).OrderBy(x => x.StartDate).ToList() ?? new List<ProjectSprint>();
            // With no selected sprint, FindIndex gives -1. Next then lands on index 0, the first
            // sprint, and previous on -2, which does nothing.
            int index = sprints.FindIndex(x => x.ID == SelectedPlanningSprint?.ID) + direction;
            // There is no wrap-around. Going past the last or first sprint does nothing.
            if (index >= 0 && index < sprints.Count)
            {
                SelectedPlanningSprint = sprints[index];
                InitializePlannedTasksOfASelectedSprint();
            }
        }

        private void SelectCurrentProjectSprintPlanningCommandExecute(object obj)
        {
            // The selection can become null when the project has no current sprint.
            SelectedPlanningSprint = CurrentProjectSprint;
            InitializePlannedTasksOfASelectedSprint();
        }

        private void SelectNextCurrentProjectSprintPlanningCommandExecute(object obj)
        {
            SelectedPlanningSprint = NextProjectSprint;
            InitializePlannedTasksOfASelectedSprint();
        }

        private void ProjectPlanningTaskArePlannedCommandExecute(object obj)
        {
            // A null value counts as false, so the first toggle gives true.
            ProjectPlanningTaskArePlanned = !(ProjectPlanningTaskArePlanned ?? false);
        }

        private void ManuallySortIsActiveCommandExecute(object obj)
        {
            IsAscendingEnabled = !IsAscendingEnabled;
        }

        private void ReturnToMainTaskFromRelationTaskViewCommandExecute(object obj)
        {
            ReturnToTaskViewCommandExecute(obj);
        }

        private void OnCopyCommandExecute(object obj)
        {
            if (!string.IsNullOrEmpty(AbsolutePathToAttachmentDocumentViewer))
            {
                // The file is put on the clipboard as a file drop, so pasting it elsewhere copies
                // the file itself. An empty path copies nothing.
                Clipboard.SetFileDropList(new System.Collections.Specialized.StringCollection { AbsolutePathToAttachmentDocumentViewer });
            }
        }

        private void OnCopyLinkOfDocumentCommandExecute(object obj)
        {
            // The link holds the project name and ID, then the task name and ID, each ID in
            // parentheses. A missing project or task leaves its parts empty.
            Clipboard.SetText($@"lovevol://Projects/{SelectedProjectNow?.Name}({SelectedProjectNow?.ID})/{CurrentTaskModel?.Name}({CurrentTaskModel?.ID})");
        }

        private void OnSelectedAttachmentOfCurrentDocumentChangedCommandExecute(object obj)
        {
            // The attachment is matched by the ID of the chosen list model. Resetting the override
            // cursor brings back the normal cursor.
            CurrentAttachementToShow = CurrentTaskModel?.Attachments?.FirstOrDefault(x => x.ID == (obj as Models.Attachment.AttachmentTaskModel)?.ID);
            Mouse.OverrideCursor = null;
        }

        private void OnSelectedLastTaskUpdatedChangedCommandExecute(object obj)
        {
            SelectedTreeViewItemClickedCommandExecute(obj);
        }

        private void OnSelectedProjectBinderChangedCommandExecute(object obj)
        {
            // A parameter that is not a ProjectModel keeps the current binder.
            BinderModel = obj as ProjectModel ?? BinderModel;
        }

        private void OnSelectedTaskAcceptanceCriteriaChangedCommandExecute(object obj)
        {
            CurrentAcceptanceCriteriaModel = obj as Models.Task.TaskAcceptanceCriteriaModel;
        }

        private void OnSelectedTaskRelationChangedCommandExecute(object obj)
        {
            CurrentTaskRelationModel = obj as Models.TaskRelation.TaskRelationModel;
        }

        private void OnVersionComboBoxChangedByClickCommandExecute(object obj)
        {
            // After a choice is clicked, the combo box is hidden and the label shows instead.
            ShowVersionComboBox = false;
            ShowVersionLabel = true;
        }

        #endregion Commands
    }
}
