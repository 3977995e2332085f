/*
 * Filters tasks for the projects panel, builds their tree or list view, and counts them by state
 * for the statistics bars. InitializeTreeViewTasks is the main path. Under _lock it clears
 * _treeViewTasks, _treeViewTasksCache and _treeViewTasksCacheDictionary, then runs CacheTaskTree
 * for each visible root task on its own thread-pool task and waits for all of them. Next it walks
 * the tasks again, filters them, and looks up each one's TaskModel in the dictionary by ID. It
 * copies the task's collections onto that model, rewires its change handlers and adds it to the
 * view. The state counts gathered along the way go to InitializeStaticProgressBar; the other
 * helpers are predicates on the current logged user or on dates.
 */
using GalaSoft.MvvmLight;
using MvvmDialogs.ViewModels;
using Newtonsoft.Json;
using QRCoder;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Language;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using name = Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System.Printing;
using System.Windows.Threading;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region Filter MAgic

        /// <summary>
        /// Returns true only for Idea or Task items that are inactive or have neither an assignee
        /// nor a responsible person. Support and other main types always give false. For example,
        /// an active Task with only a responsible set gives false, while an active Idea with both
        /// fields null gives true.
        /// </summary>
        private bool IsActiveFalseOrAssigneAndResponsibleAreNullEmptyAndOnlyTaskOrIdea(Taask x)
        {
            if ((x.IsActive == false || (x.Assignee == null && x.Responsible == null)) &&
                 (x.MainType == TaskMainType.Idea || x.MainType == TaskMainType.Task))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Direct involvement of the current user always counts. The descendant search runs only in
        /// tree mode, because there a parent row must stay visible so a matching child can be
        /// reached. In list mode each row is judged by itself alone.
        /// </summary>
        private bool CurrentLoggedUserIsAssigneeOrResponsibleOrWatcher_OrIsMAinTaskButAtLeastOneChildFullfilltsTheConstrain(Taask task)
        {
            if (UserIsAssigneeResponsibleOrWatcher(task))
            {
                return true;
            }
            else if (IsTreeViewActiveListViewInactive)
            {
                // The recursive helper checks this task again first. That check is already known
                // to be false here, so only the descendants can still make it true.
                if (SomeChildrenOfTheTaskAssigneeResponsibleOrWatcherIsCurrentLoggedUser(task))
                {
                    return true;
                }
                
            }
            return false;
        }

        /// <summary>
        /// Depth-first search that stops at the first node where the current user is assignee,
        /// responsible or watcher. A null or empty Children collection ends that branch with false,
        /// so a leaf that does not match gives false.
        /// </summary>
        private bool SomeChildrenOfTheTaskAssigneeResponsibleOrWatcherIsCurrentLoggedUser(Taask task)
        {
            if (UserIsAssigneeResponsibleOrWatcher(task))
            {
                return true;
            }
            else
            {
                if (task.Children?.Count > 0)
                {
                    foreach (var item in task.Children)
                    {
                        if (SomeChildrenOfTheTaskAssigneeResponsibleOrWatcherIsCurrentLoggedUser(item))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }


        }

        /// <summary>
        /// The null-conditional chain gives null when the task or its LastUpdatedBy is null, and
        /// the comparison then fails. A missing editor therefore never counts as the current user.
        /// </summary>
        private bool UserIsLastUpdated(Taask task)
        {
            if (task?.LastUpdatedBy?.ID == CurrentLoggedUser.ID)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The checks run in order: assignee, then responsible, then any watcher, and each is
        /// matched by user ID. A null Watchers collection makes the Any expression null, and "==
        /// true" turns that into false.
        /// </summary>
        private bool UserIsAssigneeResponsibleOrWatcher(Taask task)
        {
            if (task?.Assignee?.ID == CurrentLoggedUser.ID)
            {
                return true;
            }
            else if (task?.Responsible?.ID == CurrentLoggedUser.ID)
            {
                return true;
            }
            else if (task?.Watchers?.Any(x => x.ID == CurrentLoggedUser.ID) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Three-state activation filter driven by CurrentTaskFilter.IsActive, comparing calendar
        /// dates only and ignoring time of day. If the filter or its IsActive is null, everything
        /// passes. If IsActive is false, only tasks not yet activated pass. If it is true, only
        /// tasks activated today or earlier pass. A null activatedDate passes in all three cases.
        /// </summary>
        private bool IsActivatedSinceBiggerThanCurrentDate(DateTime? activatedDate)
        {


            if (CurrentTaskFilter?.IsActive == null)
            {
                return true;
            }
            else if (CurrentTaskFilter?.IsActive == false)
            {

                // Example for the "not active" branch: today is the 10th. Activation on the 12th
                // gives true because the task is still in the future; activation on the 10th or
                // earlier gives false.
                if (activatedDate == null)
                {
                    return true;
                }
                else
                {
                    if (DateTime.Now.Date >= activatedDate.Value.Date)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }



            }
            else
            {

                // Example for the "active" branch: today is the 10th. Activation on the 10th gives
                // true; activation on the 12th gives false.
                if (activatedDate == null)
                {
                    return true;
                }
                else
                {
                    if (DateTime.Now.Date >= activatedDate.Value.Date)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }




        /// <summary>
        /// Builds the cache for one root when the worker argument is a Taask, and does nothing else
        /// for any other argument. Progress and the result value are reported either way. The
        /// ProgressChanged handler in this file has an empty body.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument is Taask backgroundWorkerArgument)
            {
                CacheTaskTree(null, null, new List<Taask>() { backgroundWorkerArgument }, true);
            }
            (sender as BackgroundWorker).ReportProgress(1);
            e.Result = 111;
        }

        /// <summary>
        /// Counts finished workers in _countOfThreads whether or not the worker ended with an
        /// error. InitializeTreeViewTasks resets this counter to zero.
        /// </summary>
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
            }
            _countOfThreads++;
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the whole tree or list from the given tasks. The lock keeps two rebuilds from
        /// clearing and filling the shared caches and the view at the same time. Any exception is
        /// logged as a warning, and the rebuild then stops wherever it was.
        /// </summary>
        private void InitializeTreeViewTasks(ICollection<Taask> tasks)
        {
            lock (_lock)
            {
                try
                {
                    _countOfThreads = 0;
                    Mouse.OverrideCursor = Cursors.Wait;
                    // The view is emptied first so that no row from an earlier rebuild stays once
                    // the caches are replaced below.
                    _treeViewTasks?.Items?.Clear();

                    // These counters are passed by ref into CalculateTaskForStaticProgressBar and
                    // published once at the end. If the dashboard is active they stay at zero.
                    var countOfOpenTasks = 0;
                    var countOfInWorkTasks = 0;
                    var countOfQuestionTasks = 0;
                    var countOfAnsweredTasks = 0;
                    var countOfLaterTasks = 0;
                    var countOfClosedTasks = 0;
                    var countOfAcceptedTasks = 0;
                    var countOfRejectedTasks = 0;

                    // The list is replaced and the dictionary is cleared before any new build
                    // starts, so a lookup below never returns a model left over from an earlier
                    // call.
                    _treeViewTasksCache = new List<name::TaskModel>();
                    _treeViewTasksCacheDictionary.Clear();
                    var rootTasks = new List<Taask>();
                    foreach (var task in tasks)
                    {

                        // Tasks restricted to project members are hidden when the current user is
                        // not a member of the task's project.
                        if (task.OnlyProjectMembersCanSee == true && UserIsMemberOfTheProject(CurrentLoggedUser, task.Project) == false)
                        {
                            continue;
                        }

                        if (task.OnlyInternUserCanSee == true && CurrentLoggedUser.IsExternalEmployee == true)
                        {
                            continue;
                        }

                        // Child tasks are skipped here because each root's CacheTaskTree call is
                        // given the whole subtree under that root.
                        if (task?.Parent != null)
                        {
                            continue;
                        }
                        rootTasks.Add(task);

                        
                    }

                    // i counts queued roots, and the thread sleeps for 3 ms after every 20th root.
                    // With 45 roots it sleeps at roots 20 and 40, so 6 ms in total.
                    uint i = 0;
                    List<System.Threading.Tasks.Task> buildTasks = new List<System.Threading.Tasks.Task>();
                    foreach (var item in rootTasks)
                    {
                        i++;
                        if (i % 20 == 0) System.Threading.Thread.Sleep(3);
                         // Each root gets its own thread-pool task. Since C# 5 the foreach
                         // variable is a fresh variable on every pass, so each lambda captures its
                         // own root and not the last one.
                         System.Threading.Tasks.Task buildTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            CacheTaskTree(null, null, new List<Taask>() { item }, true);
                        });
                        buildTasks.Add(buildTask);
                    }

                    // Blocks the thread that holds _lock until every build has finished, so the
                    // dictionary is read only after all builds are done. If any build fails,
                    // WaitAll throws an AggregateException. The outer catch logs it and skips both
                    // the fill and the progress bar update.
                    System.Threading.Tasks.Task.WaitAll(buildTasks.ToArray());
                    // On the dashboard no rows are added. The find text and the progress bar below
                    // are still updated, then with a count of zero.
                    if (IsMyDashboardActive == false)
                    {
                        try
                        {
                            // The second pass goes over the full input again, children included,
                            // because list mode shows every visible task as its own row.
                            foreach (var task in tasks)
                            {
                                if (task.OnlyProjectMembersCanSee == true && UserIsMemberOfTheProject(CurrentLoggedUser, task.Project) == false)
                                {
                                    continue;
                                }

                                if (task.OnlyInternUserCanSee == true && CurrentLoggedUser.IsExternalEmployee == true)
                                {
                                    continue;
                                }
                                // Tree mode shows only roots. Here the find filter runs on the raw
                                // Taask before counting, so a task the filter rejects is neither
                                // counted nor shown.
                                if (IsTreeViewActiveListViewInactive)
                                {
                                    if (task?.Parent != null)
                                    {
                                        continue;
                                    }
                                  
                                    if (FindButtonIsActive)
                                    {
                                        if (!(IsActiveTask(task) && TaskHasSprints(task) && IsTaskPlanned(task) && IsTaskInTime(task) && IsSprint(task) && IsVersion(task) && IsSupportTaskVisibleForHelpDesk(task)))
                                        {
                                            continue;
                                        }
                                    }

                                    // The task is counted before the cache lookup. A root with no
                                    // cached model is therefore still counted in the statistics
                                    // even though it gets no row.
                                    CalculateTaskForStaticProgressBar(task,
                                  ref countOfOpenTasks,
                                  ref countOfInWorkTasks,
                                  ref countOfQuestionTasks,
                                  ref countOfAnsweredTasks,
                                  ref countOfLaterTasks,
                                  ref countOfClosedTasks,
                                  ref countOfAcceptedTasks,
                                  ref countOfRejectedTasks);

                                    ///find task in cache
                                    name::TaskModel documentTreeRoot = null;
                                    // The lookup is by task ID. A miss leaves documentTreeRoot
                                    // null and the task is skipped.
                                    _treeViewTasksCacheDictionary.TryGetValue(task.ID, out documentTreeRoot);
                                    if (documentTreeRoot == null)
                                    {
                                        continue;
                                    }
                                    // The mode flag is copied onto the model, and its collections
                                    // are refreshed from the current Taask before the row is
                                    // added.
                                    documentTreeRoot.IsTreeViewActiveListViewInactive = IsTreeViewActiveListViewInactive;
                                    InitializeIfNeceserryForPerformanceBetter(task, documentTreeRoot);

                                    // Removing the handler before adding it again keeps a model
                                    // that was subscribed in an earlier rebuild from receiving the
                                    // same event twice.
                                    documentTreeRoot.OnResponsibleChanged -= CurrentTaskModel_OnResponsibleChanged;
                                    documentTreeRoot.OnResponsibleChanged += CurrentTaskModel_OnResponsibleChanged;

                                    documentTreeRoot.OnAssigneeChanged -= CurrentTaskModel_OnAssigneeChanged;
                                    documentTreeRoot.OnAssigneeChanged += CurrentTaskModel_OnAssigneeChanged;

                                    documentTreeRoot.OnTestedByChanged -= CurrentTaskModel_OnTestedByChanged;
                                    documentTreeRoot.OnTestedByChanged += CurrentTaskModel_OnTestedByChanged;

                                    _treeViewTasks?.Items?.Add(documentTreeRoot);
                                }
                                else
                                {
                                    // In list mode the task is counted before the find filter
                                    // runs. Unlike tree mode, the statistics therefore include
                                    // tasks that the filter then removes from the view.
                                    CalculateTaskForStaticProgressBar(task,
                                    ref countOfOpenTasks,
                                    ref countOfInWorkTasks,
                                    ref countOfQuestionTasks,
                                    ref countOfAnsweredTasks,
                                    ref countOfLaterTasks,
                                    ref countOfClosedTasks,
                                    ref countOfAcceptedTasks,
                                    ref countOfRejectedTasks);

                                    ///find task in cache
                                    name::TaskModel documentTreeRoot = null;
                                    _treeViewTasksCacheDictionary.TryGetValue(task.ID, out documentTreeRoot);
                                    if (documentTreeRoot == null)
                                    {
                                        continue;
                                    }
                                    if (FindButtonIsActive)
                                    {
                                        // Here the find predicates are evaluated on the cached
                                        // TaskModel, not on the Taask as in the tree branch.
                                        if (!(IsActiveTask(documentTreeRoot) && TaskHasSprints(documentTreeRoot) && IsTaskPlanned(documentTreeRoot) && IsTaskInTime(documentTreeRoot) && IsSprint(documentTreeRoot) && IsVersion(documentTreeRoot) && IsSupportTaskVisibleForHelpDesk(documentTreeRoot)))
                                        {
                                            continue;
                                        }
                                    }


                                    documentTreeRoot.OnResponsibleChanged -= CurrentTaskModel_OnResponsibleChanged;
                                    documentTreeRoot.OnResponsibleChanged += CurrentTaskModel_OnResponsibleChanged;

                                    documentTreeRoot.OnAssigneeChanged -= CurrentTaskModel_OnAssigneeChanged;
                                    documentTreeRoot.OnAssigneeChanged += CurrentTaskModel_OnAssigneeChanged;

                                    documentTreeRoot.OnTestedByChanged -= CurrentTaskModel_OnTestedByChanged;
                                    documentTreeRoot.OnTestedByChanged += CurrentTaskModel_OnTestedByChanged;


                                    documentTreeRoot.IsTreeViewActiveListViewInactive = IsTreeViewActiveListViewInactive;


                                    // InitializeIfNeceserryForPerformanceBetter sets HasSubTasks
                                    // from Children before Children is cleared. A list row
                                    // therefore still reports whether the task has subtasks.
                                    InitializeIfNeceserryForPerformanceBetter(task, documentTreeRoot);

                                    // Clearing the children makes each list row flat. The cached
                                    // model in the dictionary is the same object, so its subtree
                                    // is emptied in the cache too.
                                    documentTreeRoot.Children.Clear();
                                    _treeViewTasks?.Items?.Add(documentTreeRoot);
                                }


                            }

                        }
                        catch (Exception ex)
                        {
                            // An exception ends the fill loop. Rows added before it stay in the
                            // view, and the count and progress bar update below still run.
                            _log.Error("ProjectsMyProjectsVM.InitializeTreeViewTasks 2805202309351 " + ex.Message, false);
                        }

                    }
                    try
                    {
                        // The find flag is reset after one rebuild, so the find filter applies
                        // only to the rebuild that was running when it was set.
                        FindButtonIsActive = false;
                        var findTemp = GetNewFindTextBox(CurrentTaskFilter.FindTextBox);
                        // The filter text gets the number of top-level items as a prefix. For
                        // example, 12 rows and the text "bug" become "(12) " followed by what
                        // GetNewFindTextBox returns for "bug".
                        CurrentTaskFilter.FindTextBox = $"({_treeViewTasks?.Items?.Count}) " + findTemp;
                        _treeViewTasks?.Items?.Refresh();

                        // The progress bar gets the totals from whichever branch ran. When the
                        // dashboard is active these are all zero.
                        InitializeStaticProgressBar(countOfOpenTasks,
                        countOfInWorkTasks,
                        countOfQuestionTasks,
                        countOfAnsweredTasks,
                        countOfLaterTasks,
                        countOfClosedTasks,
                        countOfAcceptedTasks,
                        countOfRejectedTasks);
                        _treeViewTasks?.Items?.Refresh();
                    }
                    catch (Exception ex)
                    {
                         _log.Warning("ProjectsMyProjectsVM.InitializeTreeViewTasks 111 " + ex.Message, true);
                    }

                }
                catch (Exception ex)
                {
                     _log.Warning("ProjectsMyProjectsVM.InitializeTreeViewTasks " + ex.Message, true);
                }

            }
        }

        /// <summary>
        /// Copies the related data of the Taask onto the cached model and resets its selection and
        /// expansion state on every rebuild. Each collection is replaced only when the source has
        /// items. A null or empty source leaves the model's current collection as it was. Each old
        /// collection is cleared before the new one is assigned, so any other holder of the old
        /// instance sees it empty.
        /// </summary>
        private static void InitializeIfNeceserryForPerformanceBetter(Taask task, name::TaskModel documentTreeRoot)
        {
            // HasSubTasks is true only when Children exists and has at least one item. A null
            // Children makes the comparison false.
            documentTreeRoot.HasSubTasks = documentTreeRoot.Children?.Count > 0;

            if (task.Sprints?.Count > 0)
            {
                documentTreeRoot.Sprints.Clear();
                documentTreeRoot.Sprints = new ObservableCollection<ProjectSprint>(task.Sprints);
            }

            if (task.Versions?.Count > 0)
            {
                documentTreeRoot.Versions.Clear();
                documentTreeRoot.Versions = new ObservableCollection<ProjectVersion>(task.Versions);
            }

            if (task.History?.Count > 0)
            {
                documentTreeRoot.Histories.Clear();
                documentTreeRoot.Histories = new ObservableCollection<TaskHistory>(task.History);
            }

            // Every rebuild starts with all rows unselected and collapsed, whatever state they had
            // before.
            documentTreeRoot.IsItemSelected = false;
            documentTreeRoot.IsItemExpanded = false;

            if (task.Attachments?.Count > 0)
            {
                documentTreeRoot.Attachments.Clear();
                documentTreeRoot.Attachments = new ObservableCollection<AttachmentTask>(task.Attachments);
            }

            if (task.Watchers?.Count > 0)
            {
                documentTreeRoot.Watchers.Clear();
                documentTreeRoot.Watchers = new ObservableCollection<User>(task.Watchers);
            }

            if (task.TaskRelations?.Count > 0)
            {
                documentTreeRoot.TaskRelations.Clear();
                documentTreeRoot.TaskRelations = new ObservableCollection<TaskRelation>(task.TaskRelations);
            }

            if (task.AcceptanceCriterias?.Count > 0)
            {
                documentTreeRoot.TaskAcceptanceCriterias.Clear();
                documentTreeRoot.TaskAcceptanceCriterias = new ObservableCollection<TaskAcceptanceCriteria>(task.AcceptanceCriterias);
            }

            if (task.Comments?.Count > 0)
            {
                documentTreeRoot.Comments.Clear();
                documentTreeRoot.Comments = new ObservableCollection<TaskComment>(task.Comments);
            }
        }

        private static void RefreshPropertyOfTaskModelBoInaczejMaProblem(name::TaskModel taskModel)
        {
        }


        /// <summary>
        /// Returns the first cached root whose descendants contain a node with the same ID as
        /// currentTaskModel, or null if none does. The root's own ID is not compared. The search
        /// goes over every node of every cached root in the worst case.
        /// </summary>
        private name::TaskModel GetCachedRootTaskModel(name::TaskModel currentTaskModel)
        {
            foreach (name::TaskModel subTask in _treeViewTasksCache)
            {
                if (subTask != null && subTask.Children != null)
                {
                    if (TreeViewTaskStructureContains(currentTaskModel, subTask.Children.ToList()))
                    {
                        return subTask;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Recursive depth-first search by ID through the given nodes and all their descendants. It
        /// returns true at the first match. A null currentTaskModel compares each ID with null.
        /// </summary>
        private bool TreeViewTaskStructureContains(name::TaskModel currentTaskModel, List<name::TaskModel> treeViewTasksCache)
        {
            foreach (name::TaskModel task in treeViewTasksCache)
            {
                if (task.ID == (currentTaskModel?.ID))
                {
                    return true;
                }
                if (task?.Children != null && task.Children.Count > 0)
                {
                    if (TreeViewTaskStructureContains(currentTaskModel, task?.Children?.ToList()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A new model instance is created and filled, then one property-change notification is
        /// raised. Bindings therefore switch to the new object in a single step and do not get one
        /// update per count.
        /// </summary>
        private void InitializeStaticProgressBar(int countOfOpenTasks,
        int countOfInWorkTasks,
        int countOfQuestionTasks,
        int countOfAnsweredTasks,
        int countOfLaterTasks,
        int countOfClosedTasks,
        int countOfAcceptedTasks,
        int countOfRejectedTasks)
        {
            StaticticProgressBarModel = new StaticticProgressBarModel();
            StaticticProgressBarModel.CountOfAcceptedTasks = countOfAcceptedTasks;
            StaticticProgressBarModel.CountOfAnsweredTasks = countOfAnsweredTasks;
            StaticticProgressBarModel.CountOfClosedTasks = countOfClosedTasks;
            StaticticProgressBarModel.CountOfInWorkTasks = countOfInWorkTasks;
            StaticticProgressBarModel.CountOfLaterTasks = countOfLaterTasks;
            StaticticProgressBarModel.CountOfOpenTasks = countOfOpenTasks;
            StaticticProgressBarModel.CountOfQuestionTasks = countOfQuestionTasks;
            StaticticProgressBarModel.CountOfRejectedTasks = countOfRejectedTasks;
            OnPropertyChanged("StaticticProgressBarModel");
        }



        /// <summary>
        /// RealEffortIsBiggerThanAllowedEffort is raised as well because it is expected to depend on
        /// the sprint model just replaced.
        /// </summary>
        private void InitializeSelectedSprintStaticProgressBar(int countOfOpenTasks,
        int countOfInWorkTasks,
        int countOfQuestionTasks,
        int countOfAnsweredTasks,
        int countOfLaterTasks,
        int countOfClosedTasks,
        int countOfAcceptedTasks,
        int countOfRejectedTasks,
        int countOfPlannedTask,
        int countOfNotPlannedTask,
            double effortOfTasks,
            int countOfPlannedTaskTypeTask,
            int countOfPlannedTaskTypeIdea,
            int countOfPlannedTaskTypeSupport,
            int countOfNotPlannedTaskTypeTask,
            int countOfNotPlannedTaskTypeIdea,
            int countOfnotPlannedTaskTypeSupport)
        {
            // The sprint statistics are replaced as a whole on every call. No count carries over
            // from the earlier instance.
            StaticticCurrentSprintProgressBarModel = new name::StaticticProgressBarModel();
            StaticticCurrentSprintProgressBarModel.CountOfAcceptedTasks = countOfAcceptedTasks;
            StaticticCurrentSprintProgressBarModel.CountOfAnsweredTasks = countOfAnsweredTasks;
            StaticticCurrentSprintProgressBarModel.CountOfClosedTasks = countOfClosedTasks;
            StaticticCurrentSprintProgressBarModel.CountOfInWorkTasks = countOfInWorkTasks;
            StaticticCurrentSprintProgressBarModel.CountOfLaterTasks = countOfLaterTasks;
            StaticticCurrentSprintProgressBarModel.CountOfOpenTasks = countOfOpenTasks;
            StaticticCurrentSprintProgressBarModel.CountOfQuestionTasks = countOfQuestionTasks;
            StaticticCurrentSprintProgressBarModel.CountOfRejectedTasks = countOfRejectedTasks;
            StaticticCurrentSprintProgressBarModel.CountOfPlannedTask = countOfPlannedTask;
            StaticticCurrentSprintProgressBarModel.CountOfNotPlannedTask = countOfNotPlannedTask;
            StaticticCurrentSprintProgressBarModel.EffortOfTasks = effortOfTasks;


            StaticticCurrentSprintProgressBarModel.CountOfPlannedTaskTypeTask = countOfPlannedTaskTypeTask;
            StaticticCurrentSprintProgressBarModel.CountOfPlannedTaskTypeIdea = countOfPlannedTaskTypeIdea;
            StaticticCurrentSprintProgressBarModel.CountOfPlannedTaskTypeSupport = countOfPlannedTaskTypeSupport;
            StaticticCurrentSprintProgressBarModel.CountOfNotPlannedTaskTypeTask = countOfNotPlannedTaskTypeTask;
            StaticticCurrentSprintProgressBarModel.CountOfNotPlannedTaskTypeIdea = countOfNotPlannedTaskTypeIdea;
            StaticticCurrentSprintProgressBarModel.CountOfNotPlannedTaskTypeSupport = countOfnotPlannedTaskTypeSupport;


            OnPropertyChanged("StaticticCurrentSprintProgressBarModel");
            OnPropertyChanged("RealEffortIsBiggerThanAllowedEffort");
        }


        /// <summary>
        /// Adds one to the counter that matches the task's state. A state outside these eight
        /// leaves all counters unchanged, so the totals can add up to fewer than the tasks passed
        /// in.
        /// </summary>
        private void CalculateTaskForStaticProgressBar(Taask task,
        ref int countOfOpenTasks,
        ref int countOfInWorkTasks,
        ref int countOfQuestionTasks,
        ref int countOfAnsweredTasks,
        ref int countOfLaterTasks,
        ref int countOfClosedTasks,
        ref int countOfAcceptedTasks,
        ref int countOfRejectedTasks)
        {
            if (task.StateType == TaskStateType.Open)
            {
                countOfOpenTasks++;
            }
            else if (task.StateType == TaskStateType.InWork)
            {
                countOfInWorkTasks++;
            }
            else if (task.StateType == TaskStateType.Question)
            {
                countOfQuestionTasks++;
            }
            else if (task.StateType == TaskStateType.Answered)
            {
                countOfAnsweredTasks++;
            }
            else if (task.StateType == TaskStateType.Later)
            {
                countOfLaterTasks++;
            }
            else if (task.StateType == TaskStateType.Closed)
            {
                countOfClosedTasks++;
            }
            else if (task.StateType == TaskStateType.Accepted)
            {
                countOfAcceptedTasks++;
            }
            else if (task.StateType == TaskStateType.Rejected)
            {
                countOfRejectedTasks++;
            }
        }



        /// <summary>
        /// Counts a task only if it belongs to the selected planning sprint, and skips it
        /// completely otherwise. For a task that is counted, the effort from GetEffortOfTask for
        /// its EffortType is added even when its state matches none of the eight counters.
        /// </summary>
        private void CalculateTaskForStaticProgressBarForSelectedSprint(Taask task,
        ref int countOfOpenTasks,
        ref int countOfInWorkTasks,
        ref int countOfQuestionTasks,
        ref int countOfAnsweredTasks,
        ref int countOfLaterTasks,
        ref int countOfClosedTasks,
        ref int countOfAcceptedTasks,
        ref int countOfRejectedTasks,
            ref double effortOfTasks)
        {

            if (!TaskHasGotSelectedPlanningSprint(task))
            {

                return;
            }




            if (task.StateType == TaskStateType.Open)
            {
                countOfOpenTasks++;
            }
            else if (task.StateType == TaskStateType.InWork)
            {
                countOfInWorkTasks++;
            }
            else if (task.StateType == TaskStateType.Question)
            {
                countOfQuestionTasks++;
            }
            else if (task.StateType == TaskStateType.Answered)
            {
                countOfAnsweredTasks++;
            }
            else if (task.StateType == TaskStateType.Later)
            {
                countOfLaterTasks++;
            }
            else if (task.StateType == TaskStateType.Closed)
            {
                countOfClosedTasks++;
            }
            else if (task.StateType == TaskStateType.Accepted)
            {
                countOfAcceptedTasks++;
            }
            else if (task.StateType == TaskStateType.Rejected)
            {
                countOfRejectedTasks++;
            }
            // The effort adds up across calls through the ref parameter. The caller must start it
            // at zero for a fresh total.
            effortOfTasks += GetEffortOfTask(task.EffortType);

        }

        /// <summary>
        /// Overload that splits the selected sprint's tasks into planned and not planned, each
        /// broken down by main type. A TaskIsPlanned value that is neither true nor false adds to
        /// no counter. A main type other than Idea, Task or Support raises only the planned or
        /// not-planned total.
        /// </summary>
        private void CalculateTaskForStaticProgressBarForSelectedSprint(Taask task,
                ref int countOfPlannedTask,
        ref int countOfNotPlannedTask,
            ref int countOfPlannedTaskTypeTask,
            ref int countOfPlannedTaskTypeIdea,
            ref int countOfPlannedTaskTypeSupport,
            ref int countOfNotPlannedTaskTypeTask,
            ref int countOfNotPlannedTaskTypeIdea,
            ref int countOfNotPlannedTaskTypeSupport)
        {
            if (!TaskHasGotSelectedPlanningSprint(task))
            {
                return;
            }


            // Example: a planned Support task adds one to countOfPlannedTaskTypeSupport and one to
            // countOfPlannedTask. The type counters are separate ifs, but the main type has one
            // value, so at most one of them matches.
            if (task.TaskIsPlanned == true)
            {
                if (task.MainType == TaskMainType.Idea)
                    countOfPlannedTaskTypeIdea++;
                if (task.MainType == TaskMainType.Task)
                    countOfPlannedTaskTypeTask++;
                if (task.MainType == TaskMainType.Support)
                    countOfPlannedTaskTypeSupport++;
                countOfPlannedTask++;
            }

            if (task.TaskIsPlanned == false)
            {
                if (task.MainType == TaskMainType.Idea)
                    countOfNotPlannedTaskTypeIdea++;
                if (task.MainType == TaskMainType.Task)
                    countOfNotPlannedTaskTypeTask++;
                if (task.MainType == TaskMainType.Support)
                    countOfNotPlannedTaskTypeSupport++;
                countOfNotPlannedTask++;
            }
        }
        #endregion Filter Magic
    }
}
