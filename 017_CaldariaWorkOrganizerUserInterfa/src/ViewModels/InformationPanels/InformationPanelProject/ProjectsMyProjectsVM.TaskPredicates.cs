/*
 * Collects the tasks shown in the user's project dashboard and provides per-task predicates that
 * test a task against CurrentTaskFilter. GetAllTasksOfAllUserProjects builds the candidate list
 * under _lock in two passes: first from the projects in UserProjectsList, then from the
 * non-archived projects fetched through _manageDatabase, merging both with Union. Each predicate
 * checks one filter criterion, and most return true when their filter setting is null or zero, so
 * an unset criterion lets every task through. Many predicates come in pairs, one for the Taask
 * entity and one for TaskModel, reading the same filter fields.
 */
using MvvmDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Caldaria.WorkOrganizer.BusinessLayout;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// ProjectsMyProjectsVM
    /// </summary>
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region Prop

        /// <summary>
        /// GetAllTasksOfAllUserProjects
        /// </summary>
        private ICollection<Taask> GetAllTasksOfAllUserProjects(bool findIsEnabled = false)
        {
            // Everything below runs while holding _lock, including the blocking database wait, so
            // other code locking the same object waits for the whole collection pass.
            lock (_lock)
            {
                // Cutoff for the first pass. It is measured from today's midnight, and the
                // comparison below is strictly greater, so a task dated exactly on the cutoff day
                // is excluded.
                DateTime dateNowMin24Months = DateTime.Today.AddMonths(-24);

                List<Taask> result = new List<Taask>();
                // Remembers which projects the first pass handled so the database pass can skip
                // them.
                List<Project> allProjectsInNewDashboard = new List<Project>();

                // A null or empty UserProjectsList skips straight to the database pass.
                if (UserProjectsList != null && UserProjectsList.Count > 0)
                {
                    // Entries whose Value is not a Project contribute no tasks and are not
                    // recorded.
                    foreach (EnumEnumerationMember project in UserProjectsList)
                    {
                        List<Taask> tasks = new List<Taask>();

                        // With findIsEnabled set, every task of the listed projects is taken with
                        // no date window.
                        if (findIsEnabled)
                        {
                            tasks = (project?.Value as Project)?.Tasks?.ToList();
                        }
                        else
                        {
                            // A task passes if either date is later than the cutoff. A null date
                            // makes its comparison false, so a task with both dates null is
                            // dropped.
                            tasks = (project?.Value as Project)?.Tasks?.Where(x => (x.LastUpdatedDate?.Date > dateNowMin24Months) || (x.CreatedDate?.Date > dateNowMin24Months))?.ToList();
                        }

                        // Union drops duplicates using Taask's equality, and a project with no
                        // tasks adds an empty sequence. The list is rebuilt on each iteration,
                        // keeping first-seen order.
                        result = result.Union(tasks ?? Enumerable.Empty<Taask>()).ToList();

                        if (project?.Value is Project)
                        {
                            allProjectsInNewDashboard.Add(project?.Value as Project);
                        }
                    }
                }

                // Then add the rest
                DateTime dateNowMin13Months = DateTime.Today.AddMonths(-13);
                // Wait blocks until the asynchronous load finishes, and a failure in the load
                // surfaces here as an AggregateException.
                Task<IList<Project>> projectsTask = _manageDatabase.GetProjectsAsync();
                projectsTask.Wait();

                foreach (Project project in projectsTask.Result)
                {
                    // Archived projects never contribute in this pass.
                    if (project.IsArchived) continue;

                    // Projects already taken in the first pass are skipped only when
                    // IsTreeViewActiveListViewInactive is true. Otherwise their tasks are checked
                    // again under the narrower rule below, and Union removes the repeats.
                    if(allProjectsInNewDashboard.Any(x => x.ID == project.ID) && IsTreeViewActiveListViewInactive) continue;

                    // This rule is narrower than the first pass: it uses a 13-month window, needs
                    // an active task, and needs the current user to be assignee, responsible or
                    // one of the watchers.
                    IEnumerable<Taask> all = project?.Tasks?.Where(x => (x.LastUpdatedDate?.Date > dateNowMin13Months || x.CreatedDate?.Date > dateNowMin13Months) && (x.IsActive && (x.Assignee?.ID == CurrentLoggedUser.ID || x.Responsible?.ID == CurrentLoggedUser.ID || x?.Watchers?.Any(y => y.ID == CurrentLoggedUser.ID) == true)));
                    result = result.Union(all).ToList<Taask>();
                }

                // Returns a new list owned by the caller, in the order tasks were first seen.
                return result;

            }

        }

        /// <summary>
        /// IsSupportLabel
        /// </summary>
        private bool IsSupportLabel(Taask task)
        {
            // Tasks created from email pass whatever labels are selected.
            if (task.TaskComesFromEmail)
            {
                return true;
            }

            // With no labels selected, every task passes. Otherwise the task's SupportLabel ID
            // must equal the ID of one of the selected entries.
            return CurrentTaskFilter.SelectedSupportLabels != null && CurrentTaskFilter.SelectedSupportLabels.Count > 0 ? CurrentTaskFilter.SelectedSupportLabels.Any(x => (x.Value as SupportLabel)?.ID == task.SupportLabel?.ID) : true;
        }

        /// <summary>
        /// IsActiveTask
        /// </summary>
        private bool IsActiveTask(Taask x)
        {
            // IsActive acts as a three-state switch: null shows both active and inactive tasks,
            // and true or false must match exactly.
            return CurrentTaskFilter.IsActive != null ? x.IsActive == CurrentTaskFilter.IsActive : true;
        }

        /// <summary>
        /// IsActiveTask
        /// </summary>
        private bool IsActiveTask(TaskModel x)
        {
            return CurrentTaskFilter.IsActive != null ? x.IsActive == CurrentTaskFilter.IsActive : true;
        }

        /// <summary>
        /// TaskHasSprints
        /// </summary>
        private bool TaskHasSprints(Taask x)
        {
            // Counts the task's non-null sprints. If Sprints is null the count is null, and null >
            // 0 is false, so the task counts as having no sprints.
            return CurrentTaskFilter.HasSprints != null ? x.Sprints?.ToList()?.Where(y => y != null)?.ToList()?.Count > 0 == CurrentTaskFilter.HasSprints : true;
        }

        /// <summary>
        /// TaskHasSprints
        /// </summary>
        private bool TaskHasSprints(TaskModel x)
        {
            // The model carries a precomputed flag instead of a sprint list count.
            return CurrentTaskFilter.HasSprints != null ? x.TaskHasGotSprints == CurrentTaskFilter.HasSprints : true;
        }

        /// <summary>
        /// IsSupportTaskVisibleForHelpDesk
        /// </summary>
        private bool IsSupportTaskVisibleForHelpDesk(Taask x)
        {
            // Null shows all tasks; true or false must equal the task's visibility flag.
            return CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk != null ? x.SupportTaskIsVisibleForSupportDesk == CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk : true;
        }

        /// <summary>
        /// IsSupportTaskVisibleForHelpDesk
        /// </summary>
        private bool IsSupportTaskVisibleForHelpDesk(TaskModel x)
        {
            return CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk != null ? x.SupportTaskIsVisibleForSupportDesk == CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk : true;
        }

        /// <summary>
        /// IsTaskPlanned
        /// </summary>
        private bool IsTaskPlanned(Taask x)
        {
            // Null shows all tasks; otherwise the task's planned flag must match.
            return CurrentTaskFilter.TaskIsPLannedFilter != null ? x.TaskIsPlanned == CurrentTaskFilter.TaskIsPLannedFilter : true;
        }

        /// <summary>
        /// IsTaskPlanned
        /// </summary>
        private bool IsTaskPlanned(TaskModel x)
        {
            return CurrentTaskFilter.TaskIsPLannedFilter != null ? x.TaskIsPlanned == CurrentTaskFilter.TaskIsPLannedFilter : true;
        }

        /// <summary>
        /// IsTaskInTime
        /// </summary>
        private bool IsTaskInTime(Taask x)
        {
            // The entity version passes FinishedDate as the deadline, while the model version
            // passes ExpectedFinishedDate.
            return CurrentTaskFilter.TaskIsInTime != null ? IsTaskInTime(x.FinishedDate, x.StateType) == CurrentTaskFilter.TaskIsInTime : true;
        }

        /// <summary>
        /// IsTaskInTime
        /// </summary>
        private bool IsTaskInTime(TaskModel x)
        {
            return CurrentTaskFilter.TaskIsInTime != null ? IsTaskInTime(x.ExpectedFinishedDate, x.StateType) == CurrentTaskFilter.TaskIsInTime : true;
        }

        /// <summary>
        /// IsTaskInTime
        /// </summary>
        public bool IsTaskInTime(DateTime? expectedFinishedDate, TaskStateType stateType)
        {
            // A task with no deadline, or in the Closed state, counts as in time.
            if (expectedFinishedDate != null && (stateType != TaskStateType.Closed && stateType != TaskStateType.Closed))
            {
                // Compares calendar days only, so a task due today is still in time. A task due
                // yesterday returns false.
                if (DateTime.Today <= expectedFinishedDate?.Date)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// IsWatcher
        /// </summary>
        private bool IsWatcher(Taask task)
        {
            // No watcher filter means every task passes.
            if (CurrentTaskFilter.WatcherIDFilter == null)
                return true;

            if (CurrentTaskFilter.WatcherIDFilter != null)
            {
                // Expects Watchers to be non-null, because Any is called on it directly.
                if (task.Watchers.Any(x => x.ID == (CurrentTaskFilter.WatcherIDFilter ?? 0)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// IsAssignee
        /// </summary>
        private bool IsAssignee(Taask x)
        {
            // An AssigneeIDFilter of zero means no assignee restriction.
            if (CurrentTaskFilter.AssigneeIDFilter == 0)
            {
                return true;
            }

            // When AssigneeFilter is null, the filter selects tasks with no assignee.
            if (CurrentTaskFilter.AssigneeFilter != null)
            {
                if (x.Assignee?.ID == CurrentTaskFilter.AssigneeFilter.ID)
                    return true;
            }
            else
            {
                if (x.Assignee == null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// IsResponsible
        /// </summary>
        private bool IsResponsible(Taask x)
        {
            // A ResponsibleIDFilter of zero means no restriction, while null selects tasks without
            // a responsible person.
            if (CurrentTaskFilter.ResponsibleIDFilter == 0)
            {
                return true;
            }

            if (CurrentTaskFilter.ResponsibleIDFilter != null)
            {
                if (x.Responsible?.ID == CurrentTaskFilter.ResponsibleIDFilter)
                    return true;
            }
            else
            {
                if (x.Responsible == null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// IsAssigneeOrResponsibleOrWatcher
        /// </summary>
        private bool IsAssigneeOrResponsibleOrWatcher(Taask task)
        {
            // Passes only when all three filters are unset. Otherwise the watcher, assignee and
            // responsible checks below are combined with OR, so a match on any one of them is
            // enough.
            if (CurrentTaskFilter.WatcherIDFilter == null && CurrentTaskFilter.AssigneeIDFilter == 0 && CurrentTaskFilter.ResponsibleIDFilter == 0)
            {
                return true;
            }

            if (CurrentTaskFilter.WatcherIDFilter != null)
            {
                if (task.Watchers.Any(x => x.ID == (CurrentTaskFilter.WatcherIDFilter ?? 0)))
                    return true;
            }

            if (CurrentTaskFilter.AssigneeFilter != null)
            {
                if (task.Assignee?.ID == CurrentTaskFilter.AssigneeFilter.ID)
                    return true;
            }
            else
            {
                // With no assignee filter set, any unassigned task passes here, even if the other
                // criteria don't match.
                if (task.Assignee == null)
                    return true;
            }

            if (CurrentTaskFilter.ResponsibleIDFilter != null)
            {
                if (task.Responsible?.ID == CurrentTaskFilter.ResponsibleIDFilter)
                    return true;
            }
            else
            {
                if (task.Responsible == null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// IsSprint
        /// </summary>
        private bool IsSprint(Taask x)
        {
            // With a sprint ID set, the task needs a non-null sprint with that ID. Sprints is
            // expected to be non-null.
            return CurrentTaskFilter.SprintIDFilter != null ? x.Sprints.Any(y => y != null && y?.ID == CurrentTaskFilter.SprintIDFilter) : true;
        }

        /// <summary>
        /// IsVersion
        /// </summary>
        private bool IsVersion(Taask x)
        {
            // Same rule as the sprint check, applied to the task's versions.
            return CurrentTaskFilter.VersionIDFilter != null ? x.Versions.Any(y => y != null && y?.ID == CurrentTaskFilter.VersionIDFilter) : true;
        }

        /// <summary>
        /// IsSprint
        /// </summary>
        private bool IsSprint(TaskModel x)
        {
            return CurrentTaskFilter.SprintIDFilter != null ? x.Sprints.Any(y => y != null && y?.ID == CurrentTaskFilter.SprintIDFilter) : true;
        }

        /// <summary>
        /// IsVersion
        /// </summary>
        private bool IsVersion(TaskModel x)
        {
            return CurrentTaskFilter.VersionIDFilter != null ? x.Versions.Any(y => y != null && y?.ID == CurrentTaskFilter.VersionIDFilter) : true;
        }

        /// <summary>
        /// IsTaskType
        /// </summary>
        private bool IsTaskType(Taask x)
        {
            // Null shows every task type; otherwise the type must be equal.
            return CurrentTaskFilter.TaskTypeFilter != null ? x.TaskType == CurrentTaskFilter.TaskTypeFilter : true;
        }

        /// <summary>
        /// IsTaskState
        /// </summary>
        private bool IsTaskState(Taask x)
        {
            // Each state passes only when its own toggle is on, and a state with no matching
            // branch returns false. A Closed task passes if either IsCloseStateFilterActive or
            // IsAcceptStateFilterActive is on.
            if (x.StateType == TaskStateType.Open && CurrentTaskFilter.IsOpenStateFilterActive)
            {
                return true;
            }
            else if (x.StateType == TaskStateType.InWork && CurrentTaskFilter.IsInWorkStateFilterActive)
            {
                return true;
            }
            else if (x.StateType == TaskStateType.Question && CurrentTaskFilter.IsQuestionStateFilterActive)
            {
                return true;
            }
            else if (x.StateType == TaskStateType.Answered && CurrentTaskFilter.IsAnsweredStateFilterActive)
            {
                return true;
            }
            else if (x.StateType == TaskStateType.Later && CurrentTaskFilter.IsLatrerStateFilterActive)
            {
                return true;
            }
            else if (x.StateType == TaskStateType.Closed && CurrentTaskFilter.IsCloseStateFilterActive)
            {
                return true;
            }
            else if (x.StateType == TaskStateType.Closed && CurrentTaskFilter.IsAcceptStateFilterActive)
            {
                return true;
            }
            else if (x.StateType == TaskStateType.Rejected && CurrentTaskFilter.IsRejectedStateFilterActive)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// IsLastMonth
        /// </summary>
        private bool IsLastMonth(Taask x)
        {
            // The month count is negated to step back in time. For example, 3 becomes -3, and a
            // task passes if it was created or updated after now minus three months.
            int? count = CurrentTaskFilter.LastMonthCount.Value;

            if (count != null)
                count = -1 * count;

            // Uses DateTime.Now including the time of day, unlike the Today-based checks above.
            return count != null ? (x.CreatedDate > DateTime.Now.AddMonths(count.Value) || x.LastUpdatedDate > DateTime.Now.AddMonths(count.Value)) : true;

        }

        /// <summary>
        /// IsMainType
        /// </summary>
        private bool IsMainType(Taask x)
        {
            // Each main type passes only when its filter button is active. Any other main type is
            // rejected.
            if (x.MainType == TaskMainType.Idea && CurrentTaskFilter.IsIdeaFilterButtonActive)
            {
                return true;
            }
            else if (x.MainType == TaskMainType.Task && CurrentTaskFilter.IsTaskFilterButtonActive)
            {
                return true;
            }
            else if (x.MainType == TaskMainType.Support && CurrentTaskFilter.IsSupportTaskFilterButtonActive)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// IsMainTypeOnlySupport
        /// </summary>
        private bool IsMainTypeOnlySupport(Taask x)
        {
            // Only support tasks can pass, and only while the support filter button is active.
            if (x.MainType == TaskMainType.Support && CurrentTaskFilter.IsSupportTaskFilterButtonActive)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// IsValid
        /// </summary>
        private bool IsValid(Taask x)
        {
            // The raw search text is normalized by GetNewFindTextBox and then trimmed before
            // matching.
            string findText = GetNewFindTextBox(CurrentTaskFilter.FindTextBox).Trim();
            // Empty text passes every task. Otherwise it needs an exact ID match or a
            // case-insensitive substring of Description, Tags or Name. For example, "42" matches
            // task 42 and any task whose name contains 42. Tags may be null; Description and Name
            // are expected non-null.
            return string.IsNullOrEmpty(findText) || (x.ID.ToString() == findText || x.Description.ToLower().Contains(findText.ToLower()) || x.Tags?.ToLower()?.Contains(findText.ToLower()) == true || x.Name.ToLower().Contains(findText.ToLower()));
        }

        #endregion
    }
}
