/*
 * Handles the project panel's commands for following a binder, requesting editor rights, switching
 * task views and sort order, reloading tasks and toggling task filters. The follow and
 * editor-request commands read the binder from the passed view model's BinderModel, fetch the
 * matching project from _manageDatabase and write back. The editor request builds one original
 * ProjectRequest plus one copy per active owner, all sharing a GUID, and alerts each owner through
 * _manageAlarm. View and filter commands change flags on this view model or on CurrentTaskFilter,
 * and rebuild the task tree where needed. The command handlers clear Mouse.OverrideCursor before
 * returning on most paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using System.Windows.Controls;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System.Windows;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        #region Commands area

        /// <summary>
        /// Toggles the current user's follow state on the binder shown in obj. The public follower
        /// list is used only when IsPublicBinder is true. Both false and null go to the private
        /// list. The toggled list is assigned to the database project entity before saving, and a
        /// UserFollowsBinder change is raised so bindings refresh.
        /// </summary>
        private void UserFollowsOrUnfollowsBinderCommandExecute(object obj)
        {
            var viewModel = obj as ProjectsMyProjectsVM;
            var projectModel = viewModel.BinderModel;
            // Blocks on the asynchronous load. The project found here is the entity later passed
            // to UpdateProjectAsync, while projectModel is the bound model.
            var projects = _manageDatabase.GetProjectsAsync(false).Result;
            var project = projects.FirstOrDefault(x => x.ID == projectModel.ID);
            if (projectModel.IsPublicBinder.HasValue && projectModel.IsPublicBinder.Value)
            {
                if (projectModel.UserFollowsBinder)
                {
                    // When UserFollowsBinder is true the user is taken off the list. The same list
                    // is then assigned to the entity so the stored project matches the bound
                    // model.
                    projectModel.PublicFollowers.Remove(CurrentLoggedUser);
                    projectModel.PropertyChangedTrigger("UserFollowsBinder");
                    project.PublicFollowers = projectModel.PublicFollowers;
                }
                else
                {
                    // The public list may be null on a project that nobody follows yet; it is
                    // created before the first add. The private list gets the same guard.
                    if (projectModel.PublicFollowers == null)
                        projectModel.PublicFollowers = new Collection<User>();
                    projectModel.PublicFollowers.Add(CurrentLoggedUser);
                    projectModel.PropertyChangedTrigger("UserFollowsBinder");
                    project.PublicFollowers = projectModel.PublicFollowers;
                }
            }
            else
            {


                // Reached for private binders and for binders whose IsPublicBinder is null. It
                // mirrors the public branch, using PrivateFollowers.
                if (projectModel.UserFollowsBinder)
                {
                    projectModel.PrivateFollowers.Remove(CurrentLoggedUser);
                    projectModel.PropertyChangedTrigger("UserFollowsBinder");
                    project.PrivateFollowers = projectModel.PrivateFollowers;
                }
                else
                {
                    if (projectModel.PrivateFollowers == null)
                        projectModel.PrivateFollowers = new Collection<User>();
                    projectModel.PrivateFollowers.Add(CurrentLoggedUser);
                    projectModel.PropertyChangedTrigger("UserFollowsBinder");
                    project.PrivateFollowers = projectModel.PrivateFollowers;
                }
            }

            // Saves the project with the changed follower list. The returned task is not waited
            // on, so the cursor reset below runs straight away.
            _manageDatabase.UpdateProjectAsync(project);

            Mouse.OverrideCursor = null;
        }

       

        /// <summary>
        /// Plugin user can request to be an editor of the project(binder)
        /// </summary>
        /// <param name="obj"></param>
        private void AddUserToEditorsCommandExecute(object obj)
        {
            // Service accounts are told they need no request and leave before any lookup.
            if (CurrentLoggedUser.Role == UserRole.Service)
            {
                _log.Info("YouAreServiceYouDontHaveToRequestToBeEditorOfTheProject", true);
                Mouse.OverrideCursor = null;
                return;
            }


            var viewModel = obj as ProjectsMyProjectsVM;
            var projectModel = viewModel.BinderModel;
            // The validation logs its own message on refusal, except when IsPublicBinder is null,
            // where it returns false silently.
            if (!ValidateUserIsMemberButNotEditor(CurrentLoggedUser, projectModel))
            {
                Mouse.OverrideCursor = null;
                return;
            }

            var projects = _manageDatabase.GetProjectsAsync(false).Result;
            var project = projects.FirstOrDefault(x => x.ID == projectModel.ID);
            // An earlier request counts only when it is for the same project and the same public
            // or private side. Requests for the other side do not block a new one.
            var existingRequest = CurrentLoggedUser.ProjectRequests.FirstOrDefault(x => x.Project.ID == projectModel.ID && x.IsPublicProject == projectModel.IsPublicBinder);

            // A new request is created when there is no earlier one, or when the earlier one is
            // neither Declined nor still Requested. Example: an earlier Requested request for this
            // project's private side, with IsPublicBinder false, leads to the error branch.
            if (existingRequest == null || (existingRequest != null && (existingRequest.DecisionType != DecisionType.Declined && existingRequest.DecisionType != DecisionType.Requested)))
            {
                // show message, that the binder was declined once but request was send again
                if (existingRequest != null && existingRequest.DecisionType != DecisionType.Declined && existingRequest.DecisionType != DecisionType.Requested && existingRequest.IsPublicProject == projectModel.IsPublicBinder)
                {
                    _log.Warning("The decision was declined once yet but the request was send.", true);
                }



                // The original request has IsCopy false, a new GUID that every per-owner copy
                // reuses, and Edit permission for the side of the binder given by IsPublicBinder.
                var projectRequest = new ProjectRequest();
                projectRequest.DecisionType = DecisionType.Requested;
                projectRequest.IsCopy = false;
                projectRequest.GUID = Guid.NewGuid();
                projectRequest.RequestedBy = CurrentLoggedUser;
                projectRequest.UpdatedDate = DateTime.Now;
                var requestedProject = projects.FirstOrDefault(x => x.ID == projectModel.ID);
                projectRequest.Project = requestedProject;
                projectRequest.PermissionType = PermissionType.Edit;
                projectRequest.IsPublicProject = projectModel.IsPublicBinder;

                // Reloads the user with details. RequestedBy above still refers to the instance
                // held before this reload.
                CurrentLoggedUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, true).Result;

                if (projectRequest.BelongsToUsers == null)
                {
                    projectRequest.BelongsToUsers = new Collection<User>();
                }
                // BelongsToUsers gets every active owner plus the current user, who is added only
                // when List.Contains does not already find them.
                foreach (var usr in GetBelongsToUsers(projectModel))
                {
                    projectRequest.BelongsToUsers.Add(usr);
                }
                if (projectRequest.ProjectResponsibles == null)
                {
                    projectRequest.ProjectResponsibles = new Collection<ProjectResponsible>();
                }
                // Each active owner becomes a new ProjectResponsible in Requested state. Inactive
                // owners are left out of the request.
                foreach (var usr in GetBinderResponsibles(projectModel))
                {
                    projectRequest.ProjectResponsibles.Add(usr);
                }

                // The copies are stored and each owner is alerted before the original is stored
                // below. If a copy save throws, the original is never written.
                CreateCopiesForBinderRequestResponsibles(projectRequest);

                // Stores the original request, blocking until the database call finishes.
                var number = _manageDatabase.AddProjectRequestAsync(projectRequest).Result;

                _log.Info("TheRequestToBeAEditorOfTheProjectWasSendToOwner", true);
            }
            else
            {
                // Reached when a matching request is still Requested or was Declined.
                _log.Error("Binder.BindersBinders.TheRequestForTheProjectExistsYetCheckMyRequests", true);
            }

            Mouse.OverrideCursor = null;
        }

        #region Validation 

        /// <summary>
        /// Decides whether the user may ask for edit rights. For a public binder, a user who is
        /// both member and editor in the private lists is refused. Otherwise the user must be a
        /// public member and not a public editor. A private binder runs the same
        /// member-but-not-editor check on the private lists. Example: on a public binder, a user in
        /// PublicMembers, not in PublicEditors and not a private editor gets true.
        /// </summary>
        private bool ValidateUserIsMemberButNotEditor(User currentLoggedUser, Caldaria.WorkOrganizer.UserInterface.Models.Project.ProjectModel binderModel)
        {
            if (binderModel.IsPublicBinder.HasValue && binderModel.IsPublicBinder.Value)
            {
                if (UserIsMemberOfTheBinder(currentLoggedUser, binderModel.PrivateMembers) && UserIsEditorOfTheBinder(currentLoggedUser, binderModel.PrivateEditors))
                {
                    _log.Error("YouAreAMemberAndEditorInPrivateBinderDontNeedThePermission (check private binder)", true);
                    return false;
                }
                else
                {
                    if (UserIsMemberOfTheBinder(currentLoggedUser, binderModel.PublicMembers) &&
                        !UserIsEditorOfTheBinder(currentLoggedUser, binderModel.PublicEditors))
                    {
                        return true;
                    }
                    else
                    {
                        _log.Error("You are not a member of the binder yet or you are a editor yet check it please (check public binder)", true);
                        return false;
                    }
                }
            }
            else if (binderModel.IsPublicBinder.HasValue && binderModel.IsPublicBinder.Value == false)
            {
                if (UserIsMemberOfTheBinder(currentLoggedUser, binderModel.PrivateMembers) && !UserIsEditorOfTheBinder(currentLoggedUser, binderModel.PrivateEditors))
                {
                    return true;
                }
                else
                {
                    _log.Error("You are not a member of the binder yet or you are a editor yet check it please(check private binder)", true);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Matches by ID only, so a different User instance with the same ID counts. A null or
        /// empty list gives false.
        /// </summary>
        private bool UserIsEditorOfTheBinder(User currentLoggedUser, ICollection<User> editors)
        {
            if (editors != null && editors.Count > 0)
            {
                foreach (var item in editors)
                {
                    if (currentLoggedUser.ID == item.ID)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same ID match as the editor check, here on a member list. A null or empty list
        /// gives false.
        /// </summary>
        private bool UserIsMemberOfTheBinder(User currentLoggedUser, ICollection<User> members)
        {
            if (members != null && members.Count > 0)
            {
                foreach (var item in members)
                {
                    if (currentLoggedUser.ID == item.ID)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copy projectRequestOriginal for each responsible but delete not the bockRequestOriginal, because this one will be used for the owner
        /// </summary>
        /// <param name="projectRequestOriginal"></param>
        private void CreateCopiesForBinderRequestResponsibles(ProjectRequest projectRequestOriginal)
        {
            // For every responsible, builds a copy marked IsCopy. It carries the original's GUID,
            // date, requester, project, permission and side, with CopiedForUser set to that
            // responsible's user. The copy is stored and that user is alarmed. Example: two active
            // owners give two copies and two alarms, so three requests are stored in all, counting
            // the original.
            foreach (var resp in projectRequestOriginal.ProjectResponsibles)
            {
                ProjectRequest copy = new ProjectRequest();
                copy.DecisionType = DecisionType.Requested;
                copy.IsCopy = true;
                copy.GUID = projectRequestOriginal.GUID;
                copy.RequestedBy = projectRequestOriginal.RequestedBy;
                copy.UpdatedDate = projectRequestOriginal.UpdatedDate;
                copy.CopiedForUser = resp.User;
                copy.Project = projectRequestOriginal.Project;
                copy.PermissionType = projectRequestOriginal.PermissionType;
                copy.IsPublicProject = projectRequestOriginal.IsPublicProject;

                if (copy.BelongsToUsers == null)
                {
                    copy.BelongsToUsers = new Collection<User>();
                }
                // Each copy lists all responsibles' users plus the current user.
                foreach (var usr in GetBelongsToUsers(projectRequestOriginal.ProjectResponsibles))
                {
                    copy.BelongsToUsers.Add(usr);
                }
                if (copy.ProjectResponsibles == null)
                {
                    copy.ProjectResponsibles = new Collection<ProjectResponsible>();
                }
                // The copy gets fresh ProjectResponsible objects rather than the original's, again
                // in Requested state and filtered to active users. The copy and the original
                // therefore share no responsible instances.
                foreach (var usr in GetBinderResponsible(projectRequestOriginal.ProjectResponsibles))
                {
                    copy.ProjectResponsibles.Add(usr);
                }



                 // Waits for each save before the alarm, so the request is stored when the alarm
                 // for it goes out.
                 _manageDatabase.AddProjectRequestAsync(copy).Wait();
                // The alarm goes from the current user to this responsible and carries the shared
                // GUID. It also passes the user control and command panel types to the alarm
                // handler.
                _manageAlarm.SendAlarmToUser(CurrentLoggedUser, resp.User, AlarmEventType.ProjectPermission, typeof(ProjectsRequestsToMeUC), typeof(CommandPanelProjectVM), "Project permission request", copy.GUID, AlarmType.Message);
            }
        }

        private ICollection<User> GetBelongsToUsers(ICollection<ProjectResponsible> binderResponsibles)
        {
            var users = new List<User>();

            // binderResponsibles is iterated without a null check, so a null collection throws.
            // Each responsible's user is added as it comes.
            foreach (var item in binderResponsibles)
            {
                users.Add(item.User);
            }
            // Uses List.Contains, which relies on User's equality. The current user is appended
            // last when not found.
            if (!users.Contains(CurrentLoggedUser))
            {
                users.Add(CurrentLoggedUser);
            }
            return users;
        }

        private ICollection<User> GetBelongsToUsers(Caldaria.WorkOrganizer.UserInterface.Models.Project.ProjectModel projectModel)
        {
            var users = new List<User>();
            // Goes through GetBinderResponsibles, so only active owners appear here before the
            // current user is appended.
            var binderResponsibles = GetBinderResponsibles(projectModel);
            foreach (var item in binderResponsibles)
            {
                users.Add(item.User);
            }
            if (!users.Contains(CurrentLoggedUser))
            {
                users.Add(CurrentLoggedUser);
            }
            return users;
        }

        /// <summary>
        /// Create new requested responsibles for all active users of the given responsibles
        /// </summary>
        /// <param name="projectResponsibles1"></param>
        /// <returns></returns>
        private IEnumerable<ProjectResponsible> GetBinderResponsible(ICollection<ProjectResponsible> projectResponsibles1)
        {
            // Returns a new list, and null or empty input gives an empty one. Each kept entry is a
            // fresh ProjectResponsible that copies only the User and resets DecisionType to
            // Requested.
            var users = new List<ProjectResponsible>();
            if (projectResponsibles1 != null && projectResponsibles1.Count > 0)
            {
                foreach (var item in projectResponsibles1)
                {
                    var resp = new ProjectResponsible();
                    resp.User = item.User;
                    resp.DecisionType = DecisionType.Requested;
                    // only add users which are active
                    if (item.User.IsInactive == false)
                    {
                        users.Add(resp);
                    }
                }
            }

            return users;
        }
        
        private ICollection<ProjectResponsible> GetBinderResponsibles(Caldaria.WorkOrganizer.UserInterface.Models.Project.ProjectModel binderModel)
        {
            // A null model or null Owners yields an empty list. The request then gets no
            // responsibles, and no copies or alarms are made.
            var projectReponsibles = new List<ProjectResponsible>();
            if (binderModel != null && binderModel.Owners != null)
            {
                foreach (var item in binderModel.Owners)
                {
                    var resp = new ProjectResponsible();
                    resp.User = item;
                    resp.DecisionType = DecisionType.Requested;
                    // only add users which are active
                    if (item.IsInactive == false)
                    {
                        projectReponsibles.Add(resp);
                    }
                }
            }

            return projectReponsibles;
        }
        #endregion

        /// <summary>
        /// Switch list view and three view
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchTaskTreeViewListViewCommandExecute(object obj)
        {
            // Flips which task view is shown, then rebuilds the tree and clears the active
            // buttons. It also drops the selected task and the tree items, so nothing from the old
            // view stays selected.
            IsTreeViewActiveListViewInactive = !IsTreeViewActiveListViewInactive;
            InitialiseTreeViewTeams();
            SetAllActiveButtonsOnInactive();
            CurrentTaskModel = null;
            _treeViewTaskStructure?.Items?.Clear();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Switch asc sort and des sort in view
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchTasksSortCommandExecute(object obj)
        {
            // Reversing the order rebuilds the tree. The planning view is made active afterwards,
            // so a task view open before the switch is replaced.
            IsAscendingEnabled = !IsAscendingEnabled;

            InitialiseTreeViewTeams();
            SetAllActiveButtonsOnInactive();
            IsPlanningViewActive = true;
            CurrentTaskModel = null;
            _treeViewTaskStructure?.Items?.Clear();

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Switch between planning user control (TaskTimeView) and Task show (TaskShowView)
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchBetweenPlanningAndTaskViewCommandExecute(object obj)
        {
            // Non-owners are stopped here with a translated message. This path returns without
            // touching the cursor.
            if (UserIsOwnerOfProject == false)
            {
                _log.Error(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanChangeToTaskView"]), true);
                return;
            }

            // After the flip, true shows the planning view and selects the matching sprint task
            // item. False shows the task view only when a task is selected; otherwise only the
            // buttons are reset.
            IsPlanningButtonActive = !IsPlanningButtonActive;
            if (IsPlanningButtonActive)
            {
                SetAllActiveButtonsOnInactive();
                IsPlanningViewActive = true;

                if (IsPlanningViewActive)
                {
                    SelectItemInCurrentSprintTaskItemModels();
                }
            }
            else
            {
                SetAllActiveButtonsOnInactive();
                if (CurrentTaskModel != null)
                    IsTaskShowViewActive = true;
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Return true view is three and listview is nonactive
        /// </summary>
        public bool IsTreeViewActiveListViewInactive
        {
            get
            {
                return _isTreeViewActiveListViewInactive;
            }
            set
            {
                // Raises both names because IsTreeViewInactiveListViewActive is computed from this
                // value and has no setter of its own.
                _isTreeViewActiveListViewInactive = value;
                OnPropertyChanged("IsTreeViewActiveListViewInactive");
                OnPropertyChanged("IsTreeViewInactiveListViewActive");
            }
        }

        /// <summary>
        /// Only to sawp view listview and three view
        /// </summary>
        public bool IsTreeViewInactiveListViewActive
        {
            get
            {
                return !(IsTreeViewActiveListViewInactive);
            }
        }

        private void RefreshTasksCommandExecute(object obj)
        {
            // Serialises refreshes on _lock, so two refreshes do not interleave their task reloads
            // and tree rebuilds.
            lock (_lock)
            {
                int lastMontCount = 0;

                // A null LastMonthCount falls back to 121 months back. Example: a value of 3 gives
                // -3, so only tasks created or updated after now minus three months are kept.
                if (CurrentTaskFilter.LastMonthCount == null) lastMontCount = -121; else
                {
                    lastMontCount = -1 * (CurrentTaskFilter.LastMonthCount.Value.Value);
                }


                // Loads every task, then keeps those whose project matches SelectedProjectNow.
                // Tasks without a project drop out through the null-conditional.
                var allTasks = _manageDatabase.GetTasksAsync(false).Result;



                IList<Taask> tasks = allTasks.Where(x => x.Project?.ID == SelectedProjectNow.ID).ToList();


                // Each kept task is fetched again with details, one blocking call per task, so the
                // time taken grows with the project's task count.
                tasks = tasks.Select(x =>
                {
                    // Replaces each entry with the task loaded with its details.
                    return _manageDatabase.GetTaskAsync(x.ID, true).Result;

                }).ToList();

                // The date window is applied after the detail load. A task passes if either its
                // creation date or its last update date falls inside it.
                tasks = tasks.Where(x => x.Project?.ID == SelectedProjectNow.ID && (x.CreatedDate > DateTime.Now.AddMonths(lastMontCount) || x.LastUpdatedDate > DateTime.Now.AddMonths(lastMontCount))).ToList(); ;

                // The filtered list replaces the project's tasks before the tree and the task
                // filter are rebuilt from it.
                SelectedProjectNow.Tasks = tasks;

                InitialiseTreeViewTeams();
                InitializeTaskFilter();
                Mouse.OverrideCursor = null;
            }
        }

        private void IdeaTaskFilterButtonCommandExecute(object obj)
        {
            // Each of these filter handlers flips one switch on CurrentTaskFilter and resets the
            // cursor. No filtering is run in these methods.
            CurrentTaskFilter.IsIdeaFilterButtonActive = !CurrentTaskFilter.IsIdeaFilterButtonActive;
            Mouse.OverrideCursor = null;
        }

        private void TaskFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsTaskFilterButtonActive = !CurrentTaskFilter.IsTaskFilterButtonActive;
            Mouse.OverrideCursor = null;
        }

        private void SupportFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsSupportTaskFilterButtonActive = !CurrentTaskFilter.IsSupportTaskFilterButtonActive;
            Mouse.OverrideCursor = null;
        }

        private void OpenStateFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsOpenStateFilterActive = !CurrentTaskFilter.IsOpenStateFilterActive;
            Mouse.OverrideCursor = null;
        }

        private void IsInWorkStateFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsInWorkStateFilterActive = !CurrentTaskFilter.IsInWorkStateFilterActive;
            Mouse.OverrideCursor = null;
        }

        private void QuestionStateFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsQuestionStateFilterActive = !CurrentTaskFilter.IsQuestionStateFilterActive;
            Mouse.OverrideCursor = null;
        }

        private void AnswerStateFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsAnsweredStateFilterActive = !CurrentTaskFilter.IsAnsweredStateFilterActive;
            Mouse.OverrideCursor = null;
        }

        private void LaterStateFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsLatrerStateFilterActive = !CurrentTaskFilter.IsLatrerStateFilterActive;
            Mouse.OverrideCursor = null;
        }

        private void CloseStateFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsCloseStateFilterActive = !CurrentTaskFilter.IsCloseStateFilterActive;
            Mouse.OverrideCursor = null;
        }

        private void AcceptStateFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsAcceptStateFilterActive = !CurrentTaskFilter.IsAcceptStateFilterActive;
            Mouse.OverrideCursor = null;
        }

        private void RejectedStateFilterButtonCommandExecute(object obj)
        {
            CurrentTaskFilter.IsRejectedStateFilterActive = !CurrentTaskFilter.IsRejectedStateFilterActive;
            Mouse.OverrideCursor = null;
        }

        private void TaskIsPlannedFilterCommandExecute(object obj)
        {
            // Cycles the three-state filter from null to true, true to false, and false back to
            // null. Example: three clicks starting from null end at null again. The final else is
            // unreachable for a bool? value.
            if (CurrentTaskFilter.TaskIsPLannedFilter == null)
                CurrentTaskFilter.TaskIsPLannedFilter = true;
            else
            {
                if (CurrentTaskFilter.TaskIsPLannedFilter == true)
                    CurrentTaskFilter.TaskIsPLannedFilter = false;
                else if (CurrentTaskFilter.TaskIsPLannedFilter == false)
                    CurrentTaskFilter.TaskIsPLannedFilter = null;
                else
                    CurrentTaskFilter.TaskIsPLannedFilter = null;
            }

            // Raised explicitly so bindings see the new three-state value.
            CurrentTaskFilter.PropertyChangedTrigger("TaskIsPLannedFilter");
            Mouse.OverrideCursor = null;

        }

        private void TaskIsInTimeFilterCommandExecute(object obj)
        {
            // Uses the same null, true, false cycle as the planned filter, applied to
            // TaskIsInTime.
            if (CurrentTaskFilter.TaskIsInTime == null)
                CurrentTaskFilter.TaskIsInTime = true;
            else
            {
                if (CurrentTaskFilter.TaskIsInTime == true)
                    CurrentTaskFilter.TaskIsInTime = false;
                else if (CurrentTaskFilter.TaskIsInTime == false)
                    CurrentTaskFilter.TaskIsInTime = null;
                else
                    CurrentTaskFilter.TaskIsInTime = null;
            }

            CurrentTaskFilter.PropertyChangedTrigger("TaskIsInTime");
            Mouse.OverrideCursor = null;
        }

        #endregion
    }
}
