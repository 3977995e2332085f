/*
 * Builds the bindable lists that one part of the projects view model exposes, and keeps them in
 * step with the current task and the task cache. The enum option lists (effort, priority, task
 * type, main type) are rebuilt as new collections from a shared helper, and the first four of
 * those rebuilds also reset the matching field of CurrentTaskModel to a default. The "last
 * updated" list is filled in two steps: a worker snapshots the newest cached tasks under _lock,
 * then queued dispatcher actions filter them by the active workspace mode and add converted
 * TaskModel items. Picking an entry in that list selects the matching node in the task tree.
 * Binders of the selected project, and the current task's relations and acceptance criteria, are
 * mapped into their own view-model collections, and each mapping then raises change notifications.
 */
using MvvmDialogs.FrameworkDialogs.OpenFile;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.OleDb;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using HtmlAgilityPack;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Binder;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using TabControl = System.Windows.Controls.TabControl;
using TextBox = System.Windows.Controls.TextBox;
using TreeView = System.Windows.Controls.TreeView;
using System.Linq.Expressions;
using Caldaria.WorkOrganizer.UserInterface.Models.TaskRelation;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
#region EffortTypes
        /// <summary>
        /// Created empty on first read, so a binding that reads this before InitializeEffortTypes
        /// runs gets an empty list instead of null. The other option lists below follow the same
        /// pattern.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> EffortTypes
        {
            get
            {
                if (_effortTypes == null)
                {
                    _effortTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _effortTypes;
            }
        }

        /// <summary>
        /// Empties the old collection so any holder of that instance sees no stale entries. It then
        /// swaps in a new collection of EffortType members from the helper (argument false) and
        /// resets the current task's effort to the Null_0 entry.
        /// </summary>
        private void InitializeEffortTypes()
        {
            _effortTypes?.Clear();
            var types = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(EffortType), false));
            _effortTypes = types;
            if (CurrentTaskModel != null)
                CurrentTaskModel.EffortType = (EffortType)EffortTypes.FirstOrDefault(x => (EffortType)x.Value == EffortType.Null_0).Value;
            // The backing field now holds a different instance, so this notification makes
            // bindings read the new list instead of the cleared old one.
            OnPropertyChanged(nameof(EffortTypes));
        }
        #endregion

        #region PriorityTypes
        public ObservableCollection<EnumEnumerationMember> PriorityTypes
        {
            get
            {
                if (_priorityTypes == null)
                {
                    _priorityTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _priorityTypes;
            }
        }

        /// <summary>
        /// Same rebuild as for effort types, but over TaskPriority, and the current task's priority
        /// is reset to the None member, which must be present in the list.
        /// </summary>
        private void InitializePriorityTypes()
        {
            _priorityTypes?.Clear();
            var types = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(TaskPriority), false));
            _priorityTypes = types;
            if (CurrentTaskModel != null)
                CurrentTaskModel.Priority = (TaskPriority) PriorityTypes
                    .FirstOrDefault(x => (TaskPriority)x.Value == TaskPriority.None).Value;
            OnPropertyChanged(nameof(PriorityTypes));
        }
        #endregion

        #region TaskTypes

        public ObservableCollection<EnumEnumerationMember> TaskTypes
        {
            get
            {
                if (_taskTypes == null)
                {
                    _taskTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _taskTypes;
            }
        }

        /// <summary>
        /// Rebuilds the TaskType list with helper argument false and resets the current task's type
        /// to the None member, which must be present in the list.
        /// </summary>
        private void InitializeTaskTypes()
        {
            _taskTypes?.Clear();
            var types = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(TaskType), false));
            _taskTypes = types;
            if (CurrentTaskModel != null)
                CurrentTaskModel.TaskType = (TaskType)TaskTypes
                    .FirstOrDefault(x => (TaskType)x.Value == TaskType.None).Value;
            OnPropertyChanged(nameof(TaskTypes));
        }
        #endregion

        #region TaskTypesWithNUll

        public ObservableCollection<EnumEnumerationMember> TaskTypesWithNUll
        {
            get
            {
                if (_taskTypesWithNUll == null)
                {
                    _taskTypesWithNUll = new ObservableCollection<EnumEnumerationMember>();
                }
                return _taskTypesWithNUll;
            }
        }

        /// <summary>
        /// Uses the same helper call as InitializeTaskTypes but passes true, and unlike it leaves
        /// CurrentTaskModel untouched.
        /// </summary>
        private void InitializeTaskTypesWithNull()
        {
            _taskTypesWithNUll?.Clear();
            var types = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(TaskType), true));
            _taskTypesWithNUll = types;
            OnPropertyChanged(nameof(TaskTypesWithNUll));
        }
        #endregion

        #region TaskMainTypes

        public ObservableCollection<EnumEnumerationMember> TaskMainTypes
        {
            get
            {
                if (_taskMainTypes == null)
                {
                    _taskMainTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _taskMainTypes;
            }
        }

        /// <summary>
        /// Rebuilds the TaskMainType list and resets the current task's main type to Task. A task
        /// model edited before this call therefore has its main type overwritten.
        /// </summary>
        private void InitializeTaskMainTypes()
        {
            _taskMainTypes?.Clear();
            var types = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(TaskMainType), false));
            _taskMainTypes = types;
            if (CurrentTaskModel != null)
                CurrentTaskModel.MainType = (TaskMainType)TaskMainTypes.FirstOrDefault(x =>(TaskMainType)x.Value == TaskMainType.Task).Value;

            OnPropertyChanged(nameof(TaskMainTypes));
        }
        #endregion

        #region NotificationShowLevelTypes
        public ObservableCollection<EnumEnumerationMember> NotificationShowLevelTypes
        {
            get
            {
                if (_notificationShowLevelTypes == null)
                {
                    _notificationShowLevelTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return _notificationShowLevelTypes;
            }
        }

        private void InitializeNotificationShowLevelTypes()
        {
        }
        #endregion

        #region NumberCommonKeyType
        public ObservableCollection<EnumEnumerationMember> NumberCommonKeyTypesWithNull
        {
            get
            {
                if (_numberCommonKeyTypesWithNull == null)
                {
                    _numberCommonKeyTypesWithNull = new ObservableCollection<EnumEnumerationMember>();
                }
                return _numberCommonKeyTypesWithNull;
            }
        }
        #endregion

        #region TheProjectsMyProjectsIsLoading
        /// <summary>
        /// Raises the change notification on every assignment, even when the new value equals the
        /// old one.
        /// </summary>
        public bool ShowBinderContent
        {
            get => _showBinderContent;
            set
            {
                _showBinderContent = value;
                OnPropertyChanged(nameof(ShowBinderContent));
            }
        }
        #endregion

        #region BinderTypesWithNUll
        private void InitializeBinderTypesWithNull()
        {

        }
#endregion

        #region LastUpdatedDocumentsItemVMs 

        /// <summary>
        /// After storing and announcing the selection, the setter moves the tree and document
        /// viewer to the chosen task. Assigning null only notifies, because the helper returns
        /// early.
        /// </summary>
        public TaskModel SelectedLastUpdatedDocumentsItemModel
        {
            get => _selectedLastUpdatedDocumentsItemModel;
            set
            {
                _selectedLastUpdatedDocumentsItemModel = value;
                OnPropertyChanged(nameof(SelectedLastUpdatedDocumentsItemModel));
                AdjustTreeViewAndCurrentDocumentViewer(value);
            }
        }

        /// <summary>
        /// Has three paths. In help-desk mode the passed model is selected directly. Otherwise the
        /// ID is looked up in the tree cache: on a hit the tree is expanded to the cached node and
        /// that cached instance is selected, so the selection is the same object the tree holds. On
        /// a miss the team tree is rebuilt and the passed model is selected.
        /// </summary>
        private void AdjustTreeViewAndCurrentDocumentViewer(TaskModel value)
        {
            if (value is null)
            {
                return;
            }

            if (IsMyHelpDeskActive)
            {
                SelectedTreeViewItemClickedCommandExecute(value);
                // Help-desk mode returns before the wait cursor is set, so this clears any cursor
                // override left from elsewhere.
                System.Windows.Input.Mouse.OverrideCursor = null;
                return;
            }

            // The wait cursor stays on through the tree lookup and selection and is removed at the
            // end of the method.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            var taskModelFromTree = 
                GetTaskModelFromTree(value.ID, _treeViewTasks.Items.OfType<TaskModel>().ToList());

            // TryGetValue sets taskModel to null when the ID is not cached, which sends control to
            // the rebuild branch below.
            _treeViewTasksCacheDictionary.TryGetValue(value.ID, out var taskModel);

            if (taskModel != null)
            {
                var rootTask = GetRootTaskModel(taskModel);
                if (rootTask != null)
                {
                    // Expansion runs only when GetRootTaskModel finds a root for the cached task.
                    // The task and its ID are passed as a one-item list and target.
                    ExpandDocumentItem(null, null, new List<TaskModel>(){taskModel}, taskModel.ID);
                }
                
                SelectedTreeViewItemClickedCommandExecute(taskModel);
            }
            else
            {
                // The new instance is replaced at once, so thisTask is simply the selected model
                // passed in.
                var thisTask = new TaskModel();
                thisTask = value;
                InitialiseTreeViewTeams();          
                SelectedTreeViewItemClickedCommandExecute(thisTask);
            }
            System.Windows.Input.Mouse.OverrideCursor = null;

            
        }

        /// <summary>
        /// Depth-first search by ID that checks each node before its children and a node's whole
        /// subtree before its next sibling. Example: roots A(1) with child B(5), then C(5); seeking
        /// 5 returns B. A null or empty list, or no match, yields null.
        /// </summary>
        private TaskModel GetTaskModelFromTree(long seekingTaskModelId, IList<TaskModel> TasksFromTree)
        {
            TaskModel taskModelFromTree = null;
            if (TasksFromTree != null && TasksFromTree.Count > 0)
            {
                foreach (var singleTaskFromTree in TasksFromTree)
                {
                    if (seekingTaskModelId == singleTaskFromTree.ID)
                    {
                        taskModelFromTree = singleTaskFromTree;
                        return singleTaskFromTree;
                    }

                    if (singleTaskFromTree.Children != null && singleTaskFromTree.Children.Count > 0)
                    {
                        // Children is copied with ToList so the recursive call gets an IList. Only
                        // a non-null result stops the loop; a miss moves on to the next sibling.
                        taskModelFromTree = GetTaskModelFromTree(seekingTaskModelId, singleTaskFromTree.Children.ToList());
                        if (taskModelFromTree != null)
                        {
                            return taskModelFromTree;
                        }
                    }
                }
            }

            return taskModelFromTree;
        }


        /// <summary>
        /// Starts the rebuild on the thread pool and returns without awaiting it, so callers cannot
        /// tell when the list is filled. The lock only guards the scheduling. If the token is
        /// already cancelled, Task.Run does not start the delegate.
        /// </summary>
        private async Task InitializeLastUpdatedDocumentsItemModelsAsync()
        {
            lock (_lock)
            {
                var itemList = Task.Run(() => InitializeLastUpdatedDocumentsItemModels(), cancellation.Token);
            }
        }

        /// <summary>
        /// Runs off the UI thread. It queues the clear on the dispatcher, snapshots the cache under
        /// _lock, then queues the filtering and adds. Both actions use Background priority on the
        /// same dispatcher, so they run in the order queued and the clear comes before the adds.
        /// With no current Application, nothing is queued.
        /// </summary>
        private async Task InitializeLastUpdatedDocumentsItemModels()
        {
            lock (_lock)
            {
                System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(delegate
                {
                    LastUpdatedDocumentsItemModels.Clear();
                }), System.Windows.Threading.DispatcherPriority.Background);

                // ToList takes a fixed snapshot so later cache changes don't affect the queued
                // loop. Example: with 300 cached tasks, only the 111 most recently updated are
                // considered, and filtering may show fewer. A null cache gives null, so the list
                // just stays cleared.
                var groups = _tasksCache?.OrderByDescending(x => x.LastUpdatedDate).Take(111).ToList();
                System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (groups != null && groups.Count > 0)
                    {
                    
                        // A task is kept only if it is active and passes the activation-date
                        // check. Then at most one mode filter applies: support mode wins over
                        // workspace mode, which wins over planning mode. The not-workspace check
                        // below is applied on its own after that.
                        foreach (var task in groups)
                        {
                            try
                            {
                                //nur aktuell Tasks zeigen
                                if (!task.IsActive)
                                {
                                    continue;
                                }

                                if (!IsActivatedSinceBiggerThanCurrentDate(task.ActivatedDate))
                                {
                                    continue;
                                }

                                //showing only support tasks for help desk
                                if (IsMySupportActive)
                                {
                                    if (!IsMainTypeSupportAndTaskComesFromSupportDesk(task))
                                    {
                                        continue;
                                    }
                                }

                                else if (IsMyWorkspaceActive)
                                {
                                    if (!UserIsAssigneeResponsibleOrWatcher(task))
                                    {
                                        continue;
                                    }
                                }
                                else if (IsMyPlaningActive)
                                {
                                    if (!UserIsLastUpdated(task))
                                    {
                                        continue;
                                    }
                                }

                                // This rule runs apart from the else-if chain above. When both the
                                // support flag and this flag are true, every task is dropped: the
                                // support filter keeps only support-desk tasks, and this one
                                // removes exactly those.
                                if (IsMyNotWorkspaceActive)
                                {
                                    if (IsMainTypeSupportAndTaskComesFromSupportDesk(task))
                                    {
                                        continue;
                                    }
                                }

                                // Conversion happens per task inside the try, so a task whose
                                // conversion throws is left out and the loop moves on to the next
                                // one.
                                var taskModel = GetTaskModelFromTask(task);

                                LastUpdatedDocumentsItemModels.Add(taskModel);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // Raised once after all adds. Bound views then re-read the property, which
                    // returns a fresh copy sorted by date.
                    OnPropertyChanged(nameof(LastUpdatedDocumentsItemModels));
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }


        /// <summary>
        /// Copies scalar fields from the entity. Each related collection is wrapped in a new
        /// ObservableCollection built from a ToList snapshot, so adding to or removing from the
        /// model's lists does not change the entity's lists; the elements themselves are shared.
        /// Versions, Sprints, History, Attachments, TaskRelations, AcceptanceCriterias and Comments
        /// must be non-null, or ToList throws. CurrentLoggedUser must also be set. The entity's
        /// FinishedDate becomes ExpectedFinishedDate. HasSubTasks is false when Children is null,
        /// because null &gt; 0 evaluates to false.
        /// </summary>
        private TaskModel GetTaskModelFromTask(Taask task)
        {
            lock (_lock)
            {
                var taskModel = new TaskModel()
                {
                    ID = task.ID,
                    Name = task.Name,
                    Index = task.Index,
                    LastUpdatedDate = task.LastUpdatedDate,
                    LastUpdatedBy = task.LastUpdatedBy,
                    Project = task.Project,
                    IsActive = task.IsActive,
                    Versions = new ObservableCollection<CommonLayout.Database.Models.ProjectVersion>(task.Versions.ToList()),
                    Sprints = new ObservableCollection<CommonLayout.Database.Models.ProjectSprint>(task.Sprints.ToList()),
                    Histories = new ObservableCollection<CommonLayout.Database.Models.TaskHistory>(task.History.ToList()),
                    ActivatedDate = task.ActivatedDate,
                    TestWasSuccesfull = task.TestWasSuccesfull,
                    Description = task.Description,
                    Solution = task.Solution,
                    FontColor = task.FontColor,
                    EffortType = task.EffortType,
                    MainType = task.MainType,
                    Ordinal = task.Ordinal,
                    CreatedDate = task.CreatedDate,
                    Priority = task.Priority,
                    ExpectedFinishedDate = task.FinishedDate,
                    PriorityOrdinalPLanning = task.PriorityOrdinalPLanning,
                    StateType = task.StateType,
                    Tags = task.Tags,
                    SupportTaskComesFromoSupportDesk = task.SupportTaskComesFromoSupportDesk,
                    SupportTaskIsVisibleForSupportDesk = task.SupportTaskIsVisibleForSupportDesk,
                    TaskIsPlanned = task.TaskIsPlanned,
                    OnlyProjectMembersCanSee = task.OnlyProjectMembersCanSee,
                    OnlyInternUserCanSee = task.OnlyInternUserCanSee,
                    TestIsRequired = task.TestIsRequired,
                    Responsible = task.Responsible,
                    CurrentLoggedUserID = CurrentLoggedUser.ID,
                    HasSubTasks = task.Children?.Count > 0,
                    Assignee = task.Assignee,
                    SupportLabel = task.SupportLabel,
                    TestedBy = task.TestedBy,
                    CreatedBy = task.CreatedBy,
                    TaskBelongsToMyProjects = GetIfTaskBelongsToMyProjects(task.Project),
                    Attachments = new ObservableCollection<CommonLayout.Database.Models.AttachmentTask>(task.Attachments.ToList()),
                    TaskRelations = new ObservableCollection<CommonLayout.Database.Models.TaskRelation>(task.TaskRelations.ToList()),
                    TaskAcceptanceCriterias = new ObservableCollection<CommonLayout.Database.Models.TaskAcceptanceCriteria>(task.AcceptanceCriterias.ToList()),
                    Comments = new ObservableCollection<CommonLayout.Database.Models.TaskComment>(task.Comments.ToList()),
                };
                return taskModel;
            }
        }

        /// <summary>
        /// True only when both conditions hold. Example: a Support task not raised from the support
        /// desk returns false, and so does a Task whose flag is set.
        /// </summary>
        private bool IsMainTypeSupportAndTaskComesFromSupportDesk(Taask task)
        {
            if (task.MainType == TaskMainType.Support && task.SupportTaskComesFromoSupportDesk)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every read after the first replaces the backing field with a new collection sorted by
        /// LastUpdatedDate descending and capped at 111 entries. Each caller therefore gets a
        /// different instance. Clear and Add act on whichever instance is current, and a later read
        /// copies from it.
        /// </summary>
        public ObservableCollection<TaskModel> LastUpdatedDocumentsItemModels
        {
            get
            {
                if (_lastUpdatedDocumentsItemModels == null)
                {
                    _lastUpdatedDocumentsItemModels = new ObservableCollection<TaskModel>();
                }
                else
                {
                    _lastUpdatedDocumentsItemModels =
                        new ObservableCollection<TaskModel>(_lastUpdatedDocumentsItemModels
                            .OrderByDescending(x => x.LastUpdatedDate).Take(111).ToList());
                }
                return _lastUpdatedDocumentsItemModels;
            }
        }

        #endregion

        #region ProjectsHasBinder

        /// <summary>
        /// Computed on each read and never raised by itself; InitializeProjectBinderModels raises
        /// it after refilling the binder list.
        /// </summary>
        public bool ProjectHasGotBinders => 
            ProjectBinderModels != null && ProjectBinderModels.Count > 0;

        #endregion


        #region ProjectBinderModels 
        /// <summary>
        /// Like the last-updated list, each read after the first creates a new collection ordered
        /// by ID descending and stores it as the backing field.
        /// </summary>
        public ObservableCollection<BinderModel> ProjectBinderModels
        {
            get
            {
                if (_projectBinderModels == null)
                {
                    _projectBinderModels = new ObservableCollection<BinderModel>();
                }
                else
                {
                    _projectBinderModels =
                        new ObservableCollection<BinderModel>(_projectBinderModels.OrderByDescending(x => x.ID));
                }

                return _projectBinderModels;
            }
        }

        /// <summary>
        /// Rebuilds the project's binder list newest-ID first and skips archived binders. Example:
        /// binders with IDs 3, 7 (archived) and 5 give 5 then 3. With no selected project or no
        /// binders, the list stays empty, and both notifications still fire so ProjectHasGotBinders
        /// reads false.
        /// </summary>
        private void InitializeProjectBinderModels()
        {
            ProjectBinderModels.Clear();
            var binders = SelectedProjectNow?.Binders
                ?.OrderByDescending(x => x.ID).ToList();

            if (binders != null && binders.Count > 0)
            {
                foreach (var task in binders)
                {
                    if (task.IsArchived)
                    {
                        continue;
                    }

                    var binderModel = GetBinderModelFromBinder(task);

                    ProjectBinderModels.Add(binderModel);
                }
            }

            OnPropertyChanged(nameof(ProjectBinderModels));
            OnPropertyChanged(nameof(ProjectHasGotBinders));
        }

        /// <summary>
        /// Only ID, Name and Index are carried over to the binder model.
        /// </summary>
        private BinderModel GetBinderModelFromBinder(Binder task)
        {
            var binderModel = new BinderModel()
            {
                ID = task.ID,
                Name = task.Name,
                Index = task.Index,
            };
            return binderModel;
        }


        #endregion

        #region TaskRelationModels 

        /// <summary>
        /// Refreshes relation view models from the current task. When there is no current task or
        /// it has no relations, the list is left empty but the change is still announced.
        /// </summary>
        private void InitializeTaskRelationsModels()
        {
            TaskRelationModels.Clear();
            if (CurrentTaskModel?.TaskRelations != null && CurrentTaskModel?.TaskRelations?.Count > 0)
            {
                foreach (var taskRelation in CurrentTaskModel.TaskRelations)
                {
                    var taskRelationModel = new TaskRelationModel()
                    {
                        ID = taskRelation.ID,
                        GUID = ((CommonLayout.Database.Common.BaseModel)taskRelation).GUID,
                        RelationTask = taskRelation.RelationTask,
                        TaskRelationType = taskRelation.TaskRelationType,
                        Description = taskRelation.Description,
                        CurrentTaskId = taskRelation.CurrentTaskId,
                        CurrentTask = taskRelation.CurrentTask,
                    };
                    TaskRelationModels.Add(taskRelationModel);
                }
            }

            OnPropertyChanged(nameof(TaskRelationModels));
        }

        public ObservableCollection<TaskRelationModel> TaskRelationModels
        {
            get
            {
                if (_taskRelationModels == null)
                {
                    _taskRelationModels = new ObservableCollection<TaskRelationModel>();
                }
                return _taskRelationModels;
            }
        }
        #endregion


        #region TaskRelationAcceptanceCriteriaModels 
        /// <summary>
        /// Mirrors the current task's acceptance criteria into view models, with the criterion text
        /// copied into AcceptanceCriteriaName. It then tells the task to raise its combined
        /// test/criteria property, so views bound to it update after the list changes.
        /// </summary>
        private void InitializeTaskRelationsAcceptanceCriteriaModels()
        {
            TaskAcceptanceCriteriaModels.Clear();
            if (CurrentTaskModel?.TaskAcceptanceCriterias != null && CurrentTaskModel?.TaskAcceptanceCriterias?.Count > 0)
            {
                foreach (var taskRelation in CurrentTaskModel.TaskAcceptanceCriterias)
                {
                    var taskRelationModel = new TaskAcceptanceCriteriaModel()
                    {
                        ID = taskRelation.ID,
                        AcceptanceCriteriaName = taskRelation.AcceptanceCriteria,
                        IsSuccesfull = taskRelation.IsSuccesfull,
                        CurrentTaskId = taskRelation.CurrentTaskId,
                        CurrentTask = taskRelation.CurrentTask,
                    };
                    TaskAcceptanceCriteriaModels.Add(taskRelationModel);
                }
            }

            OnPropertyChanged(nameof(TaskAcceptanceCriteriaModels));
            CurrentTaskModel?.PropertyChangedTrigger(nameof(TaskModel.TestIsRequiredOrAceptanceCriteriaExist));
        }
        #endregion
    }
}
