/*
 * Builds the view model's task tree from stored task records, gives each node its level and
 * outline number, expands and selects a chosen task, and prepares a blank task for the add-task
 * command. GetTaskTree, GetTaskTreeAsync and CacheTaskTree walk a Taask list recursively, sort
 * each sibling group by Ordinal and convert every record through GetTaskModel. They attach each
 * node to its parent's Children and pass it to RegisterOnAssigneeResponsibleTesterChanged, which
 * also stores it in the shared _treeViewTasksCacheDictionary keyed by ID. ExpandTaskStructureItem
 * and ExpandDocumentItem later walk the built TaskModel tree, flag the node with the requested ID
 * and expand its ancestors, with IsReorderingStructureOfTheDocument set while they run.
 * AddNewDocumentCommandExecute applies project, edit and ownership checks, then fills
 * CurrentTaskModel with defaults beneath the task passed in.
 */
using MvvmDialogs;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region metoden

        /// <summary>
        /// Maps an EffortType to a numeric effort taken from the enum member's suffix, for example
        /// M_2 gives 2 and XXXL_13 gives 13; XXXS_0125 gives 0.12.
        /// </summary>
        private double GetEffortOfTask(EffortType effortType)
        {
            switch(effortType)
            {
                case EffortType.Null_0:
                    return 0;
                case EffortType.XXXS_0125:
                    return 0.12;
                case EffortType.XXS_025:
                    return 0.25;
                case EffortType.XS_05:
                    return 0.5;
                case EffortType.S_1:
                    return 1;
                case EffortType.M_2:
                    return 2;
                case EffortType.L_3:
                    return 3;
                case EffortType.XL_5:
                    return 5;
                case EffortType.XXL_8:
                    return 8;
                case EffortType.XXXL_13:
                    return 13;
                case EffortType.XXXX_21:
                    return 21;
            }

            // Null_0 and any value without a case arm both end up as 0.
            return 0;
        }

        /// <summary>
        /// Returns true when there is no logged-in user. Otherwise a private project checks
        /// PrivateMembers plus Owners and a public project checks PublicMembers plus Owners, merged
        /// without repeated IDs. A null project or any other project type gives false. Example:
        /// public project, PublicMembers IDs {3,5}, Owners {5,9}, user 9: merged list {3,5,9}, so
        /// the result is true.
        /// </summary>
        private bool UserIsMemberOfTheProject(User currentLoggedUser, Project selectedProjectNow)
        {
            if(currentLoggedUser is null)
            {
                return true;
            }

            if(selectedProjectNow != null)
            {
                if (selectedProjectNow.ProjectType == ProjectType.Private)
                {
                    // Building the merged list by ID means someone who is both member and owner is
                    // counted once; the outcome depends only on whether the user's ID is present.
                    List<User> usersComplete = new List<User>();

                    // The ?. only guards the project; PrivateMembers and Owners must themselves be
                    // non-null collections, since enumerating null throws.
                    foreach (User user in selectedProjectNow?.PrivateMembers)
                    {
                        if(usersComplete?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            usersComplete.Add(user);
                        }
                    }

                    foreach (User user in selectedProjectNow?.Owners)
                    {
                        if (usersComplete?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            usersComplete.Add(user);
                        }
                    }

                    if (usersComplete != null)
                    {
                        foreach (User user in usersComplete)
                        {
                            if(user.ID == currentLoggedUser?.ID)
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (selectedProjectNow.ProjectType == ProjectType.Public)
                {
                    List<User> usersComplete = new List<User>();

                    // Same merge as the private branch, but it starts from PublicMembers instead
                    // of PrivateMembers.
                    foreach (User user in selectedProjectNow?.PublicMembers)
                    {
                        if (usersComplete?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            usersComplete.Add(user);
                        }
                    }

                    foreach (User user in selectedProjectNow?.Owners)
                    {
                        if (usersComplete?.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            usersComplete.Add(user);
                        }
                    }

                    if (usersComplete != null)
                    {
                        foreach (User user in usersComplete)
                        {
                            if (user.ID == currentLoggedUser?.ID)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Recursive pre-order walk that converts Taask records into TaskModel nodes and returns
        /// the root. Parents are linked before their children are visited, so each child's Level
        /// and NumberText can be derived from an already built parent. After the first node becomes
        /// the root, every later node is appended to taskParent.Children, so taskParent must be
        /// non-null from that point on.
        /// </summary>
        private TaskModel GetTaskTree(TaskModel _taskParent, TaskModel _treeRoot, IList<Taask> _tasks, bool IsTreeViewActiveListViewInactive)
        {
            // The counter is local to each call, so every sibling group is numbered from 1; the
            // nesting in NumberText comes from the parent's own text rather than from this
            // counter.
            int counter = 0;

             // Lists with zero or one item skip sorting. ToList creates a new list, so the
             // caller's list keeps its order, and OrderBy is stable, so equal Ordinals keep their
             // input order.
             if(_tasks.Count > 1) _tasks = _tasks.OrderBy(x => x.Ordinal).ToList();

            TaskModel taskParent = _taskParent;
             
            foreach (var task in _tasks)
            {
                if (task is null) continue;

                TaskModel taskModel = GetTaskModel(ref counter, taskParent, task);

                // A record whose conversion fails gets no node, and because of the continue its
                // children are not visited either.
                if (taskModel is null) continue;

                taskModel.IsTreeViewActiveListViewInactive = IsTreeViewActiveListViewInactive;

                // Registration comes before linking, so the node is already in the cache
                // dictionary when it is added to its parent.
                RegisterOnAssigneeResponsibleTesterChanged(taskModel);

                // _treeRoot is null only for the very first task of the whole walk. That task
                // becomes the root and is not added to any Children list.
                if (_treeRoot == null)
                {
                    _treeRoot = taskModel;
                }
                else
                {
                    taskParent.Children.Add(taskModel);
                }

                if (task.Children?.Count > 0)
                {
                    // The root is non-null by this point, so the recursive call only appends
                    // children and returns the same root; reassigning it keeps the final return
                    // correct.
                    _treeRoot = GetTaskTree(taskModel, _treeRoot, task.Children.ToList(), IsTreeViewActiveListViewInactive);
                }
            }

            return _treeRoot;
        }

        /// <summary>
        /// Same walk as GetTaskTree, but it returns no root, so the caller has to keep its own
        /// reference to the tree. Its only await is on itself and there is no other asynchronous
        /// work, so the whole walk finishes synchronously on the calling thread.
        /// </summary>
        private async System.Threading.Tasks.Task GetTaskTreeAsync(TaskModel _taskParent, TaskModel _treeRoot, IList<Taask> _tasks, bool IsTreeViewActiveListViewInactive)
        {
            int counter = 0;

            if (_tasks.Count > 1) _tasks = _tasks.OrderBy(x => x.Ordinal).ToList();

            TaskModel taskParent = _taskParent;

            foreach (var task in _tasks)
            {
                if (task is null) continue;

                TaskModel taskModel;

                // _lock2 serializes model creation with CacheTaskTree, which takes the same lock.
                // The continue inside the lock block releases the lock as it leaves the block.
                lock(_lock2)
                {
                    taskModel = GetTaskModel(ref counter, taskParent, task);

                    if (taskModel is null) continue;

                    taskModel.IsTreeViewActiveListViewInactive = IsTreeViewActiveListViewInactive;
                }

                // Registration happens outside the lock here, while CacheTaskTree does it inside.
                RegisterOnAssigneeResponsibleTesterChanged(taskModel);

                if (_treeRoot == null)
                {
                    _treeRoot = taskModel;
                }
                else
                {
                    taskParent.Children.Add(taskModel);
                }

                if (task.Children?.Count > 0)
                {
                   // A root created in a deeper call is not passed back to this level. The
                   // top-level _treeRoot therefore has to be non-null, or later siblings would
                   // each become their own root.
                   await GetTaskTreeAsync(taskModel, _treeRoot, task.Children.ToList(), IsTreeViewActiveListViewInactive);
                }
            }
        }

        /// <summary>
        /// Synchronous form of the same walk with no return value. Its effect is to fill parents'
        /// Children lists and the cache dictionary through
        /// RegisterOnAssigneeResponsibleTesterChanged.
        /// </summary>
        private void CacheTaskTree(TaskModel _taskParent, TaskModel _treeRoot, IList<Taask> _tasks, bool IsTreeViewActiveListViewInactive)
        {
            int counter = 0;

            if (_tasks.Count > 1) _tasks = _tasks.OrderBy(x => x.Ordinal).ToList();

            TaskModel taskParent = _taskParent;

            foreach (var task in _tasks)
            {
                if (task is null) continue;

                TaskModel taskModel = null;

                lock(_lock2)
                {
                    taskModel = GetTaskModel(ref counter, taskParent, task);
                    if(taskModel != null) taskModel.IsTreeViewActiveListViewInactive = IsTreeViewActiveListViewInactive;

                    // A failed conversion passes null here, which
                    // RegisterOnAssigneeResponsibleTesterChanged ignores; the null check below
                    // then skips the record.
                    RegisterOnAssigneeResponsibleTesterChanged(taskModel);
                }

                if (taskModel is null) continue;

                if (_treeRoot == null)
                {
                    _treeRoot = taskModel;
                }
                else
                {
                    taskParent.Children.Add(taskModel);
                }

                if (task.Children?.Count > 0)
                {
                    CacheTaskTree(taskModel, _treeRoot, task.Children.ToList(), IsTreeViewActiveListViewInactive);
                }
            }
        }

        /// <summary>
        /// Removing each handler before adding it means a node that is registered twice still
        /// carries this view model's handler once per event. GetOrAdd keeps the first model stored
        /// for an ID, so a later model with the same ID is not cached.
        /// </summary>
        private void RegisterOnAssigneeResponsibleTesterChanged(TaskModel taskModel)
        {
            if (taskModel is null) return;

            taskModel.OnResponsibleChanged -= CurrentTaskModel_OnResponsibleChanged;

            taskModel.OnResponsibleChanged += CurrentTaskModel_OnResponsibleChanged;

            taskModel.OnAssigneeChanged -= CurrentTaskModel_OnAssigneeChanged;

            taskModel.OnAssigneeChanged += CurrentTaskModel_OnAssigneeChanged;

            taskModel.OnTestedByChanged -= CurrentTaskModel_OnTestedByChanged;

            taskModel.OnTestedByChanged += CurrentTaskModel_OnTestedByChanged;

            _treeViewTasksCacheDictionary.GetOrAdd(taskModel.ID, taskModel);
        }

        /// <summary>
        /// Copies the record into a new TaskModel parented to taskParent. ExpectedFinishedDate is
        /// taken from FinishedDate, and TaskBelongsToMyProjects is computed from UserProjectsList.
        /// Any exception, including one from a null CurrentLoggedUser or from the follow-up
        /// initialization, returns null.
        /// </summary>
        private TaskModel GetTaskModel(ref int counter, TaskModel taskParent, Taask task)
        {
            TaskModel documentTreeRoot = null;

            try
            {
                // Number = ++counter runs before NumberText, so GetNumberText sees the new value.
                // Example: parent NumberText "2." and third child: counter becomes 3 and
                // NumberText becomes "2.3.".
                documentTreeRoot = new TaskModel()
                {
                    Name = task.Name,
                    Parent = taskParent,
                    ID = task.ID,
                    MainType = task.MainType,
                    Description = task.Description,
                    Solution = task.Solution,
                    IsActive = task.IsActive,
                    ActivatedDate = task.ActivatedDate,
                    TestWasSuccesfull = task.TestWasSuccesfull,
                    Level = GetLevel(taskParent),
                    Ordinal = task.Ordinal,
                    Index = task.Index,
                    Number = ++counter,
                    NumberText = GetNumberText(taskParent, counter),
                    CreatedDate = task.CreatedDate,
                    Tags = task.Tags,
                    StateType = task.StateType,
                    Responsible = task.Responsible,
                    CreatedBy = task.CreatedBy,
                    Assignee = task.Assignee,
                    SupportLabel = task.SupportLabel,
                    TestedBy = task.TestedBy,
                    CurrentLoggedUserID = CurrentLoggedUser.ID,
                    Project = task.Project,
                    ProjectId = task.ProjectId,
                    Priority = task.Priority,
                    PriorityOrdinalPLanning = task.PriorityOrdinalPLanning,
                    ExpectedFinishedDate = task.FinishedDate,
                    TaskType = task.TaskType,
                    StructureType = task.StructureType,
                    FontColor = task.FontColor,
                    EffortType = task.EffortType,
                    OnlyInternUserCanSee = task.OnlyInternUserCanSee,
                    TestIsRequired = task.TestIsRequired,
                    SupportTaskComesFromoSupportDesk = task.SupportTaskComesFromoSupportDesk,
                    SupportTaskIsVisibleForSupportDesk = task.SupportTaskIsVisibleForSupportDesk,
                    TaskIsPlanned = task.TaskIsPlanned,
                    OnlyProjectMembersCanSee = task.OnlyProjectMembersCanSee,
                    TaskBelongsToMyProjects = GetIfTaskBelongsToMyProjects(task.Project),
                    TicketIsFromEmail = task.TicketIsFromEmail,
                    TicketFromEmail = task.TicketFromEmail
                };
                // Runs inside the try, so an exception here also makes the whole conversion return
                // null.
                InitializeIfNeceserryForPerformanceBetter(task, documentTreeRoot);
            }
            catch (Exception ex)
            {
                return null;
            }

            return documentTreeRoot;
        }

        /// <summary>
        /// Linear search of UserProjectsList by project ID; a null project or an empty or null list
        /// gives false.
        /// </summary>
        private bool GetIfTaskBelongsToMyProjects(Project projectt)
        {   
            if (projectt != null)
            {
                var ID = projectt.ID;

                if(UserProjectsList != null && UserProjectsList.Count > 0)
                {
                    foreach (EnumEnumerationMember userProject in UserProjectsList)
                    {
                        if (ID == userProject.ID) return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise the string is decrypted with the
        /// fixed key numbers. If decryption throws, the input comes back unchanged, so the caller
        /// cannot tell a failed decryption from a plain value.
        /// </summary>
        private string GetDecryptedPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return password;
            }
            else
            {
                try
                {
                    var privatPublicKeyNumber = new int[6] { 135748, 1748, 28448, 138578, 1444874, 955785 };
                    return StringOperationHelper.DecryptWithDefaultPublicKey(password, privatPublicKeyNumber);
                }
                catch
                {
                    return password;
                }
            }
        }

        /// <summary>
        /// Walks an already built TaskModel tree in pre-order and sets IsItemSelected and
        /// IsItemExpanded on each node to whether its ID matches taskIdToExpand. Parents are
        /// visited before children, so the ancestor expansion done when a match is found is not
        /// overwritten later in the walk.
        /// </summary>
        private void ExpandTaskStructureItem(TaskModel _taskParent, TaskModel _treeRoot, IList<TaskModel> _tasks,
            long taskIdToExpand)
        {
            try
            {   
                // Each recursive call has its own finally, so the flag is cleared as soon as the
                // first nested walk returns, not only when the outer call ends.
                IsReorderingStructureOfTheDocument = true;

                foreach (var task in _tasks)
                {
                    if (task is null) continue;

                    //test if the item is selected
                    task.IsItemSelected = task.IsItemExpanded = GetIsItemStructureSelected(task, taskIdToExpand);
                   
                    if (_treeRoot == null)
                    {
                        _treeRoot = task;
                    }
                    else
                    {
                    }

                    if (task.Children?.Count > 0)
                    {
                        ExpandTaskStructureItem(task, _treeRoot, task.Children,
                            taskIdToExpand);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the walk at this level, and nodes not yet visited keep their
                // earlier flags.
                return;
            }
            finally
            {
                IsReorderingStructureOfTheDocument = false;
            }
        }

        /// <summary>
        /// When the ID matches, the node's ancestors are expanded before the caller sets the node's
        /// own flags to true.
        /// </summary>
        private bool GetIsItemStructureSelected(TaskModel taskModelItem, long DocumentIdToExpand)
        {
            if (DocumentIdToExpand == taskModelItem.ID)
            {
                ExpandStructureItemAncestors(taskModelItem);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Expands every node from this one up to the top. The topmost node, which has no Parent,
        /// is also marked selected, so after a match both the match and the top ancestor are
        /// selected.
        /// </summary>
        private void ExpandStructureItemAncestors(TaskModel taskItem)
        {
            taskItem.IsItemExpanded = true;
            if (taskItem.Parent != null)
            {
                ExpandStructureItemAncestors(taskItem.Parent);
            }
            else
            {
                taskItem.IsItemSelected = true;
            }
        }

        /// <summary>
        /// Same pre-order walk as ExpandTaskStructureItem, except a match also becomes
        /// CurrentTaskModel. If several nodes share the ID, the last one visited is the one left
        /// there.
        /// </summary>
        private void ExpandDocumentItem(TaskModel _taskParent, TaskModel _treeRoot, IList<TaskModel> _tasks,
            long taskIdToExpand)
        {
            try
            {
                IsReorderingStructureOfTheDocument = true;

                foreach (var task in _tasks)
                {
                    if (task is null) continue;

                    //test if the item is selected
                    task.IsItemSelected = task.IsItemExpanded = GetIsItemSelected(task, taskIdToExpand);

                    if (_treeRoot == null)
                    {
                        _treeRoot = task;
                    }
                    else
                    {
                    }

                    if (task.Children?.Count > 0)
                    {
                        ExpandDocumentItem(task, _treeRoot, task.Children,
                            taskIdToExpand);
                    }
                }
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                IsReorderingStructureOfTheDocument = false;
            }
        }

        private bool GetIsItemSelected(TaskModel taskModelItem, long DocumentIdToExpand)
        {
            if(DocumentIdToExpand == taskModelItem.ID)
            {
                CurrentTaskModel = taskModelItem;
                ExpandDocumentItemAncestors(taskModelItem);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same upward expansion as ExpandStructureItemAncestors; the topmost node ends up selected
        /// as well.
        /// </summary>
        private void ExpandDocumentItemAncestors(TaskModel taskItem)
        {
            taskItem.IsItemExpanded = true;
            if (taskItem.Parent != null)
            {
                ExpandDocumentItemAncestors(taskItem.Parent);
            }
            else
            {
                taskItem.IsItemSelected = true;
            }
        }

        /// <summary>
        /// Depth of a child under documentParent: 0 with no parent, otherwise the parent's Level
        /// plus 1. Example: root 0, child 1, grandchild 2.
        /// </summary>
        private long GetLevel(TaskModel documentParent)
        {
            long level = 0;

            if (documentParent != null && documentParent.Level != null)
            {
                level = documentParent.Level + 1;
            }

            return level;
        }

        /// <summary>
        /// Outline text for the counter-th child. A parent with text "1.2." and counter 4 gives
        /// "1.2.4."; a parent with empty text gives "4."; no parent gives an empty string.
        /// </summary>
        private string GetNumberText(TaskModel documentParent, int counter)
        {
            string numberText = string.Empty;

            if (documentParent != null && documentParent?.Number != null)
            {
                if (documentParent != null && !string.IsNullOrEmpty(documentParent?.NumberText))
                {
                    numberText = documentParent?.NumberText.ToString() + counter.ToString() + ".";
                }
                else
                {
                    numberText = counter.ToString() + ".";
                }
            }

            return numberText;
        }

        /// <summary>
        /// True only when the selected project has ID 0. With no selected project the lifted
        /// comparison gives false here and true in AllProjectsAreNotSelected.
        /// </summary>
        public bool AllProjectsAreSelected
        {
            get
            {
                return SelectedProjectNow?.ID == 0;
            }
        }

        public bool AllProjectsAreNotSelected
        {
            get
            {
                return SelectedProjectNow?.ID != 0;
            }
        }

        /// <summary>
        /// Guards run in order: project ID 0, an open edit, then non-owners in planning mode. Each
        /// guard logs and returns before the cursor or any state changes. After that, obj must be a
        /// TaskModel, because the result of the as cast is dereferenced directly.
        /// </summary>
        private void AddNewDocumentCommandExecute(object obj)
        {
            if(SelectedProjectNow?.ID == 0)
            {
                _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.SelectAProjectToAddNewTask"]), true);
                return;
            }

            if(IsEditTaskButtonEnabled)
            {
                _log.Error($"Close or cancel the edition before going to next document", true);
                return;
            }

            if(IsMyPlaningActive == true) //members can not add tasks
            {
                if(UserIsOwnerOfProject == false)
                {
                    _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisProject{0}"], SelectedProjectNow?.Name), true);
                    return;
                }
            }

            // The wait cursor stays in place until the final line of the method resets it.
            Mouse.OverrideCursor = Cursors.Wait;
            SetAllActiveButtonsOnInactive();
            IsEditTaskButtonEnabled = false;
            IsAddTaskButtonActive = true;
            _treeViewTaskStructure?.Items?.Clear();
            CurrentTaskModel = null;
            InitializeSelectedTaskVersion();
            InitializeSelectedTaskSprints();

            TaskModel taskModelSelected = obj as TaskModel;
            taskModelSelected.IsItemSelected = true;
            CurrentParenTaskModel = taskModelSelected;
            CurrentTaskModel = new TaskModel();
            CurrentTaskModel.Project = SelectedProjectNow;
            CurrentTaskModel.Name = CurrentTaskModel.Name;
            CurrentTaskModel.Index = CurrentTaskModel.Index;
            CurrentTaskModel.Ordinal = GetHeigestOrdinalToSortItems(taskModelSelected);
            CurrentTaskModel.Parent = taskModelSelected;
            CurrentTaskModel.CurrentLoggedUserID = CurrentLoggedUser.ID;
            CurrentTaskModel.IsActive = true;
            CurrentTaskModel.ActivatedDate = null;
            CurrentTaskModel.TestWasSuccesfull = null;
            CurrentTaskModel.CreatedDate = DateTime.Now;
            CurrentTaskModel.Level = GetLevel(taskModelSelected);
            CurrentTaskModel.Responsible = CurrentLoggedUser;
            CurrentTaskModel.CreatedBy = CurrentLoggedUser;
            CurrentTaskModel.Assignee = CurrentLoggedUser;
            // Preselects the logged-in user in the assignee list, or null if that user is not in
            // TaskAssigneeUsersList.
            SelectedTaskAssigneeUsersList = TaskAssigneeUsersList.FirstOrDefault(x => x.ID == CurrentLoggedUser.ID);
            CurrentTaskModel.SupportLabel = null;
            CurrentTaskModel.TestedBy = null;
            SelectedTaskTestedBy = null;

            // Only one mode branch applies. Support mode marks the task as coming from the support
            // desk. Planning mode also clears Assignee and Responsible, although
            // SelectedTaskAssigneeUsersList keeps the value set above.
            if (IsMySupportActive)
            {
                CurrentTaskModel.SupportTaskComesFromoSupportDesk = true;
            }
            else if (IsMyWorkspaceActive)
            {
                CurrentTaskModel.SupportTaskComesFromoSupportDesk = false;
            }
            else if (IsMyPlaningActive)
            {
                CurrentTaskModel.SupportTaskComesFromoSupportDesk = false;
                CurrentTaskModel.Assignee = null;
                CurrentTaskModel.Responsible = null;
                OnPropertyChanged(nameof(SelectedTaskAssigneeUsersList));
            }
            else
            {
                CurrentTaskModel.SupportTaskComesFromoSupportDesk = false;
            }

            CurrentTaskModel.SupportTaskIsVisibleForSupportDesk = false;

            CurrentTaskModel.TaskIsPlanned = false;

            CurrentTaskModel.Description = string.Empty;

            CurrentTaskModel.Solution = string.Empty;

            CurrentTaskModel.TaskType = TaskType.None;

            CurrentTaskModel.Tags = string.Empty;

            CurrentTaskModel.FontColor = ColorProjectType.Black;

            CurrentTaskModel.EffortType = EffortType.Null_0;

            CurrentTaskModel.Priority = TaskPriority.Low;

            CurrentTaskModel.ExpectedFinishedDate = null;

            CurrentTaskModel.PriorityOrdinalPLanning = 0;

            CurrentTaskModel.OnlyInternUserCanSee = false;

            CurrentTaskModel.TestIsRequired = false;

            CurrentTaskModel.OnlyProjectMembersCanSee = false;

            CurrentTaskModel.StateType = TaskStateType.Open;

            CurrentTaskModel.MainType = taskModelSelected.MainType;

            // The structure type goes one step deeper than the parent's: MainTask gives Task, and
            // Task gives SubTask. A SubTask parent gives MainTask.
            CurrentTaskModel.StructureType = GetStructureType(taskModelSelected);

            CurrentTaskModel.TaskBelongsToMyProjects = GetIfTaskBelongsToMyProjects(SelectedProjectNow);

            // Raised once all fields are set, so the view reads the complete new model in a single
            // notification.
            OnPropertyChanged(nameof(CurrentTaskModel));

            CurrentTaskModel?.PropertyChangedTrigger(nameof(CurrentTaskModel.UserIsOwner)); //set the lock or unlock icon on add new document.


            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Any parent structure type other than MainTask or Task, and a null parent, fall through
        /// to MainTask.
        /// </summary>
        private TaskStructureType GetStructureType(TaskModel parentTaskItemModel)
        {
            if (parentTaskItemModel != null)
            {
                if(parentTaskItemModel.StructureType == TaskStructureType.MainTask)
                {
                    return TaskStructureType.Task;
                }
                else if(parentTaskItemModel.StructureType == TaskStructureType.Task)
                {
                    return TaskStructureType.SubTask;
                }
            }

            return TaskStructureType.MainTask;
        }
        #endregion
    }
}
