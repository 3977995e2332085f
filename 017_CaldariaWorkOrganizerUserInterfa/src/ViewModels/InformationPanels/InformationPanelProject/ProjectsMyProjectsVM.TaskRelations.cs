/*
 * Manages the links between tasks shown in the project panel: creating, editing and deleting them,
 * and keeping the list view in step. The Add and Edit commands only set a mode flag and
 * CurrentTaskRelationModel, and SaveTaskRelationCommandExecute later reads that flag to decide
 * what to write. Each saved link is stored twice, once owned by each task, and both copies share
 * one GUID so edit and delete can find the partner row. Database calls are waited on synchronously
 * through Result or Wait. The row list, the in-memory TaskModel and the view are then patched and
 * finally rebuilt by the Initialize methods. The ListView arrives as the command parameter, and
 * the selected row is marked by setting AllowDrop on its container.
 */
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Autofac;
    using global::Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
    using global::Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
    using global::Caldaria.WorkOrganizer.CommonLayout.Database.Models;
    using global::Caldaria.WorkOrganizer.CommonLayout.Interfaces;
    using global::Caldaria.WorkOrganizer.UserInterface.Common;
    using global::Caldaria.WorkOrganizer.UserInterface.Common.Models;
    using global::Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
    using global::Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
    using global::Caldaria.WorkOrganizer.UserInterface.Models.Document;
    using global::Caldaria.WorkOrganizer.UserInterface.Models.Project;
    using global::Caldaria.WorkOrganizer.UserInterface.Models.Task;
    using global::Caldaria.WorkOrganizer.UserInterface.Models.TaskRelation;

    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        /// <summary>
        /// The task whose links are being edited; its ID becomes CurrentTaskId of new rows, and an
        /// ID of 0 means the task is not stored yet.
        /// </summary>
        public TaskModel CurrentTaskModel { get; set; }

        /// <summary>
        /// When true while CurrentTaskModel.ID is 0, Save first calls
        /// AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit and stops if that
        /// returns false.
        /// </summary>
        public bool IsAddTaskButtonActive { get; set; }

        /// <summary>
        /// The five command properties only expose the Value of their backing fields.
        /// </summary>
        public ICommand AddTaskRelationCommand
        {
            get
            {
                return this._addTaskRelationCommand.Value;
            }
        }

        public ICommand CancelTaskRelationCommand
        {
            get
            {
                return this._cancelTaskRelationCommand.Value;
            }
        }

        public ICommand SaveTaskRelationCommand
        {
            get
            {
                return this._saveTaskRelationCommand.Value;
            }
        }

        public ICommand DeleteTaskRelationCommand
        {
            get
            {
                return this._deleteTaskRelationCommand.Value;
            }
        }

        public ICommand EditTaskRelationCommand
        {
            get
            {
                return this._editTaskRelationCommand.Value;
            }
        }

        /// <summary>
        /// Clears both modes first and sets the add flag last, so the reset cannot undo it; the
        /// fresh model gives the form empty fields.
        /// </summary>
        private void AddTaskRelationCommandExecute(object userListView)
        {
            this.ResetAllActiveTaskRelationButtons();
            this.ClearFocusOnCurrentTaskRelationListView(userListView);
            this.CurrentTaskRelationModel = new TaskRelationModel();
            this.IsAddTaskRelationButtonEnabled = true;
        }

        private void CancelTaskRelationCommandExecute()
        {
            this.ResetAllActiveTaskRelationButtons();
            this.CurrentTaskRelationModel = new TaskRelationModel();
        }

        /// <summary>
        /// A non-ListView parameter makes the cast throw, while null is skipped; each row's Index
        /// is used as its container position.
        /// </summary>
        private void ClearFocusOnCurrentTaskRelationListView(object userListView)
        {
            var listViewControl = (ListView)userListView;
            if (listViewControl != null)
            {
                foreach (TaskRelationModel item in listViewControl?.Items)
                {
                    var listViewItem = (ListViewItem)listViewControl.ItemContainerGenerator.ContainerFromIndex(item.Index);
                    // ContainerFromIndex returns null for rows that have no generated container,
                    // so those rows are skipped.
                    if (listViewItem != null)
                    {
                        listViewItem.AllowDrop = false;
                    }
                }
            }
        }

        /// <summary>
        /// Works in add mode or edit mode; with neither flag set, only the reload at the end runs,
        /// and every validation failure returns before it.
        /// </summary>
        private void SaveTaskRelationCommandExecute(object userListView)
        {
            if (this.IsAddTaskRelationButtonEnabled)
            {
                // An unsaved task has no ID to link from, so it must be stored before any relation
                // can refer to it.
                if (this.IsAddTaskButtonActive && this.CurrentTaskModel.ID == 0)
                {
                    if (this.AddDefaultDocumentToDatabaseAdjustStructureAndSetToDocumentEdit() == false)
                    {
                        return;
                    }
                }

                // The typed task number must parse as a long: "42" gives 42, while "abc" or an
                // empty field is logged and nothing is written.
                long relationTaskId = 0;
                var result = long.TryParse(this.CurrentTaskRelationModel.RelationTaskId, out relationTaskId);
                if (result == false)
                {
                    this._log.Error("The field TaskNumber " + this.CurrentTaskRelationModel.RelationTaskId + " is not a number ", true);
                    return;
                }

                // A task cannot be linked to itself.
                if (relationTaskId == this.CurrentTaskModel.ID)
                {
                    this._log.Error("You can not relate the same ticket ", true);
                    return;
                }

                // A number that parses but matches no stored task is rejected here, before
                // anything is written.
                var relatedTask = this._manageDatabase.GetTaskAsync(relationTaskId, false).Result;
                if (relatedTask == null)
                {
                    this._log.Error("No related task with the number " + this.CurrentTaskRelationModel.RelationTaskId + " found ", true);
                    return;
                }

                // One GUID is shared by both directions of the link; edit and delete find the
                // partner row by this GUID.
                var guid = Guid.NewGuid();

                var task1Relation = new Caldaria.WorkOrganizer.CommonLayout.Database.Models.TaskRelation
                {
                    RelationTask = relatedTask,
                    TaskRelationType = this.CurrentTaskRelationModel.TaskRelationType,
                    Description = this.CurrentTaskRelationModel.Description,
                    CurrentTaskId = this.CurrentTaskModel.ID,
                    GUID = guid
                };

                // The returned ID is copied into the model before it is added to the list, because
                // ScrollToTaskRelationListViewIndex and later edits and deletes find rows by ID.
                var addedRelationId = this._manageDatabase.AddTaskRelationAsync(task1Relation).Result;
                this.CurrentTaskRelationModel.ID = addedRelationId;
                // Replaces the typed text with the stored ID, so "007" becomes "7".
                this.CurrentTaskRelationModel.RelationTaskId = relatedTask.ID.ToString();
                this.CurrentTaskRelationModel.RelationTask = relatedTask;
                this.CurrentTaskRelationModel.GUID = guid;
                this.SortedTaskRelationModels.Add(this.CurrentTaskRelationModel);
                // The entity is also added to the in-memory task, so its TaskRelations list
                // matches the database without a reload.
                this.CurrentTaskModel?.TaskRelations.Add(task1Relation);
                this._log.Info("The task relation:/" + this.CurrentTaskRelationModel.RelationTaskId + "/ was added", true);
                this.OnPropertyChanged("SortedTaskRelationModels");

                // Mirror row owned by the related task and pointing back at the current task.
                // Example: linking task 5 to task 9 writes one row with CurrentTaskId 5 and
                // RelationTask 9, and a second row with CurrentTaskId 9 and RelationTask 5, both
                // with the same GUID.
                var task2Relation = new Caldaria.WorkOrganizer.CommonLayout.Database.Models.TaskRelation
                {
                    RelationTask = this._manageDatabase.GetTaskAsync(this.CurrentTaskModel.ID, false).Result,
                    TaskRelationType = this.CurrentTaskRelationModel.TaskRelationType,
                    Description = this.CurrentTaskRelationModel.Description,
                    CurrentTaskId = relatedTask.ID,
                    GUID = guid
                };
                this._manageDatabase.AddTaskRelationAsync(task2Relation);

                // The modes are cleared before scrolling, so the form leaves add mode even though
                // the row is then selected.
                this.ResetAllActiveTaskRelationButtons();
                this.ScrollToTaskRelationListViewIndex((ListView)userListView, addedRelationId);
            }
            else if (this.IsEditTaskRelationButtonEnabled)
            {
                // Edit mode loads the stored relation by the ID kept in the row model, then
                // applies the same checks as add mode.
                var taskRelation = this._manageDatabase.GetTaskRelationAsync(this.CurrentTaskRelationModel.ID, false).Result;

                long relationTaskId = 0;
                var result = long.TryParse(this.CurrentTaskRelationModel.RelationTaskId, out relationTaskId);
                if (result == false)
                {
                    this._log.Error("The field TaskNumber " + this.CurrentTaskRelationModel.RelationTaskId + " is not a number ", true);
                    return;
                }

                if (relationTaskId == this.CurrentTaskModel.ID)
                {
                    this._log.Error("You can not relate the same ticket ", true);
                    return;
                }

                // The partner row is found before RelationTask is overwritten below; afterwards
                // taskRelation.RelationTask would point at the new target, whose relation list
                // does not hold the old mirror.
                var task2Relation = taskRelation.RelationTask.TaskRelations.Where(x => x.GUID == taskRelation.GUID).FirstOrDefault();

                var relatedTask = this._manageDatabase.GetTaskAsync(relationTaskId, false).Result;
                if (relatedTask == null)
                {
                    this._log.Error("No related task with the number " + this.CurrentTaskRelationModel.RelationTaskId + " found ", true);
                    return;
                }

                taskRelation.RelationTask = relatedTask;
                taskRelation.TaskRelationType = this.CurrentTaskRelationModel.TaskRelationType;
                taskRelation.Description = this.CurrentTaskRelationModel.Description;
                // Waited on, so the in-memory copies below are changed after this write completes.
                this._manageDatabase.UpdateTaskRelationAsync(taskRelation).Wait();

                // The visible row and the in-memory task entity are patched in place by ID, so the
                // view shows the new values straight away.
                var editedTaskRelationModel = this.SortedTaskRelationModels.Where(x => x.ID == this.CurrentTaskRelationModel.ID).FirstOrDefault();

                editedTaskRelationModel.RelationTask = relatedTask;
                editedTaskRelationModel.TaskRelationType = this.CurrentTaskRelationModel.TaskRelationType;
                editedTaskRelationModel.Description = this.CurrentTaskRelationModel.Description;

                var currentTaskRelation = this.CurrentTaskModel?.TaskRelations.Where(x => x.ID == this.CurrentTaskRelationModel.ID).FirstOrDefault();
                currentTaskRelation.RelationTask = relatedTask;
                currentTaskRelation.TaskRelationType = this.CurrentTaskRelationModel.TaskRelationType;
                currentTaskRelation.Description = this.CurrentTaskRelationModel.Description;

                this.OnPropertyChanged("SortedTaskRelationModels");
                this.ResetAllActiveTaskRelationButtons();
                this.ScrollToTaskRelationListViewIndex((ListView)userListView, this.CurrentTaskRelationModel.ID);

                // If the target task is unchanged, the mirror's owner still equals the target and
                // it is updated in place. If the target changed, the mirror belongs to the old
                // task and is replaced. Example: editing 5→9 into 5→12 deletes the row owned by 9
                // and adds one with CurrentTaskId 12 and RelationTask 5 that keeps the old GUID.
                if (task2Relation != null)
                {
                    // taskRelation.RelationTask already holds the newly chosen task at this point,
                    // because it was set before the update above.
                    if (task2Relation.CurrentTask.ID == taskRelation.RelationTask.ID)
                    {
                        task2Relation.TaskRelationType = this.CurrentTaskRelationModel.TaskRelationType;
                        task2Relation.Description = this.CurrentTaskRelationModel.Description;
                        this._manageDatabase.UpdateTaskRelationAsync(task2Relation).Wait();
                    }
                    else
                    {
                        this._manageDatabase.DeleteTaskRelationAsync(task2Relation.ID).Wait();
                        var newTask2Relation = new Caldaria.WorkOrganizer.CommonLayout.Database.Models.TaskRelation
                        {
                            RelationTask = taskRelation.CurrentTask,
                            TaskRelationType = this.CurrentTaskRelationModel.TaskRelationType,
                            Description = this.CurrentTaskRelationModel.Description,
                            CurrentTaskId = relatedTask.ID,
                            GUID = taskRelation.GUID,
                        };
                        this._manageDatabase.AddTaskRelationAsync(newTask2Relation).Wait();
                    }
                }
            }

            // Rebuilds both relation lists from the data after a successful add or edit, or when
            // no mode is active.
            this.InitializeTaskRelationsModels();
            this.InitializeTaskRelationsAcceptanceCriteriaModels();
        }

        /// <summary>
        /// Created empty on first read, so a binding never receives null;
        /// InitializeTaskRelationTypes later replaces the instance.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> TaskRelationTypes
        {
            get
            {
                if (this._taskRelationTypes == null)
                {
                    this._taskRelationTypes = new ObservableCollection<EnumEnumerationMember>();
                }

                return this._taskRelationTypes;
            }
        }

        /// <summary>
        /// Builds a new collection from the TaskRelationType values and swaps it in, raising a
        /// change notification because bindings hold the old instance.
        /// </summary>
        private void InitializeTaskRelationTypes()
        {
            this.TaskRelationTypes?.Clear();

            ObservableCollection<EnumEnumerationMember> taskRelationTypes = new ObservableCollection<EnumEnumerationMember>();

            var allTaskRelationTypes = Helper.GetEnumValues(typeof(TaskRelationType), false);
            foreach (var type in allTaskRelationTypes)
            {
                taskRelationTypes.Add(type);
            }

            this._taskRelationTypes = taskRelationTypes;
            // A current model is reset to the InRelation type, taken from the freshly built list.
            if (this.CurrentTaskRelationModel != null)
                this.CurrentTaskRelationModel.TaskRelationType = (TaskRelationType)this._taskRelationTypes.Where(x => (TaskRelationType)x.Value == TaskRelationType.InRelation).FirstOrDefault().Value;
            this.OnPropertyChanged("TaskRelationTypes");
        }

        /// <summary>
        /// Fills only ID and CurrentTask; every other field keeps its default.
        /// </summary>
        private TaskRelationModel GetNewTaskRelationModel(long versionID, string versionName, CommonLayout.Database.Models.Taask task)
        {
            TaskRelationModel newVersionModel = new TaskRelationModel { ID = versionID, CurrentTask = task };
            return newVersionModel;
        }

        /// <summary>
        /// Selects and scrolls to the row whose ID matches, using that row's Index as its position
        /// in Items, and marks its container with AllowDrop.
        /// </summary>
        public void ScrollToTaskRelationListViewIndex(ListView listView, long taskRelationID)
        {
            if (listView != null)
            {
                foreach (TaskRelationModel item in listView?.Items)
                {
                    if (item.ID == taskRelationID)
                    {
                        listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                        listView.ScrollIntoView(listView.Items[item.Index]);
                        // The container can be null if it has not been generated; the earlier
                        // ScrollIntoView works on the item itself, so scrolling does not depend on
                        // it.
                        var lvi = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                        if (lvi != null)
                        {
                            lvi.AllowDrop = true;
                        }

                        listView.ScrollIntoView(lvi);
                    }
                }
            }
        }

        /// <summary>
        /// The text field is filled from RelationTask.ID so that Save can parse it back; a
        /// parameter that is not a TaskRelationModel leaves CurrentTaskRelationModel null.
        /// </summary>
        private void EditTaskRelationCommandExecute(object taskRelationObject)
        {
            this.ResetAllActiveTaskRelationButtons();
            this.IsEditTaskRelationButtonEnabled = true;
            this.CurrentTaskRelationModel = taskRelationObject as TaskRelationModel;
            this.CurrentTaskRelationModel.RelationTaskId = this.CurrentTaskRelationModel.RelationTask.ID.ToString();
        }

        /// <summary>
        /// With no current model nothing changes; otherwise every other row loses AllowDrop, the
        /// current row gets it and is scrolled into view.
        /// </summary>
        private void SetFocusOnCurrentTaskRelationListViewItem(object userListView)
        {
            var listViewControl = (ListView)userListView;
            if (this.CurrentTaskRelationModel == null)
            {
                return;
            }

            foreach (TaskRelationModel item in listViewControl.Items)
            {
                if (item.Index != this.CurrentTaskRelationModel.Index)
                {
                    var listViewItem = (ListViewItem)listViewControl.ItemContainerGenerator.ContainerFromIndex(item.Index);
                    if (listViewItem != null)
                    {
                        listViewItem.AllowDrop = false;
                    }
                }
            }

            var listViewItemCurrent = (ListViewItem)listViewControl.ItemContainerGenerator.ContainerFromIndex(this.CurrentTaskRelationModel.Index);
            if (listViewItemCurrent != null)
            {
                listViewItemCurrent.AllowDrop = true;
            }

            listViewControl.ScrollIntoView(listViewItemCurrent);
        }

        /// <summary>
        /// The stored relation and its mirror are looked up by GUID before anything is deleted. If
        /// either is missing, the null chain leaves task2Relation null.
        /// </summary>
        private void DeleteTaskRelationCommandExecute(object obj)
        {
            this.CurrentTaskRelationModel = obj as TaskRelationModel;
            var taskRelation = this._manageDatabase.GetTaskRelationAsync(this.CurrentTaskRelationModel.ID, false).Result;
            var task2Relation = taskRelation?.RelationTask?.TaskRelations?.Where(x => x.GUID == taskRelation?.GUID).FirstOrDefault();

            try
            {
                this.ResetAllActiveTaskRelationButtons();
                this._manageDatabase.DeleteTaskRelationAsync(Convert.ToInt64(this.CurrentTaskRelationModel.ID));
                // When no mirror was found, task2Relation?.ID is null and Convert.ToInt64 turns it
                // into 0, which is the ID passed on.
                this._manageDatabase.DeleteTaskRelationAsync(Convert.ToInt64(task2Relation?.ID));
                this._log.Info("The task relation /" + this.CurrentTaskRelationModel.CurrentTask?.Name + "/ was deleted", true);

                // Removes the mirror from its owner's in-memory list by GUID, and the relation
                // from the current task by ID.
                task2Relation?.CurrentTask?.TaskRelations?.Remove(task2Relation?.CurrentTask?.TaskRelations?.Where(x => x.GUID == this.CurrentTaskRelationModel.GUID).FirstOrDefault());
                this.CurrentTaskModel?.TaskRelations?.Remove(this.CurrentTaskModel?.TaskRelations?.Where(x => x.ID == this.CurrentTaskRelationModel.ID).FirstOrDefault());

                // The row is removed from the list before the full reload.
                this.SortedTaskRelationModels.Remove(this.CurrentTaskRelationModel);
                this.OnPropertyChanged("SortedTaskRelationModels");
                this.InitializeTaskRelationsModels();
            }
            catch (Exception e)
            {
                // Any exception inside the try is logged and not rethrown; steps already done
                // before it are not undone.
                this._log.Error("2107221456 " + e.Message, true);
            }
        }

        /// <summary>
        /// Add and edit modes exclusively select the branch in SaveTaskRelationCommandExecute; with both
        /// off, Save only reloads the lists.
        /// </summary>
        private void ResetAllActiveTaskRelationButtons()
        {
            this.IsAddTaskRelationButtonEnabled = false;
            this.IsEditTaskRelationButtonEnabled = false;
        }
    }
}
