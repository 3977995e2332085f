/*
 * Handles task commands on the projects view: cycling a task's test result, cycling three-state
 * task filters, refreshing the last-updated task list, and building the task-structure tree. The
 * tri-state toggles each step a nullable flag through null, true, false and back to null, then
 * raise a property change so bound controls update. A test-result change is blocked for closed,
 * accepted or rejected tasks and for users without permission; otherwise it is stamped with the
 * user and time and saved. The tree is built from _tasksCache by finding the current task, walking
 * up to its root, building that root's subtree and expanding it to the current task.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Data.OleDb;
using System.Data.SqlTypes;

using GalaSoft.MvvmLight.Command;
using HtmlAgilityPack;
using DocumentFormat.OpenXml.Bibliography;
using Microsoft.Web.WebView2.Wpf;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;
using System.Windows.Forms;
using System.Data;
using System.Windows;
using System.Net.Mail;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        private void TaskIsTestedCommandExecute(object sender)
        {
            // Nothing changes unless the task show view is active; in that case only the cursor is
            // cleared.
            if (IsTaskShowViewActive)
            {
                if (CurrentTaskModel.StateType == TaskStateType.Closed)
                {
                    _log.Error("The state of the task is CLOSED you can not change the test result",true);
                    return;
                }

                if (CurrentTaskModel.StateType == TaskStateType.Accepted)
                {
                    _log.Error("The state of the task is ACCEPTED you can not change the test result", true);
                    return;
                }

                if (CurrentTaskModel.StateType == TaskStateType.Rejected)
                {
                    _log.Error("The state of the task is REJECTED you can not change the test result", true);
                    return;
                }

                if (UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner())
                {
                    // The result cycles null → true → false → null, so a task marked successful
                    // (true) becomes failed (false) on the next click.
                    if (CurrentTaskModel.TestWasSuccesfull is null) CurrentTaskModel.TestWasSuccesfull = true;
                    else if (CurrentTaskModel.TestWasSuccesfull == true) CurrentTaskModel.TestWasSuccesfull = false;
                    else if (CurrentTaskModel.TestWasSuccesfull == false) CurrentTaskModel.TestWasSuccesfull = null;
                    else CurrentTaskModel.TestWasSuccesfull = null;
                    // The edit flag is true only while SaveAddEditDocumentCommandExecute runs and
                    // is set back to false right after the save call.
                    IsEditTaskFromTaskViewEnabled = true;
                    CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;
                    CurrentTaskModel.LastUpdatedDate = DateTime.Now;
                    SaveAddEditDocumentCommandExecute(sender);

                    IsEditTaskFromTaskViewEnabled = false;
                    // The change notification comes after the save, so the bound control shows the
                    // value that was just stored.
                    CurrentTaskModel.PropertyChangedTrigger("TestWasSuccesfull");
                }
                else {
                    _log.Error(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OnlyAssigneeOrResponsibleOrOwnerOfTheProjectCanChangeTheState"],true);
                }
            }

            Mouse.OverrideCursor = null;
        }


        private void TaskIsActiveFilterCommandExecute(object obj)
        {
            // Uses the same null → true → false → null cycle as the test result; null leaves the
            // filter unset on this flag.
            if (CurrentTaskFilter.IsActive is null) CurrentTaskFilter.IsActive = true;
            else if (CurrentTaskFilter.IsActive == true) CurrentTaskFilter.IsActive = false;
            else if (CurrentTaskFilter.IsActive == false) CurrentTaskFilter.IsActive = null;
            else CurrentTaskFilter.IsActive = null;
            CurrentTaskFilter.PropertyChangedTrigger("IsActive");
            Mouse.OverrideCursor = null;
        }

        private void TaskHasSprintsFilterCommandExecute(object obj)
        {
            if (CurrentTaskFilter.HasSprints is null) CurrentTaskFilter.HasSprints = true;
            else if (CurrentTaskFilter.HasSprints == true) CurrentTaskFilter.HasSprints = false;
            else if (CurrentTaskFilter.HasSprints == false) CurrentTaskFilter.HasSprints = null;
            else CurrentTaskFilter.HasSprints = null;
            CurrentTaskFilter.PropertyChangedTrigger("HasSprints");
            Mouse.OverrideCursor = null;
        }

        private void TaskIsVisibleForSupportHelpDeskFilterCommandExecute(object obj)
        {
            if (CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk is null) CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk = true;
            else if (CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk == true) CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk = false;
            else if (CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk == false) CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk = null;
            else CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk = null;
            CurrentTaskFilter.PropertyChangedTrigger("IsSupportTaskVisibleForHelpDesk");
            Mouse.OverrideCursor = null;
        }

        private void RefreshLastUpdatedTasksCommandExecute(object obj)
        {
            // Refreshes are serialized on _lock, so two refresh commands cannot run their bodies
            // at the same time.
            lock (_lock)
            {
                try
                {
                    // In help-desk mode only the last-updated support tasks are reloaded;
                    // otherwise the full task refresh runs.
                    if (IsMyHelpDeskActive)
                    {
                        InitializeLastUpdatedSupportTaskModels();
                    }
                    else
                    {
                        RefreshTasksCommandExecute(null);
                        Task.Run(async () =>
                        {
                            await Task.Delay(2000);
                        });
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged as warnings and not rethrown, and the finally block
                    // still clears the wait cursor.
                    _log.Warning("ProjectsMyProject.RefreshLastUpdatedTasksCommandExecute " + e.Message, true);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        
        private void InitializeTaskStructure()
        {
            // Without a loaded cache the existing tree is left as it is.
            if (_tasksCache == null) return;
            // Gives null when CurrentTaskModel is null or its ID is not in the cache, and that
            // null is what GetRootTask receives.
            var _task = _tasksCache?.Where(x=>x.ID ==CurrentTaskModel?.ID).FirstOrDefault();
            var rootTaskModel = GetRootTask(_task);
            if(rootTaskModel != null)
            {
                // Filtering by the root's ID passes just the root entry, so the tree is built from
                // that single root and not from every top-level task.
                var tasks = _tasksCache?.Where(x => x.ID == rootTaskModel.ID).ToList();
                var rootTaskModelOfTreeViewStructure = InitializeTreeViewTaskStructureReturnRootTaskModel(tasks);
                // The expansion starts at the root, with null for the two leading arguments, and
                // is aimed at the current task's ID.
                ExpandTaskStructureItem(null, null, new List<TaskModel>() { rootTaskModelOfTreeViewStructure }, CurrentTaskModel.ID);
            }
           
        }

        /// <summary>
        /// Clears the tree view, then adds the subtree of each visible parentless task. It returns
        /// the last root added, or null when every task is skipped.
        /// </summary>
        private TaskModel InitializeTreeViewTaskStructureReturnRootTaskModel(ICollection<Taask> tasks)
        {

            TaskModel rootTask = null;
            _treeViewTaskStructure?.Items?.Clear();
            foreach (var task in tasks)
            {
                // Tasks limited to project members are skipped for users outside the task's
                // project.
                if (task.OnlyProjectMembersCanSee && !UserIsMemberOfTheProject(CurrentLoggedUser, task.Project))
                {
                    continue;
                }

                // Tasks marked for internal users are hidden from external employees.
                if (task.OnlyInternUserCanSee && CurrentLoggedUser.IsExternalEmployee)
                {
                    continue;
                }

                // Tasks with a parent are skipped here because GetTaskTree places them under their
                // root.
                if (task.Parent != null)
                {
                    continue;
                }
               
                rootTask = GetTaskTree(null, null, new List<Taask>() { task },true);
                _treeViewTaskStructure?.Items?.Add(rootTask);
            }

            // Refresh makes the view show the items added or removed above.
            _treeViewTaskStructure?.Items?.Refresh();
            return rootTask;
        }
    }
}
