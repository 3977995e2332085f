using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.Common.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.Common.ProjectInterface;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Binder;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectRequestModel;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectSprint;
using Caldaria.WorkOrganizer.UserInterface.Models.SupportLabel;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using Xunit;
using UserModel = Caldaria.WorkOrganizer.UserInterface.Models.User;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Project
{
    /// <summary>
    /// The project jobs on the program's start, through the one IManageDatabase that the project
    /// view models share, with the values they pass; the view models that load without WPF run
    /// themselves.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class ProjectJobsTests : IDisposable
    {
        private readonly SettingsScreens _screens = new SettingsScreens();

        private IManageDatabase Manager => _screens.ManageDatabase;

        public void Dispose() => _screens.Dispose();

        [Fact]
        public void AProjectIsCreatedEditedAndDeletedWithItsTeamOwnersAndMembers()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User member = Manager.GetUserAsync(_screens.AddUser("member")).Result;
            long teamId = Manager.AddTeam(new Team { Name = "Development" });

            // MapAddBinder of ProjectsProjectsVM: the team, the creator as owner, the members.
            var project = new CommonLayout.Database.Models.Project { Name = "Website", Index = "P1", GUID = Guid.NewGuid(), CreatedBy = owner, Team = Manager.GetTeam(teamId), ProjectType = ProjectType.Private, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now, Year = DateTime.Now.Year };
            project.Owners.Add(owner);
            project.PrivateMembers.Add(owner);
            project.PrivateMembers.Add(member);
            long projectId = Manager.AddProjectAsync(project).Result;

            // MapUpdateBinder: the member becomes an owner too, and the project is archived.
            project = Manager.GetProjectAsync(projectId).Result;
            project.Owners.Add(member);
            project.IsArchived = true;
            Assert.True(Manager.UpdateProjectAsync(project).Result);

            project = Manager.GetProjectAsync(projectId, true).Result;
            Assert.Equal(teamId, project.TeamId);
            Assert.True(project.IsArchived);
            Assert.Equal(new[] { owner.ID, member.ID }.OrderBy(id => id), project.Owners.Select(user => user.ID).OrderBy(id => id));

            // DeleteBinderCommandExecute.
            Manager.DeleteProjectAsync(projectId).Wait();
            Assert.DoesNotContain(projectId, Manager.GetProjectsAsync(true).Result.Select(stored => stored.ID));
        }

        [Fact]
        public void ChoosingATeamInTheTeamTreeKeepsOnlyItsProjects()
        {
            long userId = _screens.AddUser("planner");
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            long rootId = Manager.GetTeams().First().ID;
            foreach (string name in new[] { "Development", "Sales" })
            {
                long teamId = Manager.AddTeam(new Team { Name = name, Parent = Manager.GetTeam(rootId), IsEnabled = true, CreatedDate = DateTime.Now });
                Manager.AddProjectAsync(new CommonLayout.Database.Models.Project { Name = name + " project", Team = Manager.GetTeam(teamId), GUID = Guid.NewGuid(), ProjectType = ProjectType.Private, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now }).Wait();
            }
            object projects = _screens.Create("InformationPanels.InformationPanelProject.ProjectsProjectsVM");
            IEnumerable<string> Shown() => SettingsScreens.Get<IEnumerable<WorkOrganizer.UserInterface.Models.Project.ProjectModel>>(projects, "ProjectModels").Select(project => project.Name);
            // The view reads the user's teams, which it binds, before it is loaded.
            SettingsScreens.Get<object>(projects, "UserCurrentTeams");
            object tree = _screens.LoadTeamTree(projects, typeof(ProjectsProjectsUC));
            Assert.Equal(2, Shown().Count());

            // The check box of the tree's item template, handed on to its TeamItem as the view does.
            var root = (WorkOrganizer.UserInterface.Models.Team.TeamItem)Assert.Single((System.Collections.IList)tree.GetType().GetProperty("Items").GetValue(tree));
            object checkBox = SettingsScreens.StandIn("System.Windows.Controls.CheckBox");
            checkBox.GetType().GetProperty("IsChecked").SetValue(checkBox, true);
            SettingsScreens.Raise(root.TeamItems.Single(team => team.Name == "Development"), "SelectedItemChanged", checkBox);

            Assert.Equal(new[] { "Development project" }, Shown());
        }

        [Fact]
        public void MyProjectsKeepATaskWithItsAcceptanceCriterionAndHistoryAndPostAndDeleteItsComment()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", user);

            // AddNewTaskToDatabase of ProjectsMyProjectsVM: a new task starts open.
            long taskId = Manager.AddTaskAsync(new Taask { Name = "Login page", Index = "1", Project = project, CreatedBy = user, LastUpdatedBy = user, StateType = TaskStateType.Open, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now }).Result;
            Taask task = Manager.GetTaskAsync(taskId).Result;
            // OnAddNewDocumentCommentCommandExecute, with the members-only toggle on.
            long commentId = Manager.AddTaskCommentAsync(new TaskComment { Who = user, What = "Started", When = DateTime.Now, Project = project, CurrentTask = task, OnlyProjectMembersCanSee = true }).Result;
            Manager.AddTaskAcceptanceCriteriaAsync(new TaskAcceptanceCriteria { AcceptanceCriteria = "A wrong password is refused", CurrentTask = Manager.GetTaskAsync(taskId, false).Result }).Wait();
            Manager.AddTaskHistoryAsync(new TaskHistory { Who = user, What = "The task was created", When = DateTime.Now, CurrentTask = task }).Wait();

            task = Manager.GetTaskAsync(taskId, true).Result;
            Assert.Equal(TaskStateType.Open, task.StateType);
            TaskComment comment = Assert.Single(Manager.GetTaskCommentsAsync(true).Result.Where(stored => stored.CurrentTask.ID == taskId));
            Assert.Equal(commentId, comment.ID);
            Assert.Equal("Started", comment.What);
            Assert.True(comment.OnlyProjectMembersCanSee);
            Assert.Equal("A wrong password is refused", Assert.Single(Manager.GetTaskAcceptanceCriteriasAsync(true).Result.Where(criterion => criterion.CurrentTask.ID == taskId)).AcceptanceCriteria);
            Assert.Equal(user.ID, Assert.Single(Manager.GetTaskHistorysAsync(true).Result.Where(history => history.CurrentTask.ID == taskId)).Who.ID);

            // OnDeleteDocumentCommentCommandExecute; OnRefreshDocumentCommentsCommandExecute reads the task again.
            Manager.DeleteTaskCommentAsync(commentId).Wait();
            Assert.Empty(Manager.GetTaskAsync(taskId, true).Result.Comments);
        }

        [Fact]
        public void ARelationBetweenTwoTasksIsAddedFromBothSidesAndRemoved()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", user);
            long taskId = Manager.AddTaskAsync(new Taask { Name = "Login page", Project = project, CreatedBy = user, CreatedDate = DateTime.Now }).Result;
            long relatedTaskId = Manager.AddTaskAsync(new Taask { Name = "Session store", Project = project, CreatedBy = user, CreatedDate = DateTime.Now }).Result;
            // The task is open, as CurrentTaskModel's is, so the stored relation knows its task.
            Manager.GetTaskAsync(taskId, false).Wait();

            // SaveVersionCommandExecute of the relations: the relation and its mirror share a GUID.
            Guid guid = Guid.NewGuid();
            Taask relatedTask = Manager.GetTaskAsync(relatedTaskId, false).Result;
            var relation = new TaskRelation { RelationTask = relatedTask, TaskRelationType = TaskRelationType.Blocks, Description = "needs the store", CurrentTaskId = taskId, GUID = guid };
            long relationId = Manager.AddTaskRelationAsync(relation).Result;
            Manager.AddTaskRelationAsync(new TaskRelation { RelationTask = relation.CurrentTask, TaskRelationType = TaskRelationType.Blocks, Description = "needs the store", CurrentTaskId = relatedTaskId, GUID = guid }).Wait();

            Assert.Equal(relatedTaskId, Assert.Single(Manager.GetTaskAsync(taskId, true).Result.TaskRelations).RelationTask.ID);
            Assert.Equal(taskId, Assert.Single(Manager.GetTaskAsync(relatedTaskId, true).Result.TaskRelations).RelationTask.ID);

            // DeleteVersionCommandExecute of the relations: the mirror is found through the GUID.
            TaskRelation stored = Manager.GetTaskRelationAsync(relationId, false).Result;
            TaskRelation mirror = stored.RelationTask.TaskRelations.Single(x => x.GUID == stored.GUID);
            Manager.DeleteTaskRelationAsync(relationId).Wait();
            Manager.DeleteTaskRelationAsync(mirror.ID).Wait();

            Assert.Empty(Manager.GetTaskAsync(taskId, true).Result.TaskRelations);
            Assert.Empty(Manager.GetTaskAsync(relatedTaskId, true).Result.TaskRelations);
        }

        [Fact]
        public void ATaskPlannedIntoASprintAndAVersionAppearsInThePlanningReport()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", user);
            long sprintId = Manager.AddProjectSprintAsync(new ProjectSprint { SprintName = "Sprint 1", StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(14), DurationInDays = 14, IsCurrenSprint = true, Project = project }).Result;
            long versionId = Manager.AddProjectVersionAsync(new ProjectVersion { VersionName = "1.0", Description = "First release", Project = project, IsActive = true }).Result;
            var task = new Taask { Name = "Login page", Project = project, TaskIsPlanned = true, Effort = 8, CreatedDate = DateTime.Now };
            task.Sprints.Add(Manager.GetProjectSprintAsync(sprintId).Result);
            task.Versions.Add(Manager.GetProjectVersionAsync(versionId).Result);
            long taskId = Manager.AddTaskAsync(task).Result;

            // SaveRaportOfSelectedSprintCommandExecute of ProjectsMyProjectsVM.
            ProjectSprint sprint = Manager.GetProjectSprintAsync(sprintId, true).Result;
            Assert.Equal(taskId, Assert.Single(sprint.BelongsToTasks).ID);
            Assert.Equal(taskId, Assert.Single(Manager.GetProjectVersionAsync(versionId, true).Result.BelongsToTasks).ID);
            Manager.AddProjectReportAsync(new ProjectReport { Name = "Sprint 1", Sprint = sprint, CreatedBy = user, CreatedDate = DateTime.Now, CurrentProject = project, CurrentProjectId = project.ID, CountOfPlannedTasks = sprint.BelongsToTasks.Count(planned => planned.TaskIsPlanned), EffortOfTasks = sprint.BelongsToTasks.Sum(planned => planned.Effort) }).Wait();

            ProjectReport report = Assert.Single(Manager.GetProjectReportsAsync(true).Result);
            Assert.Equal(1, report.CountOfPlannedTasks);
            Assert.Equal(8, report.EffortOfTasks);
            Assert.Equal(project.ID, report.CurrentProjectId);
        }

        [Fact]
        public void ASupportTaskCarriesTheLabelOfItsProjectForTheHelpDesk()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("support")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", user);

            // SaveVersionCommandExecute of ProjectsProjectsVM stores the label on its project.
            long labelId = Manager.AddSupportLabelAsync(new SupportLabel { Name = "Login", Description = "Login problems", Responsible = user, Project = Manager.GetProjectAsync(project.ID, false).Result }).Result;
            long taskId = Manager.AddTaskAsync(new Taask { Name = "Cannot log in", Project = project, MainType = TaskMainType.Support, SupportLabel = Manager.GetSupportLabelAsync(labelId, false).Result, SupportTaskComesFromoSupportDesk = true, SupportTaskIsVisibleForSupportDesk = true, CreatedDate = DateTime.Now }).Result;

            Taask task = Manager.GetTaskAsync(taskId, true).Result;
            Assert.Equal("Login", task.SupportLabel.Name);
            Assert.Equal(user.ID, task.SupportLabel.Responsible.ID);
            Assert.Contains(labelId, Manager.GetProjectAsync(project.ID, true).Result.SupportLabels.Select(label => label.ID));
        }

        [Fact]
        public void TheResponsibleAcceptsOneProjectRequestDeclinesAnotherAndDeletesIt()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User requester = Manager.GetUserAsync(_screens.AddUser("requester")).Result;
            User other = Manager.GetUserAsync(_screens.AddUser("other")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner);
            Guid granted = AskForAccess(project, requester, owner);
            Guid refused = AskForAccess(project, other, owner);

            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)owner.ID);
            object requestsToMe = _screens.Create("InformationPanels.InformationPanelProject.ProjectsRequestsToMeVM", new TestDouble<IManageAlarm>().Object);
            SettingsScreens.Run(requestsToMe, "ViewLoaded", new object[] { null });
            var models = SettingsScreens.Get<ObservableCollection<ProjectRequestModel>>(requestsToMe, "ProjectRequestModels");
            Assert.Equal(2, models.Count);

            SettingsScreens.Run(requestsToMe, "Decide", models.Single(model => model.GUID == granted), DecisionType.Accepted);
            SettingsScreens.Run(requestsToMe, "Decide", models.Single(model => model.GUID == refused), DecisionType.Declined);

            IList<ProjectRequest> requests = Manager.GetProjectRequestsAsync(true).Result;
            Assert.All(requests.Where(request => request.GUID == granted), request => Assert.Equal(DecisionType.Accepted, request.DecisionType));
            Assert.All(requests.Where(request => request.GUID == refused), request => Assert.Equal(DecisionType.Declined, request.DecisionType));
            List<long> members = Manager.GetProjectAsync(project.ID, true).Result.PrivateMembers.Select(user => user.ID).ToList();
            Assert.Contains(requester.ID, members);
            Assert.DoesNotContain(other.ID, members);

            SettingsScreens.Run(requestsToMe, "DeleteCommandExecute", models.Single(model => model.GUID == refused));
            Assert.Equal(granted, Assert.Single(models).GUID);
            Assert.DoesNotContain(Manager.GetProjectRequestsAsync(true).Result, request => request.GUID == refused && request.IsCopy);
        }

        [Fact]
        public void TheOwnerAddsASprintToAProjectAndDeletesIt()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner);
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)owner.ID);
            object sprints = _screens.Create("InformationPanels.InformationPanelProject.ProjectSprintsVM");
            SettingsScreens.Run(sprints, "ViewLoaded", new object[] { null });

            SettingsScreens.Set(sprints, "SelectedProject", Assert.Single(SettingsScreens.Get<IList<CommonLayout.Database.Models.Project>>(sprints, "Projects")));
            var sprint = SettingsScreens.Get<ProjectSprintModel>(sprints, "CurrentSprintModel");
            sprint.SprintName = "Sprint 1";
            sprint.DurationInDays = 14;
            sprint.IsCurrenSprint = true;
            SettingsScreens.Run(sprints, "SaveSprintCommandExecute");

            ProjectSprint stored = Assert.Single(Manager.GetProjectSprintsAsync(true).Result);
            Assert.Equal(project.ID, stored.ProjectId);
            Assert.Equal(DateTime.Today.AddDays(14), stored.EndDate);
            Assert.True(stored.IsCurrenSprint);

            SettingsScreens.Set(sprints, "CurrentSprintModel", Assert.Single(SettingsScreens.Get<ObservableCollection<ProjectSprintModel>>(sprints, "SprintModels")));
            SettingsScreens.Run(sprints, "DeleteSprintCommandExecute");
            Assert.Empty(Manager.GetProjectSprintsAsync(true).Result);
        }

        [Fact]
        public void TheProjectSettingsKeepTheCacheAndDownloadPathsOnTheUser()
        {
            long userId = _screens.AddUser("developer");

            // SaveCommandExecute of ProjectSettingsVM.
            User user = Manager.GetUserAsync(userId, false).Result;
            UserSettings settings = user.GetUserSettings();
            settings.ProjectCachePath = "/tmp/projects/cache";
            settings.ProjectDownloadPath = "/tmp/projects/download";
            Assert.True(user.SetUserSettings(settings));
            Assert.True(Manager.UpdateUser(user));

            settings = Manager.GetUserAsync(userId, true).Result.GetUserSettings();
            Assert.Equal("/tmp/projects/cache", settings.ProjectCachePath);
            Assert.Equal("/tmp/projects/download", settings.ProjectDownloadPath);
        }

        [Fact]
        public void TheBinderMenuPluginShowsItsMenuFromAProject()
        {
            Type pluginType = typeof(global::BinderMenu.BinderMenu).Assembly.GetTypes().First(type => typeof(IShowAdditionalMenuInProject).IsAssignableFrom(type) && type.IsClass);
            var plugin = (IShowAdditionalMenuInProject)Activator.CreateInstance(pluginType);
            var log = new RecordingLog();
            plugin.Log = log;
            plugin.CurrentLoggedUser = new PluginUser { UserID = 7, Login = "developer", Teams = new List<IPluginTeam>() };
            plugin.DataFromProjectAsJson = "ProjectID:3;";

            plugin.ShowMenu();

            Assert.True(Assert.Single(log.Infos).Item2);
        }

        [Fact]
        public void TwoTopLevelTasksShowInTheTaskTreeAndOneIsEditedAndDeleted()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            AddProject("Website", owner);
            object view = SettingsScreens.View(typeof(ProjectsMyProjectsUC));
            object myProjects = ShowMyProjects(owner, view);

            foreach (TaskMainType mainType in new[] { TaskMainType.Task, TaskMainType.Check })
            {
                SettingsScreens.Get<ICommand>(myProjects, "AddNewTaskCommand").Execute(null);
                var added = SettingsScreens.Get<TaskModel>(myProjects, "CurrentTaskModel");
                added.Name = mainType.ToString();
                added.MainType = mainType;
                SettingsScreens.Get<ICommand>(myProjects, "SaveDocumentCommand").Execute(null);
            }
            IList tree = Items(view, "TreeViewDocuments");
            Assert.Equal(new[] { "Check", "Task" }, tree.Cast<TaskModel>().Select(task => task.Name).OrderBy(name => name));

            long checkId = tree.Cast<TaskModel>().Single(task => task.Name == "Check").ID;
            SettingsScreens.Get<ICommand>(myProjects, "EditDocumentCommand").Execute(tree.Cast<TaskModel>().Single(task => task.ID == checkId));
            SettingsScreens.Get<TaskModel>(myProjects, "CurrentTaskModel").Name = "Release check";
            SettingsScreens.Get<ICommand>(myProjects, "SaveDocumentCommand").Execute(null);
            Assert.Equal("Release check", Manager.GetTaskAsync(checkId, true).Result.Name);

            SettingsScreens.Get<ICommand>(myProjects, "DeleteDocumentItemCommand").Execute(tree.Cast<TaskModel>().Single(task => task.ID == checkId));
            Assert.Equal("Task", Assert.Single(tree.Cast<TaskModel>()).Name);
            Assert.True(SpinWait.SpinUntil(() => Manager.GetTasksAsync(true).Result.Select(task => task.Name).SequenceEqual(new[] { "Task" }), 5000));
        }

        [Fact]
        public void AUserFollowsAndLeavesAPublicProject()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User member = Manager.GetUserAsync(_screens.AddUser("member")).Result;
            long projectId = AddProject("Website", owner, ProjectType.Public, member).ID;
            object projects = ShowProjects(member);
            ProjectModel website = SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId);

            SettingsScreens.Get<ICommand>(projects, "UserFollowsOrUnfollowsBinderCommand").Execute(website);
            Assert.Equal(new[] { member.ID }, Manager.GetProjectAsync(projectId, true).Result.PublicFollowers.Select(user => user.ID));

            SettingsScreens.Get<ICommand>(projects, "AddOrRemoveUserFromBinderCommand").Execute(website);
            Assert.Equal(new[] { owner.ID }, Manager.GetProjectAsync(projectId, true).Result.PublicMembers.Select(user => user.ID));
        }

        [Fact]
        public void TheOwnerAddsAPrivateMemberToAPrivateProject()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User member = Manager.GetUserAsync(_screens.AddUser("member")).Result;
            long projectId = AddProject("Website", owner).ID;
            object projects = ShowProjects(owner);

            SettingsScreens.Get<ICommand>(projects, "EditBinderCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId));
            SettingsScreens.Get<ObservableCollection<UserModel>>(projects, "PrivateMembersModels").Single(user => user.ID == member.ID).IsMember = true;
            SettingsScreens.Get<ICommand>(projects, "SaveBinderCommand").Execute(null);

            Assert.Equal(new[] { owner.ID, member.ID }.OrderBy(id => id), Manager.GetProjectAsync(projectId, true).Result.PrivateMembers.Select(user => user.ID).OrderBy(id => id));
        }

        [Fact]
        public void ATaskMovedInASprintKeepsItsPlaceWhenTheProjectIsShownAgain()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner);
            ProjectSprint sprint = Manager.GetProjectSprintAsync(Manager.AddProjectSprintAsync(new ProjectSprint { SprintName = "Sprint 1", StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(14), IsCurrenSprint = true, Project = project }).Result).Result;
            foreach (string name in new[] { "Login", "Logout" })
            {
                var task = new Taask { Name = name, Project = project, MainType = TaskMainType.Task, IsActive = true, PriorityOrdinalPLanning = name.Length, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now };
                task.Sprints.Add(sprint);
                Manager.AddTaskAsync(task).Wait();
            }

            object planning = ShowMyProjects(owner, SettingsScreens.View(typeof(ProjectPlanningUC)));
            SettingsScreens.Get<ICommand>(planning, "SelectCurrentProjectSprintPlanningCommand").Execute(null);
            var sprintTasks = SettingsScreens.Get<ObservableCollection<TaskModel>>(planning, "CurrentSprintTaskItemModels");
            Assert.Equal(new[] { "Login", "Logout" }, sprintTasks.Select(task => task.Name));
            SettingsScreens.Get<ICommand>(planning, "UpPlanningTaksItemCommand").Execute(sprintTasks.Single(task => task.Name == "Logout"));

            object shownAgain = ShowMyProjects(owner, SettingsScreens.View(typeof(ProjectPlanningUC)));
            SettingsScreens.Get<ICommand>(shownAgain, "SelectCurrentProjectSprintPlanningCommand").Execute(null);
            Assert.Equal(new[] { "Logout", "Login" }, SettingsScreens.Get<ObservableCollection<TaskModel>>(shownAgain, "CurrentSprintTaskItemModels").Select(task => task.Name));
            Assert.Equal(new[] { "Logout", "Login" }, Manager.GetTasksAsync(true).Result.OrderBy(task => task.PriorityOrdinalPLanning).Select(task => task.Name));
        }

        [Fact]
        public void DeletingASupportLabelRemovesItAndLeavesTheDocumentVersions()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            long projectId = AddProject("Website", owner).ID;
            long labelId = Manager.AddSupportLabelAsync(new SupportLabel { Name = "Login", Responsible = owner, Project = Manager.GetProjectAsync(projectId, false).Result }).Result;
            long versionId = Manager.AddVersionAsync(new Verssion { VersionName = "1.0" }).Result;
            object projects = ShowProjects(owner);

            SettingsScreens.Get<ICommand>(projects, "EditBinderCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId));
            SettingsScreens.Get<ICommand>(projects, "DeleteVersionCommand").Execute(Assert.Single(SettingsScreens.Get<ObservableCollection<SupportLabelModel>>(projects, "SupportLabelModels")));

            Assert.DoesNotContain(labelId, Manager.GetSupportLabelAsync(true).Result.Select(label => label.ID));
            Assert.Contains(versionId, Manager.GetVersionAsync(true).Result.Select(version => version.ID));
        }

        /// <summary>
        /// The user signs in: the application agent answers his ID, the shared lock and the
        /// folders as App answers them.
        /// </summary>
        private void SignIn(User user)
        {
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)user.ID).Answer("get_CommonLock", arguments => _screens)
                .Answer("PathToBindersMainDirectoryName", arguments => Environment.CurrentDirectory).Answer("PathToProjectsMainDirectoryName", arguments => Environment.CurrentDirectory)
                .Answer("ProjectFolderName", arguments => "Project" + arguments[0]);
        }

        /// <summary>
        /// The user's projects as the view of the type given shows them, a question answered yes.
        /// </summary>
        private object ShowMyProjects(User user, object view)
        {
            SignIn(user);
            var dialogs = new TestDouble<MvvmDialogs.IDialogService>().Answer("ShowCustomDialog", arguments => (bool?)true);
            object myProjects = _screens.Create("InformationPanels.InformationPanelProject.ProjectsMyProjectsVM", dialogs.Object);
            SettingsScreens.Get<ICommand>(myProjects, "ViewLoadedCommand").Execute(view);
            return myProjects;
        }

        /// <summary>
        /// The projects view; its team picker and editors' list read their lists before the view
        /// is loaded, as the bindings do.
        /// </summary>
        private object ShowProjects(User user)
        {
            SignIn(user);
            object projects = _screens.Create("InformationPanels.InformationPanelProject.ProjectsProjectsVM");
            SettingsScreens.Get<object>(projects, "UserCurrentTeams");
            SettingsScreens.Get<object>(projects, "PublicEditorsModels");
            SettingsScreens.Get<ICommand>(projects, "ViewLoadedCommand").Execute(SettingsScreens.View(typeof(ProjectsProjectsUC)));
            return projects;
        }

        private static IList Items(object view, string element)
        {
            object control = view.GetType().GetField(element, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            return (IList)control.GetType().GetProperty("Items").GetValue(control);
        }

        /// <summary>
        /// A project of the company's first team, the owner and the other users given its members
        /// of the project's type.
        /// </summary>
        private CommonLayout.Database.Models.Project AddProject(string name, User owner, ProjectType projectType = ProjectType.Private, params User[] members)
        {
            var project = new CommonLayout.Database.Models.Project { Name = name, ProjectType = projectType, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now, Team = Manager.GetTeams().First() };
            project.Owners.Add(owner);
            foreach (User member in new[] { owner }.Concat(members))
            {
                (projectType == ProjectType.Public ? project.PublicMembers : project.PrivateMembers).Add(member);
            }
            return Manager.GetProjectAsync(Manager.AddProjectAsync(project).Result, false).Result;
        }

        /// <summary>
        /// The request to join a private project as AddOrRemoveUserFromBinderCommandExecute of
        /// ProjectsProjectsVM stores it: a copy for the owner, then the requester's original, with
        /// one GUID.
        /// </summary>
        private Guid AskForAccess(CommonLayout.Database.Models.Project project, User requester, User owner)
        {
            Guid guid = Guid.NewGuid();
            foreach (bool isCopy in new[] { true, false })
            {
                var request = new ProjectRequest
                {
                    DecisionType = DecisionType.Unknown, IsCopy = isCopy, GUID = guid, RequestedBy = requester, UpdatedDate = DateTime.Now,
                    Project = project, PermissionType = PermissionType.Read, IsPublicProject = false, CopiedForUser = isCopy ? owner : null,
                    BelongsToUsers = new List<User> { owner, requester },
                    ProjectResponsibles = new List<ProjectResponsible> { new ProjectResponsible { User = owner, DecisionType = DecisionType.Unknown } }
                };
                Assert.NotEqual(0, Manager.AddProjectRequestAsync(request).Result);
            }

            return guid;
        }
    }
}
