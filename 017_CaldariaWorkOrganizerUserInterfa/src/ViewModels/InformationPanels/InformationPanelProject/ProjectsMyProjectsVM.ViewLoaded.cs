/*
 * Prepares the project view model each time one of the project user controls loads, and reacts
 * when the assignee or tester of the current task changes. ViewLoaded fetches the logged-in user
 * and sets the mode flags (support, help desk, report, workspace, planning, dashboard) from the
 * navigation parameter or the control type. It then binds the control's tree views and fills the
 * lookup lists. Next it resets the task filter, applies any task-filter navigation and starts the
 * sprint calculations for planning and dashboard. InitializeTaskFilter reads the mode flags and
 * lookup lists, so it must run after them. Both change handlers save the current task through
 * SaveAddEditDocumentCommandExecute, wrapping the call in the IsEditTaskFromTaskViewEnabled flag.
 */
#region Using Directives

using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Task = System.Threading.Tasks.Task;

#endregion

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
  internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
  {
    /// <summary>
    /// Everything runs under _lock. Exceptions that escape the inner try blocks end in the outer
    /// catch and are logged as errors. The finally block clears the wait cursor, including after
    /// the early return when no project is selected.
    /// </summary>
    protected override void ViewLoaded(object view)
    {
      lock (_lock)
      {
        try
        {
          // Stays false until the setup near the end is done. An early return or an exception that
          // reaches the outer catch leaves it false.
          _viewWasLoaded = false;

          Mouse.OverrideCursor = Cursors.Wait;

          // Result blocks the UI thread until the user query finishes. A faulted query rethrows
          // here and jumps to the outer catch.
          CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;

          // Tree initialization is switched back on only once a selected project is found further
          // down.
          _initialiseTreeViewIsAllowed = false;


          // Defaults for every mode flag before the branches below overwrite them.
          IsTreeViewActiveListViewInactive = true;

          IsMyWorkspaceActive = false;
          IsMySupportActive = false;
          IsMyHelpDeskActive = false;
          IsMyReportActive = false;

          IsMyPlaningActive = false;
          IsMyDashboardActive = false;

          IsMyNotWorkspaceActive = false;

          // Skipped when no user was returned. The workspace, planning and dashboard branches call
          // it again later without this null check.
          if (CurrentLoggedUser != null) InitializeUserProjects(CurrentLoggedUser);

          // The as cast gives null when the navigation parameter is missing or is not an
          // IMyProjectsParameter, and then every parameter-based step below is skipped.
          var parameter = _navigationManager.NavigationParameter as IMyProjectsParameter;

          // Each as cast is non-null only when the view is that control type. The branches below
          // are tried in this order: information-region parameter, support, help desk, planning
          // report, workspace, planning, dashboard, then the fallback.
          var projectDashboard = view as ProjectDashboardUC;
          var projectSupport = view as ProjectSupportUC;
          var projectHelpDesk = view as ProjectHelpDeskUC;

          var projectPlanningReport = view as ProjectPlanningReportUC;
          var projectPlanning = view as ProjectPlanningUC;

          var projectMyWorkspace = view as ProjectMyWorkspaceUC;

          var projectMyProjects = view as ProjectsMyProjectsUC;



          // Navigation from the information region wins over the control type. It loads the
          // project by ID, overwrites its public flag and GUID from the parameter, and makes it
          // the selected project.
          if (parameter != null && parameter.NaviagtionParameterType == NaviagtionParameterType.FromInformationRegion)
          {
            IsMyWorkspaceActive = false;
            IsMySupportActive = false;
            IsMyHelpDeskActive = false;
            IsMyReportActive = false;

            IsMyProjectsButtonActive = false;

            // Blocks on the query. A null project makes the next line throw, which ends in the
            // outer catch and skips all later setup.
            var result = _manageDatabase.GetProjectAsync(parameter.ProjectID, false).Result;
            result.IsPublicBinder = parameter.IsPublicProject.Value;
            result.GUID = parameter.ProjectGUID;
            InitializeProject(result, true);
            SelectedProject = result;

            IsMyProjectsButtonArrowActive = true;
            TaskSupportIdeaButtonVisible = true;
            AssigneeResponsibleWatcherInFilterVisible = true;
          }
          else if (projectSupport != null)
          {
            // The flags build on each other: support sets only support, help desk adds help desk,
            // and planning report adds report as well. Checks of IsMySupportActive, such as the
            // one in InitializeTaskFilter, therefore also fire for help desk and report.
            IsTreeViewActiveListViewInactive = true;

            IsMyPlaningActive = false;
            IsMyDashboardActive = false;
            IsMyWorkspaceActive = false;
            IsMySupportActive = true;
            IsMyHelpDeskActive = false;
            IsMyReportActive = false;
            IsMyNotWorkspaceActive = false;

            IsMyProjectsButtonActive = true;

            IsMyProjectsButtonArrowActive = false;
            TaskSupportIdeaButtonVisible = false;
            AssigneeResponsibleWatcherInFilterVisible = true;
          }
          else if (projectHelpDesk != null)
          {
            IsTreeViewActiveListViewInactive = true;

            IsMyPlaningActive = false;
            IsMyDashboardActive = false;
            IsMyWorkspaceActive = false;
            IsMySupportActive = true;
            IsMyHelpDeskActive = true;
            IsMyReportActive = false;
            IsMyNotWorkspaceActive = false;

            IsMyProjectsButtonActive = true;

            IsMyProjectsButtonArrowActive = false;
            TaskSupportIdeaButtonVisible = false;
            AssigneeResponsibleWatcherInFilterVisible = true;
          }
          else if (projectPlanningReport != null)
          {
            IsTreeViewActiveListViewInactive = true;

            IsMyPlaningActive = false;
            IsMyDashboardActive = false;
            IsMyWorkspaceActive = false;
            IsMySupportActive = true;
            IsMyHelpDeskActive = true;
            IsMyReportActive = true;
            IsMyNotWorkspaceActive = false;

            IsMyProjectsButtonActive = true;

            IsMyProjectsButtonArrowActive = false;
            TaskSupportIdeaButtonVisible = false;
            AssigneeResponsibleWatcherInFilterVisible = true;
          }
          else if (projectMyWorkspace != null)
          {
            // Workspace is the only branch that turns the tree view off. The assignee handler
            // reads this flag to choose between the list path and the tree path.
            IsTreeViewActiveListViewInactive = false;

            IsMyPlaningActive = false;
            IsMyDashboardActive = false;
            IsMyWorkspaceActive = true;
            IsMySupportActive = false;
            IsMyHelpDeskActive = false;
            IsMyReportActive = false;
            IsMyNotWorkspaceActive = false;

            IsMyProjectsButtonActive = true;

            IsMyProjectsButtonArrowActive = false;
            TaskSupportIdeaButtonVisible = true;
            AssigneeResponsibleWatcherInFilterVisible = false;

            InitializeUserProjects(CurrentLoggedUser);
          }
          else if (projectPlanning != null)
          {
            IsTreeViewActiveListViewInactive = true;

            // Planning sets IsMyPlaningActive, and dashboard also sets it alongside
            // IsMyDashboardActive. Every later planning check therefore applies to the dashboard
            // as well.
            IsMyPlaningActive = true;
            IsMyDashboardActive = false;
            IsMyWorkspaceActive = false;
            IsMySupportActive = false;
            IsMyHelpDeskActive = false;
            IsMyReportActive = false;
            IsMyNotWorkspaceActive = false;

            IsMyProjectsButtonActive = true;

            IsMyProjectsButtonArrowActive = false;
            TaskSupportIdeaButtonVisible = false;
            AssigneeResponsibleWatcherInFilterVisible = true;
            ProjectPlanningTaskArePlanned = true;
            CurrentTaskModelExists = true; 

            InitializeUserProjects(CurrentLoggedUser);
          }
          else if (projectDashboard != null)
          {
            IsTreeViewActiveListViewInactive = true;

            IsMyPlaningActive = true;
            IsMyDashboardActive = true;
            IsMyWorkspaceActive = false;
            IsMySupportActive = false;
            IsMyHelpDeskActive = false;
            IsMyReportActive = false;
            IsMyNotWorkspaceActive = false;

            IsMyProjectsButtonActive = true;

            IsMyProjectsButtonArrowActive = false;
            TaskSupportIdeaButtonVisible = false;
            AssigneeResponsibleWatcherInFilterVisible = true;
            ProjectPlanningTaskArePlanned = true;
            CurrentTaskModelExists = true;

            InitializeUserProjects(CurrentLoggedUser);
          }
          else
          {
            IsTreeViewActiveListViewInactive = true;

            IsMyPlaningActive = false;
            IsMyDashboardActive = false;
            IsMyWorkspaceActive = false;
            IsMySupportActive = false;
            IsMyHelpDeskActive = false;
            IsMyReportActive = false;
            IsMyNotWorkspaceActive = false;

            IsMyProjectsButtonActive = true;

            IsMyProjectsButtonArrowActive = false;
            TaskSupportIdeaButtonVisible = true;
            AssigneeResponsibleWatcherInFilterVisible = true;
          }

          // Every branch above cleared this flag, so it ends up true only for
          // ProjectsMyProjectsUC.
          if (projectMyProjects != null)
          {
                        IsMyNotWorkspaceActive = true;
          }


          // Turns the projects button back on when the navigated project is among the user's
          // projects, undoing the false set by the information-region branch.
          if (parameter != null && ProjectBelongstToUserProjects(parameter.ProjectID, UserProjectsList))
          {
            IsMyProjectsButtonActive = true;
          }


          // With no selected project the method returns here. No trees are bound and no lookups or
          // filters are set up, _viewWasLoaded stays false, and the navigation parameter is not
          // cleared.
          if (SelectedProjectNow == null)
          {
            ShowBinderContent = false;
            return;
          }
          else
          {
            ShowBinderContent = true;

            _initialiseTreeViewIsAllowed = true;

            // For each control that holds trees, _treeViewTasks and _treeViewTaskStructure are
            // pointed at that control's trees. InitialiseTreeViewTeams runs between the two
            // assignments, so at that moment it sees the new task tree but the previous structure
            // tree.
            _projectsMyProjectsUC = view as ProjectsMyProjectsUC;

            if (_projectsMyProjectsUC != null)
            {
              _treeViewTasks = _projectsMyProjectsUC.TreeViewDocuments;
              // WPF live sorting makes the item collection re-sort when sorted item properties
              // change, not only when items are added.
              _treeViewTasks.Items.IsLiveSorting = true;

              InitialiseTreeViewTeams();

              _treeViewTaskStructure = _projectsMyProjectsUC.TreeViewTaskStructure;
              _treeViewTaskStructure.Items.IsLiveSorting = true;
            }

            _projectSupportUC = view as ProjectSupportUC;

            if (_projectSupportUC != null)
            {
              _treeViewTasks = _projectSupportUC.TreeViewDocuments;
              _treeViewTasks.Items.IsLiveSorting = true;

              InitialiseTreeViewTeams();

              _treeViewTaskStructure = _projectSupportUC.TreeViewTaskStructure;
              _treeViewTaskStructure.Items.IsLiveSorting = true;
            }

            // Help desk and planning report do not bind the tree fields; they run their own
            // partial initializers instead.
            _projectHelpDeskUC = view as ProjectHelpDeskUC;

            if (_projectHelpDeskUC != null)
            {
              InitializeHelpDeskPartialConstructor();
            }

            _projectPlanningReportUC = view as ProjectPlanningReportUC;

            if (_projectPlanningReportUC != null)
            {
              InitializePlanningReportPartialConstructor();
            }

            _projectMyWorkspaceUC = view as ProjectMyWorkspaceUC;

            if (_projectMyWorkspaceUC != null)
            {
              _treeViewTasks = _projectMyWorkspaceUC.TreeViewDocuments;
              _treeViewTasks.Items.IsLiveSorting = true;

              InitialiseTreeViewTeams();

              _treeViewTaskStructure = _projectMyWorkspaceUC.TreeViewTaskStructure;
              _treeViewTaskStructure.Items.IsLiveSorting = true;
            }

            _projectPlanningUC = view as ProjectPlanningUC;

            if (_projectPlanningUC != null)
            {
              _treeViewTasks = _projectPlanningUC.TreeViewDocuments;
              _treeViewTasks.Items.IsLiveSorting = true;

              InitialiseTreeViewTeams();

              _treeViewTaskStructure = _projectPlanningUC.TreeViewTaskStructure;
              _treeViewTaskStructure.Items.IsLiveSorting = true;
            }

            _projectDashboardUC = view as ProjectDashboardUC;

            if (_projectDashboardUC != null)
            {
              _treeViewTasks = _projectDashboardUC.TreeViewDocuments;
              _treeViewTasks.Items.IsLiveSorting = true;

              InitialiseTreeViewTeams();

              _treeViewTaskStructure = _projectDashboardUC.TreeViewTaskStructure;
              _treeViewTaskStructure.Items.IsLiveSorting = true;
            }
          }


          // Some lookup loaders are wrapped in empty catches so a failure there does not stop the
          // rest. The unwrapped calls go straight to the catch that logs a warning, which skips
          // everything after them, while the method itself carries on from the WorkspaceFilters
          // notification.
          try
          {
            try
            {
              InitializeFontColors();

              InitializeEffortTypes();

              InitializeTaskMainTypes();

              InitializeProjectResponsibleUsers();
            }
            catch
            {
            }

            InitializeProjectSupportLabels();

            // C# locks can be re-entered by the same thread, so taking _lock again here does not
            // block. A failure here is only a warning, and the remaining loaders still run.
            lock (_lock)
            {
              try
              {

                InitializeTaskAssigneeUsers();

              }
              catch (Exception ex)
              {
                _log.Warning("ProjectsMyProjects.ViewLoaded InitializeTaskAssigneeUsers() Coud not load assignee users reload the view please " + ex.Message, true);
              }
            }

            InitializePriorityTypes();

            try
            {
              InitializeTaskTypes();

              InitializeTaskTypesWithNull();
            }
            catch
            { 
            }

            InitializeBinderTypesWithNull();

            InitializeNotificationShowLevelTypes();


            //Document filter
            DocumentYearFilter = null;
            try
            {
              InitializeDocumentMonths();
            }
            catch
            {
            }

            DocumentMonthFilter = null;
            DocumentIsArchivedFilter = false;

            ResponsibleDocumentFilter = null;
            LastUpdatedByFilter = null;
            NumberCommonKeyTypeFilter = null;

            // InitializeLastMonths must run before InitializeTaskFilter, which picks its default
            // LastMonthCount from LastMonths.
            try
            {

              InitializeDocumentYears();
              InitializeLastMonths();
            }
            catch
            { 
            }

            InitializeTaskSupportLabels();

            // Relies on the mode flags set above, because support, workspace and planning each get
            // different filter buttons.
            InitializeTaskFilter();

            InitializeTaskVersion(null);

            InitializeTaskSprints(null);


            lock (_lock)
            {
              try
              {
                // Task.Run schedules the load and returns at once, so _lock is held only while
                // scheduling. The catch sees only scheduling errors; anything thrown inside the
                // async method ends up on the Task that is thrown away.
                Task.Run(async () => await InitializeLastUpdatedDocumentsItemModels());
              }
              catch (Exception ex)
              {
                _log.Warning(".ProjectsMyProjects.ViewLoade.InitializeLastUpdatedDocumentsItemModels problem reload please " + ex.Message, true);
              }
            }
          }
          catch (Exception ex)
          {
            _log.Warning("ProjectsMyProjectVM Anything was not loaded - initialising project view model " + ex.Message, true);
          }

          OnPropertyChanged("WorkspaceFilters");

          // True for both planning and dashboard, since the dashboard also sets IsMyPlaningActive.
          if (IsMyPlaningActive)
          {
            IsAscendingEnabled = true;
            IsPlanningButtonActive = true;
            ProjectPlanningTaskArePlanned = true;
          }

          // For task-filter navigation the task ID goes into both find boxes, and the closed,
          // accepted and rejected states that InitializeTaskFilter just turned off are turned back
          // on. The task is then found whatever its state; for example, TaskID 42 searches for
          // "42" before the search runs.
          if (parameter != null && parameter.NaviagtionParameterType == NaviagtionParameterType.FilterTask)
          {
            var taskID = parameter.TaskID.ToString();
            CurrentTaskFilter.FindTextBox = taskID;
            CurrentTaskFilter.IsCloseStateFilterActive = true;
            CurrentTaskFilter.IsAcceptStateFilterActive = true;
            CurrentTaskFilter.IsRejectedStateFilterActive = true;
            FindTextBox = taskID;
            IsFilterButtonEnabled = true;


            FindDocumentsCommandExecute();
          }

          // Only information-region parameters are cleared after use; a FilterTask parameter stays
          // on the navigation manager.
          if (parameter != null && parameter.NaviagtionParameterType == NaviagtionParameterType.FromInformationRegion)
          {
            _navigationManager.NavigationParameter = null;
          }

          _viewWasLoaded = true;

          // The work-day count of the sprint is computed first, then the effort calculation
          // starts. Both run only after a completed load, in planning or dashboard mode.
          if (_viewWasLoaded && (IsMyDashboardActive || IsMyPlaningActive))
          {
            ReallyCountOfDaysOfSprint = GetCountOfWorkDaysInSprint();
          }

          if (_viewWasLoaded && (IsMyDashboardActive || IsMyPlaningActive))
          {
            RunAsyncCalculateMaxEffortOfUsersInCurrentSprintWithoutFreeDaysHalfVacationWithTheWorkProDayOfUserSupportTimeAndNotPlannedTaskAreNotRemoved();
          } 
        }
        catch (Exception ex)
        {
          _log.Error("ProjectsMyProjectsVM.ViewLoaded 100520231801 " + ex.Message, true);
        }
        finally
        {
          Mouse.OverrideCursor = null;
        }
      }
    }

    /// <summary>
    /// Resets CurrentTaskFilter to the defaults for the current mode. LastMonths and
    /// TaskAssigneeFilterUsersList are read with null-conditional access, but
    /// ResponsibleDocumentUsers must already be non-null, or the Where call throws.
    /// </summary>
    private void InitializeTaskFilter()
    {
      CurrentWorkSpaceFilter = null;

      CurrentTaskFilter.IsActive = true;
      CurrentTaskFilter.HasSprints = null;
      CurrentTaskFilter.FindTextBox = ("");

      // Support mode shows only support tasks. Help desk and planning report land here too,
      // because they also set IsMySupportActive; workspace and every other mode show all three
      // kinds.
      if (IsMySupportActive)
      {
        CurrentTaskFilter.IsIdeaFilterButtonActive = false;
        CurrentTaskFilter.IsTaskFilterButtonActive = false;
        CurrentTaskFilter.IsSupportTaskFilterButtonActive = true;
      }
      else if (IsMyWorkspaceActive)
      {
        CurrentTaskFilter.IsIdeaFilterButtonActive = true;
        CurrentTaskFilter.IsTaskFilterButtonActive = true;
        CurrentTaskFilter.IsSupportTaskFilterButtonActive = true;
      }
      else
      {
        CurrentTaskFilter.IsIdeaFilterButtonActive = true;
        CurrentTaskFilter.IsTaskFilterButtonActive = true;
        CurrentTaskFilter.IsSupportTaskFilterButtonActive = true;
      }

      // Picks the LastMonths entry whose NumberType holds 24 as the default.
      CurrentTaskFilter.LastMonthCount = (NumberType)LastMonths?.FirstOrDefault(x => x.Value != null && ((NumberType)x.Value).Value.HasValue && ((NumberType)x.Value).Value.Value == 24).Value;

      // By default the first five states are shown and closed, accepted and rejected are hidden.
      // The task-filter navigation in ViewLoaded turns the last three back on.
      CurrentTaskFilter.IsOpenStateFilterActive = true;
      CurrentTaskFilter.IsInWorkStateFilterActive = true;
      CurrentTaskFilter.IsQuestionStateFilterActive = true;
      CurrentTaskFilter.IsAnsweredStateFilterActive = true;
      CurrentTaskFilter.IsLatrerStateFilterActive = true;
      CurrentTaskFilter.IsCloseStateFilterActive = false;
      CurrentTaskFilter.IsAcceptStateFilterActive = false;
      CurrentTaskFilter.IsRejectedStateFilterActive = false;

      // The default responsible is the user entry whose Description is "*". If there is none,
      // FirstOrDefault returns null and the filter becomes null.
      CurrentTaskFilter.ResponsibleFilter =
        ResponsibleDocumentUsers.Where(x => x != null && x.Value != null && x.Value is User && x.Description == "*")
          .FirstOrDefault()?.Value as User;

      CurrentTaskFilter.SprintFilter = null;

      // The default assignee is the list entry with ID 0.
      CurrentTaskFilter.AssigneeFilter = TaskAssigneeFilterUsersList?.FirstOrDefault(x => x.ID == 0).Value as User;
      CurrentTaskFilter.WatcherFilter = null;

      CurrentTaskFilter.TaskIsPLannedFilter = null;
      CurrentTaskFilter.TaskIsInTime = null;

      CurrentTaskFilter.IsSupportTaskVisibleForHelpDesk = null;


      CurrentTaskFilter.TaskTypeFilter = null;

      CurrentTaskFilter.SprintFilter = null;
      CurrentTaskFilter.VersionFilter = null;


      CurrentTaskFilter.FilterName = string.Empty;

      CurrentTaskFilter.SelectedSupportLabels = new Dictionary<string, object>();

      // In planning mode these values replace the ones set above. Support tasks are hidden, and
      // IsActive plus every assignee and responsible filter is cleared, so tasks are not narrowed
      // by person or active state.
      if (IsMyPlaningActive)
      {
        CurrentTaskFilter.IsIdeaFilterButtonActive = true;
        CurrentTaskFilter.IsTaskFilterButtonActive = true;
        CurrentTaskFilter.IsSupportTaskFilterButtonActive = false;

        CurrentTaskFilter.IsActive = null;
        CurrentTaskFilter.AssigneeFilter = null;
        CurrentTaskFilter.AssigneeIDFilter = null;
        CurrentTaskFilter.ResponsibleFilter = null;
        CurrentTaskFilter.ResponsibleIDFilter = null;

        OnPropertyChanged("SelectedTaskAssigneeFilter");
      }

      OnPropertyChanged("SelectedTaskAssigneeFilter");
      OnPropertyChanged("SelectedTaskWatchtFilter");
    }







    /// <summary>
    /// Always updates the presence and absence info for the new assignee. The save and refresh run
    /// only when the task-show view or the planning view is active; otherwise the handler just
    /// clears the cursor.
    /// </summary>
    private void CurrentTaskModel_OnAssigneeChanged(object sender, User user)
    {
      try
      {
        if (user != null)
        {
          // Presence is worked out for today's date.
          AssigneePresenceType = GetPresenceTypeDay(user, DateTime.Today);
          AssigneeUpsanceTypeIsNotVisible =
            GetUpsanceTypeIsNotVisible(user, AssigneePresenceType, _managePermissions.UserUpsenceTypeIsVisible,
              UserCurrentChildrenIfLeader.ToList());
        }
        else
        {
          // With no assignee, the absence info is hidden.
          AssigneeUpsanceTypeIsNotVisible = true;
        }

        if (IsTaskShowViewActive || IsPlanningViewActive)
        {
          if (IsMyPlaningActive)
          {
            // In planning mode only the project owner may change the assignee. The handler logs
            // the error and returns before saving, and the finally block still clears the cursor.
            if (!UserIsOwnerOfProject)
            {
              _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"],
                                       SelectedProjectNow?.Name),
                                       true);
              return;
            }
          }

          // The flag is set only for the length of the save call. If the save throws, the reset is
          // skipped and control goes to the catch.
          IsEditTaskFromTaskViewEnabled = true;
          CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;
          CurrentTaskModel.LastUpdatedDate = DateTime.Now;

          SaveAddEditDocumentCommandExecute(sender);
          IsEditTaskFromTaskViewEnabled = false;

          // The as cast gives null when the sender is not a TaskModel, and the later use of
          // CurrentTaskModel.ID would then throw into the catch.
          CurrentTaskModel = sender as TaskModel;

          if (IsMyWorkspaceActive)
          {
            // With the list view active, only top-level TaskModel items are searched by ID to mark
            // the task selected. With the tree view active, the tree is expanded from the task's
            // root down to its ID.
            if (!IsTreeViewActiveListViewInactive)
            {
              InitialiseTreeViewTeams();

              var taskModel = GetTaskModelFromTree(CurrentTaskModel.ID,
                _treeViewTasks.Items.OfType<TaskModel>().ToList());

              if (taskModel != null)  taskModel.IsItemSelected = true;
            }
            else
            {             
              InitialiseTreeViewTeams();

              var taskModel = GetRootTaskModel(CurrentTaskModel);
              ExpandDocumentItem(null, null, new List<TaskModel>() { taskModel }, CurrentTaskModel.ID);
            }
          }

          OnPropertyChanged("SelectedTaskAssigneeUsersList");

          // In the planning view the sprint item is selected again, and the search reruns only
          // when the filter button is enabled.
          if (IsPlanningViewActive)
          {
            SelectItemInCurrentSprintTaskItemModels();
          }

          if (IsPlanningViewActive && IsFilterButtonEnabled)
          {
            FindDocumentsCommandExecute();
          }
        }
         // The cursor is also cleared in finally, so exceptions and the early return are covered.
         Mouse.OverrideCursor = null; 
      }
      catch (Exception ex)
      {
        _log.Error("Can not change assignee " + ex.Message, true);
      }
      finally
      {
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>
    /// Only runs in the task-show or planning view. Closed, accepted and rejected tasks are
    /// rejected in that order. After that, only the assignee, responsible or project owner may
    /// change the tester, and the save follows the same flag pattern as the assignee handler. This
    /// handler has no try/catch, so a failing save throws back to whoever raised the event.
    /// </summary>
    private void CurrentTaskModel_OnTestedByChanged(object sender, User e)
    {
      if (IsTaskShowViewActive || IsPlanningViewActive)
      {
        if (CurrentTaskModel.StateType == TaskStateType.Closed)
        {
          _log.Error("The state of the task is CLOSED you can not change the tester", true);
        }
        else if (CurrentTaskModel.StateType == TaskStateType.Accepted)
        {
          _log.Error("The state of the task is ACCEPTED you can not change the tester", true);
        }
        else if (CurrentTaskModel.StateType == TaskStateType.Rejected)
        {
          _log.Error("The state of the task is REJECTED you can not change the tester", true);
        }
        else if (UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner())
        {
          IsEditTaskFromTaskViewEnabled = true;
          CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;
          CurrentTaskModel.LastUpdatedDate = DateTime.Now;

          SaveAddEditDocumentCommandExecute(sender);
          IsEditTaskFromTaskViewEnabled = false;

          CurrentTaskModel = sender as TaskModel;

          OnPropertyChanged("SelectedTaskTestedBy");
        }
        else
        {
          _log.Error(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OnlyAssigneeOrResponsibleOrOwnerOfTheProjectCanChangeTheState"], true);
        }
      }
    }
  }
}
