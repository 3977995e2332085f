/*
 * Adds, edits, deletes and opens projects (called binders here) from the projects information
 * panel. Adding builds a fresh ProjectModel, picks one of the user's usable teams, seeds owners,
 * private members and public members with the current user and that team's members, then rebuilds
 * the editor-facing lists. While in add mode, a TeamChanged handler repeats the member seeding.
 * Editing reuses the chosen model and decides whether its team may be changed. Deleting asks for
 * confirmation, alerts the other members, removes the project with its dependent records and its
 * folder, then refreshes the list. Opening checks membership before navigating.
 */
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using GalaSoft.MvvmLight.Messaging;
    using MvvmDialogs;
    using MvvmDialogs.Enums;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
    using Caldaria.WorkOrganizer.Common.Plugins;
    using Caldaria.WorkOrganizer.UserInterface.Common;
    using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
    using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
    using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder;
    using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
    using Caldaria.WorkOrganizer.UserInterface.Common.Models;
    using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
    using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
    using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
    using Caldaria.WorkOrganizer.UserInterface.Models;
    using Caldaria.WorkOrganizer.UserInterface.Models.Project;
    using Caldaria.WorkOrganizer.UserInterface.Models.Team;
    using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
    using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelProject;
    using Database = Caldaria.WorkOrganizer.CommonLayout.Database;
    using User = Caldaria.WorkOrganizer.UserInterface.Models.User;

    /// <summary>
    /// Defines the <see cref="ProjectsProjectsVM" />.
    /// </summary>
    internal partial class ProjectsProjectsVM : BaseMvvmViewModel, IProjectsProjectsVM
    {
        #region Methods

        /// <summary>
        /// Defines <see cref="ProjectsProjectsUC"/> initialize pupbli editors models.
        /// </summary>
        private void InitializePupbliEditorsModels()
        {
            // The copy list is rebuilt from scratch on each call. It holds new User objects made
            // only from entries in PublicMembersModels whose IsMember is true, so toggling
            // IsMember on a copy leaves the public members list unchanged.
            _publicEditorsCopyModels.Clear();
            foreach (User user in PublicMembersModels.Where(x => x.IsMember == true))
            {
                // Each copy starts with IsMember false. It is switched on only when the binder's
                // PublicEditors contain a user with the same ID, so a checked copy means "is a
                // public editor".
                User userModel = new User
                {
                    ID = user.ID,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    Email = user.Email,
                    PhoneNumberOffice = user.PhoneNumberOffice,
                    PhoneNumberMobile = user.PhoneNumberMobile,
                    IsExternalEmployee = user.IsExternalEmployee,
                    IsMember = false,
                };

                // With no binder or no editors list, every copy stays unchecked.
                if (BinderModel?.PublicEditors != null)
                {
                    foreach (Database.Models.User userPE in BinderModel?.PublicEditors)
                    {
                        // The match is by ID rather than by reference, because PublicEditors holds
                        // database users while the copies are UI models.
                        if (userPE.ID == userModel.ID)
                        {
                            userModel.IsMember = true;
                            break;
                        }
                    }
                }

                _publicEditorsCopyModels.Add(userModel);
                // The notification is raised after each copy is added, so bindings see the list
                // grow one entry at a time.
                this.OnPropertyChanged(nameof(this.PublicEditorsModels));
            }
        }

        /// <summary>
        /// Defines <see cref="AddPublicEditorToBinderCommandExecute"/> add public editor to binder command execute.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        private void AddPublicEditorToBinderCommandExecute(object obj)
        {
            // The command parameter is the row's item. Any argument that is not a User yields
            // null, and then nothing changes.
            this.SelectedPublicEditorModel = obj as User;
            if (this.SelectedPublicEditorModel != null)
            {
                // Only the flag is set. The copy stays in the list, so adding an editor is an
                // in-place toggle of IsMember rather than an insertion.
                this.SelectedPublicEditorModel.IsMember = true;

                this.OnPropertyChanged(nameof(this.PublicEditorsModels));
            }
        }

        /// <summary>
        /// Defines <see cref="DeletePublicEditorFromBinderCommandExecute"/> delete public editor from binder command execute.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        private void DeletePublicEditorFromBinderCommandExecute(object obj)
        {
            this.SelectedPublicEditorModel = obj as User;
            if (this.SelectedPublicEditorModel != null)
            {
                // This is the reverse of the add command: the entry stays listed and is only
                // unchecked.
                this.SelectedPublicEditorModel.IsMember = false;

                this.OnPropertyChanged(nameof(this.PublicEditorsModels));
            }
        }

        /// <summary>
        /// Defines <see cref="InitializeCurrentTeamsFromUser"/> initialize current teams from user.
        /// </summary>
        private void InitializeCurrentTeamsFromUser()
        {
            // Both flags are reset first. A user with no usable teams therefore ends with both set
            // to false.
            UserIsOnlyInOneTeam = false;
            UserIsInMOreThanOneTeam = false;

            _userCurrentTeams.Clear();

            // When there is no logged user or the user has no teams, the list stays empty,
            // BinderModel.UserCurrentTeam is left as it was, and no change notification is raised.
            if (CurrentLoggedUser?.Teams?.Count > 0)
            {
                foreach (var userTeam in CurrentLoggedUser.Teams)
                {
                    // Virtual and disabled teams are never offered as a choice.
                    if (userTeam.IsVirtual || !userTeam.IsEnabled)
                    {
                        continue;
                    }

                    // ID and Description feed the team selector. Value carries a TeamItem copy of
                    // the team, which is what gets assigned to the binder.
                    EnumEnumerationMember itemDB = new EnumEnumerationMember();
                    itemDB.ID = userTeam.ID;
                    itemDB.Description = userTeam.Name;
                    itemDB.Value = new TeamItem
                    {
                        ID = userTeam.ID,
                        Description = userTeam.Description,
                        Name = userTeam.Name,
                        Members = userTeam.Members,
                        VacationConfirmators = userTeam.VacationConfirmators,
                        SicknessConfirmators = userTeam.SicknessConfirmators,
                        DocumantationFolderPath = userTeam.DocumantationFolderPath,
                    };

                    _userCurrentTeams.Add(itemDB);
                }

                if (_userCurrentTeams?.Count > 0)
                {
                    this.BinderModel.UserCurrentTeam = (TeamItem)_userCurrentTeams[0]?.Value;
                }

                // Example: three teams with one disabled leave two usable teams, so
                // UserIsInMOreThanOneTeam becomes true and UserIsOnlyInOneTeam stays false.
                if (_userCurrentTeams?.Count == 1)
                {
                    UserIsOnlyInOneTeam = true;
                }
                else if (_userCurrentTeams?.Count > 1)
                {
                    UserIsInMOreThanOneTeam = true;
                }

                // The first usable team is the fallback default. The primary team below replaces
                // it only if it is among the usable teams. If every team was filtered out, no
                // team is set.
                this.BinderModel.UserCurrentTeam = (TeamItem)_userCurrentTeams.FirstOrDefault()?.Value;

                if (CurrentLoggedUser.PrimaryTeam != null)
                {
                    // The primary team is matched by ID among the usable teams. Example: usable
                    // teams with IDs 4 and 7 and a primary team with ID 7 select team 7. If the
                    // primary team has ID 9 but is disabled, team 4 stays selected.
                    TeamItem primaryTeam = (TeamItem)_userCurrentTeams.FirstOrDefault(x => x.ID == CurrentLoggedUser.PrimaryTeam.ID)?.Value;
                    if (primaryTeam != null)
                        this.BinderModel.UserCurrentTeam = primaryTeam;
                }

                this.OnPropertyChanged(nameof(this.UserCurrentTeams));
            }
        }

        /// <summary>
        /// Defines <see cref="InitializeBinderColorTypes"/> initialize binder color types.
        /// </summary>
        private void InitializeBinderColorTypes()
        {
            _binderColorTypes?.Clear();
            // The collection is replaced by a new instance, so the property change below is what
            // lets bindings see the new list.
            _binderColorTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(Database.Enums.ColorProjectType)));
            // SkyBlue is the default colour. This cast throws if SkyBlue is missing from the values
            // returned by the helper.
            this.BinderModel.ColorProjectType = (Database.Enums.ColorProjectType)_binderColorTypes.FirstOrDefault(x => (Database.Enums.ColorProjectType)x.Value == Database.Enums.ColorProjectType.SkyBlue)?.Value;
            this.OnPropertyChanged(nameof(this.BinderColorTypes));
        }

        /// <summary>
        /// Defines <see cref="InitializeBinderTypes"/> initialize binder types.
        /// </summary>
        private void InitializeBinderTypes()
        {
            _binderTypes?.Clear();
            _binderTypes = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(Database.Enums.ProjectType)));
            // Public is the default project type for a newly initialised binder.
            this.BinderModel.ProjectType = (Database.Enums.ProjectType)_binderTypes.FirstOrDefault(x => (Database.Enums.ProjectType)x.Value == Database.Enums.ProjectType.Public)?.Value;
            this.OnPropertyChanged(nameof(this.BinderTypes));
        }

        /// <summary>
        /// Defines <see cref="InitializeBinderTypesWithNull"/> initialize binder types with null.
        /// </summary>
        private void InitializeBinderTypesWithNull()
        {
            _binderTypesWithNull?.Clear();
            _binderTypesWithNull = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(ProjectType), true));
            // The filter selection is reset to null each time this list is rebuilt.
            this.BinderTypeFilter = null;
            this.OnPropertyChanged(nameof(this.BinderTypesWithNull));
        }

        /// <summary>
        /// Defines <see cref="AddBinderBookingCommandExecute"/> add binder booking command execute.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        private void AddBinderBookingCommandExecute(object obj)
        {
            // A fresh model replaces any binder that was being edited. It must exist before the
            // team step, which writes its UserCurrentTeam.
            BinderModel = new ProjectModel();

            UserCanSetBinderTeam = true;
            // The team has to be chosen before the member seeding below, because
            // AddMembersFromTeamToBinderModel reads UserCurrentTeam and only logs an error when it
            // is null.
            InitializeCurrentTeamsFromUser();

            BinderModel.IsArchived = false;
            // The year comes from the local clock at the moment of creation.
            BinderModel.Year = DateTime.Now.Year;
            BinderModel.UserCurrentTeam = this.BinderModel.UserCurrentTeam;
            BinderModel.ColorProjectType = Database.Enums.ColorProjectType.SkyBlue;
            // This overrides the Public default set by InitializeBinderTypes with the
            // enum's zero value.
            BinderModel.ProjectType = default(ProjectType);

            if (BinderModel.Owners == null)
                BinderModel.Owners = new Collection<Database.Models.User>();
            // The creating user always becomes an owner of the new project.
            BinderModel.Owners.Add(this.CurrentLoggedUser);

            BinderModel.TeamChanged -= BinderModel_TeamChanged;
            // The handler is removed before it is added, so it is attached to this model exactly
            // once.
            BinderModel.TeamChanged += BinderModel_TeamChanged;

            if (BinderModel.PrivateMembers == null)
                BinderModel.PrivateMembers = new Collection<Database.Models.User>();
            // The current user goes in first, and the selected team's members are then merged into
            // the same list. The public list below follows the same pattern.
            BinderModel.PrivateMembers.Add(this.CurrentLoggedUser);
            this.AddMembersFromTeamToBinderModel(BinderModel, true);

            if (BinderModel.PublicMembers == null)
                BinderModel.PublicMembers = new Collection<Database.Models.User>();
            BinderModel.PublicMembers.Add(this.CurrentLoggedUser);
            this.AddMembersFromTeamToBinderModel(BinderModel, false);

            // The add flag must be set before a team change can occur, because
            // BinderModel_TeamChanged only reseeds members while it is true.
            IsAddBinderButtonSelected = true;
            IsEditBinderButtonSelected = false;

            // These rebuilds run in a fixed order. InitializePupbliEditorsModels reads
            // PublicMembersModels, so it has to run after InitializePublicMembersModels.
            this.InitializeOwnerModels();
            this.InitializeBinderModels();
            this.InitializePrivateMembersModels();
            this.InitializePrivateEditorsModels();
            this.InitializePublicMembersModels();
            this.InitializePupbliEditorsModels();
            this.InitializeProjectSupportModels();
        }

        /// <summary>
        /// Defines <see cref="BinderModel_TeamChanged"/> binder model team changed.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="TeamItem"/>.</param>
        private void BinderModel_TeamChanged(object sender, TeamItem e)
        {
            // In edit mode a team change leaves the member lists alone. Only a binder being
            // created gets the new team's members.
            if (IsAddBinderButtonSelected)
            {
                // Members already in the lists, including those taken from the previously selected
                // team, are not removed. The current user is added again, and the new team's
                // members are merged in.
                BinderModel.PrivateMembers.Add(this.CurrentLoggedUser);
                this.AddMembersFromTeamToBinderModel(BinderModel, true);

                BinderModel.PublicMembers.Add(this.CurrentLoggedUser);
                this.AddMembersFromTeamToBinderModel(BinderModel, false);

                this.InitializePrivateMembersModels();
                this.InitializePrivateEditorsModels();
                this.InitializePublicMembersModels();
                this.InitializePupbliEditorsModels();
            }
        }

        /// <summary>
        /// Defines <see cref="AddMembersFromTeamToBinderModel"/> add members from team to binder model.
        /// </summary>
        /// <param name="binderModel">The binderModel<see cref="BinderModel"/>.</param>
        /// <param name="privateMembers">The privateMembers<see cref="bool"/>.</param>
        private void AddMembersFromTeamToBinderModel(ProjectModel binderModel, bool privateMembers)
        {
            // With no team selected, the member lists are left unchanged and only an error is
            // logged.
            if (binderModel.UserCurrentTeam == null)
            {
                this._log.Error($"User curren team is null", true);
            }
            else
            {
                // The team is reloaded from the database by ID, so its stored member list is used
                // rather than the TeamItem copy held by the binder.
                Database.Models.Team team = _manageDatabase.GetTeam(binderModel.UserCurrentTeam.ID);
                if (privateMembers)
                {
                    // The list is cleared and refilled instead of replaced, so the model keeps the
                    // same collection instance. The Contains check skips any user already added.
                    var jointPrivateMembers = team.Members.Union(binderModel.PrivateMembers).Distinct();
                    binderModel.PrivateMembers.Clear();

                    foreach (var privateMember in jointPrivateMembers)
                    {
                        if (!binderModel.PrivateMembers.Contains(privateMember))
                        {
                            binderModel.PrivateMembers.Add(privateMember);
                        }
                    }
                }
                else
                {
                    // The same merge is applied to the public member list.
                    var jointPublicMembers = team.Members.Union(binderModel.PublicMembers).Distinct();
                    binderModel.PublicMembers.Clear();
                    foreach (var publicMember in jointPublicMembers)
                    {
                        if (!binderModel.PublicMembers.Contains(publicMember))
                        {
                            binderModel.PublicMembers.Add(publicMember);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defines <see cref="DeleteBinderCommandExecute"/> delete binder command execute.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        private void DeleteBinderCommandExecute(object obj)
        {
            var model = (ProjectModel)obj;
            var messageDialog = new QuestionDialogViewModel(LanguageTranslator.Instance["Binder.BindersBinders.Delete"], String.Format(LanguageTranslator.Instance["Binder.BindersBinders.DoYouReallyWantToDeleteTheProject"], model.Name));
            // The dialog result is a nullable bool. Closing the dialog without an answer counts as
            // no, and the method returns before anything is changed.
            if (!this._dialogService.ShowCustomDialog<QuestionDialog>(this, messageDialog).GetValueOrDefault())
            {
                return;
            }

            try
            {
                long binderDirectoryIDtoDelete;

                // Each distinct private or public member other than the current user receives one
                // ProjectDeleted alarm. Owners who appear in neither member list receive none.
                var team = model.PrivateMembers.Union(model.PublicMembers).Distinct();
                foreach (var teamMember in team)
                {
                    if (teamMember.ID != CurrentLoggedUser.ID)
                    {
                        _manageAlarm.SendAlarmToUser(CurrentLoggedUser, teamMember, AlarmEventType.ProjectDeleted, typeof(ProjectsProjectsUC), typeof(CommandPanelProjectVM), "User " + CurrentLoggedUser.FirstName + " " + CurrentLoggedUser.LastName + " deleted the project: " + model.Name);
                    }
                }

                // The ID is kept so that dependent records and the folder name can still be
                // resolved after the project row is gone.
                binderDirectoryIDtoDelete = model.ID;
                // The call blocks until the delete completes. If it fails, control jumps to the
                // catch below, so no dependent records are removed and the folder is kept.
                _manageDatabase.DeleteProjectAsync(model.ID).Wait();

                // Tasks, sprints, versions, reports, requests and histories each point to one
                // project, so they are matched directly on its ID.
                var tasks = _manageDatabase.GetTasksAsync(false).Result.Where(x => x.ProjectId == binderDirectoryIDtoDelete).ToList();
                // Each delete has its own try, so one failing record is logged and the remaining
                // records are still processed. The same pattern repeats for every record kind
                // below.
                if (tasks != null && tasks.Count > 0)
                {
                    foreach (var task in tasks)
                    {
                        try
                        {
                            _manageDatabase.DeleteTaskAsync(task.ID).Wait();
                        }
                        catch
                        {
                            _log.Error(String.Format("Can not delete the project task: {0})", task?.ID), false);
                        }
                    }
                }

                var sprints = _manageDatabase.GetProjectSprintsAsync(false).Result.Where(x => x.ProjectId == binderDirectoryIDtoDelete).ToList();
                if (sprints != null && sprints.Count > 0)
                {
                    foreach (var sprint in sprints)
                    {
                        try
                        {
                            _manageDatabase.DeleteProjectSprintAsync(sprint.ID).Wait();
                        }
                        catch
                        {
                            _log.Error(String.Format("Can not delete the project sprint: {0})", sprint?.ID), false);
                        }
                    }
                }

                var versions = _manageDatabase.GetProjectVersionsAsync(false).Result.Where(x => x.ProjectId == binderDirectoryIDtoDelete).ToList();
                if (versions != null && versions.Count > 0)
                {
                    foreach (var version in versions)
                    {
                        try
                        {
                            _manageDatabase.DeleteProjectVersionAsync(version.ID).Wait();
                        }
                        catch
                        {
                            _log.Error(String.Format("Can not delete the project version: {0})", version?.ID), false);
                        }
                    }
                }

                var reports = _manageDatabase.GetProjectReportsAsync(false).Result.Where(x => x.CurrentProjectId == binderDirectoryIDtoDelete).ToList();
                if (reports != null && reports.Count > 0)
                {
                    foreach (var report in reports)
                    {
                        try
                        {
                            _manageDatabase.DeleteProjectReportAsync(report.ID).Wait();
                        }
                        catch
                        {
                            _log.Error(String.Format("Can not delete the project report: {0})", report?.ID), false);
                        }
                    }
                }

                // Requests are matched through their Project reference. Requests with no project
                // are not selected.
                var requests = _manageDatabase.GetProjectRequestsAsync(false).Result.Where(x => x.Project?.ID == binderDirectoryIDtoDelete).ToList();
                if (requests != null && requests.Count > 0)
                {
                    foreach (var request in requests)
                    {
                        try
                        {
                            _manageDatabase.DeleteProjectRequestAsync(request.ID).Wait();
                        }
                        catch
                        {
                            _log.Error(String.Format("Can not delete the project request: {0})", request?.ID), false);
                        }
                    }
                }

                var histories = _manageDatabase.GetProjectHistorysAsync(false).Result.Where(x => x.CurrentProjectId == binderDirectoryIDtoDelete).ToList();
                if (histories != null && histories.Count > 0)
                {
                    foreach (var history in histories)
                    {
                        try
                        {
                            _manageDatabase.DeleteProjectHistoryAsync(history.ID).Wait();
                        }
                        catch
                        {
                            _log.Error(String.Format("Can not delete the project history: {0})", history?.ID), false);
                        }
                    }
                }

                // The logo path of the in-memory list item is cleared before the list is rebuilt
                // from the database.
                if (this.ProjectModels.FirstOrDefault(x => x.ID == model.ID) != null)
                {
                    this.ProjectModels.FirstOrDefault(x => x.ID == model.ID).AbsolutePathToLogo = string.Empty;
                }

                InitializeProjectModels();

                _log.Info(LanguageProjectTranslator.Instance["Projects.ProjectsProjects.TheProjectWasDeleted"], true);

                // The folder path is built from the projects main directory and the folder name
                // for the saved ID.
                var pathToProject = _applicationAgent.PathToProjectsMainDirectoryName("");
                var projectFolderName = _applicationAgent.ProjectFolderName(binderDirectoryIDtoDelete);
                var pathToProjectDirectory = System.IO.Path.Combine(pathToProject, projectFolderName);
                // If the folder is missing or cannot be removed, the exception reaches the catch
                // below and the not-deleted message is logged, although the database deletions
                // above have already run.
                System.IO.Directory.Delete(pathToProjectDirectory, recursive: true);
            }
            catch (Exception e)
            {
                _log.Error(string.Concat(LanguageProjectTranslator.Instance["Projects.ProjectsProjects.TheProjectWasNotDeleted"], e.Message), true);
            }
            finally
            {
                // Any cursor override is cleared whether the deletion succeeded or failed.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Defines <see cref="EditBinderCommandExecute"/> edit binder command execute.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        private void EditBinderCommandExecute(object obj)
        {
            var model = (ProjectModel)obj;

            // The list item itself becomes the binder being edited, so changes are made directly
            // on the object shown in the list.
            BinderModel = model;

            // The binder's team is looked up by ID among the user's usable teams. When it is
            // found, the selector's own TeamItem instance is assigned, so the selector can show it
            // as selected.
            var userTeam = (TeamItem)this.UserCurrentTeams.FirstOrDefault(x => x.ID == (BinderModel?.UserCurrentTeam?.ID))?.Value;
            if (userTeam != null)
            {
                UserCanSetBinderTeam = true;
                BinderModel.UserCurrentTeam = userTeam;
            }
            else
            {
                // A user outside the binder's team cannot change the team. The binder keeps its
                // current team, and a warning is shown.
                UserCanSetBinderTeam = false;
                this.BinderModel.UserCurrentTeam = this.BinderModel.UserCurrentTeam;

                this._log.Warning(LanguageBinderTranslator.Instance["Binders.BindersBinders.YouAreNotInTeamCanNotChangeTheTeamOfTheBinder"], true);
            }

            // Switching the flags to edit mode stops BinderModel_TeamChanged from reseeding
            // members for this binder.
            IsAddBinderButtonSelected = false;
            IsEditBinderButtonSelected = true;
            this.InitializeOwnerModels();
            this.InitializeBinderModels();
            this.InitializePrivateMembersModels();
            this.InitializePrivateEditorsModels();
            this.InitializePublicMembersModels();
            this.InitializePupbliEditorsModels();
            this.InitializeProjectSupportModels();
        }

        /// <summary>
        /// Defines <see cref="GoToButtonExecute"/> go to button execute.
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/>.</param>
        private void GoToButtonExecute(object obj)
        {
            var model = (ProjectModel)obj;

            // A null IsPublicBinder is treated as private. Owners skip the membership check in
            // every case.
            if ((model.IsPublicBinder == false || model.IsPublicBinder == null) && !model.Owners.Contains(CurrentLoggedUser))
            {
                // Inside this branch IsPublicBinder is false or null, so false is always passed.
                // Access is then granted only to private members or owners.
                if (!UserIsMemberOrOwnerOfTheBinder(model.IsPublicBinder ?? false, model))
                {
                    this._log.Error(LanguageTranslator.Instance["Project.ProjectsMyProjects.YouAreNotMemberOfTheProjectCanNotSeeTheContent"], true);
                    return;
                }
            }

            this._log.Info("Allows to see content of the project", true);

            // The wait cursor is set here. This method does not clear it, so it stays in place
            // through the navigation.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            // The parameter must be stored before NavigateToRegion, so the project view can read
            // which project to open.
            _navigationManager.NavigationParameter = new MyProjectsParameter
            {
                ProjectID = model.ID,
                IsPublicProject = model.IsPublicBinder,
                ProjectGUID = model.GUID,
                NaviagtionParameterType = Common.Navigation.NavigationParameters.Enums.NaviagtionParameterType.FromInformationRegion,
            };

            _navigationManager.NavigateToRegion(Common.Enums.RegionName.InformationPanelRegion, typeof(ProjectsMyProjectsUC), this._commandPanelProjectVM);
        }

        /// <summary>
        /// Defines <see cref="ProjectsProjectsUC"/> user is member or owner of the binder.
        /// </summary>
        /// <param name="isPublicBinder">The isPublicBinder<see cref="bool"/>.</param>
        /// <param name="projectModel">The projectModel<see cref="ProjectModel"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool UserIsMemberOrOwnerOfTheBinder(bool isPublicBinder, ProjectModel projectModel)
        {
            // For a public project, an owner, a public member or a private member qualifies. For a
            // private project, only an owner or a private member qualifies. Example: a user listed
            // only in PublicMembers of a private project gets false.
            if (isPublicBinder)
            {
                if (projectModel.Owners.Contains(CurrentLoggedUser) == true)
                {
                    return true;
                }
                if (projectModel.PublicMembers.Contains(CurrentLoggedUser) == true)
                {
                    return true;
                }
                if (projectModel.PrivateMembers.Contains(CurrentLoggedUser) == true)
                {
                    return true;
                }

                return false;
            }
            else
            {
                if (projectModel.PrivateMembers.Contains(CurrentLoggedUser) == true || projectModel.Owners.Contains(CurrentLoggedUser))
                {
                    return true;
                }

                return false;
            }
        }

        #endregion
    }
}
