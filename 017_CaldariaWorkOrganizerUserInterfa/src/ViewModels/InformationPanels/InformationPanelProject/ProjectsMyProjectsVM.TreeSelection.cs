/*
 * Handles what happens when a task in the projects tree is picked, and supplies the bindable flags
 * and text the panel needs around that selection. The click command checks the user's right to see
 * the task and makes it the current task. In planning mode it also marks and scrolls to the
 * matching sprint item in the dashboard or planning list. It then reloads the task's version and
 * sprint data, raises change notifications and chooses which view to show. Separate helpers scroll
 * the selected tree item into view and reload the current task from the database by its ID.
 */
using MvvmDialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Binding = System.Windows.Data.Binding;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System.Windows;
using Task = System.Threading.Tasks.Task;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using ModelTask = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Taask;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region PublicVariables
        public bool IsMainTaskAndProjectNotEqualZero
        {
            get
            {
                // True only when the current task is a main task and a real project is selected; a
                // null project or the project with ID 0 both give false.
                return CurrentTaskModel.IsMainTask && SelectedProjectNow != null && SelectedProjectNow?.ID != 0;
            }
        }
        public bool MaWorkspaceAndAllProjectSelectedAreNotTogetherSelected
        {
            get
            {
                // A null project gives true here, because null?.ID != 0 compares null with 0.
                // Example: workspace active with no project selected gives true, while workspace
                // active with project ID 0 gives false.
                return !IsMyWorkspaceActive || SelectedProjectNow?.ID != 0;
            }
        }
        public bool MaWorkspaceAndAllProjectSelectedAreNotTogetherSelectedAndBinderMpduleEnabled
        {
            get
            {
                // Same workspace and project test as above, additionally requiring the binder
                // module to be licensed.
                return (!IsMyWorkspaceActive || SelectedProjectNow?.ID != 0) && ManageLicence.IsBinderModuleEnabled;
            }
        }
        public bool MaWorkspaceAndAllProjectSelectedAreNotTogetherSelectedAnPrivateProjectVisible
        {
            get
            {
                // Same workspace and project test, combined with the private binder visibility
                // flag.
                return (!IsMyWorkspaceActive || SelectedProjectNow?.ID != 0) && BinderModel.IsPrivateBinderVisible;
            }
        }
        public bool MaWorkspaceAndAllProjectSelectedAreNotTogetherSelectedAndPrivateBinderVisible
        {
            get
            {
                // Same condition as the private-project variant above, exposed under a second name
                // for binding.
                return (!IsMyWorkspaceActive || SelectedProjectNow?.ID != 0) && BinderModel.IsPrivateBinderVisible;
            }
        }

        public bool MaWorkspaceAndAllProjectSelectedAreNotTogetherSelectedAndPublicBinderVisible
        {
            get
            {
                // Same workspace and project test, combined with the public binder visibility
                // flag.
                return (!IsMyWorkspaceActive || SelectedProjectNow?.ID != 0) && BinderModel.IsPublicBinderVisible;
            }
        }

        /// <summary>
        /// Builds the planning expander tooltip from the names of the current and next sprint.
        /// </summary>
        public string PlanningExpandToolTip
        {
            get
            {
                var currentSprint = "";
                var nextSprint = "";

                // Each sprint name is looked up by ID in the current task's sprints. When no
                // sprint matches, or the task has no sprint list, the name is null and that part
                // is left out.
                if (CurrentProjectSprint != null)
                    currentSprint = CurrentTaskModel.Sprints?
                        .Where(x => x?.ID == CurrentProjectSprint?.ID)
                        .FirstOrDefault()?.SprintName;

                if (NextProjectSprint != null)
                    nextSprint = CurrentTaskModel.Sprints?
                        .Where(x => x?.ID == NextProjectSprint?.ID)
                        .FirstOrDefault()?.SprintName;

                // Example: current "S1" and next "S2" give "Planning. Current sprint:/S1/ Next
                // sprint:/S2/". With only the current sprint the result is "Planning. Current
                // sprint:/S1/", and with neither it is "Planning. ".
                var result = "Planning. ";
                if (!string.IsNullOrEmpty(currentSprint)) result = $"{result}Current sprint:/{currentSprint}/";
                if (!string.IsNullOrEmpty(nextSprint)) result = $"{result} Next sprint:/{nextSprint}/";

                return result ?? "";
            }
        }
        #endregion
        #region Command Execution

        /// <summary>
        /// A null argument only refreshes the tree items and changes nothing else.
        /// </summary>
        private void SelectedTreeViewItemClickedCommandExecute(object obj)
        {
            if (obj == null)
            {
                _treeViewTasks.Items.Refresh();
                return;
            }

            // History text is cleared before the checks, so it is empty even when the selection is
            // rejected.
            HistoryOfDocument = string.Empty;

            if (!(obj is TaskModel taskModel))
            {
                // Each rejection logs a translated error, clears the cursor override and returns,
                // so the previously current task stays in place.
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.NoTaskWasSelected"], true);
                Mouse.OverrideCursor = null;
                return;
            }
            else if (taskModel.OnlyProjectMembersCanSee && !UserIsMemberOfTheProject(CurrentLoggedUser, taskModel.Project))
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.OnlyProjectMemberCanWatchTheTask"], true);
                Mouse.OverrideCursor = null;
                return;
            }
            else if (taskModel.OnlyInternUserCanSee && CurrentLoggedUser.IsExternalEmployee)
            {
                _log.Error(LanguageTranslator.Instance["Projects.ProjectsMyProjects.OnlyInternUsersCanWatchTheTask"], true);
                Mouse.OverrideCursor = null;
                return;
            }

            CurrentTaskModel = taskModel;
            if (CurrentTaskModel != null)
            {
                CurrentTaskModelExists = true;
                if (IsMyPlaningActive)
                {
                    // The handler is removed before it is added, so clicking the same task again
                    // leaves it subscribed once instead of twice.
                    CurrentTaskModel.OnResponsibleChanged -= CurrentTaskModel_OnResponsibleChanged;
                    CurrentTaskModel.OnResponsibleChanged += CurrentTaskModel_OnResponsibleChanged;

                    CurrentTaskModel.OnAssigneeChanged -= CurrentTaskModel_OnAssigneeChanged;
                    CurrentTaskModel.OnAssigneeChanged += CurrentTaskModel_OnAssigneeChanged;

                    // All selection flags are cleared first, so at most one sprint item is marked.
                    CurrentSprintTaskItemModels
                                .Where(x => x.IsItemSelected)
                                .ToList()
                                .ForEach(x => x.IsItemSelected = false);

                    // The sprint item is matched by task ID. If the task is not in the current
                    // sprint list, no item is marked.
                    var itemModel = CurrentSprintTaskItemModels.FirstOrDefault(x => x.ID == CurrentTaskModel.ID);
                    if (itemModel !=null) itemModel.IsItemSelected = true;

                    object selectedTaskModel = null;

                    // The dashboard list is used when the dashboard is active, otherwise the
                    // planning list. The first TaskModel marked as selected in that list is
                    // scrolled into view.
                    if (IsMyDashboardActive)
                    {
                        foreach (var item in _projectDashboardUC?.CurrentSprintTaskItemModelsNameListBox?.Items)
                        {
                            if (item is TaskModel taskItem && taskItem.IsItemSelected)
                            {
                                selectedTaskModel = item;
                                break;
                            }
                        }
                        if (selectedTaskModel != null) _projectDashboardUC.CurrentSprintTaskItemModelsNameListBox.ScrollIntoView(selectedTaskModel);
                    }else
                    {
                        foreach (var item in _projectPlanningUC?.CurrentSprintTaskItemModelsNameListBox?.Items)
                        {
                            if (item is TaskModel taskItem && taskItem.IsItemSelected)
                            {
                                selectedTaskModel = item;
                                break;
                            }
                        }
                        if (selectedTaskModel != null) _projectPlanningUC.CurrentSprintTaskItemModelsNameListBox.ScrollIntoView(selectedTaskModel);
                    }
                }
            }
            else
            {
                CurrentSprintTaskItemModels
                    .Where(x => x.IsItemSelected)
                    .ToList()
                    .ForEach(x => x.IsItemSelected = false);
            }

            // Because handlers are removed before being added, running this planning block leaves
            // each handler attached once and the same single item marked.
            if (CurrentTaskModel !=null)
            {
                CurrentTaskModelExists = true;
                if (IsMyPlaningActive)
                {
                    CurrentTaskModel.OnResponsibleChanged -= CurrentTaskModel_OnResponsibleChanged;
                    CurrentTaskModel.OnResponsibleChanged += CurrentTaskModel_OnResponsibleChanged;

                    CurrentTaskModel.OnAssigneeChanged -= CurrentTaskModel_OnAssigneeChanged;
                    CurrentTaskModel.OnAssigneeChanged += CurrentTaskModel_OnAssigneeChanged;

                    CurrentSprintTaskItemModels
                                .Where(x => x.IsItemSelected)
                                .ToList()
                                .ForEach(x => x.IsItemSelected = false);
         
                    var itemModel = CurrentSprintTaskItemModels.FirstOrDefault(x => x.ID == CurrentTaskModel.ID);
                    if (itemModel != null) itemModel.IsItemSelected = true;

                    object selectedTaskModel = null; 
                    if (IsMyDashboardActive)
                    {
                        foreach (var item in _projectDashboardUC?.CurrentSprintTaskItemModelsNameListBox?.Items)
                        {
                            if (item is TaskModel taskItem && taskItem.IsItemSelected)
                            {
                                selectedTaskModel = item;
                                break;
                            }
                        }
                        if (selectedTaskModel != null) _projectDashboardUC.CurrentSprintTaskItemModelsNameListBox.ScrollIntoView(selectedTaskModel);
                    }else
                    {
                        foreach (var item in _projectPlanningUC?.CurrentSprintTaskItemModelsNameListBox?.Items)
                        {
                            if (item is TaskModel taskItem && taskItem.IsItemSelected)
                            {
                                selectedTaskModel = item;
                                break;
                            }
                        }
                        if (selectedTaskModel!= null) _projectPlanningUC.CurrentSprintTaskItemModelsNameListBox.ScrollIntoView(selectedTaskModel);
                    }
                }
            }
            else
            {
                CurrentSprintTaskItemModels
                    .Where(x => x.IsItemSelected)
                    .ToList()
                    .ForEach(x => x.IsItemSelected = false);
            }

            // Marks the task when the workspace is active and the project with ID 0 is selected;
            // every other case sets the flag to false.
            if (IsMyWorkspaceActive && SelectedProjectNow?.ID == 0)
            {
                CurrentTaskModel.IsMyWorkspaceActiveAndAllProjectSelected = true;
            }
            else
            {
                CurrentTaskModel.IsMyWorkspaceActiveAndAllProjectSelected = false;
            }

            // Versions and sprints are loaded for the task's project first, then the task's own
            // selected sprints and version.
            InitializeTaskVersion(CurrentTaskModel.Project);
            InitializeTaskSprints(CurrentTaskModel.Project);
            InitializeSelectedTaskSprints();
            InitializeSelectedTaskVersion();

            // These notifications make bindings re-read values that depend on the sprint data just
            // loaded, including the planning tooltip.
            CurrentTaskModel.PropertyChangedTrigger("TaskHasGotSprints");
            CurrentTaskModel.PropertyChangedTrigger("UserIsOwner");
            OnPropertyChanged("TaskHasGotCurrentSprint");
            OnPropertyChanged("TaskHasGotNextSprint");
            OnPropertyChanged("PlanningExpandToolTip");

            // All view buttons are reset before one view is switched on below.
            IsDocumentItemClicked = false;
            SetAllActiveButtonsOnInactive();

            // The planning view opens only when planning mode and its button are both active; in
            // every other case the task detail view opens.
            if (IsMyPlaningActive && IsPlanningButtonActive)
            {
                if (CurrentTaskModel != null) IsPlanningViewActive = true;
            }
            else
            {
                if (CurrentTaskModel != null) IsTaskShowViewActive = true;
            }

            CurrentTaskModel.PropertyChangedTrigger("AttachmentsExist");
            CurrentTaskModel.PropertyChangedTrigger("RelationsExist");
            CurrentTaskModel.PropertyChangedTrigger("TestIsRequiredOrAceptanceCriteriaExist");
            CurrentTaskModel.PropertyChangedTrigger("TaskAcceptanceCriteriasExist");
            // The cursor override is cleared here at the end, as it is on each early return.
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Methode bringt das ausgewählte TreeViewItem in den sichtbaren Bereich.
        /// </summary>
        public void SelectedItemChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            // Acts only when the tree has items and a selection. The container can be null when it
            // has not been generated, in which case nothing is scrolled.
            if (_treeViewTasks?.Items != null && _treeViewTasks.SelectedItem != null)
            {
                TreeViewItem item = _treeViewTasks.ItemContainerGenerator.ContainerFromItem(_treeViewTasks.SelectedItem) as TreeViewItem;
                if (item != null) item.BringIntoView();
                // The event is marked handled only when a selection exists, which stops it
                // bubbling further.
                routedEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Methode fragt einen einzelnen task von der Datenbank ab und übernimmt dessen Werte in das aktuelle TaskModel.
        /// </summary>
        private void RefreshCurrentTaskModel()
        {
            // Skips a missing task and one with ID 0, which has nothing to load by ID.
            if (CurrentTaskModel == null || CurrentTaskModel.ID == 0)
            {
                return;
            }

            // Waits synchronously on the asynchronous database call, blocking the calling thread
            // until the task arrives.
            var taskFromDatabase = _manageDatabase.GetTaskAsync(CurrentTaskModel.ID, true).Result;

            // Scalar fields are copied onto the existing model, so bindings to this object stay
            // attached.
            CurrentTaskModel.ID = taskFromDatabase.ID;
            CurrentTaskModel.Name = taskFromDatabase.Name;
            CurrentTaskModel.Index = taskFromDatabase.Index;
            CurrentTaskModel.Description = taskFromDatabase.Description;
            CurrentTaskModel.Description = taskFromDatabase.Description;
            CurrentTaskModel.Tags = taskFromDatabase.Tags;
            CurrentTaskModel.StateType = taskFromDatabase.StateType;
            CurrentTaskModel.Assignee = taskFromDatabase.Assignee;
            CurrentTaskModel.SupportLabel = taskFromDatabase.SupportLabel;
            CurrentTaskModel.TestedBy = taskFromDatabase.TestedBy;
            CurrentTaskModel.Responsible = taskFromDatabase.Responsible;
            // Collections are replaced with new ObservableCollection instances built from the
            // database task's lists.
            CurrentTaskModel.Attachments = new ObservableCollection<AttachmentTask>(taskFromDatabase.Attachments.ToList());
            CurrentTaskModel.Comments = new ObservableCollection<TaskComment>(taskFromDatabase.Comments.ToList());
            CurrentTaskModel.Versions = new ObservableCollection<ProjectVersion>(taskFromDatabase.Versions.ToList());
            CurrentTaskModel.Sprints = new ObservableCollection<ProjectSprint>(taskFromDatabase.Sprints.ToList());
            CurrentTaskModel.Histories = new ObservableCollection<TaskHistory>(taskFromDatabase.History.ToList());
            CurrentTaskModel.TaskRelations = new ObservableCollection<TaskRelation>(taskFromDatabase.TaskRelations.ToList());
            CurrentTaskModel.TaskAcceptanceCriterias = new ObservableCollection<TaskAcceptanceCriteria>(taskFromDatabase.AcceptanceCriterias.ToList());
            _log.Info("Task was refreshed", true);
        }
        #endregion

        #region --Misc Methods (Private)--
        /// <summary>
        /// Does nothing for any refresh type.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null) { }

        private double GetWidthColumnTasks()
        {
            // Returns the documents tree's actual width minus a fixed 111. Example: a width of 400
            // gives 289.
            return (double)_projectsMyProjectsUC?.TreeViewDocuments?.ActualWidth - 111;
        }
        #endregion
    }
}
