/*
 * Gathers the tasks of the selected project (or of all the user's projects), keeps an unfiltered
 * copy, then filters and orders them by the active mode flag and passes the result to the task
 * tree. The flags are tested in the order support, workspace, planning, with a default filter when
 * none is set, so the first true flag decides. Each ordering is a chain of OrderBy calls, so the
 * key applied last dominates. After the tree is built, the find button is re-enabled and the
 * cursor override is cleared.
 */
using DocumentFormat.OpenXml.Drawing;
using Microsoft.Win32;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        /// <summary>
        /// Picks the source collection, filters it with the shared predicate helpers, and rebuilds
        /// the tree view from the result.
        /// </summary>
        private void FindDocumentsCommandExecute()
        {
            ICollection<Taask> tasks = null;

            if (IsMyWorkspaceActive)
            {
                // When the selected project has ID 0, tasks come from all of the user's projects
                // instead of one project's list. A null selection compares false here, so it falls
                // to the else branch and yields null tasks.
                if (SelectedProjectNow?.ID == 0)
                {
                    tasks = GetAllTasksOfAllUserProjects(true);
                }
                else
                {
                    tasks = SelectedProjectNow?.Tasks;
                }
            }
            else
            {
                tasks = SelectedProjectNow?.Tasks;
            }

            // With no task source there is nothing to show. This return also skips re-enabling the
            // find button and clearing the cursor override below.
            if (tasks == null)
            {
                return;
            }

            // The cache is copied before filtering, so it holds every source task whatever mode
            // filter follows.
            _tasksCache = tasks.ToList();

            if (IsMySupportActive)
            {
                // Support mode also requires the task to come from the support desk. Each OrderBy
                // re-sorts the whole list stably, so the last key is primary and earlier keys only
                // break ties. Tasks in state Later sort last, Canceled just before them, and so on
                // back to creation date (newest first) as the weakest key. Example: for an Open
                // task and a Closed task, the Rejected, Canceled and Later keys are equal, and the
                // Closed key (false before true) puts the Open task first.
                tasks = tasks.Where(x => IsValid(x) && IsMainTypeOnlySupport(x) && IsSupportLabel(x) && x.SupportTaskComesFromoSupportDesk && IsLastMonth(x) && IsTaskState(x) && IsAssignee(x) && IsResponsible(x) && IsWatcher(x) && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate) && IsTaskType(x)).OrderByDescending(x => x.CreatedDate).
                    OrderBy(x => x.TaskIsPlanned).
                    OrderBy(x => x.StateType == TaskStateType.Open).
                    OrderBy(x => x.StateType == TaskStateType.Waiting).
                    OrderBy(x => x.StateType == TaskStateType.InWork).
                    OrderBy(x => x.StateType == TaskStateType.InWork).
                    OrderBy(x => x.StateType == TaskStateType.Closed).
                    OrderBy(x => x.StateType == TaskStateType.Rejected).
                    OrderBy(x => x.StateType == TaskStateType.Canceled).
                    OrderBy(x => x.StateType == TaskStateType.Later).
                    ToList();
            }
            else if (IsMyWorkspaceActive)
            {
                // Support mode is tested first, so this branch runs only when it is off. Because
                // false sorts before true, support-desk tasks and planned tasks come first here,
                // but only among tasks whose state keys tie.
                tasks = tasks.Where(x => IsValid(x) && IsMainType(x) && IsSupportLabel(x) && IsLastMonth(x) && IsTaskState(x) && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate) && IsAssigneeOrResponsibleOrWatcher(x) && CurrentLoggedUserIsAssigneeOrResponsibleOrWatcher_OrIsMAinTaskButAtLeastOneChildFullfilltsTheConstrain(x) && IsTaskType(x)).OrderByDescending(x => x.CreatedDate).
                    OrderBy(x => x.SupportTaskComesFromoSupportDesk == false).
                    OrderBy(x => x.TaskIsPlanned == false).
                    OrderBy(x => x.StateType == TaskStateType.InWork).
                    OrderBy(x => x.StateType == TaskStateType.Waiting).
                    OrderBy(x => x.StateType == TaskStateType.InWork).
                    OrderBy(x => x.StateType == TaskStateType.Open).
                    OrderBy(x => x.StateType == TaskStateType.Closed).
                    OrderBy(x => x.StateType == TaskStateType.Rejected).
                    OrderBy(x => x.StateType == TaskStateType.Canceled).
                    OrderBy(x => x.StateType == TaskStateType.Later).
                    ToList();
            }
            else if (IsMyPlaningActive)
            {
                // Planning mode orders creation date ascending, so among otherwise equal tasks the
                // oldest comes first, unlike the other branches.
                tasks = tasks.Where(x => IsValid(x) && IsMainType(x) && IsLastMonth(x) && IsTaskState(x) && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate) && IsResponsible(x) && IsAssignee(x) && IsWatcher(x) && IsTaskType(x)).OrderBy(x => x.CreatedDate).
                    OrderBy(x => x.TaskIsPlanned).
                    OrderBy(x => x.StateType == TaskStateType.Open).
                    OrderBy(x => x.StateType == TaskStateType.Waiting).
                    OrderBy(x => x.StateType == TaskStateType.InWork).
                    OrderBy(x => x.StateType == TaskStateType.InWork).
                    OrderBy(x => x.StateType == TaskStateType.Closed).
                    OrderBy(x => x.StateType == TaskStateType.Rejected).
                    OrderBy(x => x.StateType == TaskStateType.Canceled).
                    OrderBy(x => x.StateType == TaskStateType.Later).
                    ToList();
            }
            else
            {
                // The default filter drops support-desk tasks outright.
                tasks = tasks.Where(x => IsValid(x) && IsMainType(x) && x.SupportTaskComesFromoSupportDesk == false && IsLastMonth(x) && IsTaskState(x) && IsActivatedSinceBiggerThanCurrentDate(x.ActivatedDate) && IsResponsible(x) && IsAssignee(x) && IsWatcher(x) && IsTaskType(x)).OrderByDescending(x => x.CreatedDate).
                    OrderBy(x => x.TaskIsPlanned).
                    OrderBy(x => x.StateType == TaskStateType.Open).
                    OrderBy(x => x.StateType == TaskStateType.Waiting).
                    OrderBy(x => x.StateType == TaskStateType.InWork).
                    OrderBy(x => x.StateType == TaskStateType.InWork).
                    OrderBy(x => x.StateType == TaskStateType.Closed).
                    OrderBy(x => x.StateType == TaskStateType.Rejected).
                    OrderBy(x => x.StateType == TaskStateType.Canceled).
                    OrderBy(x => x.StateType == TaskStateType.Later).
                    ToList();
            }

            FindButtonIsActive = true;

            // The tree is built from the filtered, ordered list, while _tasksCache keeps the
            // unfiltered set.
            InitializeTreeViewTasks(tasks);

            // Clearing OverrideCursor returns the pointer to each element's own cursor.
            Mouse.OverrideCursor = null;
        }
    }
}
