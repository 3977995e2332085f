/*
 * Handles the task-editing commands of the projects view: assigning the assignee or tester, adding
 * or removing the current and next sprint, saving, changing the responsible user and switching the
 * task state to Open or InWork. Most commands first check that the task view or the planning view
 * is active. In the "my planning" mode they also stop unless the user owns the project. They then
 * change CurrentTaskModel, often add a TaskHistory entry, and save. A save goes through
 * SaveAddEditDocumentCommandExecute with IsEditTaskFromTaskViewEnabled set to true only for that
 * call. Afterwards the team tree is rebuilt and the edited task is expanded or reselected. Helpers
 * at the end find TreeViewItem containers for a group header or for a data item.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        /// <summary>
        /// Works only in the task view, not the planning view, unlike the other commands here. It
        /// sets the logged user as assignee and records a history entry, but does not save. The
        /// cursor override is cleared only when the view check passes.
        /// </summary>
        private void AssigneTaskToMeCommandExecute(object obj)
        {
            if (IsTaskShowViewActive )
            {
                if(IsMyPlaningActive)
                {
                    if(!UserIsOwnerOfProject)
                    {
                        // The project name is placed into the translated template; with no
                        // selected project the null argument formats as empty text.
                        _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                        return;
                    }
                }
                CurrentTaskModel.Assignee = CurrentLoggedUser;
                // FirstName and LastName are read without null checks, so this step needs
                // CurrentLoggedUser to be set. The history text ends with a trailing space, not a
                // period.
                CurrentTaskModel.Histories.Add(new TaskHistory() { Who = CurrentLoggedUser, When = DateTime.Now, What = "Assignee was was changed to " + CurrentTaskModel.Assignee.FirstName + " " + CurrentTaskModel.Assignee.LastName + " ", CurrentTaskId = CurrentTaskModel.ID });
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Toggles the project's current sprint on the task. It keeps two collections in step:
        /// SelectedTaskSprints, keyed by sprint name, and CurrentTaskModel.Sprints. Membership is
        /// decided by sprint ID in the task's list, but the change is made only if the name-keyed
        /// dictionary agrees. If the two disagree, nothing changes, yet the later refresh steps
        /// still run.
        /// </summary>
        private void AddRemoveSprintFromTaskCommandExecute(object obj)
        {
            if (IsTaskShowViewActive|| IsPlanningViewActive)
            {
                if (CurrentProjectSprint == null)
                {
                    _log.Warning("There is no current sprint set in the project. ", true);
                    return;
                }
                // The "== true" comparison turns a null task or a null Sprints list into false,
                // which sends the call to the add branch.
                if (CurrentTaskModel?.Sprints?.Any(x => x?.ID == CurrentProjectSprint?.ID) == true)
                {
                    // Remove branch. Example: the task holds sprint ID 7 and the current sprint is
                    // ID 7 named "S7". "S7" is dropped from the dictionary and the sprint from the
                    // list, and bound controls re-read TaskHasGotCurrentSprint.
                    if (CurrentProjectSprint != null)
                        if (SelectedTaskSprints.ContainsKey(CurrentProjectSprint?.SprintName))
                        {
                            SelectedTaskSprints.Remove(CurrentProjectSprint.SprintName);
                            CurrentTaskModel?.Sprints.Remove(CurrentProjectSprint);
                            OnPropertyChanged(nameof(TaskHasGotCurrentSprint));
                            _log.Info("Current sprint was removed from the task", true);
                        }
                }
                else
                {

                    // Add branch. It runs only when the sprint name is not already a key, so
                    // Dictionary.Add cannot throw on a duplicate name.
                    if (CurrentProjectSprint != null)
                        if (!SelectedTaskSprints.ContainsKey(CurrentProjectSprint?.SprintName))
                        {
                            SelectedTaskSprints.Add(CurrentProjectSprint.SprintName, CurrentProjectSprint);
                            CurrentTaskModel?.Sprints.Add(CurrentProjectSprint);
                            _log.Info("Current sprint was added to the task", true);
                            OnPropertyChanged(nameof(TaskHasGotCurrentSprint));
                        }
                }
                // Runs after either branch, even when no change was made.
                InitializeSelectedTaskSprints();
                if (IsPlanningViewActive)
                {
                    // In the planning view the change is saved straight away. The sprint's planned
                    // task list is then rebuilt and the task selected again, in that order.
                    SaveTaskSolutionCommandExecute(null);
                    InitializePlannedTasksOfASelectedSprint();
                    SelectItemInCurrentSprintTaskItemModels();
                }
            }
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// True only when the project has a current version and the task's Versions list holds an
        /// item with the same ID. A null Versions list yields false, but CurrentTaskModel itself is
        /// read without a null check.
        /// </summary>
        public bool TaskHasGotCurrentVersion
        {
            get
            {
                if (CurrentProjectVersion != null)
                {
                    if (CurrentTaskModel.Versions?.Any(x => x?.ID == CurrentProjectVersion?.ID) == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Same ID test as TaskHasGotCurrentVersion, run against the task's sprints. The toggle
        /// command raises a change notification for it after every add or remove.
        /// </summary>
        public bool TaskHasGotCurrentSprint
        {
            get
            {
                if (CurrentProjectSprint != null)
                {
                    if (CurrentTaskModel.Sprints?.Any(x => x?.ID == CurrentProjectSprint?.ID) == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Mirror of the current-sprint toggle for NextProjectSprint. The same name-keyed
        /// dictionary and ID-based list rules apply, and so does the save-and-refresh sequence in
        /// the planning view. Here the change notification is raised before the info log rather
        /// than after it.
        /// </summary>
        private void AddRemoveNextSprintToTaskCommandExecute(object obj)
        {
            if (IsTaskShowViewActive || IsPlanningViewActive)
            {
                if (NextProjectSprint == null)
                {
                    _log.Warning("There is no next  sprint set in the project. Add at least one next sprint after current sprint", true);
                    return;
                }
                if (CurrentTaskModel?.Sprints?.Any(x => x?.ID == NextProjectSprint?.ID) == true)
                {
                    if (NextProjectSprint != null)
                        if (SelectedTaskSprints.ContainsKey(NextProjectSprint?.SprintName))
                        {
                            SelectedTaskSprints.Remove(NextProjectSprint.SprintName);
                            CurrentTaskModel?.Sprints.Remove(NextProjectSprint);
                            OnPropertyChanged(nameof(TaskHasGotNextSprint));
                            _log.Info("Next sprint was removed from the task", true);
                        }
                }
                else
                {

                    if (NextProjectSprint != null)
                        if (!SelectedTaskSprints.ContainsKey(NextProjectSprint?.SprintName))
                        {
                            SelectedTaskSprints.Add(NextProjectSprint.SprintName, NextProjectSprint);
                            CurrentTaskModel?.Sprints.Add(NextProjectSprint);
                            OnPropertyChanged(nameof(TaskHasGotNextSprint));
                            _log.Info("Next sprint was added to the task", true);
                        }
                }
                InitializeSelectedTaskSprints();
                if (IsPlanningViewActive)
                {
                    SaveTaskSolutionCommandExecute(null);
                    InitializePlannedTasksOfASelectedSprint();
                    SelectItemInCurrentSprintTaskItemModels();
                }
            }
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// True only when a next sprint exists and the task's Sprints list contains one with its
        /// ID.
        /// </summary>
        public bool TaskHasGotNextSprint
        {
            get
            {
                if (NextProjectSprint != null)
                {
                    if (CurrentTaskModel.Sprints?.Any(x => x?.ID == NextProjectSprint?.ID) == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Sets the tester to the logged user in the task or planning view. There is no ownership
        /// check, no history entry and no save.
        /// </summary>
        private void AssigneTestedByToMeCommandExecute(object obj)
        {
            if (IsTaskShowViewActive || IsPlanningViewActive)
            {
                CurrentTaskModel.TestedBy = CurrentLoggedUser;
                Mouse.OverrideCursor = null;
            }

        }
        /// <summary>
        /// Saves the current task. The edit flag is raised only around the save call and lowered
        /// right after it. The refresh steps depend on the mode: the "my planning" mode rebuilds
        /// the team tree, "my planning" and the dashboard expand the task's branch, and the
        /// planning view reselects the task in the sprint list. The cursor override is cleared even
        /// when no view is active.
        /// </summary>
        private void SaveTaskSolutionCommandExecute(object obj)
        {
            if (IsTaskShowViewActive|| IsPlanningViewActive)
            {
                IsEditTaskFromTaskViewEnabled = true;
                CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;
                CurrentTaskModel.LastUpdatedDate = DateTime.Now;
                SaveAddEditDocumentCommandExecute(null);
                IsEditTaskFromTaskViewEnabled = false;
                // Raises a change notification for the task model itself, so bindings read its
                // updated fields again.
                OnPropertyChanged(nameof(CurrentTaskModel));
                if (IsMyPlaningActive )
                {
                    InitialiseTreeViewTeams();
                }
                if(IsMyPlaningActive  || IsMyDashboardActive)
                {
                    // The expansion gets a list holding only the task's root, plus the task ID to
                    // reach, so the task can be shown under its own root.
                    TaskModel root = GetRootTaskModel(CurrentTaskModel);
                    ExpandDocumentItem(null, null,
                    new List<TaskModel>() { root }, CurrentTaskModel.ID);
                }
                _log.Info("The solution was saved", true);
                if(IsPlanningViewActive)
                {
                    SelectItemInCurrentSprintTaskItemModels();
                }
            }
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Copies Responsible into Assignee after the same view and ownership checks used
        /// elsewhere. Unlike the self-assign command, the names are read null-safely. With no
        /// responsible user, the history text becomes "Assignee was changed to  ." with empty
        /// names.
        /// </summary>
        private void AssigneTaskToResponsibleCommandExecute(object obj)
        {
            if (IsTaskShowViewActive || IsPlanningViewActive)
            {
                if(IsMyPlaningActive)
                {
                    if(!UserIsOwnerOfProject)
                    {
                        _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                        return;
                    }
                }
                CurrentTaskModel.Assignee = CurrentTaskModel.Responsible;
                CurrentTaskModel.Histories.Add(new TaskHistory() { Who = CurrentLoggedUser, When = DateTime.Now, What = "Assignee was changed to " + CurrentTaskModel.Assignee?.FirstName + " " + CurrentTaskModel.Assignee?.LastName + ".", CurrentTaskId = CurrentTaskModel.ID });
            }
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public PresenceType ResponsiblePresenceType
        {
            get
            {
                return _responsiblePresenceType;
            }
            set
            {
                _responsiblePresenceType = value;
                OnPropertyChanged(nameof(ResponsiblePresenceType));
            }
        }
        /// <summary>
        /// Handles a change of the task's responsible user and takes _lock for the whole update. It
        /// first refreshes the responsible user's presence for today and whether the absence type
        /// is hidden. A null user hides the absence type but leaves the last presence value in
        /// place. The presence update happens before the view and ownership checks, so a denied
        /// edit still updates it.
        /// </summary>
        private void CurrentTaskModel_OnResponsibleChanged(object sender, User user)
        {
            try
            {
                lock (_lock)
                {
                    if (user != null)
                    {
                        ResponsiblePresenceType = GetPresenceTypeDay(user, DateTime.Today);
                        // Whether the absence type is hidden depends on the permission setting
                        // and, when the logged user is a leader, on that leader's current
                        // children.
                        ResponsibleUpsanceTypeIsNotVisible = GetUpsanceTypeIsNotVisible(user, ResponsiblePresenceType, _managePermissions.UserUpsenceTypeIsVisible, UserCurrentChildrenIfLeader.ToList());
                    }
                    else
                    {
                        ResponsibleUpsanceTypeIsNotVisible = true;
                    }

                    if (IsTaskShowViewActive || IsPlanningViewActive)
                    {
                        if (IsMyPlaningActive)
                        {
                            if (!UserIsOwnerOfProject)
                            {
                                _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                                // Returning here leaves the lock; the finally block still clears
                                // the cursor override.
                                return;
                            }
                        }
                        // The sender becomes the current task, so the event must come from a
                        // TaskModel. Any other sender gives null, and the next line then throws
                        // into the catch block.
                        CurrentTaskModel = sender as TaskModel;
                        IsEditTaskFromTaskViewEnabled = true;
                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;
                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;
                        SaveAddEditDocumentCommandExecute(sender);
                        IsEditTaskFromTaskViewEnabled = false;
                        // In the workspace mode the team tree is always rebuilt. When
                        // IsTreeViewActiveListViewInactive is false, the task is found by ID among
                        // the tree's top-level items and selected. Otherwise the task's branch is
                        // expanded from its root.
                        if (IsMyWorkspaceActive)
                        {
                            if (!IsTreeViewActiveListViewInactive)
                            {
                                InitialiseTreeViewTeams();
                                TaskModel taskModel = GetTaskModelFromTree(CurrentTaskModel.ID, _treeViewTasks.Items.OfType<TaskModel>().ToList());

                                if (taskModel != null)
                                    taskModel.IsItemSelected = true;
                            }
                            else
                            {
                                InitialiseTreeViewTeams();
                                TaskModel root = GetRootTaskModel(CurrentTaskModel);

                                ExpandDocumentItem(null, null,
                                new List<TaskModel>() { root }, CurrentTaskModel.ID);
                            }

                        }
                        if (IsPlanningViewActive)
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }
                        // When filtering is enabled in the planning view, the search runs again so
                        // the filtered result reflects the new responsible user.
                        if (IsPlanningViewActive && IsFilterButtonEnabled)
                        {
                            FindDocumentsCommandExecute();
                        }
                    }
                }
                // The cursor override is also cleared in the finally block, which covers the early
                // return and any exception.
                Mouse.OverrideCursor = null;

            }
            catch (Exception ex)
            {
                _log.Error("Can not change responsible " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// Sets the task to Open and then saves it, refreshes the tree and selects the task again.
        /// Any exception is logged as an error rather than passed on.
        /// </summary>
        private void OpenStateCommandExecute(object obj)
        {
            try
            {
                if (IsTaskShowViewActive || IsPlanningViewActive)
                {
                    if (IsMyPlaningActive)
                    {
                        if (!UserIsOwnerOfProject)
                        {
                            _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                            return;
                        }
                    }
                    // Reopening an accepted or rejected task needs stricter rights. Example: on an
                    // Accepted task, an assignee who does not own the project may reopen it only
                    // if MainType is Support; for any other type the command warns and stops. The
                    // empty block lets permitted users through to the general check below.
                    if (CurrentTaskModel.StateType == TaskStateType.Accepted || CurrentTaskModel.StateType == TaskStateType.Rejected)
                    {
                        if (UserCanChangeStateOfTheTaskIsOwner() || (UserCanChangeStateOfTaskIsAssigneeOrOwner() && CurrentTaskModel.MainType == TaskMainType.Support))
                        {
                        }
                        else
                        {
                            _log.Warning("Only owner of the project can open the accepted or rejected task. Or assignee if it is a support task", true);
                            return;
                        }
                    }
                    // The general rule for every state change: the user must be the assignee, the
                    // responsible user or the owner.
                    if (UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner())
                    {
                        CurrentTaskModel.StateType = TaskStateType.Open;
                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;
                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;
                        // The history text uses the enum's description attribute for the new
                        // state, not its identifier.
                        CurrentTaskModel.Histories.Add(new TaskHistory()
                        {
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What = "State was was changed to " + Helper.GetDescriptionFromEnumValue(CurrentTaskModel.StateType, typeof(TaskStateType)) + ".",
                            CurrentTaskId = CurrentTaskModel.ID
                        });
                        IsEditTaskFromTaskViewEnabled = true;
                        SaveAddEditDocumentCommandExecute(obj);
                        IsEditTaskFromTaskViewEnabled = false;

                        // After the save, the tree is rebuilt before the root is looked up and
                        // expanded, and the task is then selected in the rebuilt tree.
                        InitialiseTreeViewTeams();
                        TaskModel root = GetRootTaskModel(CurrentTaskModel);

                        ExpandDocumentItem(null, null,
                        new List<TaskModel>() { root }, CurrentTaskModel.ID);
                        if (IsPlanningViewActive)
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }
                        TaskModel taskModel = GetTaskModelFromTree(CurrentTaskModel.ID, _treeViewTasks.Items.OfType<TaskModel>().ToList());

                        taskModel.IsItemSelected = true;
                        InitializeDocumentComments(false);
                    }
                    else
                    {
                        _log.Warning(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OnlyAssigneeOrResponsibleOrOwnerOfTheProjectCanChangeTheState"], true);
                    }
                }
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                _log.Error("Can not set state open " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Sets the task to InWork. It has the same view and ownership checks and the same general
        /// permission rule as the Open command, but no extra gate for Accepted or Rejected tasks.
        /// The ownership denial here is logged as a warning, not an error.
        /// </summary>
        private void InWorkStateCommandExecute(object obj)
        {
            try
            {
                if (IsTaskShowViewActive || IsPlanningViewActive)
                {
                    if (IsMyPlaningActive)
                    {
                        if (!UserIsOwnerOfProject)
                        {
                            _log.Warning(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                            return;
                        }
                    }
                    if (UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner())
                    {
                        CurrentTaskModel.StateType = TaskStateType.InWork;
                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;
                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;
                        CurrentTaskModel.Histories.Add(new TaskHistory()
                        {
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What = "State was was changed to " + Helper.GetDescriptionFromEnumValue(CurrentTaskModel.StateType, typeof(TaskStateType)) + ".",
                            CurrentTaskId = CurrentTaskModel.ID
                        });
                        IsEditTaskFromTaskViewEnabled = true;
                        SaveAddEditDocumentCommandExecute(obj);
                        IsEditTaskFromTaskViewEnabled = false;
                        InitialiseTreeViewTeams();
                        TaskModel root = GetRootTaskModel(CurrentTaskModel);

                        ExpandDocumentItem(null, null,
                        new List<TaskModel>() { root }, CurrentTaskModel.ID);
                        if (IsPlanningViewActive)
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }

                        // After the rebuild the task is looked up by ID among the top-level tree
                        // items. It is selected only if found.
                        TaskModel taskModel = GetTaskModelFromTree(CurrentTaskModel.ID, _treeViewTasks.Items.OfType<TaskModel>().ToList());
                        if (taskModel != null)
                        {
                            taskModel.IsItemSelected = true;
                        }

                        // The task's container is then looked up and scrolled into view if one
                        // exists.
                        TreeViewItem treeViewItem = BrowseTreeViewItems(_treeViewTasks, CurrentTaskModel);
                        if (treeViewItem != null) treeViewItem.BringIntoView();
                        InitializeDocumentComments(false);
                    }
                    else
                    {
                        _log.Warning(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OnlyAssigneeOrResponsibleOrOwnerOfTheProjectCanChangeTheState"], true);
                    }
                }
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                _log.Error("Can not set state InWork " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Expects the tree's top-level items to be CollectionViewGroup objects, as produced by a
        /// grouped collection view. Any other item type makes the foreach cast throw. It returns
        /// the container of the first group whose name matches. The result is null when no group
        /// matches or the container has not been generated.
        /// </summary>
        private TreeViewItem GetTreeViewItemFromHeaderName(TreeView treeView, string headerName)
        {
            foreach (CollectionViewGroup item in treeView.Items)
            {
                string headerNameItem = (string)item.Name;
                if (headerName == headerNameItem)
                {
                    TreeViewItem tvi = treeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    return tvi;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches depth-first. It checks the direct children of the given control first, then
        /// recurses into each realized child container in item order, and returns the first match.
        /// The result is null if the object is not found in any generated container.
        /// </summary>
        public static TreeViewItem FindTviFromObjectRecursive(ItemsControl ic, object o)
        {
            //Search for the object model in first level children (recursively)
            TreeViewItem tvi = ic.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;
            if (tvi != null) return tvi;
            //Loop through user object models
            foreach (object i in ic.Items)
            {
                //Get the TreeViewItem associated with the iterated object model
                TreeViewItem tvi2 = ic.ItemContainerGenerator.ContainerFromItem(i) as TreeViewItem;
                // Recurses into each child container. ContainerFromItem returns null for items
                // whose containers have not been generated, such as collapsed or virtualized
                // nodes. Those items are skipped.
                if (tvi2 == null) continue;
                // Each child TreeViewItem is itself an ItemsControl, so the same search runs on
                // its own children.
                tvi = FindTviFromObjectRecursive(tvi2, o);
                if (tvi != null) return tvi;
            }
            return null;
        }
    }
}
