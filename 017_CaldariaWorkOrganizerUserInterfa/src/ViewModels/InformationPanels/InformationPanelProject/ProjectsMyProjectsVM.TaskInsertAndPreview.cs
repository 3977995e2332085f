/*
 * Saves a new task built from a TaskModel, with an optional parent, through _manageDatabase. It
 * also refreshes a previewed tree item from the database, copying the stored values back into that
 * same model instance, and recomputes the presence and absence visibility of its responsible and
 * assignee. The database calls block on .Result, so all of this runs synchronously on the calling
 * thread. The shared view-model state it touches includes CurrentTaskModel, _treeViewTasks,
 * SelectedTaskSprints, SelectedTaskVersions, the view-mode flags and Mouse.OverrideCursor, which
 * is set to Wait during the work and reset to null afterwards. Helpers clear the view button
 * flags, search the realized tree containers breadth-first by ID, and decide whether a person's
 * absence type is hidden from the current user.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Caldaria.WorkOrganizer.BusinessLayout;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using WindowsInput;
using WindowsInput.Native;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{ 
    /// <summary>
    /// My projects View Model class
    /// </summary>
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region private functions


        /// <summary>
        /// Add new Document into the database
        /// </summary>
        /// <param name="currentParentTaskItemModel"></param>
        /// <param name="newTaskItem"></param>
        /// <returns></returns>
        private long AddNewDocumentIntoDatabase(TaskModel currentParentTaskItemModel, TaskModel newTaskItem)
        {
            //get parent task
            Taask parentTask = null;
            // The parent is loaded only when a parent model is given. Otherwise parentTask stays
            // null and the new task is saved as a root with no Parent.
            if (currentParentTaskItemModel != null)
            {
                // .Result blocks until the stored parent is loaded, so the rest of the method sees
                // a fully loaded Taask.
                parentTask = _manageDatabase.GetTaskAsync(currentParentTaskItemModel.ID, false).Result;
            }

            //create task to save
            var taskToSave = new Taask();
            // The project comes from the currently selected project, not from newTaskItem.
            taskToSave.Project = SelectedProjectNow;
            taskToSave.Parent = parentTask;
            taskToSave.Ordinal = newTaskItem.Ordinal;
            taskToSave.Name = newTaskItem.Name;
            taskToSave.Index = newTaskItem.Index;
            taskToSave.Description = newTaskItem.Description;
            taskToSave.Solution = newTaskItem.Solution;
       
            taskToSave.Tags = newTaskItem.Tags;
            taskToSave.IsActive = newTaskItem.IsActive;
            // The selected versions are written into taskToSave first and then copied back into
            // newTaskItem, so the model shows exactly the versions that will be saved. Sprints
            // follow the same pattern on the next two lines.
            UpdateTaskVersion(taskToSave, GetTaskVersions(SelectedTaskVersions));
            newTaskItem.Versions = new ObservableCollection<ProjectVersion>(taskToSave.Versions);
            UpdateTaskSprint(taskToSave, GetTaskSprints(SelectedTaskSprints));
            newTaskItem.Sprints = new ObservableCollection<ProjectSprint>(taskToSave.Sprints);
            // Watchers are taken over only in the help desk view. In every other view
            // taskToSave.Watchers keeps whatever the new Taask starts with, and
            // newTaskItem.Watchers is left unchanged.
            if (IsMyHelpDeskActive)
            {
                UpdateTaskWatchers(taskToSave, newTaskItem.Watchers);
                newTaskItem.Watchers =
                    new ObservableCollection<User>(taskToSave.Watchers.ToList());
            }

            taskToSave.ActivatedDate = newTaskItem.ActivatedDate;
            taskToSave.TestWasSuccesfull = newTaskItem.TestWasSuccesfull;
            taskToSave.TaskType = newTaskItem.TaskType;
            taskToSave.SupportTaskComesFromoSupportDesk = newTaskItem.SupportTaskComesFromoSupportDesk;
            taskToSave.SupportTaskIsVisibleForSupportDesk = newTaskItem.SupportTaskIsVisibleForSupportDesk;
            taskToSave.TaskIsPlanned = newTaskItem.TaskIsPlanned;
            // Both timestamps use local DateTime.Now. Each is read separately, so the two values
            // can differ by a few ticks.
            taskToSave.CreatedDate = DateTime.Now;
            taskToSave.LastUpdatedDate = DateTime.Now;
            // A new task always starts Open, whatever StateType newTaskItem carries.
            taskToSave.StateType = TaskStateType.Open;
            taskToSave.CreatedBy = newTaskItem.CreatedBy;
            taskToSave.Responsible = newTaskItem.Responsible;
            taskToSave.Assignee = newTaskItem.Assignee;
            taskToSave.TestedBy = newTaskItem.TestedBy;
            taskToSave.Priority = newTaskItem.Priority;
            // The model's ExpectedFinishedDate is stored as FinishedDate. GetRefreshedTaskModel
            // maps it back the same way.
            taskToSave.FinishedDate = newTaskItem.ExpectedFinishedDate;
            taskToSave.SupportLabel = newTaskItem.SupportLabel;
            taskToSave.PriorityOrdinalPLanning = newTaskItem.PriorityOrdinalPLanning;
            taskToSave.LastUpdatedBy = CurrentLoggedUser;
            taskToSave.FontColor = newTaskItem.FontColor;
            taskToSave.EffortType = newTaskItem.EffortType;
            taskToSave.TestIsRequired = newTaskItem.TestIsRequired;
            taskToSave.OnlyInternUserCanSee = newTaskItem.OnlyInternUserCanSee;
            taskToSave.OnlyProjectMembersCanSee = newTaskItem.OnlyProjectMembersCanSee;
            taskToSave.MainType = newTaskItem.MainType;

            // For a root task the structure type depends on MainType: Check gives List, Activity
            // or Meilenstein give Node, and any other main type leaves StructureType at its
            // default. A child takes its structure type from the parent model through
            // GetStructureType.
            if (currentParentTaskItemModel == null)
            {
                if (taskToSave.MainType == TaskMainType.Check)
                {
                    taskToSave.StructureType = TaskStructureType.List;  
                }

                if (taskToSave.MainType == TaskMainType.Activity || taskToSave.MainType == TaskMainType.Meilenstein)
                {
                     taskToSave.StructureType = TaskStructureType.Node;
                }
            }
            else
            {
                taskToSave.StructureType = GetStructureType(currentParentTaskItemModel);
            }

            // The ID returned by the insert is the method's result. The call blocks until the
            // insert completes.
            long idSaved = _manageDatabase.AddTaskAsync(taskToSave).Result;

            // After the insert, the saved task is also added to the loaded parent's Children, so
            // that in-memory parent object includes the new child.
            if (currentParentTaskItemModel != null)
            {
                parentTask.Children.Add(taskToSave);
            }
            
            return idSaved;
        }

        /// <summary>
        /// Update task watchers
        /// </summary>
        /// <param name="taskToUpdate"></param>
        /// <param name="watchers"></param>
        private void UpdateTaskWatchers(Taask taskToUpdate, ObservableCollection<User> watchers)
        {
            // Clearing first makes this a replacement, not a merge. A null or empty watcher list
            // leaves the task with no watchers.
            taskToUpdate.Watchers.Clear();
            if (watchers != null && watchers.Count > 0)
            {
                foreach (var watcher in watchers)
                    taskToUpdate.Watchers.Add(watcher);
            }
        }

        /// <summary>
        /// Set al active buttons on iactive
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {
            //default view enabled button
            IsAddTaskButtonActive = false;
            // All six view and button flags end up false. Any view that should stay active must be
            // switched on again after this call.
            IsEditTaskButtonEnabled = false;
            IsAddNewTaskButtonActive = false;
            IsTaskShowViewActive = false;
            IsDocumentViewerEnabled = false;
            IsPlanningViewActive = false;
        }

        /// <summary>
        /// Adjust three view and caurrent documen,odel
        /// </summary>
        /// <param name="selectedDocumenItemModelFromFilter"></param>
        private void AdjustTreeViewAndCurrentDocumentModel(TaskModel selectedDocumenItemModelFromFilter)
        {
            // The wait cursor covers the tree expansion and the selection below, and is reset to
            // null at the end.
            Mouse.OverrideCursor = Cursors.Wait;
            // With a null filter result, no expansion happens, but the selection handler still
            // runs for the current CurrentTaskModel.
            if (selectedDocumenItemModelFromFilter != null)
            {
                //check for task
                TaskModel taskModel = GetRootTaskModel(selectedDocumenItemModelFromFilter);
                // The root of the selected task is passed as a one-element list together with the
                // target ID, so the tree is expanded along the path from that root down to the
                // selected item.
                ExpandDocumentItem(null, null, new List<TaskModel> { taskModel },
                    selectedDocumenItemModelFromFilter.ID);
            }

            //commit
            SelectedTreeViewItemClickedCommandExecute(CurrentTaskModel);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Selected treeview item preview clciked command
        /// </summary>
        /// <param name="obj"></param>
        private void SelectedTreeViewItemPreviewClickedCommandExecute(object obj)
        {
            // The try/finally resets the cursor on every path. Any exception while loading is
            // reported as a warning carrying its message instead of being rethrown.
            try
            {
                // Both absence flags start as not visible, so they stay that way when no
                // responsible or assignee is loaded.
                AssigneeUpsanceTypeIsNotVisible = true;
                ResponsibleUpsanceTypeIsNotVisible = true;
                // A null argument skips the database load entirely. It only re-marks
                // CurrentTaskModel as selected and refreshes the tree's items, and the
                // null-conditionals tolerate a missing tree view.
                if (obj == null)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    //its true when we have preview and double clicked it include also thi treeview selchanged bevore
                    if (CurrentTaskModel != null) CurrentTaskModel.IsItemSelected = true;
                    _treeViewTasks?.Items?.Refresh();
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // The selected sprints and versions are cleared before the refreshed task is
                    // selected.
                    SelectedTaskSprints.Clear();
                    SelectedTaskVersions.Clear();
                    var newTaskItem = obj as TaskModel;
                    // The stored task is reloaded here and compared against the model the user
                    // clicked on.
                    var task = _manageDatabase.GetTaskAsync(newTaskItem.ID, true).Result;
                    // compare origenal vm and the current from project.
                    if (!newTaskItem.StateType.Equals(task.StateType)
                        || !Equals(newTaskItem.Assignee?.ID, task.Assignee?.ID)
                        || !Equals(newTaskItem.Responsible?.ID, task.Responsible?.ID)
                        || newTaskItem.Description != task.Description
                        || newTaskItem.Name != task.Name
                        || newTaskItem.TaskRelations.Count != task.TaskRelations.Count
                        || newTaskItem.Attachments.Count != task.Attachments.Count
                        || newTaskItem.TaskAcceptanceCriterias.Count != task.AcceptanceCriterias.Count
                        || !Equals(newTaskItem.TestedBy?.ID, task.TestedBy?.ID)
                        || newTaskItem?.Comments != null && task.Comments != null && newTaskItem?.Comments?.Count != task.Comments?.Count)
                    {
                        // A mismatch in state, people, name, description or the counts of
                        // relations, attachments, criteria or comments only produces a warning.
                        // Comments are compared only when both sides are non-null. For example, a
                        // model showing 2 attachments against 3 stored ones triggers the warning,
                        // yet processing continues and the model is overwritten with the stored
                        // values below.
                        _log.Warning(LanguageProjectTranslator.Instance[
                            "Projectss.ProjectsMyProjects.RefreshTheListOfTasksAndCheckTheTaskAgain"], true);
                    }

                    //get parent
                    var taskParent = newTaskItem.Parent;
                    // The IDs are read null-safely, so a task that had no person and still has
                    // none compares as unchanged (null equals null).
                    var previousResponsibleId = newTaskItem.Responsible?.ID;
                    var previousAssigneeId = newTaskItem.Assignee?.ID;

                    //update now selected taskmodel
                    var refreshedTask = GetRefreshedTaskModel(newTaskItem, taskParent, task);
                    // GetRefreshedTaskModel returns newTaskItem itself, so the selection handler
                    // receives the same instance, now updated in place.
                    SelectedTreeViewItemClickedCommandExecute(refreshedTask);

                    // In planning view presence is only recalculated when the person changed; the
                    // comparison uses newTaskItem's old IDs, which must still be read before
                    // GetRefreshedTaskModel overwrites them. They are captured above, before that
                    // call ran.
                    if (IsPlanningViewActive)
                    {
                        //adjust responsible user if needed
                        if (!Equals(previousResponsibleId, task.Responsible?.ID))
                        {
                            // If the person was changed to nobody, ResponsiblePresenceType keeps
                            // its previous value. The visibility flag stays hidden from the reset
                            // above.
                            if (task.Responsible != null)
                            {
                                // Presence is always evaluated for today's date, not for the
                                // task's dates.
                                ResponsiblePresenceType = GetPresenceTypeDay(task.Responsible, DateTime.Today);
                                ResponsibleUpsanceTypeIsNotVisible = GetUpsanceTypeIsNotVisible(task.Responsible,
                                    ResponsiblePresenceType,
                                    _managePermissions.UserUpsenceTypeIsVisible,
                                    UserCurrentChildrenIfLeader.ToList());
                            }
                        }

                        //adjust assigne user if needed
                        if (!Equals(previousAssigneeId, task.Assignee?.ID))
                        {
                            if (task.Assignee != null)
                            {
                                AssigneePresenceType = GetPresenceTypeDay(task.Assignee, DateTime.Today);
                                AssigneeUpsanceTypeIsNotVisible = GetUpsanceTypeIsNotVisible(task.Assignee,
                                    AssigneePresenceType,
                                    _managePermissions.UserUpsenceTypeIsVisible, UserCurrentChildrenIfLeader.ToList());
                            }
                        }
                    }
                    else
                    {
                        // Outside the planning view, presence is recomputed for every non-null
                        // person on each preview, whether or not that person changed.
                        if (task.Responsible != null)
                        {
                            ResponsiblePresenceType = GetPresenceTypeDay(task.Responsible, DateTime.Today);
                            ResponsibleUpsanceTypeIsNotVisible = GetUpsanceTypeIsNotVisible(task.Responsible,
                                ResponsiblePresenceType,
                                _managePermissions.UserUpsenceTypeIsVisible, UserCurrentChildrenIfLeader.ToList());
                        }

                        if (task.Assignee != null)
                        {
                            AssigneePresenceType = GetPresenceTypeDay(task.Assignee, DateTime.Today);
                            AssigneeUpsanceTypeIsNotVisible = GetUpsanceTypeIsNotVisible(task.Assignee,
                                AssigneePresenceType,
                                _managePermissions.UserUpsenceTypeIsVisible, UserCurrentChildrenIfLeader.ToList());
                        }
                    }

                    //select root document with evry filter
                    if (IsMyPlaningActive || IsMyDashboardActive || IsMyWorkspaceActive || IsMySupportActive
                        || IsMyNotWorkspaceActive || IsMyHelpDeskActive)
                    {
                        // In any of the six filtered views, the tree is re-expanded from the
                        // task's root down to the refreshed task, so it becomes reachable in the
                        // tree.
                        TaskModel taskModel = GetRootTaskModel(refreshedTask);
                        ExpandDocumentItem(null, null, new List<TaskModel> { taskModel },
                            refreshedTask.ID);
                    }

                    //refresh after aktualize the root document   
                    var taskToSelect = GetTaskModelFromTree(CurrentTaskModel.ID,
                        _treeViewTasks.Items.OfType<TaskModel>().ToList());
                    // Only the top-level items of the tree are cleared here; deeper items are not
                    // visited by this line. The item found by CurrentTaskModel.ID is then marked
                    // selected, if it was found.
                    _treeViewTasks.Items.OfType<TaskModel>().ToList().Where(x => x.IsItemSelected).ToList()
                        .ForEach(y => y.IsItemSelected = false);
                    if (taskToSelect != null) taskToSelect.IsItemSelected = true;
                }
            }
            catch (Exception exception)
            {
                // The warning text is built from a fixed prefix plus the exception message.
                _log.Warning(@"Upon loading a task." + @"Reload the task please " + exception.Message + @" ",
                    true);
            }
            finally
            {
                // The cursor reset in finally also covers the null-argument branch and any
                // exception thrown above.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Get upsance type is not visible
        /// </summary>
        /// <param name="user"></param>
        /// <param name="presenceType"></param>
        /// <param name="userUpsenceTypeIsVisible"></param>
        /// <param name="enumEnumerationMembers"></param>
        /// <returns></returns>
        private bool GetUpsanceTypeIsNotVisible(User user, PresenceType presenceType, bool userUpsenceTypeIsVisible,
            List<EnumEnumerationMember> enumEnumerationMembers)
        {
            // Rules are checked in order. Administrators and developers always see the absence
            // type, as do users looking at themselves or at someone in their leader's children
            // list. Otherwise it is hidden only when the permission flag is false and the presence
            // type is one of the ten listed. Example: a regular user without the permission,
            // looking at a colleague on Illness, gets true.
            if (CurrentLoggedUser?.Role == UserRole.Administrator || CurrentLoggedUser?.Role == UserRole.Developer)
            {
                return false;
            }

            if (Equals(user?.ID, CurrentLoggedUser?.ID))
            {
                return false;
            }

            // Members of the leader's list are matched to the user by ID. A null user compares its
            // null ID against each member's ID.
            if (enumEnumerationMembers.FirstOrDefault(x => x.ID == user?.ID) != null)
            {
                return false;
            }

            // When the permission flag is true, every presence type stays visible to this user.
            if (!userUpsenceTypeIsVisible)
            {
                if (presenceType == PresenceType.BusinessTrip ||
                    presenceType == PresenceType.TravelHome
                    || presenceType == PresenceType.SpecialCompanyAssignment
                    || presenceType == PresenceType.CompanyAssignment
                    || presenceType == PresenceType.AbsenceDay
                    || presenceType == PresenceType.Holiday
                    || presenceType == PresenceType.FieldAssignment
                    || presenceType == PresenceType.NightShift
                    || presenceType == PresenceType.Illness
                    || presenceType == PresenceType.HoldOn)
                {
                    return true;
                }
            }

            // Presence types outside the ten listed ones are never hidden.
            return false;
        }

        /// <summary>
        /// Browse the treview for find old selected tasmodel
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="selectedTaskModel"></param>
        public static TreeViewItem BrowseTreeViewItems(TreeView treeView, TaskModel selectedTaskModel)
        {
            // A breadth-first search over realized containers. The list of (generator, items)
            // pairs grows while it is being iterated, and because the loop re-reads Count, newly
            // appended levels are visited too.
            List<Tuple<ItemContainerGenerator, ItemCollection>> containers =
                new List<Tuple<ItemContainerGenerator, ItemCollection>>()
                {
                    new Tuple<ItemContainerGenerator, ItemCollection>(
                        treeView.ItemContainerGenerator,
                        treeView.Items)
                };

            for (int i = 0; i < containers.Count; i++)
            {
                var generator = containers[i].Item1;
                var items = containers[i].Item2;
                for (int j = 0; j < items.Count; j++)
                {
                    // ContainerFromIndex yields null for items whose container has not been
                    // generated, so those items and their subtrees are skipped.
                    if (!(generator.ContainerFromIndex(j) is TreeViewItem item)) continue;

                    // A child level is queued only when its containers are already generated.
                    // Ungenerated levels are never searched, so a match inside them returns null.
                    if (item.ItemContainerGenerator.Status
                        == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        containers.Add(new Tuple<ItemContainerGenerator, ItemCollection>(
                            item.ItemContainerGenerator, item.Items));
                    }

                    // The match is by ID, not by reference, so a reloaded TaskModel still finds
                    // the container of its earlier copy. The first match in breadth-first order is
                    // returned.
                    var taskModelChild = item.DataContext as TaskModel;
                    if (taskModelChild.ID == selectedTaskModel.ID) return item;
                }
            }

            return null;
        }



        /// <summary>
        /// Get refreshed task model
        /// </summary>
        /// <param name="taskParent"></param>
        /// <param name="task"></param>
        private TaskModel GetRefreshedTaskModel(TaskModel original, TaskModel taskParent, Taask task)
        {

            // The stored values are copied into the given instance, which is then returned.
            // Anything holding that object, such as a tree item, sees the new values without being
            // replaced.
            original.Name = task.Name;
            original.Parent = taskParent;
            original.ID = task.ID;
            original.MainType = task.MainType;
            original.Description = task.Description;
            original.Solution = task.Solution;
            original.IsActive = task.IsActive;
            original.Versions = new ObservableCollection<ProjectVersion>(task.Versions.ToList());
            original.Sprints = new ObservableCollection<ProjectSprint>(task.Sprints.ToList());
            original.ActivatedDate = task.ActivatedDate;
            original.TestWasSuccesfull = task.TestWasSuccesfull;
            // The level is derived from the parent passed in, not read from the stored task.
            original.Level = GetLevel(taskParent);
            original.Ordinal = task.Ordinal;
            original.Index = task.Index;
            original.CreatedDate = task.CreatedDate;
            original.Tags = task.Tags;
            original.StateType = task.StateType;
            original.CreatedBy = task.CreatedBy;
            // The stored people are copied with the change handlers off, so taking them over is
            // not handled, and saved, as the user's own change.
            original.OnResponsibleChanged -= CurrentTaskModel_OnResponsibleChanged;
            original.OnAssigneeChanged -= CurrentTaskModel_OnAssigneeChanged;
            original.Responsible = task.Responsible;
            original.Assignee = task.Assignee;
            // The change handlers are re-attached only after both people are assigned. Registering
            // earlier would treat the stored values as user edits.
            RegisterOnAssigneeResponsibleTesterChanged(original);
            // Watchers are replaced only when the counts differ. The same count with different
            // members keeps the old list.
            if (task.Watchers.Count != original.Watchers.Count)
            {
                original.Watchers = new ObservableCollection<User>(task.Watchers.ToList());
            }

            original.SupportLabel = task.SupportLabel;
            // TestedBy is replaced only when its ID differs, so the existing user object is kept
            // when the tester is the same.
            if (!Equals(original.TestedBy?.ID, task.TestedBy?.ID)) original.TestedBy = task.TestedBy;
            original.CurrentLoggedUserID = CurrentLoggedUser.ID;
            original.Project = task.Project;
            original.Priority = task.Priority;
            // The stored FinishedDate fills the model's ExpectedFinishedDate, mirroring the
            // mapping used on insert.
            original.ExpectedFinishedDate = task.FinishedDate;
            original.PriorityOrdinalPLanning = task.PriorityOrdinalPLanning;
            original.TaskType = task.TaskType;
            original.StructureType = task.StructureType;
            original.EffortType = task.EffortType;
            original.FontColor = task.FontColor;
            original.TestIsRequired = task.TestIsRequired;
            original.OnlyInternUserCanSee = task.OnlyInternUserCanSee;
            original.SupportTaskComesFromoSupportDesk = task.SupportTaskComesFromoSupportDesk;
            original.SupportTaskIsVisibleForSupportDesk = task.SupportTaskIsVisibleForSupportDesk;
            original.TaskIsPlanned = task.TaskIsPlanned;
            original.OnlyProjectMembersCanSee = task.OnlyProjectMembersCanSee;
            // Whether the task belongs to the user's projects is recomputed from the stored
            // project on each refresh.
            original.TaskBelongsToMyProjects = GetIfTaskBelongsToMyProjects(task.Project);
            // Each child collection is rebuilt as a new ObservableCollection from a ToList
            // snapshot. The model therefore gets new collection instances on every refresh, and
            // the comparison in the preview handler counts these.
            original.Attachments = new ObservableCollection<AttachmentTask>(task.Attachments.ToList());
            original.Histories = new ObservableCollection<TaskHistory>(task.History.ToList());
            original.Comments = new ObservableCollection<TaskComment>(task.Comments.ToList());
            original.TaskRelations = new ObservableCollection<TaskRelation>(task.TaskRelations.ToList());
            original.TaskAcceptanceCriterias = new ObservableCollection<TaskAcceptanceCriteria>(task.AcceptanceCriterias.ToList());
            return original;
        }

        /// <summary>
        /// Document isopen directly mimotkonutynuowac
        /// </summary>
        private bool DocumentIsOpenDirectlyMimoToKonutynuowac()
        {
            // Always returns true, regardless of any state.
            return true;
        }

        #endregion
    }
}
