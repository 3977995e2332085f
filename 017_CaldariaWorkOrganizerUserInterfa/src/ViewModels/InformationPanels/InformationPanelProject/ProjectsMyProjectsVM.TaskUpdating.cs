/*
 * Implements the task and document commands of the projects panel view model: lock toggling,
 * cancel, close and return navigation, moving a task up or down among its siblings, copying an
 * edited task model onto the stored task entity, checking document indexes for duplicates, and
 * building the on-disk folder for a task. Most handlers work on the shared CurrentTaskModel and
 * switch views through the Is...Active flags after SetAllActiveButtonsOnInactive has cleared them.
 * Database reads block on .Result, so they run on the calling UI thread. Many handlers end by
 * resetting Mouse.OverrideCursor to clear a wait cursor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DocumentFormat.OpenXml;
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Dialogs;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using Window = System.Windows.Window;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using System.Windows.Interactivity;
using System.IO;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using MvvmDialogs;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.SupportLabel;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using System.Windows.Threading;
using System.Threading.Tasks;
using ListBox = System.Windows.Controls.ListBox;
using Application = System.Windows.Forms.Application;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        /// <summary>
        /// Toggles the edit lock of the current document. If the current user holds the lock, it is
        /// released. If another user holds it, the lock is broken only after confirmation, and that
        /// user gets an alarm. If nobody holds it, the current user takes it.
        /// </summary>
        private void LockUnlockDocumentCommandExecute(object obj)
        {
            // Loads the stored document for the current task's ID and blocks until it arrives.
            var document = _manageDatabase.GetDocumentAsync(CurrentTaskModel.ID, true).Result;

            // The second test stops an unlocked document (LockedBy null) from counting as held by
            // the current user.
            if (CurrentLoggedUser.ID == document.LockedBy?.ID && document.LockedBy?.ID != null)
            {
                document.LockedBy = null;
            }
            else
            {
                if (document.LockedBy != null)
                {
                    var questionDialogViewModel = new QuestionDialogViewModel(
                        LanguageTranslator.Instance["Binder.BindersBinders.UnlockDokument"],
                        string.Format(LanguageTranslator.Instance["Binder.BindersBinders.DoYouReallyWantToUnlockTheDocumentItIsLockedByTheUserNow{0}"]
                                        , document.LockedBy.FirstName + " " + document.LockedBy.LastName));

                    // The dialog result is a nullable bool, so a closed dialog (null) counts as a
                    // refusal, just like No.
                    if (_dialogService.ShowCustomDialog<QuestionDialog>(this, questionDialogViewModel) == true)
                    {
                        // The alarm goes to the user who held the lock, before the lock is
                        // cleared, so the message can still name the document and its binder.
                        _manageAlarm.SendAlarmToUser(CurrentLoggedUser, document.LockedBy, AlarmEventType.DocumentWasUnlocked, typeof(BindersMyBindersUC), typeof(CommandPanelBinderVM),
                                            "Document /" + document.Name + "/ was unlocked by the user /"
                                            + CurrentLoggedUser.FirstName + " " + CurrentLoggedUser.LastName + "/ in the binder /" + document.Binder.Name + "/", document.GUID, AlarmType.UserAlarm);

                        document.LockedBy = null;
                    }
                    else
                    {
                        // Refusing leaves the stored lock unchanged and skips the save and the
                        // cursor reset below.
                        return;
                    }
                }
                else
                {
                    document.LockedBy = CurrentLoggedUser;
                }

            }

            // The save runs on every branch that reached here: released, broken or newly taken.
            _manageDatabase.UpdateDocumentAsync(document);
            Mouse.OverrideCursor = null;

        }

        /// <summary>
        /// Cancels the current add or edit, reloads the current task and returns to the planning
        /// view or the task view. In help desk mode it also clears the selection, the tree and the
        /// draft support request.
        /// </summary>
        private void CancelDocumentCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // While adding, CurrentTaskModel holds the unsaved new item, so the stored parent item
            // is put back before the refresh.
            if (IsAddTaskButtonActive)
            {
                CurrentTaskModel = CurrentParenTaskModel; // we want to cancel the add of a new Document Item and get back the current document item
            }

            SetAllActiveButtonsOnInactive();
            RefreshCurrentTaskModel();

            // The planning view is chosen only when both planning flags are set. Otherwise the
            // task view is shown.
            if (IsMyPlaningActive && IsPlanningButtonActive)
            {
                IsPlanningViewActive = true;
            }
            else
            {
                IsTaskShowViewActive = true;
            }

            // In help desk mode the task view just set above is hidden again, and the support
            // draft fields are emptied so the next request starts blank.
            if (IsMyHelpDeskActive)
            {
                CurrentTaskModel = null;
                _treeViewTaskStructure?.Items?.Clear();

                IsTaskShowViewActive = false;

                ResetSupportLabelModels();
                StarySupportTaskTitle = string.Empty;
                StarySupportTaskDescription = string.Empty;
                StarySupportTaskPriority = TaskPriority.None;
                ShowAddNewSupport = false;
            }


            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Reloads the current task model and shows a wait cursor while it does so.
        /// </summary>
        private void RefreshDocumentCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            RefreshCurrentTaskModel();

            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Closes the open task in one of three ways: leave the document viewer, restart a new help
        /// desk request from the stored draft, or clear the selection entirely.
        /// </summary>
        private void CloseTaskCommandExecute(object obj)
        {
            // Leaving the document viewer returns to the planning view or the task view and
            // reloads the attachment models of the current document.
            if (IsDocumentViewerEnabled)
            {
                SetAllActiveButtonsOnInactive();

                if (IsMyPlaningActive && IsPlanningButtonActive)
                {
                    IsPlanningViewActive = true;
                }
                else
                {
                    IsTaskShowViewActive = true;
                }

                InitializeAtachmentModelsOfCurrentDocument();
            }
            else
            {
                // A help desk user with a support selection and the new-support form open gets a
                // fresh add. The draft title, description and priority are carried into it.
                if (IsMyHelpDeskActive && SelectedSupportByUser != null && ShowAddNewSupport)
                {
                    CurrentTaskModel = null;
                    _treeViewTaskStructure?.Items?.Clear();

                    // The add flag is set before AddNewTaskCommandExecute runs. The lines after
                    // that call read CurrentTaskModel.Name and the other fields, so they expect
                    // that call to have set CurrentTaskModel.
                    IsAddTaskButtonActive = true;

                    AddNewTaskCommandExecute(null);

                    CurrentTaskModel.Name = StarySupportTaskTitle;
                    CurrentTaskModel.Description = StarySupportTaskDescription;
                    CurrentTaskModel.Priority = StarySupportTaskPriority;

                    // Clears the _lockAktualizacjeStareDaneZTasku flag after the draft values are
                    // copied in.
                    _lockAktualizacjeStareDaneZTasku = false;

                    ShowAttachmentsInHelpDesk = false;


                }
                else
                {
                    SetAllActiveButtonsOnInactive();

                    // When the user is in planning or dashboard mode and the planning button is
                    // off, it is switched back on so the user lands in planning after the close.
                    if (!IsPlanningButtonActive && (IsMyPlaningActive || IsMyDashboardActive))
                    {
                        IsPlanningButtonActive = true;
                        IsPlanningViewActive = true;
                    }

                    CurrentTaskModel = null;
                    _treeViewTaskStructure?.Items?.Clear();

                    ShowAttachmentsInHelpDesk = false;
                }
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Clears only the CurrentTaskModelExists flag and the cursor. The task model itself and
        /// the view flags stay as they are.
        /// </summary>
        private void ClosePlanningTaskCommandExecute(object obj)
        {
            CurrentTaskModelExists = false;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Does the same as the document viewer branch of CloseTaskCommandExecute. When the viewer
        /// is not enabled, only the cursor is reset.
        /// </summary>
        private void ReturnToTaskViewCommandExecute(object obj)
        {
            if (IsDocumentViewerEnabled)
            {
                SetAllActiveButtonsOnInactive();

                if (IsMyPlaningActive && IsPlanningButtonActive)
                {
                    IsPlanningViewActive = true;
                }
                else
                {
                    IsTaskShowViewActive = true;
                }

                InitializeAtachmentModelsOfCurrentDocument();
            }

            Mouse.OverrideCursor = null;
        }


        private void OpenDocumentDirectCommandExecute(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
            }
            catch (Exception)
            {

            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Moves a task one place down among its siblings by swapping its stored Ordinal with the
        /// next higher one. Example: siblings at 1, 3 and 5 with the current task at 3. The
        /// neighbour is 5, the current task is saved with 5 and the neighbour with 3.
        /// </summary>
        private void DownDocumentItemCommandExecute(object obj)
        {
            try
            {
                // Reordering is refused while an edit is open. The return still passes through
                // finally, which resets the reorder flag and the cursor.
                if (IsEditTaskButtonEnabled)
                {
                    _log.Error("Close or cancel the edition before going to next document", true);
                    return;
                }

                IsReorderingStructureOfTheDocument = true;

                // If obj is not a TaskModel, documentItem is null, the dereference below throws,
                // and the catch logs the error.
                TaskModel documentItem = obj as TaskModel;
                CurrentTaskModel = documentItem;

                // A task without a parent, or an only child, has nothing to swap with. Such a task
                // falls through to the button reset without any database change.
                if (documentItem.Parent != null && documentItem.Parent.Children != null && documentItem.Parent.Children.Count > 1)
                {
                    TaskModel newSecondDocumentItemModel = null;

                    // The search runs over a copy sorted by Ordinal, so the first sibling with a
                    // strictly greater Ordinal is the immediate next one. Siblings with an equal
                    // Ordinal are skipped.
                    List<TaskModel> orderedListOfParentChildren = documentItem.Parent.Children.OrderBy(x => x.Ordinal).ToList();

                    foreach (var item in orderedListOfParentChildren)
                    {
                        if (item.Ordinal > CurrentTaskModel.Ordinal)
                        {
                            newSecondDocumentItemModel = item;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Null here means the task is already last, and nothing is saved.
                    if (newSecondDocumentItemModel != null)
                    {
                        // Both entities are reloaded from the database. The swapped values come
                        // from the in-memory models, which are read before either entity is saved.
                        Taask firstDocument = _manageDatabase.GetTaskAsync(CurrentTaskModel.ID, false).Result;
                        firstDocument.Ordinal = newSecondDocumentItemModel.Ordinal;

                        Taask secondddDocument = _manageDatabase.GetTaskAsync(newSecondDocumentItemModel.ID, false).Result;
                        secondddDocument.Ordinal = CurrentTaskModel.Ordinal;

                        IsReorderingStructureOfTheDocument = false;

                        _manageDatabase.UpdateTaskAsync(firstDocument);
                        _manageDatabase.UpdateTaskAsync(secondddDocument);

                        // After the save the tree is rebuilt from scratch. The branch from the
                        // root down to the moved task is then expanded again, so the moved task
                        // stays visible.
                        InitialiseTreeViewTeams();

                        TaskModel rootItem = GetRootTaskModel(documentItem);
                        ExpandDocumentItem(null, null, new List<TaskModel>() { rootItem }, firstDocument.ID);
                    }

                }
                else
                {

                }
                SetAllActiveButtonsOnInactive();
            }
            catch (Exception exception)
            {
                _log.Error("2606221103" + exception.Message, true);
            }
            finally
            {
                IsReorderingStructureOfTheDocument = false;
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Mirror of DownDocumentItemCommandExecute. The siblings are sorted descending, and the
        /// first one with a strictly smaller Ordinal becomes the swap partner. Example: siblings at
        /// 1, 3 and 5 with the current task at 3. The partner is 1, so the current task gets 1 and
        /// the partner gets 3.
        /// </summary>
        private void UpDocumentItemCommandExecute(object obj)
        {
            try
            {
                if (IsEditTaskButtonEnabled)
                {
                    _log.Error("Close or cancel the edition before going to next document", true);
                    return;
                }

                IsReorderingStructureOfTheDocument = true;

                TaskModel documentItem = obj as TaskModel;
                CurrentTaskModel = documentItem;

                if (documentItem.Parent != null && documentItem.Parent.Children != null && documentItem.Parent.Children.Count > 1)
                {
                    TaskModel newFirstDocumentItemModel = null;

                    List<TaskModel> orderedListOfParentChildren = documentItem.Parent.Children.OrderByDescending(x => x.Ordinal).ToList();

                    foreach (var item in orderedListOfParentChildren)
                    {
                        if (item.Ordinal < CurrentTaskModel.Ordinal)
                        {
                            newFirstDocumentItemModel = item;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Null means the task is already first among its siblings, and nothing
                    // changes.
                    if (newFirstDocumentItemModel != null)
                    {
                        Taask firstDocument = _manageDatabase.GetTaskAsync(CurrentTaskModel.ID, false).Result;
                        firstDocument.Ordinal = newFirstDocumentItemModel.Ordinal;

                        Taask secondddDocument = _manageDatabase.GetTaskAsync(newFirstDocumentItemModel.ID, false).Result;
                        secondddDocument.Ordinal = CurrentTaskModel.Ordinal;

                        IsReorderingStructureOfTheDocument = false;

                        _manageDatabase.UpdateTaskAsync(firstDocument);
                        _manageDatabase.UpdateTaskAsync(secondddDocument);

                        InitialiseTreeViewTeams();

                        TaskModel rootItem = GetRootTaskModel(documentItem);
                        ExpandDocumentItem(null, null, new List<TaskModel>() { rootItem }, firstDocument.ID);

                    }

                }
                else
                {

                }
                SetAllActiveButtonsOnInactive();
            }
            catch (Exception exception)
            {
                _log.Error("2606221102" + exception.Message, true);
            }
            finally
            {
                IsReorderingStructureOfTheDocument = false;
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// Deletes the contents of the task's folder under the projects directory, at the path main
        /// directory, project folder, PROJECT_FOLDER_TASKS, then the ID chain from root to task.
        /// </summary>
        private void DeleteFolderOfDocumentItem(TaskModel taskItemModel)
        {
            string pathTomBindersMainDirectoryName = _applicationAgent.PathToProjectsMainDirectoryName(string.Empty);
            string documentDirectory = GetPathToTask(taskItemModel, taskItemModel.Children);
            // GetPathToProjectDirectory creates the project folder if it is missing and returns
            // null on an IOException. In that case nothing is deleted.
            string pathToBinderDirectory = GetPathToProjectDirectory(pathTomBindersMainDirectoryName, taskItemModel.Project.ID);

            if (pathToBinderDirectory != null)
            {
                string pathToTaskItemDirectory = Path.Combine(pathToBinderDirectory, Constants.PROJECT_FOLDER_TASKS, documentDirectory);
                CommonHelper.DeleteContentOfDirectory(new DirectoryInfo(pathToTaskItemDirectory ?? string.Empty), true);
            }
        }

        /// <summary>
        /// Saves the parent task only when its Children collection exists and is empty. A null
        /// Children gives null, which is not equal to 0, so no save happens.
        /// </summary>
        private void AdjustParentDocument(Taask parentTask)
        {
            if (parentTask != null)
            {
                if (parentTask.Children?.Count == 0)
                {
                    _manageDatabase.UpdateTaskAsync(parentTask);
                }
            }
        }

        /// <summary>
        /// Copies the edited model onto the stored entity and returns that same entity. Tracked
        /// fields stamp LastUpdatedDate and LastUpdatedBy only when their value really changes.
        /// Other fields, such as Tags, Priority, types and visibility, are copied without stamping.
        /// </summary>
        private Taask MapUpdateDocument(Taask taskToUpdate, TaskModel currentTaskItemModel)
        {
            #region TaskHistory

            ObservableCollection<TaskHistory> histories = CurrentTaskModel.Histories;
            var taskhistory = new TaskHistory();
            taskhistory.Who = CurrentLoggedUser;
            taskhistory.When = DateTime.Now;
            taskhistory.What = "Task was updated "
                                + "Assignee: " + (CurrentTaskModel.Assignee?.FirstName + " " + CurrentTaskModel.Assignee?.LastName)
                                + " Responsible: " + (CurrentTaskModel.Responsible?.FirstName + " " + CurrentTaskModel.Responsible?.LastName);
            taskhistory.CurrentTaskId = CurrentTaskModel.ID;
            histories.Add(taskhistory);

            #endregion

            if (taskToUpdate.Name != currentTaskItemModel.Name)
            {
                taskToUpdate.Name = currentTaskItemModel.Name;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }

            if (taskToUpdate.IsActive != currentTaskItemModel.IsActive)
            {
                taskToUpdate.IsActive = currentTaskItemModel.IsActive;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }

            // An empty ActivatedDate in the model never clears the stored one. Only the calendar
            // date is compared, so a time-only change counts as no change.
            if (currentTaskItemModel.ActivatedDate != null && taskToUpdate.ActivatedDate?.Date != currentTaskItemModel.ActivatedDate?.Date)
            {
                taskToUpdate.ActivatedDate = currentTaskItemModel.ActivatedDate;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }


            // A change in the number of versions stamps the update. The version list is then
            // replaced in any case, so swapping one version for another at the same count is saved
            // without a stamp.
            if (taskToUpdate.Versions.Count != SelectedTaskVersions.Count)
            {
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }

            UpdateTaskVersion(taskToUpdate, GetTaskVersions(SelectedTaskVersions));
            // The model gets a new collection built from the entity's final version list, so both
            // sides show the same versions.
            currentTaskItemModel.Versions = new ObservableCollection<ProjectVersion>(taskToUpdate.Versions);

            if (taskToUpdate.Sprints.Count != SelectedTaskSprints.Count)
            {
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }
            UpdateTaskSprint(taskToUpdate, GetTaskSprints(SelectedTaskSprints));
            currentTaskItemModel.Sprints = new ObservableCollection<ProjectSprint>(taskToUpdate.Sprints);

            taskToUpdate.History = currentTaskItemModel.Histories;
            taskToUpdate.Index = currentTaskItemModel.Index;

            if (taskToUpdate.Description != currentTaskItemModel.Description)
            {
                taskToUpdate.Description = currentTaskItemModel.Description;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }
            if (taskToUpdate.Solution != currentTaskItemModel.Solution)
            {
                taskToUpdate.Solution = currentTaskItemModel.Solution;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }

            taskToUpdate.Tags = currentTaskItemModel.Tags;

            taskToUpdate.Priority = currentTaskItemModel.Priority;
            // The model's ExpectedFinishedDate is stored as the entity's FinishedDate.
            taskToUpdate.FinishedDate = currentTaskItemModel.ExpectedFinishedDate;
            taskToUpdate.PriorityOrdinalPLanning = CurrentTaskModel.PriorityOrdinalPLanning;

            // People are compared by ID, so a different object instance for the same person is not
            // counted as a change.
            if (taskToUpdate.Responsible?.ID != currentTaskItemModel?.Responsible?.ID)
            {
                taskToUpdate.Responsible = currentTaskItemModel.Responsible;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }

            taskToUpdate.CreatedBy = currentTaskItemModel.CreatedBy;

            if (taskToUpdate.Assignee?.ID != currentTaskItemModel?.Assignee?.ID)
            {
                taskToUpdate.Assignee = currentTaskItemModel.Assignee;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }

            taskToUpdate.SupportLabel = currentTaskItemModel.SupportLabel;

            if (taskToUpdate.TestedBy?.ID != currentTaskItemModel.TestedBy?.ID)
            {
                taskToUpdate.TestedBy = currentTaskItemModel.TestedBy;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }
            if (taskToUpdate.TestWasSuccesfull != currentTaskItemModel.TestWasSuccesfull)
            {
                taskToUpdate.TestWasSuccesfull = currentTaskItemModel.TestWasSuccesfull;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }


            taskToUpdate.FontColor = currentTaskItemModel.FontColor;

            taskToUpdate.EffortType = currentTaskItemModel.EffortType;
            taskToUpdate.MainType = currentTaskItemModel.MainType;
            taskToUpdate.TaskType = currentTaskItemModel.TaskType;
            taskToUpdate.SupportTaskComesFromoSupportDesk = currentTaskItemModel.SupportTaskComesFromoSupportDesk;
            taskToUpdate.SupportTaskIsVisibleForSupportDesk = currentTaskItemModel.SupportTaskIsVisibleForSupportDesk;


            if (taskToUpdate.TaskIsPlanned != currentTaskItemModel.TaskIsPlanned)
            {
                taskToUpdate.TaskIsPlanned = currentTaskItemModel.TaskIsPlanned;
                taskToUpdate.LastUpdatedDate = DateTime.Now;
                taskToUpdate.LastUpdatedBy = CurrentLoggedUser;
            }


            taskToUpdate.TestIsRequired = currentTaskItemModel.TestIsRequired;
            taskToUpdate.OnlyInternUserCanSee = currentTaskItemModel.OnlyInternUserCanSee;
            taskToUpdate.OnlyProjectMembersCanSee = currentTaskItemModel.OnlyProjectMembersCanSee;

            // A state change takes its update stamp from the model's own LastUpdatedDate and
            // LastUpdatedBy, not from the current time and user as the other fields do.
            if (taskToUpdate.StateType != currentTaskItemModel.StateType)
            {

                taskToUpdate.StateType = currentTaskItemModel.StateType;
                taskToUpdate.LastUpdatedDate = currentTaskItemModel.LastUpdatedDate;
                taskToUpdate.LastUpdatedBy = currentTaskItemModel.LastUpdatedBy;
            }

            return taskToUpdate;
        }

        private void UpdateTaskHistory(Taask taskToUpdate, ICollection<ProjectVersion> projectVersions)
        {
            taskToUpdate.History.Clear();
            if (projectVersions != null && projectVersions.Count > 0)
            {
                foreach (ProjectVersion addedProjectVersion in projectVersions)
                    taskToUpdate.Versions.Add(addedProjectVersion);
            }
        }

        /// <summary>
        /// Replaces the entity's versions with the given ones. A null or empty collection leaves
        /// the entity with no versions.
        /// </summary>
        private void UpdateTaskVersion(Taask taskToUpdate, ICollection<ProjectVersion> projectVersions)
        {
            taskToUpdate.Versions.Clear();
            if (projectVersions != null && projectVersions.Count > 0)
            {
                foreach (ProjectVersion addedProjectVersion in projectVersions)
                    taskToUpdate.Versions.Add(addedProjectVersion);
            }
        }

        /// <summary>
        /// Replaces the entity's sprints the same way. A null or empty collection leaves the entity
        /// with no sprints.
        /// </summary>
        private void UpdateTaskSprint(Taask taskToUpdate, ICollection<ProjectSprint> projectSprints)
        {
            taskToUpdate.Sprints.Clear();
            if (projectSprints != null && projectSprints.Count > 0)
            {
                foreach (ProjectSprint addedProjectSprint in projectSprints)
                    taskToUpdate.Sprints.Add(addedProjectSprint);
            }
        }

        /// <summary>
        /// Reports whether a document index is already used inside the given binder. The rule
        /// depends on the mode: in add mode any match counts, in edit mode only a match on another
        /// document counts. With neither mode active, or an empty index, the result is false.
        /// </summary>
        private bool DocumentIndexExistYet(string documentIndex, long binderID)
        {
            if (string.IsNullOrEmpty(documentIndex))
            {
                return false;
            }

            // All documents are loaded and filtered in memory by index and binder ID. Each
            // document's Binder is read, so the filter expects every document to have one.
            IEnumerable<Document> documentsWithSameIndex = _manageDatabase.GetDocumentsAsync(false).Result.Where(x => x.Index == documentIndex
                                                                                            && x.Binder.ID == binderID);
            int numberOfDocumentWithSameIndex = documentsWithSameIndex.Count();

            if (IsAddTaskButtonActive)
            {

                if (numberOfDocumentWithSameIndex == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (IsEditTaskButtonEnabled)
            {

                // Example in edit mode: editing document 7 with index "A-1". If document 7 is the
                // only holder, the result is false. If document 9 holds it, the result is true.
                // Two or more holders always give true.
                if (numberOfDocumentWithSameIndex == 0)
                {
                    return false;
                }
                else if (numberOfDocumentWithSameIndex == 1)
                {
                    Document document = documentsWithSameIndex.FirstOrDefault(x => x.ID == CurrentTaskModel.ID);

                    if (document == null)
                    {
                        return true;
                    }
                    else
                    {
                        if (document.Index == documentIndex)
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
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Numbers the children in descending order from the child count down to 1. With three
        /// children they get 3, 2 and 1 in collection order. Each NumberText is rebuilt from the
        /// child's parent and its new number.
        /// </summary>
        private void AdjustChildrenNumbers(ObservableCollection<TaskModel> children)
        {
            int numberBegin = children.Count;

            // For an empty collection the start becomes 2, but the loop has nothing to number.
            if (numberBegin == 0)
            {
                numberBegin = 2;
            }

            foreach (TaskModel itemModel in children)
            {
                itemModel.Number = numberBegin--;
                itemModel.NumberText = GetNumberText(itemModel.Parent, (int)itemModel.Number);

            }
        }

        /// <summary>
        /// Creates the task's folder if it is missing. The path is the binders main directory, the
        /// project folder, PROJECT_FOLDER_TASKS, then the ID chain from root to task. A null
        /// project directory skips the creation.
        /// </summary>
        private void SaveDocumentInFolderStructure(long newDocumentId, TaskModel taskItemModel)
        {
            string pathTomBindersMainDirectoryName = _applicationAgent.PathToBindersMainDirectoryName(string.Empty);
            string documentDirectory = GetPathToTask(taskItemModel, taskItemModel.Children);
            string pathToBinderDirectory = GetPathToProjectDirectory(pathTomBindersMainDirectoryName, taskItemModel.Project.ID);

            if (pathToBinderDirectory != null)
            {
                string newPathToDocumentItemDirectory = Path.Combine(pathToBinderDirectory, Constants.PROJECT_FOLDER_TASKS, documentDirectory);
                CreateDocumentsDirectory(newPathToDocumentItemDirectory);
            }
        }

        /// <summary>
        /// Turns the child-to-root ID chain into a root-to-child relative path with a trailing
        /// backslash. Example: task 12 under 5 under 1 gives "12/5/1/". Splitting gives
        /// "12","5","1","". Reversing and skipping the blank part gives "1\5\12\".
        /// </summary>
        private string GetPathToTask(TaskModel taskItemModel, IList<TaskModel> selectedTeamItems)
        {
            string completePath = GetIdPathToRoot(taskItemModel);

            var pathParts = completePath.Split('/');
            var reversedPathParts = Enumerable.Reverse(pathParts);
            var reversedPathPartsList = reversedPathParts.ToList();

            string taskPath = string.Empty;

            foreach (var item in reversedPathPartsList)
            {
                if (!string.IsNullOrEmpty(item.Trim()))
                    taskPath = taskPath + item + "\\";
            }

            return taskPath;
        }

        /// <summary>
        /// Builds the ID chain by recursion from the task up through each Parent. Each level
        /// appends "ID/", so the result starts with the task itself and ends with a slash. The
        /// recursion is as deep as the tree.
        /// </summary>
        private string GetIdPathToRoot(TaskModel taskItem)
        {
            string result = string.Empty;
            {
                result = taskItem.ID.ToString() + "/";
                if (taskItem.Parent != null)
                {
                    result += GetIdPathToRoot(taskItem.Parent);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the directory if it does not exist. An IOException is logged and swallowed,
        /// while other exceptions reach the caller.
        /// </summary>
        private void CreateDocumentsDirectory(string pathToBinderDirectory)
        {
            try
            {
                if (!Directory.Exists(pathToBinderDirectory))
                {
                    DirectoryInfo dir = Directory.CreateDirectory(pathToBinderDirectory);
                }
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message, true);
            }
        }

        /// <summary>
        /// Builds the project directory path from the main directory and the folder name that
        /// _applicationAgent gives for the ID, creating it when missing. An IOException is logged
        /// and null is returned, and callers skip their file work on null.
        /// </summary>
        private string GetPathToProjectDirectory(string pathTomBindersMainDirectoryName, long binderID)
        {
            string projectDirectory = null;

            try
            {
                var projectFolderName = _applicationAgent.ProjectFolderName(binderID);
                projectDirectory = Path.Combine(pathTomBindersMainDirectoryName, projectFolderName);

                if (!Directory.Exists(projectDirectory))
                {
                    DirectoryInfo dir = Directory.CreateDirectory(projectDirectory);
                }
            }
            catch (IOException ex)
            {
                _log.Error(ex.Message, true);
                return null;
            }

            return projectDirectory;
        }
    }
}
