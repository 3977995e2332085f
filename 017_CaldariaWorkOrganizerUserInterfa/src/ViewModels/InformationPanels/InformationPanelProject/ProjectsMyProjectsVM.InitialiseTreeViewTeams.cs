/*
 * Builds the filtered, sorted task list that feeds the project panel's task tree. It first picks a
 * source list: either every task of the user's projects, when workspace mode has the project with
 * ID 0 selected, or the selected project's tasks touched within the last 24 months. A copy of that
 * source is stored in _tasksCache. Exactly one filter-and-sort branch then runs, chosen by testing
 * support, workspace and planning modes in that order, with a fallback. The result goes to
 * InitializeTreeViewTasks, and in planning mode InitializePlannedTasksOfASelectedSprint runs
 * afterwards.
 */
#nullable enable
using Autofac;
using MvvmDialogs;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using System;
using System.Collections.Generic;
using System.Linq;
using Color = System.Windows.Media.Color;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Represents the view model for my projects in the Caldaria Work Organizer.
    /// </summary>
    /// <remarks>
    /// The view model for my projects in the Caldaria Work Organizer.
    /// </remarks>
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region - - - -  T R E E   V I E W   T E A M S - - - -
        /// <summary> This method initializes the tree view teams. </summary>
        private void InitialiseTreeViewTeams()
        {
            // When _initialiseTreeViewIsAllowed is false, nothing is changed, so the tree and
            // _tasksCache keep their previous contents.
            if (_initialiseTreeViewIsAllowed == false)
            {
                return;
            }

            ICollection<Taask>? tasks = null;

            // Midnight of today minus 24 months; the source filters compare only calendar days
            // against it and the comparison is strict, so a task last touched on the cutoff day
            // itself is left out.
            DateTime dateNowMin24Months = DateTime.Today.AddMonths(-24);

            if (this.IsMyWorkspaceActive)
            {
                // If SelectedProjectNow is null, null == 0 is false, so the else branch runs,
                // yields null and the method ends at the null check below.
                if (SelectedProjectNow?.ID == 0)
                {
                    tasks = GetAllTasksOfAllUserProjects(false);
                }
                else
                {
                    // A task is kept if either date falls after the cutoff; a null date makes its
                    // side of the OR false, so a task with both dates null is dropped.
                    tasks = SelectedProjectNow?.Tasks.Where(x => x.LastUpdatedDate?.Date > dateNowMin24Months || x.CreatedDate?.Date > dateNowMin24Months).ToList();
                }
            }
            else
            {
                // Same date filter as the workspace case, but with no ID 0 shortcut; with no
                // selected project the result is null.
                tasks = SelectedProjectNow?.Tasks.Where(x => x.LastUpdatedDate?.Date > dateNowMin24Months || x.CreatedDate?.Date > dateNowMin24Months)?.ToList();
            }

            // A null source stops here, before _tasksCache or the tree are touched.
            if (tasks == null)
            {
                return;
            }

            // ToList makes a separate list, so reassigning tasks below leaves the cache holding
            // the source list from before the mode filters.
            _tasksCache = tasks.ToList();

            // Used with DateTime.Now, so this window includes the time of day, unlike the
            // date-only cutoff above.
            int months = -24;

            // Because support mode is tested first, its branch wins even if workspace mode is also
            // set.
            if (IsMySupportActive)
            {
                // Closed tasks survive only as main tasks; this branch also keeps only active main
                // tasks from the support desk. OrderBy is a stable sort, so each later call
                // becomes the primary key and earlier ones become tiebreakers, with false sorting
                // before true. Reading back from the last call gives this state order: states not
                // listed, then Open, Waiting, Later, PlaningState, InWork, Closed. Within a state,
                // unplanned tasks come before planned ones, then the newest created come first.
                tasks = tasks.Where(x =>
                (
                ((x.StateType != TaskStateType.Closed)
                || (x.StateType == TaskStateType.Closed && x.MainType == TaskMainType.MainTask))
                &&
                (x.StateType != TaskStateType.IsDeleted
                && x.StateType != TaskStateType.SprintIsFinished
                && x.IsActive == true
                && x.MainType == TaskMainType.MainTask
                && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate)
                && (x.CreatedDate > DateTime.Now.AddMonths(months) || x.LastUpdatedDate > DateTime.Now.AddMonths(months)))
                && x.SupportTaskComesFromoSupportDesk == true))
                    .OrderByDescending(x => x.CreatedDate)
                    .OrderBy(x => x.TaskIsPlanned == true)
                    .OrderBy(x => x.StateType == TaskStateType.Open)
                    .OrderBy(x => x.StateType == TaskStateType.Waiting)
                    .OrderBy(x => x.StateType == TaskStateType.Later)
                    .OrderBy(x => x.StateType == TaskStateType.PlaningState)
                    .OrderBy(x => x.StateType == TaskStateType.InWork)
                    .OrderBy(x => x.StateType == TaskStateType.Closed)
                    .OrderBy(x => x.StateType == TaskStateType.IsDeleted)
                    .OrderBy(x => x.StateType == TaskStateType.SprintIsFinished)
                    .ToList();
            }
            else if (IsMyWorkspaceActive)
            {
                // Keeps active tasks that pass the assignee/responsible/watcher helper. Reading
                // the sort back from the last call gives this state order: unlisted states, then
                // Later, Waiting, PlaningState, Open, InWork, Closed. Within a state, planned
                // tasks come first (the != true key is false for them), then support-desk tasks,
                // then the newest created.
                tasks = tasks.Where(x =>
                (
                ((x.StateType != TaskStateType.Closed)
                || (x.StateType == TaskStateType.Closed && x.MainType == TaskMainType.MainTask))
                &&
                (x.StateType != TaskStateType.IsDeleted
                && x.StateType != TaskStateType.SprintIsFinished
                && x.IsActive == true
                && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate)
                && (x.CreatedDate > DateTime.Now.AddMonths(months) || x.LastUpdatedDate > DateTime.Now.AddMonths(months))
                && CurrentLoggedUserIsAssigneeOrResponsibleOrWatcher_OrIsMAinTaskButAtLeastOneChildFullfilltsTheConstrain(x))))
                    .OrderByDescending(x => x.CreatedDate)
                    .OrderBy(x => x.SupportTaskComesFromoSupportDesk != true)
                    .OrderBy(x => x.TaskIsPlanned != true)
                    .OrderBy(x => x.StateType == TaskStateType.Later)
                    .OrderBy(x => x.StateType == TaskStateType.Waiting)
                    .OrderBy(x => x.StateType == TaskStateType.PlaningState)
                    .OrderBy(x => x.StateType == TaskStateType.Open)
                    .OrderBy(x => x.StateType == TaskStateType.InWork)
                    .OrderBy(x => x.StateType == TaskStateType.Closed)
                    .OrderBy(x => x.StateType == TaskStateType.IsDeleted)
                    .OrderBy(x => x.StateType == TaskStateType.SprintIsFinished)
                    .ToList();
            }
            else if (IsMyPlaningActive)
            {
                // IsAscendingEnabled only changes the final tiebreak: oldest created first instead
                // of newest first.
                if (IsAscendingEnabled)
                {
                    // Unlike the other branches, there is no IsActive == true test here; activity
                    // is judged only through
                    // IsActiveFalseOrAssigneAndResponsibleAreNullEmptyAndOnlyTaskOrIdea. The state
                    // ordering matches the support branch.
                    tasks = tasks.Where(x =>
                    (
                    ((x.StateType != TaskStateType.Closed)
                    || (x.StateType == TaskStateType.Closed && x.MainType == TaskMainType.MainTask))
                    &&
                    (x.StateType != TaskStateType.IsDeleted
                    && x.StateType != TaskStateType.SprintIsFinished
                    && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate)
                    && (x.CreatedDate > DateTime.Now.AddMonths(months) || x.LastUpdatedDate > DateTime.Now.AddMonths(months))
                    && IsActiveFalseOrAssigneAndResponsibleAreNullEmptyAndOnlyTaskOrIdea(x))))
                        .OrderBy(x => x.CreatedDate)
                        .OrderBy(x => x.TaskIsPlanned == true)
                        .OrderBy(x => x.StateType == TaskStateType.Open)
                        .OrderBy(x => x.StateType == TaskStateType.Waiting)
                        .OrderBy(x => x.StateType == TaskStateType.Later)
                        .OrderBy(x => x.StateType == TaskStateType.PlaningState)
                        .OrderBy(x => x.StateType == TaskStateType.InWork)
                        .OrderBy(x => x.StateType == TaskStateType.Closed)
                        .OrderBy(x => x.StateType == TaskStateType.IsDeleted)
                        .OrderBy(x => x.StateType == TaskStateType.SprintIsFinished)
                        .ToList();
                }
                else
                {
                    tasks = tasks.Where(x =>
                    (
                    ((x.StateType != TaskStateType.Closed)
                    || (x.StateType == TaskStateType.Closed && x.MainType == TaskMainType.MainTask))
                    &&
                    (x.StateType != TaskStateType.IsDeleted
                    && x.StateType != TaskStateType.SprintIsFinished
                    && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate)
                    && (x.CreatedDate > DateTime.Now.AddMonths(months) || x.LastUpdatedDate > DateTime.Now.AddMonths(months))
                    && IsActiveFalseOrAssigneAndResponsibleAreNullEmptyAndOnlyTaskOrIdea(x)
                    )))
                        .OrderByDescending(x => x.CreatedDate)
                        .OrderBy(x => x.TaskIsPlanned == true)
                        .OrderBy(x => x.StateType == TaskStateType.Open)
                        .OrderBy(x => x.StateType == TaskStateType.Waiting)
                        .OrderBy(x => x.StateType == TaskStateType.Later)
                        .OrderBy(x => x.StateType == TaskStateType.PlaningState)
                        .OrderBy(x => x.StateType == TaskStateType.InWork)
                        .OrderBy(x => x.StateType == TaskStateType.Closed)
                        .OrderBy(x => x.StateType == TaskStateType.IsDeleted)
                        .OrderBy(x => x.StateType == TaskStateType.SprintIsFinished)
                        .ToList();
                }
            }
            else
            {
                // The fallback requires IsActive and drops support-desk tasks, the reverse of the
                // support branch; its sort keys and resulting order are the same as in that
                // branch.
                tasks = tasks.Where(x =>
                (
                ((x.StateType != TaskStateType.Closed)
                || (x.StateType == TaskStateType.Closed && x.MainType == TaskMainType.MainTask))
                &&
                (x.StateType != TaskStateType.IsDeleted
                && x.StateType != TaskStateType.SprintIsFinished
                && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate)
                && (x.CreatedDate > DateTime.Now.AddMonths(months) || x.LastUpdatedDate > DateTime.Now.AddMonths(months))
                && x.IsActive == true)
                && x.SupportTaskComesFromoSupportDesk != true))
                    .OrderByDescending(x => x.CreatedDate)
                    .OrderBy(x => x.TaskIsPlanned == true)
                    .OrderBy(x => x.StateType == TaskStateType.Open)
                    .OrderBy(x => x.StateType == TaskStateType.Waiting)
                    .OrderBy(x => x.StateType == TaskStateType.Later)
                    .OrderBy(x => x.StateType == TaskStateType.PlaningState)
                    .OrderBy(x => x.StateType == TaskStateType.InWork)
                    .OrderBy(x => x.StateType == TaskStateType.Closed)
                    .OrderBy(x => x.StateType == TaskStateType.IsDeleted)
                    .OrderBy(x => x.StateType == TaskStateType.SprintIsFinished)
                    .ToList();
            }

            // The filtered list is passed even when it is empty.
            InitializeTreeViewTasks(tasks);

            if (this.IsMyPlaningActive)
            {
                // Runs only in planning mode, after the tree has been rebuilt from the filtered
                // list.
                InitializePlannedTasksOfASelectedSprint();
            }
        }
        #endregion - - - -  T R E E   V I E W   T E A M S - - - -
    }
}
