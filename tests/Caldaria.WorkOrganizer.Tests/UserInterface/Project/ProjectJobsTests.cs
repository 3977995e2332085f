using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.Common.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.Common.ProjectInterface;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.Data;
using Caldaria.WorkOrganizer.Tests.UserInterface.Binder;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Project
{
    /// <summary>
    /// The project jobs through the database client the business layer hands them to, on a SQLite
    /// file, with the values the project view models pass. Each step runs on a new client, as each
    /// view reads the database anew.
    /// </summary>
    public class ProjectJobsTests : IDisposable
    {
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void AProjectIsCreatedEditedAndClosedWithItsTeamAndResponsibles()
        {
            long ownerId = _databases.AddUser("owner");
            long memberId = _databases.AddUser("member");
            long teamId;
            long projectId;

            // MapAddBinder of ProjectsProjectsVM: the team, the creator as owner, the members.
            using (IDatabaseClient client = _databases.NewClient())
            {
                teamId = client.AddTeam(new Team { Name = "Development" });
                var owner = client.GetUserAsync(ownerId).Result;
                var project = new CommonLayout.Database.Models.Project { Name = "Website", Index = "P1", GUID = Guid.NewGuid(), CreatedBy = owner, Team = client.GetTeam(teamId), ProjectType = ProjectType.Private, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now, Year = DateTime.Now.Year };
                project.Owners.Add(owner);
                project.PrivateMembers.Add(owner);
                project.PrivateMembers.Add(client.GetUserAsync(memberId).Result);
                projectId = client.AddProjectAsync(project).Result;
            }

            // Editing makes the member a responsible too; closing archives the project.
            using (IDatabaseClient client = _databases.NewClient())
            {
                var project = client.GetProjectAsync(projectId).Result;
                Assert.Equal(teamId, project.TeamId);
                Assert.Equal(new[] { ownerId }, project.Owners.Select(user => user.ID));
                project.Owners.Add(project.PrivateMembers.Single(user => user.ID == memberId));
                project.IsArchived = true;
                Assert.True(client.UpdateProjectAsync(project).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var project = client.GetProjectAsync(projectId).Result;
                Assert.True(project.IsArchived);
                Assert.Equal(new[] { memberId, ownerId }, project.Owners.Select(user => user.ID).OrderByDescending(id => id == memberId));
            }
        }

        [Fact]
        public void MyProjectsKeepATaskWithItsRelationCommentAcceptanceCriterionAndHistory()
        {
            long userId = _databases.AddUser("developer");
            long projectId = AddProject("Website", userId);
            long taskId;
            long relatedTaskId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                var user = client.GetUserAsync(userId).Result;
                var project = client.GetProjectAsync(projectId).Result;
                taskId = client.AddTaskAsync(new Taask { Name = "Login page", Index = "1", Project = project, CreatedBy = user, CreatedDate = DateTime.Now }).Result;
                relatedTaskId = client.AddTaskAsync(new Taask { Name = "Session store", Index = "2", Project = project, CreatedBy = user, CreatedDate = DateTime.Now }).Result;
                var task = client.GetTaskAsync(taskId).Result;
                var relatedTask = client.GetTaskAsync(relatedTaskId).Result;

                // SaveTaskRelationCommandExecute stores the relation once from each side.
                Guid guid = Guid.NewGuid();
                client.AddTaskRelationAsync(new TaskRelation { RelationTask = relatedTask, TaskRelationType = TaskRelationType.Blocks, Description = "needs the store", CurrentTaskId = taskId, GUID = guid }).Wait();
                client.AddTaskRelationAsync(new TaskRelation { RelationTask = task, TaskRelationType = TaskRelationType.Blocks, Description = "needs the store", CurrentTaskId = relatedTaskId, GUID = guid }).Wait();
                client.AddTaskCommentAsync(new TaskComment { Who = user, What = "Started", When = DateTime.Now, Project = project, CurrentTask = task }).Wait();
                client.AddTaskAcceptanceCriteriaAsync(new TaskAcceptanceCriteria { AcceptanceCriteria = "A wrong password is refused", CurrentTask = task }).Wait();
                client.AddTaskHistoryAsync(new TaskHistory { Who = user, What = "The task was created", When = DateTime.Now, CurrentTask = task }).Wait();
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var task = client.GetTaskAsync(taskId).Result;
                Assert.Equal(relatedTaskId, Assert.Single(task.TaskRelations).RelationTask.ID);
                Assert.Equal(taskId, Assert.Single(client.GetTaskAsync(relatedTaskId).Result.TaskRelations).RelationTask.ID);
                Assert.Equal("Started", Assert.Single(task.Comments).What);
                Assert.Equal("A wrong password is refused", Assert.Single(task.AcceptanceCriterias).AcceptanceCriteria);
                Assert.Equal(userId, Assert.Single(task.History).Who.ID);
                Assert.Equal(2, client.GetProjectAsync(projectId).Result.Tasks.Count);
            }
        }

        [Fact]
        public void ATaskPlannedIntoASprintAndAVersionAppearsInThePlanningReport()
        {
            long userId = _databases.AddUser("developer");
            long projectId = AddProject("Website", userId);
            long sprintId;
            long versionId;
            long taskId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                var project = client.GetProjectAsync(projectId).Result;
                sprintId = client.AddProjectSprintAsync(new ProjectSprint { SprintName = "Sprint 1", StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(14), DurationInDays = 14, IsCurrenSprint = true, Project = project }).Result;
                versionId = client.AddProjectVersionAsync(new ProjectVersion { VersionName = "1.0", Description = "First release", Project = project, IsActive = true }).Result;
                var task = new Taask { Name = "Login page", Index = "1", Project = project, TaskIsPlanned = true, Effort = 8, CreatedDate = DateTime.Now };
                task.Sprints.Add(client.GetProjectSprintAsync(sprintId).Result);
                task.Versions.Add(client.GetProjectVersionAsync(versionId).Result);
                taskId = client.AddTaskAsync(task).Result;
            }

            // The planning report (ProjectsMyProjectsVM.Stats) counts the sprint's planned tasks.
            using (IDatabaseClient client = _databases.NewClient())
            {
                var sprint = client.GetProjectSprintAsync(sprintId).Result;
                Assert.Equal(taskId, Assert.Single(sprint.BelongsToTasks).ID);
                Assert.Equal(taskId, Assert.Single(client.GetProjectVersionAsync(versionId).Result.BelongsToTasks).ID);
                client.AddProjectReportAsync(new ProjectReport { Name = "Sprint 1", Sprint = sprint, CreatedDate = DateTime.Now, CurrentProjectId = projectId, CountOfPlannedTasks = sprint.BelongsToTasks.Count(task => task.TaskIsPlanned), EffortOfTasks = sprint.BelongsToTasks.Sum(task => task.Effort) }).Wait();
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var report = Assert.Single(client.GetProjectReportsAsync().Result);
                Assert.Equal(1, report.CountOfPlannedTasks);
                Assert.Equal(8, report.EffortOfTasks);
                Assert.Equal(projectId, report.CurrentProjectId);
            }
        }

        [Fact]
        public void ASupportTaskCarriesTheLabelOfItsProjectForTheHelpDesk()
        {
            long userId = _databases.AddUser("support");
            long projectId = AddProject("Website", userId);
            long taskId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                var project = client.GetProjectAsync(projectId).Result;
                long labelId = client.AddSupportLabelAsync(new SupportLabel { Name = "Login", Description = "Login problems", Responsible = client.GetUserAsync(userId).Result, Project = project }).Result;
                taskId = client.AddTaskAsync(new Taask { Name = "Cannot log in", Project = project, SupportLabel = client.GetSupportLabelAsync(labelId).Result, SupportTaskComesFromoSupportDesk = true, SupportTaskIsVisibleForSupportDesk = true, CreatedDate = DateTime.Now }).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var task = client.GetTaskAsync(taskId).Result;
                Assert.Equal("Login", task.SupportLabel.Name);
                Assert.Equal(userId, task.SupportLabel.Responsible.ID);
                Assert.True(task.SupportTaskIsVisibleForSupportDesk);
            }
        }

        [Fact]
        public void AProjectRequestIsGrantedOrRefusedByTheResponsible()
        {
            long ownerId = _databases.AddUser("owner");
            long requesterId = _databases.AddUser("requester");
            long otherId = _databases.AddUser("other");
            long projectId = AddProject("Website", ownerId);
            Guid granted = AskForAccess(projectId, requesterId, ownerId);
            Guid refused = AskForAccess(projectId, otherId, ownerId);

            using (IDatabaseClient client = _databases.NewClient())
            {
                foreach (var request in client.GetProjectRequestsAsync().Result)
                {
                    DecisionType decision = request.GUID == granted ? DecisionType.Accepted : DecisionType.Declined;
                    request.ProjectResponsibles.Single(responsible => responsible.User.ID == ownerId).DecisionType = decision;
                    request.DecisionType = decision;
                    Assert.True(client.UpdateProjectRequestAsync(request).Result);
                }
                var project = client.GetProjectAsync(projectId).Result;
                project.PrivateMembers.Add(client.GetUserAsync(requesterId).Result);
                Assert.True(client.UpdateProjectAsync(project).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                var requests = client.GetProjectRequestsAsync().Result;
                Assert.All(requests.Where(request => request.GUID == granted), request => Assert.Equal(DecisionType.Accepted, request.DecisionType));
                Assert.All(requests.Where(request => request.GUID == refused), request => Assert.Equal(DecisionType.Declined, request.DecisionType));
                var members = client.GetProjectAsync(projectId).Result.PrivateMembers.Select(user => user.ID).ToList();
                Assert.Contains(requesterId, members);
                Assert.DoesNotContain(otherId, members);
            }
        }

        [Fact]
        public void TheProjectSettingsKeepTheCacheAndDownloadPathsOnTheUser()
        {
            long userId = _databases.AddUser("developer");

            // SaveCommandExecute of ProjectSettingsVM.
            UserSettings userSettings = UserSettingsSteps.SaveAndReadAgain(_databases, userId, settings =>
            {
                settings.ProjectCachePath = "/tmp/projects/cache";
                settings.ProjectDownloadPath = "/tmp/projects/download";
            });

            Assert.Equal("/tmp/projects/cache", userSettings.ProjectCachePath);
            Assert.Equal("/tmp/projects/download", userSettings.ProjectDownloadPath);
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


        private long AddProject(string name, long ownerId)
        {
            using (IDatabaseClient client = _databases.NewClient())
            {
                var project = new CommonLayout.Database.Models.Project { Name = name, ProjectType = ProjectType.Private, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now };
                project.Owners.Add(client.GetUserAsync(ownerId).Result);
                project.PrivateMembers.Add(client.GetUserAsync(ownerId).Result);
                return client.AddProjectAsync(project).Result;
            }
        }

        /// <summary>
        /// The request to join a project as ProjectsMyProjectsVM stores it: the requester's
        /// original and one copy for the responsible, sharing one GUID.
        /// </summary>
        private Guid AskForAccess(long projectId, long requesterId, long ownerId)
        {
            Guid guid = Guid.NewGuid();

            using (IDatabaseClient client = _databases.NewClient())
            {
                var project = client.GetProjectAsync(projectId).Result;
                var requester = client.GetUserAsync(requesterId).Result;
                var owner = client.GetUserAsync(ownerId).Result;

                foreach (bool isCopy in new[] { true, false })
                {
                    var request = new ProjectRequest
                    {
                        DecisionType = DecisionType.NotDecidedYet, IsCopy = isCopy, GUID = guid, RequestedBy = requester, UpdatedDate = DateTime.Now,
                        Project = project, PermissionType = PermissionType.Read, CopiedForUser = isCopy ? owner : null,
                        BelongsToUsers = new List<User> { owner, requester },
                        ProjectResponsibles = new List<ProjectResponsible> { new ProjectResponsible { User = owner, DecisionType = DecisionType.NotDecidedYet } }
                    };
                    Assert.NotEqual(0, client.AddProjectRequestAsync(request).Result);
                }
            }

            return guid;
        }
    }
}
