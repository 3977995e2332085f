/*
 * Adds, edits, saves and deletes project tasks for the project panel. Adding or editing fills
 * CurrentTaskModel and sets a mode flag: IsAddTaskButtonActive for a new task,
 * IsEditTaskButtonEnabled for an edit. SaveAddEditDocumentCommandExecute reads these flags to
 * decide between a database insert and an update, then rebuilds or refreshes the task trees.
 * Deleting asks for confirmation, removes the task's folder, the in-memory link and the database
 * row, then reloads the tree and adds a project history entry. The methods share CurrentTaskModel,
 * CurrentParenTaskModel, SelectedProjectNow, the two tree views and the mode flags, so an add or
 * edit must come before a save.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    partial class ProjectsMyProjectsVM: BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {


        /// <summary>
        /// Runs three permission checks and returns after the first one that fails. It then
        /// replaces CurrentTaskModel with a fresh top-level TaskModel whose defaults depend on
        /// which view is active. Any exception is logged as a warning.
        /// </summary>
        private void AddNewTaskCommandExecute(object obj)
        {
            try
            {

                // A null SelectedProjectNow gives null here, which is not equal to 0, so only a
                // project whose ID is 0 stops at this check.
                if (this.SelectedProjectNow?.ID == 0)
                {
                    _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.SelecteAProjectToAddNewTask"]), true);
                    return;
                }


                // In the planning view only the owner may add, and this check runs before the
                // general add permission.
                if (IsMyPlaningActive)
                {
                    if (!UserIsOwnerOfProject)
                    {
                        _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisProject{0}"], this.SelectedProjectNow?.Name), true);
                        return;
                    }

                }

                if (!UserCanAddNewTask)
                {
                    _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerOrEditorCanAddNewTaskInThisProject{0}SendRequestToBeAnEditorToTheProjectManager"], this.SelectedProjectNow?.Name), true);
                    return;
                }

                // The wait cursor is cleared again at the end of the try block.
                Mouse.OverrideCursor = Cursors.Wait;
                SetAllActiveButtonsOnInactive();

                // These flags make the later save take the insert path rather than the update
                // path.
                IsEditTaskButtonEnabled = false;
                IsAddTaskButtonActive = true;

                // The structure tree and the selected version and sprint state are reset before
                // the new model is built, so nothing from the previously shown task carries over.
                _treeViewTaskStructure?.Items?.Clear();
                CurrentTaskModel = null;
                InitializeSelectedTaskVersion();
                InitializeSelectedTaskSprints();
                // With no parent model, the save inserts the task at top level and does not add it
                // to any Children collection.
                CurrentParenTaskModel = null;
                CurrentTaskModel = new TaskModel();
                CurrentTaskModel.Project = SelectedProjectNow;
                CurrentTaskModel.Name = CurrentTaskModel.Name;
                CurrentTaskModel.Index = CurrentTaskModel.Index;
                // A null parent gives an ordinal of 1; see GetHeigestOrdinalToSortItems.
                CurrentTaskModel.Ordinal = GetHeigestOrdinalToSortItems(null);
                CurrentTaskModel.Parent = null;
                CurrentTaskModel.CurrentLoggedUserID = CurrentLoggedUser.ID;

                CurrentTaskModel.IsActive = true;
                CurrentTaskModel.ActivatedDate = null;
                CurrentTaskModel.TestWasSuccesfull = null;
                CurrentTaskModel.CreatedDate = DateTime.Now;

                CurrentTaskModel.Level = GetLevel(null);

                CurrentTaskModel.SupportTaskComesFromoSupportDesk = false;
                CurrentTaskModel.SupportTaskIsVisibleForSupportDesk = false;
                CurrentTaskModel.TaskIsPlanned = false;

                // The current user is the default for all three roles. The assignee selection is
                // matched by ID and becomes null if the list is null or does not contain the user.
                CurrentTaskModel.Responsible = CurrentLoggedUser;
                CurrentTaskModel.CreatedBy = CurrentLoggedUser;
                CurrentTaskModel.Assignee = CurrentLoggedUser;
                SelectedTaskAssigneeUsersList = TaskAssigneeUsersList?.FirstOrDefault(x => x.ID == CurrentLoggedUser.ID);

                CurrentTaskModel.SupportLabel = null;

                CurrentTaskModel.TestedBy = null;
                SelectedTaskTestedBy = null;
                CurrentTaskModel.Description = string.Empty;
                CurrentTaskModel.Solution = string.Empty;
                CurrentTaskModel.Tags = string.Empty;

                CurrentTaskModel.FontColor = ColorProjectType.Black;
                CurrentTaskModel.EffortType = EffortType.Null_0;
                // The active view sets the main type. The support view also marks the task as
                // coming from the support desk and hides the add-new button.
                if (IsMySupportActive)
                {
                    this.IsAddNewTaskButtonActive = false;
                    CurrentTaskModel.MainType = TaskMainType.Support;
                    CurrentTaskModel.SupportTaskComesFromoSupportDesk = true;
                }
                else if (IsMyWorkspaceActive)
                {
                    IsAddNewTaskButtonActive = true;
                    CurrentTaskModel.MainType = TaskMainType.Task;
                }else if(IsMyPlaningActive)
                {
                    // A planning task starts with no assignee or responsible. The change
                    // notification refreshes the assignee selection binding.
                    IsAddNewTaskButtonActive = true;
                    CurrentTaskModel.MainType = TaskMainType.Task;
                    this.CurrentTaskModel.Assignee = null;
                    this.CurrentTaskModel.Responsible = null;

                    base.OnPropertyChanged("SelectedTaskAssigneeUsersList");
                }
                else
                {
                    IsAddNewTaskButtonActive = true;
                    CurrentTaskModel.MainType = TaskMainType.Task;
                }
                
                CurrentTaskModel.TaskType = TaskType.Backlog;
                CurrentTaskModel.Priority = TaskPriority.Normal;
                CurrentTaskModel.ExpectedFinishedDate = null;
                CurrentTaskModel.PriorityOrdinalPLanning = 0;
                CurrentTaskModel.Tags = string.Empty;


                // The structure type follows the main type chosen above: Support gives Backlog and
                // Task gives SavedTemplate.
                CurrentTaskModel.StructureType = GetStructureType(CurrentTaskModel.MainType);

                CurrentTaskModel.OnlyInternUserCanSee = false;
                CurrentTaskModel.TestIsRequired = false;
                CurrentTaskModel.OnlyProjectMembersCanSee = false;


                CurrentTaskModel.TaskBelongsToMyProjects = this.GetIfTaskBelongsToMyProjects(SelectedProjectNow);
                // The current sprint and version are attached outside the planning view, and also
                // in it while the dashboard is active.
                if (IsMyPlaningActive == false ||
                    IsMyDashboardActive
                    )
                {
                    this.AddCurrentSprintIfExists();
                    this.AddCurrentVersionIfExists();
                }

                // The dashboard puts the current user back into all three roles, even after the
                // planning branch cleared them, and marks the task as planned.
                if (IsMyDashboardActive)
                {
                    CurrentTaskModel.Responsible = CurrentLoggedUser;
                    CurrentTaskModel.CreatedBy = CurrentLoggedUser;
                    CurrentTaskModel.Assignee = CurrentLoggedUser;
                    SelectedTaskAssigneeUsersList = TaskAssigneeUsersList?.FirstOrDefault(x => x.ID == CurrentLoggedUser.ID);

                    CurrentTaskModel.TaskIsPlanned = true;
                }
                // On the help desk the responsible person and the support label come from the
                // selected support entry. The label is looked up by that entry's ID among the
                // labels of SelectedProjectByUser.
                if(IsMyHelpDeskActive)
                {

                    if (this.SelectedSupportByUser != null)
                        CurrentTaskModel.Responsible = this.SelectedSupportByUser.Responsible;

                    if(this.SelectedSupportByUser != null)
                        CurrentTaskModel.SupportLabel = SelectedProjectByUser?.SupportLabels.Where(x => x.ID == this.SelectedSupportByUser.ID).FirstOrDefault();
                }
                // Raising UserIsOwner on the new model refreshes bindings that depend on who owns
                // the task.
                this.CurrentTaskModel?.PropertyChangedTrigger("UserIsOwner");

                Mouse.OverrideCursor = null;
            }
            catch(Exception ex)
            {
                _log.Warning("Error upon adding new task " + ex.Message, true);
            }
        }
        /// <summary>
        /// Does nothing if the task already holds a version with the current version's ID.
        /// Otherwise the version is stored in SelectedTaskVersions under its name and appended to
        /// the task's Versions. The dictionary key means a second version with the same name is not
        /// added. InitializeSelectedTaskVersion runs in every case.
        /// </summary>
        private void AddCurrentVersionIfExists()
        {
            if (this.CurrentTaskModel?.Versions?.Any(x => x != null && x.ID == this.CurrentProjectVersion?.ID) == true)
            {

            }
            else
            {
                // Without a current project version there is nothing to attach, and only the final
                // initialization runs.
                if (CurrentProjectVersion != null)
                    if (!SelectedTaskVersions.ContainsKey(CurrentProjectVersion?.VersionName))
                    {
                        SelectedTaskVersions.Add(CurrentProjectVersion.VersionName, CurrentProjectVersion);
                       
                        CurrentTaskModel?.Versions.Add(CurrentProjectVersion);

                        base.OnPropertyChanged(nameof(TaskHasGotCurrentVersion));
                    }
            }

            InitializeSelectedTaskVersion();
        }
        /// <summary>
        /// Works like AddCurrentVersionIfExists but for sprints, keyed by SprintName in
        /// SelectedTaskSprints and appended to the task's Sprints.
        /// </summary>
        private void AddCurrentSprintIfExists()
        {
            if (this.CurrentTaskModel?.Sprints?.Any(x => x != null && x.ID == this.CurrentProjectSprint?.ID) == true)
            {

            }
            else
            {

                if (CurrentProjectSprint != null)
                    if (!SelectedTaskSprints.ContainsKey(CurrentProjectSprint?.SprintName))
                    {
                        SelectedTaskSprints.Add(CurrentProjectSprint.SprintName, CurrentProjectSprint);

                        CurrentTaskModel?.Sprints.Add(CurrentProjectSprint);
                        base.OnPropertyChanged(nameof(TaskHasGotCurrentSprint));
                    }
            }

            InitializeSelectedTaskSprints();
        }
        /// <summary>
        /// None and Support map to Backlog and every other main type maps to SavedTemplate, so Task
        /// gives SavedTemplate.
        /// </summary>
        private TaskStructureType GetStructureType(TaskMainType mainType)
        {
            if (mainType == TaskMainType.None || mainType == TaskMainType.Support)
            {
                return TaskStructureType.Backlog;
            }

            return TaskStructureType.SavedTemplate;
        }
        /// <summary>
        /// Opens a task for editing. It is refused while another edit is open, and in the planning
        /// view it is allowed only for the project owner. obj must be a TaskModel, because a null
        /// result makes the next property set throw.
        /// </summary>
        private void OnEditDocumentCommandExecute(object obj)
        {
            if (IsEditTaskButtonEnabled)
            {
                _log.Error("Close or cancel the edition before going to next document", true);
                return;
            }

            if (IsMyPlaningActive)
            {
                if (!UserIsOwnerOfProject)
                {
                    _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisProject{0}"], this.SelectedProjectNow?.Name), true);
                    return;
                }

            }

            SetAllActiveButtonsOnInactive();
            Mouse.OverrideCursor = Cursors.Wait;
            SetAllActiveButtonsOnInactive();

            // Edit mode makes the save load and update the stored task instead of inserting one.
            IsEditTaskButtonEnabled = true;
            IsAddTaskButtonActive = false;

            TaskModel editedItem = obj as TaskModel;

            CurrentTaskModel = editedItem;
            CurrentTaskModel.IsItemSelected = true;

            InitializeSelectedTaskVersion();
            InitializeSelectedTaskSprints();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Returns the largest Ordinal among the parent's direct children, plus 1. Children with
        /// ordinals 3, 7 and 5 give 8. A null parent, null Children or no children gives 1, and so
        /// do children whose ordinals are all zero or negative, because the maximum starts at 0.
        /// </summary>
        private long GetHeigestOrdinalToSortItems(TaskModel parentDocumentItemModel)
        {
            long heighestOridinal = 0;
            if (parentDocumentItemModel != null && parentDocumentItemModel.Children != null && parentDocumentItemModel.Children.Count > 0)
            {
                foreach (TaskModel documentSubItem in parentDocumentItemModel.Children)
                {
                    if (heighestOridinal < documentSubItem.Ordinal)
                    {
                        heighestOridinal = documentSubItem.Ordinal;
                    }
                }
            }

            return heighestOridinal = heighestOridinal + 1;
        }

        /// <summary>
        /// Checks the rules in order and stops at the first failure. Each early return clears the
        /// cursor itself, because the finally block belongs to the later try.
        /// </summary>
        private void SaveAddEditDocumentCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // The name must contain between 1 and 333 characters.
            if ((string.IsNullOrEmpty(CurrentTaskModel.Name) || CurrentTaskModel.Name.Length > 333))
            {
                _log.Error(LanguageBinderTranslator.Instance["Projects.ProjectsMyProjects.TheTAskTitleNameCanNotBeEmptyOrBiggerThan333Signs"], true);
                Mouse.OverrideCursor = null;
                return;
            }
            else if (DocumentIndexExistYet(CurrentTaskModel.Index, SelectedProjectNow.ID))
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.TheTAskWithTheIndexExistYet"], true);
                Mouse.OverrideCursor = null;
                return;
            }
            else if (CurrentTaskModel.OnlyProjectMembersCanSee && !UserIsMemberOfTheProject(CurrentTaskModel.Assignee, SelectedProjectNow))
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.OnlyProjectMemberCanSeeTheTAskAndTheAsigneeIsNotAProjectMember"], true);
                Mouse.OverrideCursor = null;
                return;
            }
            else if (CurrentTaskModel.OnlyInternUserCanSee &&  CurrentTaskModel.Assignee?.IsExternalEmployee == true)
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.OnlyINternUsersCanSeeTheTAskAndTheAsigneeIsExternalUser"], true);
                Mouse.OverrideCursor = null;
                return;
            }
            else if (CurrentTaskModel.OnlyProjectMembersCanSee && !UserIsMemberOfTheProject(CurrentTaskModel.Responsible, SelectedProjectNow))
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.OnlyProjectMemberCanSeeTheTAskAndTheResponsibleIsNotAProjectMember"], true);
                Mouse.OverrideCursor = null;
                return;
            }
            else if (CurrentTaskModel.OnlyInternUserCanSee && CurrentTaskModel.Responsible?.IsExternalEmployee == true)
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.OnlyINternUsersCanSeeTheTAskAndTheResponsibleIsExternalUser"], true);
                Mouse.OverrideCursor = null;
                return;
            }

            try
            {

                // Insert path: store the task, take its new ID, save its folder structure, link it
                // to the parent model, rebuild the tree and expand down to the new item.
                if (IsAddTaskButtonActive)
                {

                    // The returned ID is written to the model before the folder structure and the
                    // tree expansion use it.
                    long temporaryID = AddNewDocumentIntoDatabase(CurrentParenTaskModel, CurrentTaskModel);
                    CurrentTaskModel.ID = temporaryID;

                    SaveDocumentInFolderStructure(temporaryID, CurrentTaskModel);

                    if (CurrentParenTaskModel != null)
                    {
                        CurrentParenTaskModel.Children.Add(CurrentTaskModel);
                    }

                    InitialiseTreeViewTeams();
                    SetAllActiveButtonsOnInactive();


                    // The root is the topmost ancestor's instance in _treeViewTasks, matched by
                    // ID; it is null if that tree does not hold it.
                    TaskModel theTaskModelItem = GetRootTaskModel(CurrentTaskModel);
                    ExpandDocumentItem(null, null, new List<TaskModel>() { theTaskModelItem }, temporaryID);

                    _log.Info(string.Format(LanguageTranslator.Instance["Binder.BindersMyBinders.TheNewTaskWasAdded"], CurrentTaskModel.Name), true);
                    // The history entry is added to the in-memory project. The update call that
                    // stores it is not awaited, so the method continues before it completes.
                    this.SelectedProjectNow.History.Add(new ProjectHistory()
                    {
                        Who = CurrentLoggedUser,
                        When = DateTime.Now,
                        What = string.Format("New support task /{0}({1})/ was added.", CurrentTaskModel.Name, CurrentTaskModel.ID),
                        CurrentProject = this.SelectedProjectNow,
                        CurrentProjectId = SelectedProjectNow.ID
                    });
                    _ = _manageDatabase.UpdateProjectAsync(SelectedProjectNow);

                    // Help-desk saves count one click per calendar month. An entry for the current
                    // year and month is incremented, so 4 becomes 5, and updated on its own.
                    // Otherwise a new entry is added to the project's Clicks, and the project
                    // update below stores it.
                    if (IsMyHelpDeskActive)
                    {
                        ProjectClick projectClick = SelectedProjectNow.Clicks?.Where(x => x.Year == DateTime.Today.Year && x.Month == DateTime.Today.Month).FirstOrDefault();
                        if (projectClick != null)
                        {
                            projectClick.ClicksCount++;
                            _ = _manageDatabase.UpdateProjectClickAsync(projectClick);
                        }
                        else
                        {

                            ProjectClick prjClick = new ProjectClick();
                            prjClick.ClickedDate = DateTime.Today;
                            prjClick.ClicksCount = prjClick.ClicksCount + 1;
                            prjClick.Year = DateTime.Today.Year;
                            prjClick.Month = DateTime.Today.Month;

                            SelectedProjectNow.Clicks.Add(prjClick);
                        }


                        _ = _manageDatabase.UpdateProjectAsync(SelectedProjectNow);

                        // The quick support form is cleared and hidden after a successful
                        // help-desk add.
                        this.ResetSupportLabelModels();
                        this.StarySupportTaskTitle = string.Empty;
                        this.StarySupportTaskDescription = string.Empty;
                        StarySupportTaskPriority = TaskPriority.Normal;
                        this.ShowAddNewSupport = false;

                    }


                }
                else if (IsEditTaskButtonEnabled || IsEditTaskFromTaskViewEnabled)
                {

                    // Edit path: the stored task is loaded and updated synchronously by blocking
                    // on the async calls, so the tree work below sees the saved state.
                    Taask editTask = _manageDatabase.GetTaskAsync(this.CurrentTaskModel.ID).Result;

                    // The earlier IsActive value is kept because a change in active state requires
                    // a full tree rebuild instead of a plain refresh.
                    bool wAsActive = editTask.IsActive;

                    editTask = MapUpdateDocument(editTask, CurrentTaskModel);

                    _manageDatabase.UpdateTaskAsync(editTask).GetAwaiter().GetResult();
                    long taskId = this.CurrentTaskModel.ID;
                    SetAllActiveButtonsOnInactive();

                    TaskModel theTaskModelItem = GetRootTaskModel(CurrentTaskModel);

                    if (wAsActive != CurrentTaskModel.IsActive)
                    {
                        InitialiseTreeViewTeams();
                    }


                    if (IsMyPlaningActive)
                    {
                        InitialiseTreeViewTeams();
                    }

                    // When neither rebuild ran, refreshing the items redraws the edited task in
                    // place.
                    if (this._treeViewTasks != null)
                        this._treeViewTasks.Items.Refresh();

                }

                // Both mode flags are cleared, so the next save needs a new add or edit first.
                IsEditTaskButtonEnabled = false;
                IsAddTaskButtonActive = false;


                _ = Task.Run(async () =>
                {
                    await Task.Delay(5000);
                });

                // After saving, the planning view comes back when planning and its button are
                // active; otherwise the task detail view is shown.
                if (IsMyPlaningActive && this.IsPlanningButtonActive)
                {
                    this.IsPlanningViewActive = true;
                }
                else
                {
                    IsTaskShowViewActive = true;
                }

                // These notifications make the bindings read the saved model and its sprint state
                // again.
                OnPropertyChanged(nameof(SelectedTaskAssigneeUsersList));

                base.OnPropertyChanged(nameof(CurrentTaskModel));
                base.OnPropertyChanged(nameof(SelectedTaskTestedBy));
                base.OnPropertyChanged(nameof(TaskHasGotCurrentSprint));
                base.OnPropertyChanged(nameof(TaskHasGotNextSprint));


            }
            catch (Exception f)
            {
                // A failed save is logged, and the finally block clears the cursor.
                this._log.Error("SaveEditDocument reload please" + f.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Follows Parent links up to the topmost task, then returns the matching top-level item of
        /// _treeViewTaskStructure by ID, or null. The argument and that tree must not be null.
        /// </summary>
        private TaskModel GetRootTaskStructureModel(TaskModel currentTaskModel)
        {
            if (currentTaskModel.Parent != null)
                return GetRootTaskStructureModel(currentTaskModel.Parent);

            return GetTaskItemFromTaskStructureTree(currentTaskModel);
        }
        private TaskModel GetTaskItemFromTaskStructureTree(TaskModel currentTaskModel)
        {
            foreach (TaskModel item in (System.Collections.IEnumerable)this._treeViewTaskStructure.Items)
            {
                if (item.ID == currentTaskModel.ID)
                {
                    return item;
                }
            }

            return null;
        }
        /// <summary>
        /// Follows Parent links of the database task up to the top. GetTaaskItemFromTree returns
        /// its argument unchanged, so the result is the topmost ancestor itself, or null for a null
        /// input.
        /// </summary>
        private Caldaria.WorkOrganizer.CommonLayout.Database.Models.Taask GetRootTask(Caldaria.WorkOrganizer.CommonLayout.Database.Models.Taask currentTask)
        {
            if (currentTask?.Parent != null)
                return GetRootTask(currentTask.Parent);

            return GetTaaskItemFromTree(currentTask);
        }
        private Caldaria.WorkOrganizer.CommonLayout.Database.Models.Taask GetTaaskItemFromTree(Caldaria.WorkOrganizer.CommonLayout.Database.Models.Taask currentTask)
        {
            if (currentTask != null) return currentTask;


            return null;
        }
        /// <summary>
        /// Finds the top-level instance held by _treeViewTasks for the task's root, so later
        /// expansion works on the tree's own object rather than the passed model.
        /// </summary>
        private TaskModel GetRootTaskModel(TaskModel currentTaskModel)
        {
            if (currentTaskModel?.Parent != null)
                return GetRootTaskModel(currentTaskModel.Parent);

            return GetTaskItemFromTree(currentTaskModel);
        }
        /// <summary>
        /// Returns null when the tree or its items are null, or when no top-level item has the same
        /// ID.
        /// </summary>
        private TaskModel GetTaskItemFromTree(TaskModel currentTaskModel)
        {
            if (_treeViewTasks != null && _treeViewTasks?.Items != null)
            {
                foreach (TaskModel item in (System.Collections.IEnumerable)this._treeViewTasks?.Items)
                {
                    if (item.ID == currentTaskModel.ID)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Deletes a task after confirmation. IsDeletingDocument stays true for the whole call and
        /// is reset in finally. obj must be a TaskModel.
        /// </summary>
        private void DeleteDocumentItemCommandExecute(object obj)
        {
            IsDeletingDocument = true;
            try
            {


                TaskModel editedItem = obj as TaskModel;
                CurrentTaskModel = editedItem;
                CurrentTaskModel.IsItemSelected = true;

                QuestionDialogViewModel questionDialogViewModel =
                       new QuestionDialogViewModel(LanguageTranslator.Instance["Binder.BindersBinders.DELETE_TASK"],
                       string.Format(LanguageTranslator.Instance["Binder.BindersBinders.DoYouReallyWantToLeaveTheBinder.DoYouReallyWantToDeleteTheTasktWithSubtask"], "text else TEST"));

                // The dialog returns a nullable bool, and only an explicit true deletes; a cancel
                // skips straight to resetting the buttons.
                if (_dialogService.ShowCustomDialog<QuestionDialog>(this, questionDialogViewModel) == true)
                {
                    CurrentTaskModel.IsItemSelected = true;
                    DeleteFolderOfDocumentItem(CurrentTaskModel);

                    // The in-memory link is removed before the database delete. A top-level task
                    // has no parent, so nothing is removed here.
                    CurrentTaskModel.Parent?.Children?.Remove(CurrentTaskModel);

                    var deletedTask = this._manageDatabase.GetTaskAsync(CurrentTaskModel.ID).Result;

                    // The parent is read fresh from the database so AdjustParentDocument works on
                    // its stored state. A root task leaves it null.
                    Taask parentTask = null;
                    if(deletedTask.Parent != null)
                    {
                        parentTask = _manageDatabase.GetTaskAsync(deletedTask.Parent.ID).Result;
                    }
                    string nameIndex = deletedTask.Name + " (" + deletedTask.Index + ")";
                    try
                    {
                        // The delete call is waited on, so its failures reach this catch and the
                        // tree reload below runs after the delete has finished.
                        this._manageDatabase.DeleteTaskAsync(deletedTask.ID).GetAwaiter().GetResult();
                    }
                    catch
                    {
                        // Rethrowing sends a failed delete to the outer catch, which logs it. The
                        // parent adjustment, tree reload and history entry are then skipped.
                        throw;
                    }



                    AdjustParentDocument(parentTask);
                    InitialiseTreeViewTeams();
                    Task.Run(async () =>
                    {
                        await Task.Delay(5000);
                    });

                    _log.Info("Document was deleted", true);
                    // CurrentTaskModel still holds the deleted task's name and ID, so the history
                    // text can use them after the row is gone.
                    this.SelectedProjectNow.History.Add(new ProjectHistory()
                    {
                        Who = CurrentLoggedUser,
                        When = DateTime.Now,
                        What = string.Format("Task /{0}({1})/ was deleted.", CurrentTaskModel.Name, CurrentTaskModel.ID),
                        CurrentProject = this.SelectedProjectNow,
                        CurrentProjectId = SelectedProjectNow.ID
                    });
                    _ = _manageDatabase.UpdateProjectAsync(SelectedProjectNow);
                }

                // The buttons are reset after both a confirmed delete and a cancel.
                SetAllActiveButtonsOnInactive();
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
            }
            finally
            {
                IsDeletingDocument = false;
                Mouse.OverrideCursor = null;
            }
        }

    }
}
