/*
 * Drives the help desk side of the projects view model: which attachment actions and version
 * controls are shown, the team tree, the list of recent support tasks, and project and support
 * label selection and search. InitializeLastUpdatedSupportTaskModels loads projects from the
 * database and fills _projectsCache with non-archived, support-enabled projects that have support
 * labels. It also fills the recent task list. FindProjectsCommandExecute builds ProjectModels only
 * from that cache, so the cache must be filled first for any real project to be listed. Choosing a
 * project loads its support labels, and choosing a label sets SelectedProject and opens the new
 * task form through AddNewTaskCommandExecute. Selection is held in IsItemSelected flags on the
 * model objects, which the Reset methods clear before a new item is marked.
 */
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.SupportLabel;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Windows.Input;
using Task = System.Threading.Tasks.Task;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region public fields

        /// <summary>
        /// Backing field for CurrentAttachementToShow; the AttachmentCanBe... flags below read it
        /// through the property on every get.
        /// </summary>
        private AttachmentTask _currentAttachementToShow;

        /// <summary>
        /// Chooses between the version label and the version combo box. Exactly one non-null
        /// version shows the label, two or more show the combo box, and an empty list or a single
        /// null entry leaves both hidden. Example: a document with 3 versions ends with
        /// ShowVersionComboBox true and ShowVersionLabel false.
        /// </summary>
        private void ShowHideVersionsElements(DocumentItemModel currentDocumentItemModel)
        {
            // Both flags are cleared first, so a document with one version shown after one with
            // several doesn't keep the combo box visible; at most one of the two ends up true.
            ResetShovVersionsElements();

            var documentVersions = currentDocumentItemModel.Versions;

            if (documentVersions.Count == 1)
            {
                if (documentVersions.FirstOrDefault() != null)
                {
                    ShowVersionLabel = true;
                }
            }
            else if (documentVersions.Count > 1)
            {
                ShowVersionComboBox = true;
            }
        }

        /// <summary>
        /// Picks the version to show for an attachment. With takeCurrentVersion the method tries to
        /// keep CurrentShowAttachmentVerssion; without it the newest version is chosen. Example:
        /// versions 1, 2 and 3 with takeCurrentVersion false give version 3; with true and a
        /// current version of 2 they give the element whose Version is 2. A null attachment always
        /// gives null.
        /// </summary>
        private Verssion GetCurrentAttachmentVerssion(Attachment attachmentToShow, bool takeCurrentVersion = false)
        {
            // Every branch below assigns this local, and its final value is the single return.
            Verssion _currentShowVersion = null;

            if (attachmentToShow == null)
            {
                _currentShowVersion = null;
            }
            else
            {
                var versions = attachmentToShow.Versions;
                // A single-element list is handled apart, because that one element may itself be
                // null.
                if (versions.Count == 1)
                {
                    // A lone null entry is treated like an empty list: keep the current version
                    // when asked, otherwise return null.
                    if (versions.FirstOrDefault() == null)
                    {
                        if (takeCurrentVersion)
                        {
                            _currentShowVersion = CurrentShowAttachmentVerssion;
                        }
                        else
                        {
                            _currentShowVersion = null;
                        }
                    }
                    else
                    {
                        // A lone non-null version is returned whether or not takeCurrentVersion is
                        // set.
                        _currentShowVersion = versions.FirstOrDefault();
                    }
                }
                else if (versions.Count > 1)
                {
                    // With several versions, the flag decides between keeping the shown version
                    // and taking the newest.
                    if (takeCurrentVersion)
                    {
                        // Matches on the Version value rather than on the object, skipping null
                        // entries; if no element has the same Version the result is null.
                        var verssion = versions.Where(x => x != null && x.Version == CurrentShowAttachmentVerssion.Version).FirstOrDefault();

                        _currentShowVersion = verssion;
                    }
                    else
                    {
                        // Null entries are filtered out before ordering. The highest Version wins,
                        // and since OrderByDescending is stable, ties keep the first element in
                        // list order.
                        var verssion = versions.Where(x => x != null).OrderByDescending(x => x.Version).FirstOrDefault();

                        _currentShowVersion = verssion;
                    }


                }
                else
                {
                    // An empty version list falls back the same way as a single null entry.
                    if (takeCurrentVersion)
                    {
                        _currentShowVersion = CurrentShowAttachmentVerssion;
                    }
                    else
                    {
                        _currentShowVersion = null;
                    }
                }
            }

            return _currentShowVersion;
        }

        /// <summary>
        /// Hides both version controls; ShowHideVersionsElements calls this before deciding which
        /// one to show.
        /// </summary>
        private void ResetShovVersionsElements()
        {
            ShowVersionComboBox = false;
            ShowVersionLabel = false;
        }

        /// <summary>
        /// Setting this raises change notification only for CurrentAttachementToShow itself.
        /// </summary>
        public AttachmentTask CurrentAttachementToShow
        {
            get => _currentAttachementToShow;
            set
            {
                _currentAttachementToShow = value;
                OnPropertyChanged(nameof(CurrentAttachementToShow));
            }
        }

        /// <summary>
        /// True only when an attachment is set, the viewer path is non-empty and the viewer is
        /// enabled. The negated chain of inequalities means the file type must equal one of the
        /// listed types: diagram, spreadsheet, flow document, Image, WebSite or Video. Audio is
        /// also accepted through the final OR. Example: Audio gives true, while Word or Excel give
        /// false.
        /// </summary>
        public bool AttachmentCanBeOpenEndEdited
        {
            get => CurrentAttachementToShow != null && !string.IsNullOrEmpty(AbsolutePathToAttachmentDocumentViewer) && IsDocumentViewerEnabled &&
(!(CurrentAttachementToShow.FileType != FileType.TELERIK_RADDIAGRAM
            && CurrentAttachementToShow.FileType != FileType.TELERIK_RADSPREADSHEET && CurrentAttachementToShow.FileType != FileType.TELERIK_RADFLOWDOCUMENTEDITOR
            && CurrentAttachementToShow.FileType != FileType.Image && CurrentAttachementToShow.FileType != FileType.WebSite
            && CurrentAttachementToShow.FileType != FileType.Video) || CurrentAttachementToShow.FileType == FileType.Audio);
        }

        /// <summary>
        /// Same prerequisites as AttachmentCanBeOpenEndEdited, with a wider type list: the three
        /// rich document types, Image, WebSite, Word, Email, WEBP, Video and Audio, plus Excel
        /// through the final OR. Example: a TxtFile attachment gives false here.
        /// </summary>
        public bool AttachmentCanBeOpen
        {
            get => CurrentAttachementToShow != null && !string.IsNullOrEmpty(AbsolutePathToAttachmentDocumentViewer) && IsDocumentViewerEnabled &&
            (!(CurrentAttachementToShow.FileType != FileType.TELERIK_RADDIAGRAM
            && CurrentAttachementToShow.FileType != FileType.TELERIK_RADSPREADSHEET && CurrentAttachementToShow.FileType != FileType.TELERIK_RADFLOWDOCUMENTEDITOR
            && CurrentAttachementToShow.FileType != FileType.Image && CurrentAttachementToShow.FileType != FileType.WebSite && CurrentAttachementToShow.FileType != FileType.Word
            && CurrentAttachementToShow.FileType != FileType.Email && CurrentAttachementToShow.FileType != FileType.WEBP
             && CurrentAttachementToShow.FileType != FileType.Video && CurrentAttachementToShow.FileType != FileType.Audio && CurrentAttachementToShow.FileType != FileType.Word) || CurrentAttachementToShow.FileType == FileType.Excel);
        }

        /// <summary>
        /// Taken straight from the permissions object, with no check on the current attachment.
        /// </summary>
        public bool UserSeeAdditionalMenuInProject => _managePermissions.UserSeeAdditionalMenuInProject;

        /// <summary>
        /// Same prerequisites again; the accepted types are those of AttachmentCanBeOpen plus
        /// TxtFile. Example: a TxtFile attachment can be copied even though AttachmentCanBeOpen is
        /// false for it.
        /// </summary>
        public bool AttachmentCanBeCopied => CurrentAttachementToShow != null && !string.IsNullOrEmpty(AbsolutePathToAttachmentDocumentViewer) && IsDocumentViewerEnabled &&
             (!(CurrentAttachementToShow.FileType != FileType.TELERIK_RADDIAGRAM
            && CurrentAttachementToShow.FileType != FileType.TELERIK_RADSPREADSHEET && CurrentAttachementToShow.FileType != FileType.TELERIK_RADFLOWDOCUMENTEDITOR
            && CurrentAttachementToShow.FileType != FileType.Image && CurrentAttachementToShow.FileType != FileType.WebSite && CurrentAttachementToShow.FileType != FileType.Email
            && CurrentAttachementToShow.FileType != FileType.WEBP && CurrentAttachementToShow.FileType != FileType.TxtFile && CurrentAttachementToShow.FileType != FileType.Word
             && CurrentAttachementToShow.FileType != FileType.Video && CurrentAttachementToShow.FileType != FileType.Audio && CurrentAttachementToShow.FileType != FileType.Word) || CurrentAttachementToShow.FileType == FileType.Excel);

        /// <summary>
        /// Depends only on a task model being selected, not on any attachment or file type.
        /// </summary>
        public bool UserCanCopyDocumentLink
        {
            get
            {
                if (CurrentTaskModel != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns CachePath unchanged; no folder is created or checked here.
        /// </summary>
        private string GetPathToDocumentCache()
        {
            return CachePath;
        }

        /// <summary>
        /// A null attachment is reported as FileType.Word rather than as an error.
        /// </summary>
        private FileType GetAttachmentType(AttachmentTask attachmentToShow)
        {
            if (attachmentToShow == null)
            {
                return FileType.Word;
            }
            else
            {
                return attachmentToShow.FileType;
            }
        }

        public bool UserCanSeeAttachment(bool privateAttachmentIsVisibleForPublicMembers)
        {
            bool value = true;
            if (SelectedProjectNow != null)
            {
            }
            return value;
        }

        /// <summary>
        /// The properties written with ?.Value return null while their field is null; the ones with
        /// plain .Value need their field set before the view reads them.
        /// </summary>
        public ICommand FindProjectsCommand => _findProjectsCommand?.Value;

        public ICommand SelectedProjectChangedCommand => _selectedProjectChangedCommand?.Value;

        public ICommand AddTaskWatcherCommand => _addTaskWatcherCommand.Value;

        public ICommand DeleteTaskWatcherCommand => _deleteTaskWatcherCommand.Value;

        public ICommand FindTaskWatchersCommand => _findTaskWatchersCommand.Value;

        public ICommand LowPriorityCommand => _lowPriorityCommand?.Value;
        public ICommand HighPriorityCommand => _highPriorityCommand?.Value;
        public ICommand VeryHighPriorityCommand => _veryHighPriorityCommand?.Value;
        public ICommand CriticalPriorityCommand => _criticalPriorityCommand?.Value;

        public ICommand SelectedSupportChangedCommand => _selectedSupportChangedCommand?.Value;

        /// <summary>
        /// Each command property reads Value from its backing field on every get.
        /// </summary>
        public ICommand AcceptStateCommand => _acceptStateCommand.Value;
        public ICommand AcceptStateFilterCommand => _acceptStateFilterCommand.Value;
        public ICommand ActiveInactiveTasksCommand => _activeInactiveTasksCommand.Value;
        public ICommand AddNewDocumentCommand => _addNewDocumentCommand.Value;
        public ICommand AddNewDocumentCommentCommand => _addNewDocumentCommentCommand.Value;
        public ICommand AddNewTaskCommand => _addNewTaskCommand.Value;
        public ICommand AddOrRemoveUserFromBinderCommand => _addOrRemoveUserFromBinderCommand.Value;
        public ICommand AddRemoveNextSprintToTaskCommand => _addRemoveNextSprintToTaskCommand.Value;
        public ICommand AddRemoveSprintFromTaskCommand => _addRemoveSprintFromTaskCommand.Value;
        public ICommand AddRemoveUserFromWatchingTheTaskCommand => _addRemoveUserFromWatchingTheTaskCommand.Value;
        public ICommand AddSaveTaskFilterCommand => _addSaveTaskFilterCommand.Value;
        public ICommand AddTaskToPlanningToSelectedSprintCommand => _addTaskToPlanningToSelectedSprintCommand.Value;
        public ICommand AddUserToEditorsCommand => _addUserToEditorsCommand.Value;
        public ICommand AnswerDocumentCommentCommand => _answerDocumentCommentCommand.Value;
        public ICommand AnswerStateFilterCommand => _answerStateFilterCommand.Value;
        public ICommand AnswerStateCommand => _answerStateCommand.Value;
        public ICommand AssigneTaskToMeCommand => _assigneTaskToMeCommand.Value;
        public ICommand AssigneTaskToResponsibleCommand => _assigneTaskToResponsibleCommand.Value;
        public ICommand AssigneTestedByToMeCommand => _assigneTestedByToMeCommand.Value;
        public ICommand CalculateEffortRefreshCommand => _calculateEffortRefreshCommand.Value;
        public ICommand CancelDocumentCommand => _cancelDocumentCommand.Value;
        public ICommand ChangeFocusButtonCommand => _changeFocusButtonCommand.Value;
        public ICommand ClosePlanningTaskCommand => _closePlanningTaskCommand.Value;
        public ICommand CloseStateCommand => _closeStateCommand.Value;
        public ICommand CloseStateFilterCommand => _closeStateFilterCommand.Value;
        public ICommand CloseTaskCommand => _closeTaskCommand.Value;
        public ICommand CopyDocumentCommand => _copyDocumentCommand.Value;
        public ICommand CopyLinkOfDocumentCommand => _copyLinkOfDocumentCommand.Value;
        public ICommand DeleteDocumentCommentCommand => _deleteDocumentCommentCommand.Value;
        public ICommand DeleteDocumentItemCommand => _deleteDocumentItemCommand.Value;
        public ICommand DeleteTaskFilterCommand => _deleteTaskFilterCommand.Value;
        public ICommand DocumentHistoryCommand => _documentHistoryCommand.Value;
        public ICommand DownDocumentItemCommand => _downDocumentItemCommand.Value;
        public ICommand DownPlanningTaskItemCommand => _downPlanningTaskItemCommand.Value;
        public ICommand DownloadDocumentCommand => _downloadDocumentCommand.Value;
        public ICommand EditDocumentCommand => _editDocumentCommand.Value;
        public ICommand ExportTasksCommand => _exportTasksCommand.Value;
        public ICommand FilterCommand => _filterCommand.Value;
        public ICommand FindDocumentsCommand => _findDocumentsCommand.Value;
        public ICommand GoToNextSprintCommand => _goToNextSprintCommand.Value;
        public ICommand GoToPreviousSprintCommand => _goToPreviousSprintCommand.Value;
        public ICommand GoToProjectsCommand => _goToProjectsCommand.Value;
        public ICommand IdeaTaskFilterButtonCommand => _ideaTaskFilterButtonCommand.Value;
        public ICommand InWorkStateCommand => _inWorkStateCommand.Value;
        public ICommand InWorkStateFilterCommand => _inWorkStateFilterCommand.Value;
        public ICommand InfoOfSelectedSprintCommand => _infoOfSelectedSprintCommand.Value;
        public ICommand LaterStateCommand => _laterStateCommand.Value;
        public ICommand LaterStateFilterCommand => _laterStateFilterCommand.Value;
        public ICommand LockUnlockDocumentCommand => _lockUnlockDocumentCommand.Value;
        public ICommand ManuallySortIsActiveCommand => _manuallySortIsActiveCommand.Value;
        public ICommand OnlyInternalUsersEmployeeCanSeeTheCommentCommand => _onlyInternalUsersEmployeeCanSeeTheCommentCommand.Value;
        public ICommand OnlyProjectMembersCanSeeTheCommentCommand => _onlyProjectMembersCanSeeTheCommentCommand.Value;
        public ICommand OpenDocumentDirectCommand => _openDocumentDirectCommand.Value;
        public ICommand OpenStateCommand => _openStateCommand.Value;
        public ICommand OpenStateFilterCommand => _openStateFilterCommand.Value;
        public ICommand ProjectPlanningTaskArePlannedCommand => _projectPlanningTaskArePlannedCommand.Value;
        public ICommand QuestionStateCommand => _questionStateCommand.Value;
        public ICommand QuestionStateFilterCommand => _questionStateFilterCommand.Value;
        public ICommand RefreshDocumentCommand => _refreshDocumentCommand.Value;
        public ICommand RefreshDocumentCommentsCommand => _refreshDocumentCommentsCommand.Value;
        public ICommand RefreshLastUpdatedTasksCommand => _refreshLastUpdatedTasksCommand.Value;
        public ICommand RefreshTasksCommand => _refreshTasksCommand.Value;
        public ICommand RejectedStateCommand => _rejectedStateCommand.Value;
        public ICommand RejectedStateFilterCommand => _rejectedStateFilterCommand.Value;
        public ICommand RemoveTaskFromPlanningFromSelectedSprintCommand => _removeTaskFromPlanningFromSelectedSprintCommand.Value;
        public ICommand ReturnToMainTaskFromRelationTaskViewCommand => _returnToMainTaskFromRelationTaskViewCommand.Value;
        public ICommand ReturnToTaskViewCommand => _returnToTaskViewCommand.Value;
        public ICommand SaveDocumentCommand => _saveDocumentCommand.Value;
        public ICommand SaveRaportOfSelectedSprintCommand => _saveRaportOfSelectedSprintCommand.Value;
        public ICommand SaveTaskSolutionCommand => _saveTaskSolutionCommand.Value;
        public ICommand SelectCurrentProjectSprintPlanningCommand => _selectCurrentProjectSprintPlanningCommand.Value;
        public ICommand SelectNextCurrentProjectSprintPlanningCommand => _selectNextCurrentProjectSprintPlanningCommand.Value;
        public ICommand SelectedAttachmentOfCurrentDocumentChangedCommand => _selectedAttachmentOfCurrentDocumentChangedCommand.Value;
        public ICommand SelectedLastTaskUpdatedChangedCommand => _selectedLastTaskUpdatedChangedCommand.Value;
        public ICommand SelectedProjectBinderChangedCommand => _selectedProjectBinderChangedCommand.Value;
        public ICommand SelectedTaskAcceptanceCriteriaChangedCommand => _selectedTaskAcceptanceCriteriaChangedCommand.Value;
        public ICommand SelectedTaskRelationChangedCommand => _selectedTaskRelationChangedCommand.Value;
        public ICommand SelectedTreeViewItemClickedCommand => _selectedTreeViewItemClickedCommand.Value;
        public ICommand SelectedTreeViewItemClickedPreviewCommand => _selectedTreeViewItemClickedPreviewCommand.Value;
        public ICommand ShowAdditionalMenuInProjectCommand => _showAdditionalMenuInProjectCommand.Value;
        public ICommand SupportFilterButtonCommand => _supportFilterButtonCommand.Value;
        public ICommand SwitchBetweenPlanningAndTaskViewCommand => _switchBetweenPlanningAndTaskViewCommand.Value;
        public ICommand SwitchTaskTreeViewListViewCommand => _switchTaskTreeViewListViewCommand.Value;
        public ICommand SwitchTasksSortCommand => _switchTasksSortCommand.Value;
        public ICommand TaskFilterButtonCommand => _taskFilterButtonCommand.Value;
        public ICommand TaskHasSprintsFilterCommand => _taskHasSprintsFilterCommand.Value;
        public ICommand TaskIsActiveFilterCommand => _taskIsActiveFilterCommand.Value;
        public ICommand TaskIsInTimeFilterCommand => _taskIsInTimeFilterCommand.Value;
        public ICommand TaskIsPlannedFilterCommand => _taskIsPlannedFilterCommand.Value;
        public ICommand TaskIsTestedCommand => _taskIsTestedCommand.Value;
        public ICommand TaskIsVisibleForSupportHelpDeskFilterCommand => _taskIsVisibleForSupportHelpDeskFilterCommand.Value;
        public ICommand UpDocumentItemCommand => _upDocumentItemCommand.Value;
        public ICommand UpPlanningTaskItemCommand => _upPlanningTaskItemCommand.Value;
        public ICommand UploadDocumentCommand => _uploadDocumentCommand.Value;
        public ICommand UserFollowsOrUnfollowsBinderCommand => _userFollowsOrUnfollowsBinderCommand.Value;
        public ICommand VersionComboBoxChangedCommand => _versionComboBoxChangedCommand.Value;

        /// <summary>
        /// The comment the user is writing; an answer puts the quoted author in front of it.
        /// </summary>
        public string CommentText
        {
            get { return commentText; }
            set { commentText = value; OnPropertyChanged(nameof(CommentText)); }
        }

        /// <summary>
        /// The first read creates an empty collection. Every later read replaces the backing field
        /// with a new collection holding the 111 entries with the newest LastUpdatedDate, with null
        /// dates sorting last. A reference kept from an earlier read is therefore no longer the
        /// stored one. Example: with 150 stored tasks, the next read keeps 111 of them.
        /// </summary>
        public ObservableCollection<TaskModel> LastUpdatedSupportTaskModels
        {
            get
            {
                if (_lastUpdatedSupportTaskModels == null)
                {
                    _lastUpdatedSupportTaskModels = new ObservableCollection<TaskModel>();
                }
                else
                {
                    _lastUpdatedSupportTaskModels = new ObservableCollection<TaskModel>(_lastUpdatedSupportTaskModels.OrderByDescending(x => x.LastUpdatedDate).Take(111));
                }

                return _lastUpdatedSupportTaskModels;
            }
        }

        /// <summary>
        /// Rebuilds _projectsCache and _supportTasksCache from the database, then refills
        /// LastUpdatedSupportTaskModels with at most 111 of the newest matching support tasks.
        /// </summary>
        private void InitializeLastUpdatedSupportTaskModels()
        {
            // The lock keeps two rebuilds from interleaving their Clear and Add calls on the
            // shared caches.
            lock (_lock)
            {
                _supportTasksCache.Clear();
                _projectsCache.Clear();

                // A task passes the date test if the day of either its last update or its creation
                // is strictly after this cutoff. A null date fails its side, because a lifted
                // comparison with null is false.
                DateTime dateNowMin36Months = DateTime.Today.AddMonths(-36);

                // .Result blocks the calling thread until the project query finishes; the Where
                // keeps only non-archived projects with support enabled.
                var projects = _manageDatabase.GetProjectsAsync(false).Result.Where(x => !x.IsArchived && x.SupportIsEnabled);

                // Each element named task here is a project from the query above.
                foreach (var task in projects)
                {
                    if (task.IsArchived)
                    {
                        continue;
                    }

                    if (!task.SupportIsEnabled)
                    {
                        continue;
                    }

                    // Projects without support labels are neither cached nor searched, so
                    // FindProjectsCommandExecute never lists them.
                    if (task.SupportLabels == null || task.SupportLabels.Count <= 0)
                    {
                        continue;
                    }

                    _projectsCache.Add(task);

                    // Keeps only active support tasks that come from the support desk, are visible
                    // for it, are in the Waiting or InWork state, and are recent by the cutoff
                    // above. tasksTemp is null when the project has no task list.
                    var tasksTemp = task?.Tasks?.Where(
                        x => (x.LastUpdatedDate?.Date > dateNowMin36Months
                        || x.CreatedDate?.Date > dateNowMin36Months)
                        && x.IsActive
                        && x.MainType == TaskMainType.Support
                        && x.SupportTaskComesFromoSupportDesk
                        && x.SupportTaskIsVisibleForSupportDesk
                        && (x.StateType == TaskStateType.Waiting || x.StateType == TaskStateType.InWork));

                    // Union drops tasks already collected, using the default equality comparer of
                    // the task type, and ToList replaces the cache with a new list each time.
                    if (tasksTemp != null)
                        _supportTasksCache = _supportTasksCache.Union(tasksTemp).ToList();
                }

                // Goes through the getter, so the clear applies to the collection that the getter
                // has just produced.
                LastUpdatedSupportTaskModels.Clear();

                // The 111 cap applies before the per-task checks below, so the final list can hold
                // fewer than 111 even when more tasks exist.
                var selectedTasks = _supportTasksCache?.OrderByDescending(x => x.LastUpdatedDate).Take(111).ToList();

                if (selectedTasks != null && selectedTasks.Count > 0)
                {
                    foreach (var task in selectedTasks)
                    {
                        if (!task.IsActive)
                        {
                            continue;
                        }

                        // Tasks for which IsActivatedSinceBiggerThanCurrentDate rejects
                        // ActivatedDate are left out of the list.
                        if (!IsActivatedSinceBiggerThanCurrentDate(task.ActivatedDate))
                        {
                            continue;
                        }

                        // Only while IsMySupportActive is set does a task also have to pass
                        // IsMainTypeSupportAndTaskComesFromSupportDesk.
                        if (IsMySupportActive)
                        {
                            if (!IsMainTypeSupportAndTaskComesFromSupportDesk(task))
                            {
                                continue;
                            }
                        }

                        // Each Add reads the property again, and the getter first copies the
                        // current items into a new collection, so the items added so far are kept.
                        TaskModel taskModel = GetTaskModelFromTask(task);
                        LastUpdatedSupportTaskModels.Add(taskModel);
                    }
                }
                // Bindings are told to fetch the property again, because the getter hands out a
                // new collection instance.
                OnPropertyChanged(nameof(LastUpdatedSupportTaskModels));
            }
        }

        /// <summary>
        /// Only the first team from GetTeams is used as the tree root. If GetTeams gives null or no
        /// teams, the list holds one null, GetHelpDeskTeamTree skips it and returns null, and that
        /// null is what is added. Items are not cleared, so each call appends another root.
        /// </summary>
        private void InitialiseHelpDeskTreeViewTeams()
        {
            var rootTeams = new List<Team>() { _manageDatabase.GetTeams()?.FirstOrDefault() };
            TeamItem rootTeamItem = GetHelpDeskTeamTree(null, null, rootTeams);

            _helpDeskTreeViewTeams.Items.Add(rootTeamItem);
        }

        /// <summary>
        /// Builds TeamItem nodes depth first. The first enabled team seen while _rootTeam is null
        /// becomes the expanded, selected root, and every later team is added under _teamParent;
        /// the root is passed down and returned unchanged.
        /// </summary>
        private TeamItem GetHelpDeskTeamTree(TeamItem _teamParent, TeamItem _rootTeam, IList<Team> _teams)
        {
            // Example: root A with children B and C, where B has a child D, gives A as root with B
            // and C under it and D under B. A's Parent is null, since the first call passes no
            // parent.
            TeamItem _currentSelectedTeam = _teamParent;

            foreach (Team team in _teams)
            {
                // A disabled team is skipped together with its whole subtree, because the
                // recursion into its children happens later in this same loop body.
                if (team == null || !team.IsEnabled)
                {
                    continue;
                }

                TeamItem teamItem = new TeamItem()
                {
                    Name = team.Name,
                    Parent = _currentSelectedTeam,
                    ID = team.ID,
                    IsVirtual = team.IsVirtual,
                    Description = team.Description,
                    IsEnabled = team.IsEnabled,
                    DocumantationFolderPath = team.DocumantationFolderPath,
                    Members = team.Members,
                    Projects = team.Projects,
                    VacationConfirmators = team.VacationConfirmators,
                    SicknessConfirmators = team.SicknessConfirmators
                };

                // InitialiseHelpDeskTreeViewTeams passes a single team, so this root branch runs
                // once, at the top level only.
                if (_rootTeam == null)
                {
                    // root
                    teamItem.IsExpanded = true;
                    teamItem.IsItemSelected = true;
                    teamItem.IsRoot = true;

                    _rootTeam = teamItem;
                }
                else
                {
                    // _currentSelectedTeam is the parent passed into this call, so all enabled
                    // siblings in _teams land under the same parent.
                    _currentSelectedTeam.TeamItems.Add(teamItem);
                }

                if (team.Children?.Count > 0 && team.IsEnabled)
                {
                    // The recursion uses this item as the parent. The root it returns is
                    // reassigned here, but it no longer changes once it has been set.
                    _rootTeam = GetHelpDeskTeamTree(teamItem, _rootTeam, team.Children.ToList());
                }
            }

            return _rootTeam;
        }

        /// <summary>
        /// Set to false whenever a support label is chosen in SelectedSupportChangedCommandExecute.
        /// </summary>
        public bool ShowAttachmentsInHelpDesk {
            get
            {
                return _showAttachmentsInHelpDesk;
            }
            set
            {
                _showAttachmentsInHelpDesk = value;
                    OnPropertyChanged(nameof(ShowAttachmentsInHelpDesk));
            }
        }

        /// <summary>
        /// Handles a selection change in the help desk team tree. It unselects and drops the shown
        /// support labels, stores the selected node as UserSelectedTeam (null when the selection is
        /// not a TeamItem) and rebuilds the project list through InitializeProjectsModels.
        /// </summary>
        public void TeamSelectedItemChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            // The labels are unselected before they are dropped from the list, so none of them
            // keeps IsItemSelected set.
            ResetSupportLabelModels();

            HelpDeskSupportLabelModels.Clear();
            OnPropertyChanged(nameof(HelpDeskSupportLabelModels));

            TeamItem selTeamItem = _helpDeskTreeViewTeams.SelectedItem as TeamItem;
            UserSelectedTeam = selTeamItem;

            InitializeProjectsModels();
        }

        /// <summary>
        /// Handles a project click in the help desk list. While a new support task is being added,
        /// the switch is refused. Otherwise a real project becomes the selected project with its
        /// team and support labels, and the "*" entry clears team, project and label selection.
        /// </summary>
        private void OnSelectedProjectChangedCommandExecute(object obj)
        {
            if (IsAddTaskButtonActive)
            {
                (obj as ProjectModel).IsItemSelected = false;
                _log.Warning("Cancel or add new support task before switch to another project.", true);
            }
            else
            {

                ProjectModel projectModel = obj as ProjectModel;
                SelectedProjectByUser = projectModel;

                if (projectModel != null)
                {
                    // ID 0 marks the "*" all-projects entry added by FindProjectsCommandExecute.
                    if (projectModel.ID != 0)
                    {
                        // The team is rebuilt as a TeamItem that carries only name, ID and
                        // description from the project's team.
                        TeamItem teamItem = new TeamItem()
                        {
                            Name = projectModel?.Team.Name,
                            ID = projectModel.Team.ID,
                            Description = projectModel.Team?.Description
                        };

                        ResetProjectModels();
                        SelectedSupportByUser = null;
                        UserSelectedTeam = teamItem;
                        // The assignment is repeated after the reset because ResetProjectModels
                        // unselects every model, and the flag is set again just after.
                        SelectedProjectByUser = projectModel;
                        SelectedProjectByUser.IsItemSelected = true;
                        // The label list is filled for the chosen project only after the team and
                        // the project selection are set.
                        InitializeHelpDeskSupportLabelModels(projectModel);
                    }
                    else
                    {
                        // The "*" branch: the team, the project selection, the labels and the
                        // selected label are all cleared.
                        UserSelectedTeam = null;

                        ResetProjectModels();

                        // SelectedProjectByUser already holds the clicked "*" entry from the
                        // assignment above, so this also unselects that entry before the reference
                        // is cleared.
                        if (SelectedProjectByUser != null)
                            SelectedProjectByUser.IsItemSelected = false;

                        SelectedProjectByUser = null;

                        HelpDeskSupportLabelModels.Clear();
                        OnPropertyChanged(nameof(HelpDeskSupportLabelModels));

                        SelectedSupportByUser = null;
                    }
                }
            }
        }



        /// <summary>
        /// Unlike CommentText, these Stary... setters raise no change notification, so a bound view
        /// is not refreshed when code changes their values.
        /// </summary>
        public string StarySupportTaskTitle
        {
            get => _starySupportTaskTitle;

            set => _starySupportTaskTitle = value;
        }

        public string StarySupportTaskDescription
        {
            get => _starySupportTaskDescription;


            set => _starySupportTaskDescription = value;
        }

        public TaskPriority StarySupportTaskPriority
        {
            get => _starySupportTaskPriority;


            set => _starySupportTaskPriority = value;
        }

        /// <summary>
        /// An auto property with no notification; SelectedSupportChangedCommandExecute sets it to
        /// true and FindProjectsCommandExecute sets it to false.
        /// </summary>
        public bool ShowAddNewSupport { get; set; }

        /// <summary>
        /// Clears IsItemSelected on every project model; a null or empty list is left alone.
        /// </summary>
        private void ResetProjectModels()
        {
            if (ProjectModels != null && ProjectModels.Count > 0)
            {
                foreach (var projectModel in ProjectModels)
                {
                    projectModel.IsItemSelected = false;
                }
            }
        }

        /// <summary>
        /// Clears IsItemSelected on every help desk support label model, whatever the loop variable
        /// is named.
        /// </summary>
        private void ResetSupportLabelModels()
        {
            if (HelpDeskSupportLabelModels != null && HelpDeskSupportLabelModels.Count > 0)
            {
                foreach (var projectModel in HelpDeskSupportLabelModels)
                {
                    projectModel.IsItemSelected = false;
                }
            }
        }

        /// <summary>
        /// Marks the clicked support label as the only selected one and makes its project the
        /// SelectedProject. It then hides attachments and opens the new task form. If obj is not a
        /// SupportLabelModel, SelectedProject is left unchanged, but the form is still opened.
        /// </summary>
        private void SelectedSupportChangedCommandExecute(object obj)
        {
            ResetSupportLabelModels();

            SelectedSupportByUser = obj as SupportLabelModel;

            if (SelectedSupportByUser != null)
            {
                SelectedSupportByUser.IsItemSelected = true;
                SelectedProject = SelectedSupportByUser.Project;
            }

            ShowAttachmentsInHelpDesk = false;

            ShowAddNewSupport = true;

            AddNewTaskCommandExecute(null);
        }

        /// <summary>
        /// Rebuilds ProjectModels from _projectsCache, filtered and weighted by the search text. A
        /// "*" entry comes first, and the search box gets the number of real projects found.
        /// </summary>
        private void FindProjectsCommandExecute()
        {
            ShowAddNewSupport = false;

            UserSelectedTeam = null;

            // The search text is read through GetNewFindTextBox, the same helper applied at the
            // end to the text that this method rewrites with a count prefix.
            string findText = GetNewFindTextBox(FindTextBox).Trim();
            int foundWords = 0;
            int foundWeight = 0;
            int counter = 0;
            ProjectModels.Clear();
            HelpDeskSupportLabelModels.Clear();
            OnPropertyChanged(nameof(HelpDeskSupportLabelModels));
            // The "*" entry uses int.MaxValue for its clicks, word count and weight, so any
            // descending ordering on these fields puts it at or ahead of every real project.
            var allProject = new Caldaria.WorkOrganizer.UserInterface.Models.Project.ProjectModel
            {
                ID = 0,
                Name = "*",
                Description = "* - all projects",
                ClicksCount = int.MaxValue,
                Tags = "",
                Team = null,
                CountOfFoundedWords = int.MaxValue,
                FoundWeight = int.MaxValue,
            };
            ProjectModels.Add(allProject);

            // If _projectsCache was never filled by InitializeLastUpdatedSupportTaskModels, only
            // the "*" entry is listed.
            if (_projectsCache != null && _projectsCache.Count > 0)
            {
                foreach (var project in _projectsCache)
                {
                    // Both counters are reset for each project, because IsProjectValid adds to
                    // them by ref instead of setting them.
                    foundWords = 0;
                    foundWeight = 0;

                    if (project.IsArchived)
                    {
                        continue;
                    }

                    if (!project.SupportIsEnabled)
                    {
                        continue;
                    }

                    if (project.SupportLabels == null || project.SupportLabels.Count <= 0)
                    {
                        continue;
                    }

                    // With empty search text every cached project passes, with a word count and
                    // weight of 0.
                    if (!string.IsNullOrEmpty(findText))
                    {
                        if (!IsProjectValid(project, ref foundWords, ref foundWeight))
                            continue;
                    }

                    // counter counts real projects only; the "*" entry is not included.
                    counter++;

                    var projectModel = new Caldaria.WorkOrganizer.UserInterface.Models.Project.ProjectModel
                    {
                        ID = project.ID,
                        Name = project.Name,
                        Description = project.Description,
                        ClicksCount = GetClicksCount(project),
                        Tags = project.Tags,
                        Team = project.Team,
                        SupportLabels = project.SupportLabels,
                        CountOfFoundedWords = foundWords,
                        FoundWeight = foundWeight
                    };

                    ProjectModels.Add(projectModel);
                }
            }

            OnPropertyChanged(nameof(ProjectModels));

            // Example: search text "crm" with 2 matching projects sets FindTextBox to "(2) crm".
            var oldFindTextBoxText = GetNewFindTextBox(FindTextBox);

            FindTextBox = $"({counter}) " + oldFindTextBoxText;
        }

        /// <summary>
        /// A project matches if its ID as a string equals the search text exactly, or its Name,
        /// Tags or Description contains it case-insensitively. Each matching field adds one word
        /// and a weight of 4 for ID, 3 for Name, 2 for Tags and 1 for Description. Example: text
        /// "12" against ID 12 with Name "Project 12" gives weight 7 and 2 words.
        /// </summary>
        private bool IsProjectValid(Project x, ref int foundWords, ref int foundWeight)
        {

            // The search text is read again here instead of being passed in by the caller.
            string findText = GetNewFindTextBox(FindTextBox).Trim();

            // Returning early leaves both counters unchanged.
            if (string.IsNullOrEmpty(findText))
                return true;

            // The ID test is exact string equality, so "1" does not match ID 12 by ID, though it
            // can still match through the name, tags or description.
            bool isValid = x.ID.ToString() == findText
                    || (x.Description != null && x.Description.ToLower().Contains(findText.ToLower()))
                     || (x.Tags != null && x.Tags.ToLower().Contains(findText.ToLower()))
                      || (x.Name != null && x.Name.ToLower().Contains(findText.ToLower()));

            // The weights are added only after the overall test has passed, so a project that does
            // not match leaves the counters as they were.
            if (isValid)
            {
                if (x.ID.ToString() == findText)
                {
                    foundWeight = foundWeight + 4;
                    foundWords = foundWords + 1;
                }
                if (x.Name != null && x.Name.ToLower().Contains(findText.ToLower()))
                {
                    foundWeight = foundWeight + 3;
                    foundWords = foundWords + 1;
                }
                if (x.Tags != null && x.Tags.ToLower().Contains(findText.ToLower()))
                {
                    foundWeight = foundWeight + 2;
                    foundWords = foundWords + 1;
                }
                if (x.Description != null && x.Description.ToLower().Contains(findText.ToLower()))
                {
                    foundWeight = foundWeight + 1;
                    foundWords = foundWords + 1;
                }
            }

            return isValid;
        }

        #endregion
    }
}
