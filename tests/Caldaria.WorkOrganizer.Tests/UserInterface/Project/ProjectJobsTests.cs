/*
 * Runs the project screens' jobs end to end against a live database: each test seeds rows through
 * Manager, signs a user in by teaching the application agent double its answers, builds a view
 * model by name through _screens, and then runs its commands by name or sets its bound properties.
 * Everything a test touches (the manager, the agent, the Logged messages and the working
 * directory) comes from one SettingsScreens made per test instance. Within a test, SignIn comes
 * before Create, and ViewLoadedCommand comes before any other command. Changes that another user
 * makes meanwhile go through a second client from NewClient.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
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
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectRequestModel;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectSprint;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectVersion;
using Caldaria.WorkOrganizer.UserInterface.Models.SupportLabel;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using Caldaria.WorkOrganizer.UserInterface.Models.TaskRelation;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using Xunit;
using UserModel = Caldaria.WorkOrganizer.UserInterface.Models.User;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Project
{
    /// <summary>
    /// The project jobs on the program's start, each run through the view models that its views
    /// bind, made as the container makes them; what a job starts from is written through
    /// IManageDatabase, and its result is read back there or from the view model.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public class ProjectJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new ProjectJobsTests for each test and disposes it after, so each test
        /// gets its own SettingsScreens and starts from the state it makes.
        /// </summary>
        private readonly SettingsScreens _screens = new SettingsScreens();

        /// <summary>
        /// The dialogs of the project screens: each question is answered yes.
        /// </summary>
        private readonly TestDouble<MvvmDialogs.IDialogService> _dialogs = new TestDouble<MvvmDialogs.IDialogService>().Answer("ShowCustomDialog", arguments => (bool?)true);

        /// <summary>
        /// Tests seed through this manager before a view model exists and read it back after a
        /// command, so the assertions see the stored rows and not the view model's copies.
        /// </summary>
        private IManageDatabase Manager => _screens.ManageDatabase;

        /// <summary>
        /// xUnit calls this once per test instance, releasing what the screens hold before the next
        /// test builds its own.
        /// </summary>
        public void Dispose() => _screens.Dispose();

        /// <summary>
        /// The owner's team has no parent at first; the saved project must still carry that team's
        /// ID, with the owner as its only owner and as a private member beside the ticked member.
        /// </summary>
        [Fact]
        public void AProjectIsCreatedWithItsTeamOwnerAndMembersAndDeleted()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User member = Manager.GetUserAsync(_screens.AddUser("member")).Result;
            // The team is enabled and lists the owner; a later test shows that a disabled team
            // alone makes saving a new project log that a team name is required.
            var team = new Team { Name = "Development", IsEnabled = true, CreatedDate = DateTime.Now };
            team.Members.Add(owner);
            // teamId is kept so the stored project can be checked against this team rather than
            // the first team that GetTeams returns.
            long teamId = Manager.AddTeam(team);
            object projects = ShowProjects(owner);

            // Running the add command fills BinderModel with a new form; the lines after it fill
            // that form and SaveBinderCommand stores it.
            SettingsScreens.Get<ICommand>(projects, "AddBinderBookingCommand").Execute(null);
            var model = SettingsScreens.Get<ProjectModel>(projects, "BinderModel");
            model.Name = "Website";
            model.Index = "P1";
            model.ProjectType = ProjectType.Private;
            // Setting IsMember on the member's entry does what ticking the list does; Single fails
            // the test if the member is listed twice or not at all.
            SettingsScreens.Get<ObservableCollection<UserModel>>(projects, "PrivateMembersModels").Single(user => user.ID == member.ID).IsMember = true;
            SettingsScreens.Get<ICommand>(projects, "SaveBinderCommand").Execute(null);

            // Assert.Single both checks that exactly one project was stored and returns it for the
            // checks that follow.
            CommonLayout.Database.Models.Project project = Assert.Single(Manager.GetProjectsAsync(true).Result);
            Assert.Equal(("Website", "P1", teamId), (project.Name, project.Index, project.TeamId));
            // The owner was never ticked but is the only owner; the private members are compared
            // after ordering both sides by ID, so the stored order does not matter.
            Assert.Equal(new[] { owner.ID }, project.Owners.Select(user => user.ID));
            Assert.Equal(new[] { owner.ID, member.ID }.OrderBy(id => id), project.PrivateMembers.Select(user => user.ID).OrderBy(id => id));

            // The delete command gets the one project model shown in ProjectModels; any custom
            // dialog it shows is answered yes by the double.
            SettingsScreens.Get<ICommand>(projects, "DeleteBinderCommand").Execute(Assert.Single(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels")));
            Assert.Empty(Manager.GetProjectsAsync(true).Result);

            // The team goes under the root team, so the team tree holds it and the project can be
            // edited. The owner then takes off the project a member who left it meanwhile: the
            // update fails and is reported so.
            team.Parent = Manager.GetTeams().First();
            // The assertion stops the test here if the move under the root team was refused.
            Assert.True(Manager.UpdateTeam(team));
            // A new view model is made so that it loads the team as it is now stored, inside the
            // tree.
            projects = ShowProjects(owner);
            SettingsScreens.Get<ICommand>(projects, "AddBinderBookingCommand").Execute(null);
            SettingsScreens.Get<ProjectModel>(projects, "BinderModel").Name = "Intranet";
            SettingsScreens.Get<ObservableCollection<UserModel>>(projects, "PrivateMembersModels").Single(user => user.ID == member.ID).IsMember = true;
            SettingsScreens.Get<ICommand>(projects, "SaveBinderCommand").Execute(null);
            ProjectModel intranet = Assert.Single(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels"));
            // The form now holds the project as read before the other client's change.
            SettingsScreens.Get<ICommand>(projects, "EditBinderCommand").Execute(intranet);
            // The second client removes the member while the first view model still holds him;
            // disposing it at the end of the block comes before the owner's save.
            using (var other = _screens.NewClient())
            {
                CommonLayout.Database.Models.Project left = other.GetProjectAsync(intranet.ID).Result;
                left.PrivateMembers.Remove(left.PrivateMembers.Single(user => user.ID == member.ID));
                Assert.True(other.UpdateProjectAsync(left).Result);
            }
            // Clearing here leaves the failing save's message as the only entry for Assert.Single
            // below.
            _screens.Logged.Clear();
            SettingsScreens.Get<ObservableCollection<UserModel>>(projects, "PrivateMembersModels").Single(user => user.ID == member.ID).IsMember = false;
            SettingsScreens.Get<ICommand>(projects, "SaveBinderCommand").Execute(null);
            // The exact single message shows that the save was refused rather than written over
            // the other client's change.
            Assert.Equal("Error: Binder was not updated", Assert.Single(_screens.Logged));
        }

        /// <summary>
        /// Two teams under the root each get one project; checking Development in the team tree
        /// must narrow the projects list from two to Development's one.
        /// </summary>
        [Fact]
        public void ChoosingATeamInTheTeamTreeKeepsOnlyItsProjects()
        {
            long userId = _screens.AddUser("planner");
            // Only the planner's ID is answered here; unlike SignIn, no lock or folder answers are
            // set up.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
            // Both new teams become children of this root, which is why the tree below has a
            // single top item.
            long rootId = Manager.GetTeams().First().ID;
            foreach (string name in new[] { "Development", "Sales" })
            {
                long teamId = Manager.AddTeam(new Team { Name = name, Parent = Manager.GetTeam(rootId), IsEnabled = true, CreatedDate = DateTime.Now });
                // Each project is named after its team plus " project", so the Development team's
                // project is "Development project", the name checked at the end.
                Manager.AddProjectAsync(new CommonLayout.Database.Models.Project { Name = name + " project", Team = Manager.GetTeam(teamId), GUID = Guid.NewGuid(), ProjectType = ProjectType.Private, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now }).Wait();
            }
            // Unlike ShowProjects, no dialog service is passed, and the view model is loaded
            // through the team tree rather than by ViewLoadedCommand.
            object projects = _screens.Create("InformationPanels.InformationPanelProject.ProjectsProjectsVM");
            // Shown reads ProjectModels each time it is called, so its second use sees the list as
            // it stands after the event.
            IEnumerable<string> Shown() => SettingsScreens.Get<IEnumerable<WorkOrganizer.UserInterface.Models.Project.ProjectModel>>(projects, "ProjectModels").Select(project => project.Name);
            // The view reads the user's teams, which it binds, before it is loaded.
            SettingsScreens.Get<object>(projects, "UserCurrentTeams");
            // Before any team is chosen, both projects are listed.
            object tree = _screens.LoadTeamTree(projects, typeof(ProjectsProjectsUC));
            Assert.Equal(2, Shown().Count());

            // The check box of the tree's item template, handed on to its TeamItem as the view does.
            var root = (WorkOrganizer.UserInterface.Models.Team.TeamItem)Assert.Single((System.Collections.IList)tree.GetType().GetProperty("Items").GetValue(tree));
            // IsChecked is set to true through reflection, so the event hands on a checked box
            // rather than an unchecked one.
            object checkBox = SettingsScreens.StandIn("System.Windows.Controls.CheckBox");
            checkBox.GetType().GetProperty("IsChecked").SetValue(checkBox, true);
            // Single fails if the root holds no team named Development or more than one.
            SettingsScreens.Raise(root.TeamItems.Single(team => team.Name == "Development"), "SelectedItemChanged", checkBox);

            // The exact array fails if the filter keeps the Sales project or lists Development's
            // twice.
            Assert.Equal(new[] { "Development project" }, Shown());
        }

        /// <summary>
        /// Adds an acceptance criterion, moves the open task to Question, builds its history and
        /// posts a member-only comment, then deletes the comment.
        /// </summary>
        [Fact]
        public void MyProjectsKeepATaskWithItsAcceptanceCriterionAndHistoryAndPostAndDeleteItsComment()
        {
            // Every command below acts on the task left open here; task gives the ID that the
            // database reads use.
            object myProjects = MyProjectsWithANewTaskOpen(out User user, out TaskModel task);

            // The criterion's add and save go through ExecuteWithItsListView, and its text is
            // typed into CurrentAcceptanceCriteriaModel between them.
            SettingsScreens.ExecuteWithItsListView(myProjects, "AddAcceptanceCriteriaCommand");
            SettingsScreens.Get<TaskAcceptanceCriteriaModel>(myProjects, "CurrentAcceptanceCriteriaModel").AcceptanceCriteriaName = "A wrong password is refused";
            SettingsScreens.ExecuteWithItsListView(myProjects, "SaveAcceptanceCriteriaCommand");
            // This takes no parameter and acts on the open task; the stored task is checked below
            // for TaskStateType.Question.
            SettingsScreens.Get<ICommand>(myProjects, "QuestionStateCommand").Execute(null);
            // It runs after the state change, so HistoryOfDocument already holds the Question
            // entry that the assertion looks for.
            SettingsScreens.Get<ICommand>(myProjects, "DocumentHistoryCommand").Execute(null);
            SettingsScreens.Set(myProjects, "CommentText", "Started");
            // The flag is set before the comment is added, and the stored comment must carry
            // OnlyProjectMembersCanSee as true.
            SettingsScreens.Get<ICommand>(myProjects, "OnlyProjectMembersCanSeeTheCommentCommand").Execute(null);
            SettingsScreens.Get<ICommand>(myProjects, "AddNewDocumentCommentCommand").Execute(null);

            // The task is read back from the database, so the checks see what the commands stored.
            Taask stored = Manager.GetTaskAsync(task.ID, true).Result;
            Assert.Equal(TaskStateType.Question, stored.StateType);
            Assert.Equal("A wrong password is refused", Assert.Single(stored.AcceptanceCriterias).AcceptanceCriteria);
            // Contains passes if any one history entry names the developer as Who and mentions
            // Question in What.
            Assert.Contains(stored.History, history => history.Who.ID == user.ID && history.What.Contains("Question"));
            Assert.Contains("Question", SettingsScreens.Get<string>(myProjects, "HistoryOfDocument"));
            // Exactly one comment was stored, with the text typed into CommentText.
            TaskComment comment = Assert.Single(stored.Comments);
            Assert.Equal(("Started", true), (comment.What, comment.OnlyProjectMembersCanSee));

            // The comments' grid shows the open task's comments.
            SettingsScreens.Get<ICommand>(myProjects, "DeleteDocumentCommentCommand").Execute(Assert.Single(SettingsScreens.Get<TaskModel>(myProjects, "CurrentTaskModel").Comments));
            // Reading the task again shows the deletion reached the database and not only the
            // grid.
            Assert.Empty(Manager.GetTaskAsync(task.ID, true).Result.Comments);
        }

        /// <summary>
        /// Each dropped file is stored as an attachment named without its extension: design.txt
        /// becomes design.
        /// </summary>
        [Fact]
        public void TwoFilesDroppedOntoTheAttachmentListOfAnOpenTaskAreBothStoredWithIt()
        {
            object myProjects = MyProjectsWithANewTaskOpen(out _, out TaskModel task);

            SettingsScreens.Drop(myProjects, "design.txt", "tests.txt");

            // The names are ordered before the comparison, so the order in which the two drops
            // were stored does not matter.
            Assert.Equal(new[] { "design", "tests" }, Manager.GetTaskAsync(task.ID, true).Result.Attachments.Select(attachment => attachment.Name).OrderBy(name => name));
        }

        /// <summary>
        /// The comment is stored straight in the database, so opening the task from the tree is the
        /// first time the view model meets it.
        /// </summary>
        [Fact]
        public void ATaskWithAStoredCommentOpenedAgainFromTheTreeLogsNoWarningAndShowsItsComment()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner);
            var task = new Taask { Name = "Login page", Project = project, MainType = TaskMainType.Task, IsActive = true, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now };
            // The comment names its author and project and joins the task before AddTaskAsync, so
            // both are stored in one call.
            task.Comments.Add(new TaskComment { What = "Started", Who = owner, Project = project });
            Manager.AddTaskAsync(task).Wait();

            // The project is shown, its task tree built from the database, and the task is opened with "Reload and open".
            object view = SettingsScreens.View(typeof(ProjectsMyProjectsUC));
            // The tree of the view built above lists the project's one task.
            object myProjects = ShowMyProjects(owner, view);
            // Single fails if the task tree shows no task or more than one.
            SettingsScreens.Execute(myProjects, "SelectedTreeViewItemClickedPreviewCommand", Assert.Single(Items(view, "TreeViewDocuments")));

            // No logged message may start with Warning, and the open task must show exactly the
            // stored comment.
            Assert.DoesNotContain(_screens.Logged, message => message.StartsWith("Warning"));
            Assert.Equal("Started", Assert.Single(SettingsScreens.Get<TaskModel>(myProjects, "CurrentTaskModel").Comments).What);
        }

        /// <summary>
        /// Saves a Blocks relation from one task to another, checks that both stored tasks list
        /// each other, then deletes it and waits for both sides to be empty.
        /// </summary>
        [Fact]
        public void ARelationBetweenTwoTasksIsAddedFromBothSidesAndRemoved()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            AddProject("Website", user);
            object view = SettingsScreens.View(typeof(ProjectsMyProjectsUC));
            object myProjects = ShowMyProjects(user, view);
            AddTask(myProjects, "Login page", TaskMainType.Task);
            AddTask(myProjects, "Session store", TaskMainType.Task);
            // Ordering by name makes tasks[0] Login page and tasks[1] Session store, whatever
            // order the tree holds them in.
            List<TaskModel> tasks = Items(view, "TreeViewDocuments").Cast<TaskModel>().OrderBy(task => task.Name).ToList();
            long taskId = tasks[0].ID, relatedTaskId = tasks[1].ID;
            // The first task is opened, and the relation commands below act on it.
            SettingsScreens.Get<ICommand>(myProjects, "SelectedTreeViewItemClickedCommand").Execute(tasks[0]);

            SettingsScreens.ExecuteWithItsListView(myProjects, "AddTaskRelationCommand");
            var relation = SettingsScreens.Get<TaskRelationModel>(myProjects, "CurrentTaskRelationModel");
            // RelationTaskId is a string in the model, so the related task's ID is written as
            // text.
            relation.RelationTaskId = relatedTaskId.ToString();
            relation.TaskRelationType = TaskRelationType.Blocks;
            relation.Description = "needs the store";
            SettingsScreens.ExecuteWithItsListView(myProjects, "SaveTaskRelationCommand");

            IEnumerable<long> Related(long id) => Manager.GetTaskAsync(id, true).Result.TaskRelations.Select(stored => stored.RelationTask.ID);
            // SpinUntil polls Related for up to 5000 ms and returns false on time-out, which fails
            // the assertion.
            Assert.True(SpinWait.SpinUntil(() => Related(relatedTaskId).SequenceEqual(new[] { taskId }), 5000));
            // Once the other side is seen, the opened task's side is checked once without waiting.
            Assert.Equal(new[] { relatedTaskId }, Related(taskId));

            // The delete gets the one model in SortedTaskRelationModels; the wait below needs both
            // sides empty within 5000 ms.
            SettingsScreens.Get<ICommand>(myProjects, "DeleteTaskRelationCommand").Execute(Assert.Single(SettingsScreens.Get<ObservableCollection<TaskRelationModel>>(myProjects, "SortedTaskRelationModels")));
            Assert.True(SpinWait.SpinUntil(() => !Related(taskId).Any() && !Related(relatedTaskId).Any(), 5000));
        }

        /// <summary>
        /// Plans a stored task into the current sprint, saves that sprint's report on the
        /// dashboard, and finds the report with the task's count and effort.
        /// </summary>
        [Fact]
        public void ATaskPlannedIntoTheCurrentSprintAppearsInTheSprintsReport()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner);
            // The sprint runs from today for 14 days and is flagged IsCurrenSprint, the flag
            // SelectCurrentProjectSprintPlanningCommand is expected to pick by below.
            Manager.AddProjectSprintAsync(new ProjectSprint { SprintName = "Sprint 1", StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(14), IsCurrenSprint = true, Project = project }).Wait();
            // The report's EffortOfTasks is checked as 8.0 for this one task of EffortType.XXL_8.
            long taskId = Manager.AddTaskAsync(new Taask { Name = "Login page", Project = project, MainType = TaskMainType.Task, IsActive = true, TaskIsPlanned = true, EffortType = EffortType.XXL_8, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now }).Result;

            // ShowMyProjects always creates ProjectsMyProjectsVM, so planning, dashboard and
            // reports are that one view model type, each loaded with its own view.
            object planningView = SettingsScreens.View(typeof(ProjectPlanningUC));
            object planning = ShowMyProjects(owner, planningView);
            SettingsScreens.Get<ICommand>(planning, "SelectCurrentProjectSprintPlanningCommand").Execute(null);
            // The tree's only item is the task to plan; the next command puts it into the sprint
            // chosen just above.
            SettingsScreens.Get<ICommand>(planning, "SelectedTreeViewItemClickedCommand").Execute(Assert.Single(Items(planningView, "TreeViewDocuments")));
            SettingsScreens.Get<ICommand>(planning, "AddTaskToPlanningToSelectedSprintCommand").Execute(null);
            // The stored task lists exactly one sprint, Sprint 1.
            Assert.Equal("Sprint 1", Assert.Single(Manager.GetTaskAsync(taskId, true).Result.Sprints).SprintName);

            object dashboard = ShowMyProjects(owner, SettingsScreens.View(typeof(ProjectDashboardUC)));
            SettingsScreens.Get<ICommand>(dashboard, "SelectCurrentProjectSprintPlanningCommand").Execute(null);
            // This property gives the name that SaveRaportOfSelectedSprintCommand stores the
            // report under.
            SettingsScreens.Set(dashboard, "RaportNameForSelectedSprint", "Sprint 1 report");
            SettingsScreens.Get<ICommand>(dashboard, "SaveRaportOfSelectedSprintCommand").Execute(null);
            // The report is polled for up to 5000 ms rather than read once.
            Assert.True(SpinWait.SpinUntil(() => Manager.GetProjectReportsAsync(true).Result.Count == 1, 5000));

            object reports = ShowMyProjects(owner, SettingsScreens.View(typeof(ProjectPlanningReportUC)));
            // FindRaportsCommand fills FoundRaportsFilter, which must hold only the report saved
            // above.
            SettingsScreens.Get<ICommand>(reports, "FindRaportsCommand").Execute(null);
            ProjectRaportModel report = Assert.Single(SettingsScreens.Get<ObservableCollection<ProjectRaportModel>>(reports, "FoundRaportsFilter"));
            // One planned task gives a CountOfPlannedTasks of 1.
            Assert.Equal(("Sprint 1 report", 1, 8.0), (report.Name, report.CountOfPlannedTasks, report.EffortOfTasks));
        }

        /// <summary>
        /// The owner enables support on a private project and adds a label with himself as
        /// responsible; the member's help desk task must then carry that label and responsible.
        /// </summary>
        [Fact]
        public void ASupportTaskCarriesTheLabelOfItsProjectForTheHelpDesk()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User member = Manager.GetUserAsync(_screens.AddUser("member")).Result;
            // The member is a private member of the project, so the help desk shown to him lists
            // it.
            long projectId = AddProject("Website", owner, ProjectType.Private, member).ID;
            // The owner enables the support of the project and gives it a label on the projects view.
            object projects = ShowProjects(owner);
            SettingsScreens.Get<ICommand>(projects, "EditBinderCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId));
            SettingsScreens.Get<ProjectModel>(projects, "BinderModel").SupportIsEnabled = true;
            SettingsScreens.ExecuteWithItsListView(projects, "AddSupportLabelCommand");
            var label = SettingsScreens.Get<SupportLabelModel>(projects, "CurrentSupportLabelModel");
            label.Name = "Login";
            // SupportResponsibleUsers holds enumeration entries whose Value is a User; the owner's
            // entry is picked by ID and its Value cast to set Responsible.
            label.Responsible = (User)SettingsScreens.Get<ObservableCollection<EnumEnumerationMember>>(projects, "SupportResponsibleUsers").Single(user => user.ID == owner.ID).Value;
            SettingsScreens.ExecuteWithItsListView(projects, "SaveSupportLabelCommand");
            // The project is saved after the label, so the support flag and the label are both in
            // place before the help desk reads them.
            SettingsScreens.Get<ICommand>(projects, "SaveBinderCommand").Execute(null);

            // The member chooses the team in the help desk's team tree, the project, and its label.
            object view = SettingsScreens.View(typeof(ProjectHelpDeskUC));
            object helpDesk = ShowMyProjects(member, view);
            // TreeViewTeams is read through reflection as a non-public field; its SelectedItem is
            // set to the tree's one team before the event is raised.
            object teamTree = view.GetType().GetField("TreeViewTeams", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            teamTree.GetType().GetProperty("SelectedItem").SetValue(teamTree, Assert.Single(Items(view, "TreeViewTeams")));
            // The handler gets the tree as its argument, as the view's event passes it.
            SettingsScreens.Raise(helpDesk, "TeamSelectedItemChanged", teamTree);
            SettingsScreens.Get<ICommand>(helpDesk, "SelectedProjectChangedCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(helpDesk, "ProjectModels").Single(model => model.ID == projectId));
            // Choosing the project's one support label is what gives the new task its label.
            SettingsScreens.Get<ICommand>(helpDesk, "SelectedSupportChangedCommand").Execute(Assert.Single(SettingsScreens.Get<ObservableCollection<SupportLabelModel>>(helpDesk, "HelpDeskSupportLabelModels")));
            // Only the name is typed into the help desk's task form before it is saved.
            SettingsScreens.Get<TaskModel>(helpDesk, "CurrentTaskModel").Name = "Cannot log in";
            SettingsScreens.Get<ICommand>(helpDesk, "SaveDocumentCommand").Execute(null);

            Taask task = Assert.Single(Manager.GetTasksAsync(true).Result);
            // The null-conditional reads make a missing label or responsible fail as a mismatch
            // rather than throw.
            Assert.Equal(("Cannot log in", "Login", owner.ID), (task.Name, task.SupportLabel?.Name, task.SupportLabel?.Responsible?.ID));
            // The stored task must also carry the flag marking it as made on the help desk.
            Assert.True(task.SupportTaskComesFromoSupportDesk);
        }

        /// <summary>
        /// Two users ask to join a private project; the owner accepts one, declines the other and
        /// deletes the declined request, and the accepted member then asks to edit.
        /// </summary>
        [Fact]
        public void TheResponsibleAcceptsOneProjectRequestDeclinesAnotherAndDeletesIt()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User requester = Manager.GetUserAsync(_screens.AddUser("requester")).Result;
            User other = Manager.GetUserAsync(_screens.AddUser("other")).Result;
            long projectId = AddProject("Website", owner).ID;
            // Each asks to join the private project on the projects view.
            foreach (User user in new[] { requester, other })
            {
                object projects = ShowProjects(user);
                // On a private project the user is not in, this command files a join request,
                // which the owner finds below.
                SettingsScreens.Get<ICommand>(projects, "AddOrRemoveUserFromBinderCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId));
            }

            SignIn(owner);
            // The view model gets an IManageAlarm double and is loaded without a view.
            object requestsToMe = _screens.Create("InformationPanels.InformationPanelProject.ProjectsRequestsToMeVM", new TestDouble<IManageAlarm>().Object);
            SettingsScreens.Get<ICommand>(requestsToMe, "ViewLoadedCommand").Execute(null);
            var models = SettingsScreens.Get<ObservableCollection<ProjectRequestModel>>(requestsToMe, "ProjectRequestModels");
            // The requests are told apart by RequestedBy starting with each user's first name;
            // their GUIDs are kept because the models list changes on delete.
            Guid granted = models.Single(model => model.RequestedBy.StartsWith(requester.FirstName)).GUID;
            Guid refused = models.Single(model => model.RequestedBy.StartsWith(other.FirstName)).GUID;

            // Accept and Decline each take the request model from the shown list.
            SettingsScreens.Get<ICommand>(requestsToMe, "AcceptCommand").Execute(models.Single(model => model.GUID == granted));
            SettingsScreens.Get<ICommand>(requestsToMe, "DeclineCommand").Execute(models.Single(model => model.GUID == refused));

            IList<ProjectRequest> requests = Manager.GetProjectRequestsAsync(true).Result;
            // Two stored rows share each GUID, and both must carry the decision.
            Assert.Equal(new[] { DecisionType.Accepted, DecisionType.Accepted }, requests.Where(request => request.GUID == granted).Select(request => request.DecisionType).ToArray());
            Assert.Equal(new[] { DecisionType.Declined, DecisionType.Declined }, requests.Where(request => request.GUID == refused).Select(request => request.DecisionType).ToArray());
            // Only the requester joins; the expected array lists the owner first, which matches
            // the ordered IDs because the owner was added first.
            Assert.Equal(new[] { owner.ID, requester.ID }, Manager.GetProjectAsync(projectId, true).Result.PrivateMembers.Select(user => user.ID).OrderBy(id => id));

            // After the delete the shown list keeps only the granted request.
            SettingsScreens.Get<ICommand>(requestsToMe, "DeleteCommand").Execute(models.Single(model => model.GUID == refused));
            Assert.Equal(granted, Assert.Single(models).GUID);
            // No stored row of the declined request is left with IsCopy set.
            Assert.DoesNotContain(Manager.GetProjectRequestsAsync(true).Result, request => request.GUID == refused && request.IsCopy);

            // The new member asks to edit in my projects: the owner's copy asks for editing too.
            object myProjects = ShowMyProjects(requester, SettingsScreens.View(typeof(ProjectsMyProjectsUC)));
            // The command gets the view model itself as its parameter; exactly two requested rows
            // must follow, both for PermissionType.Edit.
            SettingsScreens.Get<ICommand>(myProjects, "AddUserToEditorsCommand").Execute(myProjects);
            Assert.Equal(new[] { PermissionType.Edit, PermissionType.Edit }, Manager.GetProjectRequestsAsync(true).Result.Where(request => request.DecisionType == DecisionType.Requested).Select(request => request.PermissionType).ToArray());
        }

        /// <summary>
        /// Adds and deletes a sprint through the sprints view model, then checks that a version
        /// edit refused on save and cancelled leaves the list and the store as they were.
        /// </summary>
        [Fact]
        public void TheOwnerAddsASprintToAProjectAndDeletesIt()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner);
            SignIn(owner);
            object sprints = _screens.Create("InformationPanels.InformationPanelProject.ProjectSprintsVM");
            SettingsScreens.Get<ICommand>(sprints, "ViewLoadedCommand").Execute(null);

            // The sprint form is filled only after the project is chosen.
            SettingsScreens.Set(sprints, "SelectedProject", Assert.Single(SettingsScreens.Get<IList<CommonLayout.Database.Models.Project>>(sprints, "Projects")));
            var sprint = SettingsScreens.Get<ProjectSprintModel>(sprints, "CurrentSprintModel");
            sprint.SprintName = "Sprint 1";
            // The stored EndDate is checked as today plus these 14 days.
            sprint.DurationInDays = 14;
            sprint.IsCurrenSprint = true;
            SettingsScreens.Get<ICommand>(sprints, "SaveSprintCommand").Execute(null);

            ProjectSprint stored = Assert.Single(Manager.GetProjectSprintsAsync(true).Result);
            Assert.Equal(project.ID, stored.ProjectId);
            Assert.Equal(DateTime.Today.AddDays(14), stored.EndDate);
            Assert.True(stored.IsCurrenSprint);

            // DeleteSprintCommand takes no parameter, so the form is first pointed at the stored
            // sprint from SprintModels.
            SettingsScreens.Set(sprints, "CurrentSprintModel", Assert.Single(SettingsScreens.Get<ObservableCollection<ProjectSprintModel>>(sprints, "SprintModels")));
            SettingsScreens.Get<ICommand>(sprints, "DeleteSprintCommand").Execute(null);
            Assert.Empty(Manager.GetProjectSprintsAsync(true).Result);

            // A version edited in the form, refused as a rename to another version's name and then
            // cancelled, is shown in the list as it is stored.
            Manager.AddProjectVersionAsync(new ProjectVersion { VersionName = "1.0.0", Project = project }).Wait();
            // 1.0.0 has no description and 1.1.0 has Search; both pairs are compared again after
            // the cancel.
            Manager.AddProjectVersionAsync(new ProjectVersion { VersionName = "1.1.0", Description = "Search", Project = project }).Wait();
            object versions = ShowVersions(owner);
            ProjectVersionModel edited = SettingsScreens.Get<ObservableCollection<ProjectVersionModel>>(versions, "VersionModels").Single(model => model.VersionName == "1.1.0");
            // The form takes 1.1.0 and is renamed to 1.0.0, a name that already exists, so the
            // save logs an error instead of storing.
            SettingsScreens.Execute(versions, "EditVersionCommand", edited);
            var form = SettingsScreens.Get<ProjectVersionModel>(versions, "CurrentVersionModel");
            form.VersionName = "1.0.0";
            form.Description = "Login";
            SettingsScreens.ExecuteWithItsListView(versions, "SaveVersionCommand");
            Assert.Equal("Error: The version 1.0.0 exist yet ", _screens.Logged.Last());
            SettingsScreens.Execute(versions, "CancelVersionCommand");
            // The list still shows 1.1.0 with Search, not the typed name and text; (string)null
            // gives the null description a type the tuple can hold.
            Assert.Equal(new[] { ("1.1.0", "Search"), ("1.0.0", (string)null) }, SettingsScreens.Get<ObservableCollection<ProjectVersionModel>>(versions, "VersionModels").Select(model => (model.VersionName, model.Description)));
            // The stored versions, ordered by name, are still the two that were added.
            Assert.Equal(new[] { ("1.0.0", (string)null), ("1.1.0", "Search") }, Manager.GetProjectVersionsAsync(true).Result.OrderBy(version => version.VersionName).Select(version => (version.VersionName, version.Description)));
        }

        /// <summary>
        /// Saves the cache and download paths on the settings view and reads them back from the
        /// stored user.
        /// </summary>
        [Fact]
        public void TheProjectSettingsKeepTheCacheAndDownloadPathsOnTheUser()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            SignIn(user);
            object settings = _screens.Create("InformationPanels.InformationPanelProject.ProjectSettingsVM");
            SettingsScreens.Get<ICommand>(settings, "ViewLoadedCommand").Execute(null);

            // Both text properties are set before SaveCommand, which stores them together.
            SettingsScreens.Set(settings, "CachePathTextBox", "/tmp/projects/cache");
            SettingsScreens.Set(settings, "DownloadPathTextBox", "/tmp/projects/download");
            SettingsScreens.Get<ICommand>(settings, "SaveCommand").Execute(null);

            // The paths are read from the settings of the user as stored, not from the view model.
            UserSettings stored = Manager.GetUserAsync(user.ID, true).Result.GetUserSettings();
            Assert.Equal(("/tmp/projects/cache", "/tmp/projects/download"), (stored.ProjectCachePath, stored.ProjectDownloadPath));
        }

        /// <summary>
        /// Loads the first class of the plugin assembly that implements
        /// IShowAdditionalMenuInProject, gives it a recording log, a user and project data, and
        /// shows its menu.
        /// </summary>
        [Fact]
        public void TheBinderMenuPluginShowsItsMenuFromAProject()
        {
            // First throws if no such class exists; IsClass leaves out interfaces and keeps only
            // classes.
            Type pluginType = typeof(global::BinderMenu.BinderMenu).Assembly.GetTypes().First(type => typeof(IShowAdditionalMenuInProject).IsAssignableFrom(type) && type.IsClass);
            var plugin = (IShowAdditionalMenuInProject)Activator.CreateInstance(pluginType);
            var log = new RecordingLog();
            plugin.Log = log;
            plugin.CurrentLoggedUser = new PluginUser { UserID = 7, Login = "developer", Teams = new List<IPluginTeam>() };
            // The project data is given as this plain string.
            plugin.DataFromProjectAsJson = "ProjectID:3;";

            plugin.ShowMenu();

            // Exactly one info entry is recorded, and its second item is true.
            Assert.True(Assert.Single(log.Infos).Item2);
        }

        /// <summary>
        /// Adds two top-level tasks of different main types, renames the Check task, then deletes
        /// it from the tree and the database.
        /// </summary>
        [Fact]
        public void TwoTopLevelTasksShowInTheTaskTreeAndOneIsEditedAndDeleted()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            AddProject("Website", owner);
            object view = SettingsScreens.View(typeof(ProjectsMyProjectsUC));
            object myProjects = ShowMyProjects(owner, view);

            foreach (TaskMainType mainType in new[] { TaskMainType.Task, TaskMainType.Check })
            {
                // Each task is named after its main type, so the tree holds Task and Check.
                AddTask(myProjects, mainType.ToString(), mainType);
            }
            // tree is the control's live Items list, so later reads see the rename and the delete
            // without fetching it again.
            IList tree = Items(view, "TreeViewDocuments");
            Assert.Equal(new[] { "Check", "Task" }, tree.Cast<TaskModel>().Select(task => task.Name).OrderBy(name => name));

            long checkId = tree.Cast<TaskModel>().Single(task => task.Name == "Check").ID;
            // The Check task is found by its ID, since its name changes before the delete.
            SettingsScreens.Get<ICommand>(myProjects, "EditDocumentCommand").Execute(tree.Cast<TaskModel>().Single(task => task.ID == checkId));
            SettingsScreens.Get<TaskModel>(myProjects, "CurrentTaskModel").Name = "Release check";
            SettingsScreens.Get<ICommand>(myProjects, "SaveDocumentCommand").Execute(null);
            Assert.Equal("Release check", Manager.GetTaskAsync(checkId, true).Result.Name);

            // The tree drops the task at once, while the database is polled for up to 5000 ms
            // until only Task is stored.
            SettingsScreens.Get<ICommand>(myProjects, "DeleteDocumentItemCommand").Execute(tree.Cast<TaskModel>().Single(task => task.ID == checkId));
            Assert.Equal("Task", Assert.Single(tree.Cast<TaskModel>()).Name);
            Assert.True(SpinWait.SpinUntil(() => Manager.GetTasksAsync(true).Result.Select(task => task.Name).SequenceEqual(new[] { "Task" }), 5000));
        }

        /// <summary>
        /// A member follows and leaves a public project; after another client deletes it, both
        /// commands log an update error and the model keeps its flags.
        /// </summary>
        [Fact]
        public void AUserFollowsAndLeavesAPublicProject()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User member = Manager.GetUserAsync(_screens.AddUser("member")).Result;
            // Being public, the project holds the owner and the member in PublicMembers.
            long projectId = AddProject("Website", owner, ProjectType.Public, member).ID;
            object projects = ShowProjects(member);
            ProjectModel website = SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId);

            // Following puts the member into PublicFollowers only.
            SettingsScreens.Get<ICommand>(projects, "UserFollowsOrUnfollowsBinderCommand").Execute(website);
            Assert.Equal(new[] { member.ID }, Manager.GetProjectAsync(projectId, true).Result.PublicFollowers.Select(user => user.ID));

            // The command that asks to join a private project takes the member off this public
            // one, leaving the owner alone.
            SettingsScreens.Get<ICommand>(projects, "AddOrRemoveUserFromBinderCommand").Execute(website);
            Assert.Equal(new[] { owner.ID }, Manager.GetProjectAsync(projectId, true).Result.PublicMembers.Select(user => user.ID));

            // A project another user deleted meanwhile is reported as not updated on follow and
            // on join, and the shown state stays as it was.
            using (var other = _screens.NewClient())
            {
                other.DeleteProjectAsync(projectId).Wait();
            }
            // Each command must log the error as its latest message.
            foreach (string command in new[] { "UserFollowsOrUnfollowsBinderCommand", "AddOrRemoveUserFromBinderCommand" })
            {
                SettingsScreens.Get<ICommand>(projects, command).Execute(website);
                Assert.Equal("Error: Binder was not updated", _screens.Logged.Last());
            }
            // The model still says followed and not a member, as it stood before the two failed
            // commands.
            Assert.True(website.UserFollowsBinder);
            Assert.False(website.UserBelongsToBinder);
        }

        /// <summary>
        /// Ticking a member in the edit form of a private project and saving stores him beside the
        /// owner.
        /// </summary>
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

            // Both sides are ordered by ID, so only membership is compared.
            Assert.Equal(new[] { owner.ID, member.ID }.OrderBy(id => id), Manager.GetProjectAsync(projectId, true).Result.PrivateMembers.Select(user => user.ID).OrderBy(id => id));
        }

        /// <summary>
        /// Two sprint tasks get planning ordinals from their name lengths, Login 5 and Logout 6, so
        /// Login lists first; moving Logout up must hold on a new view model and in the store.
        /// </summary>
        [Fact]
        public void ATaskMovedInASprintKeepsItsPlaceWhenTheProjectIsShownAgain()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner);
            // The sprint is stored and read back, so the tasks below link to the stored row.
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
            // UpPlanningTaskItemCommand moves Logout one place up, before Login.
            SettingsScreens.Get<ICommand>(planning, "UpPlanningTaskItemCommand").Execute(sprintTasks.Single(task => task.Name == "Logout"));

            // A new view model reads the order from the database, so it shows Logout first only if
            // the move was stored.
            object shownAgain = ShowMyProjects(owner, SettingsScreens.View(typeof(ProjectPlanningUC)));
            SettingsScreens.Get<ICommand>(shownAgain, "SelectCurrentProjectSprintPlanningCommand").Execute(null);
            Assert.Equal(new[] { "Logout", "Login" }, SettingsScreens.Get<ObservableCollection<TaskModel>>(shownAgain, "CurrentSprintTaskItemModels").Select(task => task.Name));
            // The stored ordinals give the same order.
            Assert.Equal(new[] { "Logout", "Login" }, Manager.GetTasksAsync(true).Result.OrderBy(task => task.PriorityOrdinalPLanning).Select(task => task.Name));
        }

        /// <summary>
        /// Deleting the project's support label must not remove a Verssion stored alongside it.
        /// </summary>
        [Fact]
        public void DeletingASupportLabelRemovesItAndLeavesTheDocumentVersions()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            long projectId = AddProject("Website", owner).ID;
            long labelId = Manager.AddSupportLabelAsync(new SupportLabel { Name = "Login", Responsible = owner, Project = Manager.GetProjectAsync(projectId, false).Result }).Result;
            // The Verssion has no project; it only shows that the delete leaves versions alone.
            long versionId = Manager.AddVersionAsync(new Verssion { VersionName = "1.0" }).Result;
            object projects = ShowProjects(owner);

            SettingsScreens.Get<ICommand>(projects, "EditBinderCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId));
            // The delete takes the one label shown, and any dialog is answered yes.
            SettingsScreens.Get<ICommand>(projects, "DeleteSupportLabelCommand").Execute(Assert.Single(SettingsScreens.Get<ObservableCollection<SupportLabelModel>>(projects, "SupportLabelModels")));

            Assert.DoesNotContain(labelId, Manager.GetSupportLabelsAsync(true).Result.Select(label => label.ID));
            Assert.Contains(versionId, Manager.GetVersionsAsync(true).Result.Select(version => version.ID));
        }

        /// <summary>
        /// Two stored labels plus one added on the form keep their order on every read; a rename to
        /// an existing name is refused and another is saved.
        /// </summary>
        [Fact]
        public void TheSupportLabelsOfAProjectKeepTheirOrderOnEveryReadWithANewOneLast()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            long projectId = AddProject("Website", owner).ID;
            foreach (string name in new[] { "Login", "Logout" })
            {
                Manager.AddSupportLabelAsync(new SupportLabel { Name = name, Responsible = owner, Project = Manager.GetProjectAsync(projectId, false).Result }).Wait();
            }
            object projects = ShowProjects(owner);
            SettingsScreens.Get<ICommand>(projects, "EditBinderCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId));

            SettingsScreens.ExecuteWithItsListView(projects, "AddSupportLabelCommand");
            SettingsScreens.Get<SupportLabelModel>(projects, "CurrentSupportLabelModel").Name = "Search";
            SettingsScreens.ExecuteWithItsListView(projects, "SaveSupportLabelCommand");

            IEnumerable<string> Shown() => SettingsScreens.Get<ObservableCollection<SupportLabelModel>>(projects, "SupportLabelModels").Select(label => label.Name);
            Assert.Equal(new[] { "Login", "Logout", "Search" }, Shown());
            // Shown reads the list again, and the same order must come back.
            Assert.Equal(new[] { "Login", "Logout", "Search" }, Shown());

            // A label renamed to another label's name is refused, and after a cancel the list
            // shows the stored name; a rename that is saved shows in the list and is stored.
            SettingsScreens.Execute(projects, "EditSupportLabelCommand", SettingsScreens.Get<ObservableCollection<SupportLabelModel>>(projects, "SupportLabelModels").First());
            // Logout is already the second label's name, so this rename must be refused.
            SettingsScreens.Get<SupportLabelModel>(projects, "CurrentSupportLabelModel").Name = "Logout";
            SettingsScreens.ExecuteWithItsListView(projects, "SaveSupportLabelCommand");
            // The message is matched in full, its trailing space included.
            Assert.Equal("Error: The support label Logout exist yet ", _screens.Logged.Last());
            SettingsScreens.Execute(projects, "CancelSupportLabelCommand");
            // After the cancel, the first label shows its stored name Login again.
            Assert.Equal(new[] { "Login", "Logout", "Search" }, Shown());
            SettingsScreens.Execute(projects, "EditSupportLabelCommand", SettingsScreens.Get<ObservableCollection<SupportLabelModel>>(projects, "SupportLabelModels").First());
            SettingsScreens.Get<SupportLabelModel>(projects, "CurrentSupportLabelModel").Name = "Signin";
            SettingsScreens.ExecuteWithItsListView(projects, "SaveSupportLabelCommand");
            // The saved rename keeps the first place in the list; the stored names are ordered
            // before comparing.
            Assert.Equal(new[] { "Signin", "Logout", "Search" }, Shown());
            Assert.Equal(new[] { "Logout", "Search", "Signin" }, Manager.GetSupportLabelsAsync(true).Result.Select(label => label.Name).OrderBy(name => name));
        }

        /// <summary>
        /// A label that another client deleted must log errors, not succeed, when the owner deletes
        /// or edits it.
        /// </summary>
        [Fact]
        public void ASupportLabelAnotherUserDeletedIsReportedWhenTheOwnerDeletesOrEditsIt()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            long projectId = AddProject("Website", owner).ID;
            long labelId = Manager.AddSupportLabelAsync(new SupportLabel { Name = "Login", Responsible = owner, Project = Manager.GetProjectAsync(projectId, false).Result }).Result;
            object projects = ShowProjects(owner);
            SettingsScreens.Get<ICommand>(projects, "EditBinderCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId));
            SupportLabelModel shown = Assert.Single(SettingsScreens.Get<ObservableCollection<SupportLabelModel>>(projects, "SupportLabelModels"));
            using (var other = _screens.NewClient())
            {
                other.DeleteSupportLabelAsync(labelId).Wait();
            }
            // Clearing leaves the delete's error as the only message.
            _screens.Logged.Clear();

            SettingsScreens.Execute(projects, "DeleteSupportLabelCommand", shown);
            // Only the prefix of the delete's message is checked.
            Assert.StartsWith("Error: ", Assert.Single(_screens.Logged));
            SettingsScreens.Execute(projects, "EditSupportLabelCommand", shown);
            // The form is saved unchanged, so the failure names the label Login in its message.
            SettingsScreens.ExecuteWithItsListView(projects, "SaveSupportLabelCommand");
            Assert.Equal("Error: The support label Login was not saved", _screens.Logged.Last());
        }

        /// <summary>
        /// The user's only team is disabled, so the new project cannot be stored, and the label
        /// added on its form must not be stored either.
        /// </summary>
        [Fact]
        public void ASupportLabelOfANewProjectThatCannotBeStoredForWantOfATeamIsNotStoredEither()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            var team = new Team { Name = "Former team", IsEnabled = false, CreatedDate = DateTime.Now };
            team.Members.Add(user);
            Manager.AddTeam(team);
            object projects = ShowProjects(user);

            SettingsScreens.Execute(projects, "AddBinderBookingCommand");
            SettingsScreens.Get<ProjectModel>(projects, "BinderModel").Name = "Intranet";
            SettingsScreens.ExecuteWithItsListView(projects, "AddSupportLabelCommand");
            SettingsScreens.Get<SupportLabelModel>(projects, "CurrentSupportLabelModel").Name = "Search";
            SettingsScreens.ExecuteWithItsListView(projects, "SaveSupportLabelCommand");

            // No label at all is in the store.
            Assert.Empty(Manager.GetSupportLabelsAsync(true).Result);
        }

        /// <summary>
        /// A user with no project asking for a new version gets an error that no project is
        /// selected.
        /// </summary>
        [Fact]
        public void AUserWithoutProjectsWhoAddsAVersionIsToldToSelectAProject()
        {
            object versions = ShowVersions(Manager.GetUserAsync(_screens.AddUser("developer")).Result);

            SettingsScreens.ExecuteWithItsListView(versions, "AddFVersionCommand");

            // The error is the only message logged.
            Assert.Equal("Error: There is no selected project. Select the projject.", Assert.Single(_screens.Logged));
        }

        /// <summary>
        /// Another client deletes the active 1.0.0; deleting and editing it log errors, yet 1.1.0
        /// can still be made current and is left as the only stored version.
        /// </summary>
        [Fact]
        public void AVersionAnotherUserDeletedIsReportedOnDeleteOrEditAndDoesNotStopMakingAnotherOneCurrent()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner);
            long versionId = Manager.AddProjectVersionAsync(new ProjectVersion { VersionName = "1.0.0", IsActive = true, Project = project }).Result;
            Manager.AddProjectVersionAsync(new ProjectVersion { VersionName = "1.1.0", Project = project }).Wait();
            object versions = ShowVersions(owner);
            ProjectVersionModel Shown(string name) => SettingsScreens.Get<ObservableCollection<ProjectVersionModel>>(versions, "VersionModels").Single(model => model.VersionName == name);
            // Both models are taken before the deletion, so gone still holds the deleted version.
            ProjectVersionModel gone = Shown("1.0.0"), kept = Shown("1.1.0");
            using (var other = _screens.NewClient())
            {
                other.DeleteProjectVersionAsync(versionId).Wait();
            }

            SettingsScreens.Execute(versions, "DeleteVersionCommand", gone);
            // Only the prefix is checked, and nothing was logged before this.
            Assert.StartsWith("Error: ", Assert.Single(_screens.Logged));
            SettingsScreens.Execute(versions, "EditVersionCommand", gone);
            SettingsScreens.ExecuteWithItsListView(versions, "SaveVersionCommand");
            Assert.Equal("Error: The version 1.0.0 was not saved", _screens.Logged.Last());

            SettingsScreens.Execute(versions, "EditVersionCommand", kept);
            // IsCurrenVersion set on the form is stored as IsActive.
            SettingsScreens.Get<ProjectVersionModel>(versions, "CurrentVersionModel").IsCurrenVersion = true;
            SettingsScreens.ExecuteWithItsListView(versions, "SaveVersionCommand");
            // 1.1.0 must be the only stored version, and active.
            Assert.Equal(("1.1.0", true), Manager.GetProjectVersionsAsync(true).Result.Select(version => (version.VersionName, version.IsActive)).Single());
        }

        /// <summary>
        /// The versions view of the user, its first project chosen as its load chooses it.
        /// </summary>
        private object ShowVersions(User user)
        {
            // The user is signed in before the view model is made and loaded.
            SignIn(user);
            object versions = _screens.Create("InformationPanels.InformationPanelProject.ProjectVersionsVM");
            // ViewLoadedCommand runs here without a view argument.
            SettingsScreens.Execute(versions, "ViewLoadedCommand");
            return versions;
        }

        /// <summary>
        /// The agent keeps the last chosen project as App does; choosing Website must hold through
        /// unloading and loading the view.
        /// </summary>
        [Fact]
        public void TheProjectChosenInMyProjectsListIsShownAndStaysShownWhenTheViewIsShownAgain()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            AddProject("Website", user);
            AddProject("Intranet", user);
            // The program keeps the last project in App, as the agent here keeps it.
            long lastProjectId = 0;
            // The setter answer keeps its first argument and the getter returns it, so a choice
            // the view model stores is read back on the next load.
            _screens.ApplicationAgent.Answer("set_ProjectLastSelectedProjectID", arguments => { lastProjectId = (long)arguments[0]; return null; })
                .Answer("get_ProjectLastSelectedProjectID", arguments => lastProjectId);
            object view = SettingsScreens.View(typeof(ProjectsMyProjectsUC));
            object myProjects = ShowMyProjects(user, view);
            string Shown() => SettingsScreens.Get<CommonLayout.Database.Models.Project>(myProjects, "SelectedProjectNow").Name;
            // With lastProjectId still 0, the view first shows Intranet.
            Assert.Equal("Intranet", Shown());

            // The projects' combo box sets the chosen entry's Value as its SelectedValue.
            SettingsScreens.Set(myProjects, "SelectedProject", SettingsScreens.Get<List<EnumEnumerationMember>>(myProjects, "UserProjectsList").Single(entry => entry.Description.Trim() == "Website").Value);
            Assert.Equal("Website", Shown());

            // The user leaves the view and comes back: its Unloaded and Loaded triggers.
            SettingsScreens.Execute(myProjects, "ViewUnloadedCommand", view);
            SettingsScreens.Execute(myProjects, "ViewLoadedCommand", view);
            // After unloading and loading again, SelectedProjectNow and SelectedProject both name
            // Website, taken from the kept ID.
            Assert.Equal(("Website", "Website"), (Shown(), SettingsScreens.Get<CommonLayout.Database.Models.Project>(myProjects, "SelectedProject").Name));
        }

        /// <summary>
        /// The user signs in: the application agent answers his ID, the shared lock and the
        /// folders as App answers them.
        /// </summary>
        private void SignIn(User user)
        {
            // Each Answer returns the agent, so the calls chain; the lock answered is the screens
            // object, both main directories are the current directory, and a folder for 7 would be
            // named Project7.
            _screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)user.ID).Answer("get_CommonLock", arguments => _screens)
                .Answer("PathToBindersMainDirectoryName", arguments => Environment.CurrentDirectory).Answer("PathToProjectsMainDirectoryName", arguments => Environment.CurrentDirectory)
                .Answer("ProjectFolderName", arguments => "Project" + arguments[0]).Answer("ProjectLogoFolderName", arguments => "project");
        }

        /// <summary>
        /// The user's projects as the view of the type given shows them.
        /// </summary>
        private object ShowMyProjects(User user, object view)
        {
            SignIn(user);
            // Passing the dialog double answers any custom dialog yes.
            object myProjects = _screens.Create("InformationPanels.InformationPanelProject.ProjectsMyProjectsVM", _dialogs.Object);
            // The view passed here is the one whose controls, such as TreeViewDocuments, the tests
            // later read through Items.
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
            object projects = _screens.Create("InformationPanels.InformationPanelProject.ProjectsProjectsVM", _dialogs.Object);
            // Both getters are read only to run them as the bindings would; their values are
            // dropped.
            SettingsScreens.Get<object>(projects, "UserCurrentTeams");
            SettingsScreens.Get<object>(projects, "PublicEditorsModels");
            // Each call passes a new ProjectsProjectsUC to ViewLoadedCommand.
            SettingsScreens.Get<ICommand>(projects, "ViewLoadedCommand").Execute(SettingsScreens.View(typeof(ProjectsProjectsUC)));
            return projects;
        }

        /// <summary>
        /// A developer's project Website shown in my projects, with a new task "Login page" opened
        /// from the task tree.
        /// </summary>
        private object MyProjectsWithANewTaskOpen(out User user, out TaskModel task)
        {
            user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            AddProject("Website", user);
            object view = SettingsScreens.View(typeof(ProjectsMyProjectsUC));
            object myProjects = ShowMyProjects(user, view);
            AddTask(myProjects, "Login page", TaskMainType.Task);
            // Single fails unless the new task is the tree's only item.
            task = (TaskModel)Assert.Single(Items(view, "TreeViewDocuments"));
            SettingsScreens.Execute(myProjects, "SelectedTreeViewItemClickedCommand", task);
            return myProjects;
        }

        /// <summary>
        /// A new top-level task, saved as the task panel's New task and Save buttons do.
        /// </summary>
        private static void AddTask(object myProjects, string name, TaskMainType mainType)
        {
            // The add command opens an empty task in CurrentTaskModel; its name and main type are
            // set before SaveDocumentCommand stores it.
            SettingsScreens.Get<ICommand>(myProjects, "AddNewTaskCommand").Execute(null);
            var added = SettingsScreens.Get<TaskModel>(myProjects, "CurrentTaskModel");
            added.Name = name;
            added.MainType = mainType;
            SettingsScreens.Get<ICommand>(myProjects, "SaveDocumentCommand").Execute(null);
        }

        /// <summary>
        /// Reads the view's non-public field by name, such as TreeViewDocuments, and returns that
        /// control's Items as an IList; a missing field makes it throw.
        /// </summary>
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
            // The project goes into the first team that GetTeams returns.
            var project = new CommonLayout.Database.Models.Project { Name = name, ProjectType = projectType, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now, Team = Manager.GetTeams().First() };
            project.Owners.Add(owner);
            // The owner always becomes a member too; members go into PublicMembers or
            // PrivateMembers by the type.
            foreach (User member in new[] { owner }.Concat(members))
            {
                (projectType == ProjectType.Public ? project.PublicMembers : project.PrivateMembers).Add(member);
            }
            // The project is read back by its new ID, so callers get the stored row.
            return Manager.GetProjectAsync(Manager.AddProjectAsync(project).Result, false).Result;
        }

        /// <summary>
        /// A planning task visible only to intern users is stored with neither an assignee nor a
        /// responsible.
        /// </summary>
        [Fact]
        public void APlanningTaskOnlyForInternUsersIsSavedWithoutAssigneeOrResponsible()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            AddProject("Website", owner);
            object planning = ShowMyProjects(owner, SettingsScreens.View(typeof(ProjectPlanningUC)));

            SettingsScreens.Execute(planning, "AddNewTaskCommand");
            var task = SettingsScreens.Get<TaskModel>(planning, "CurrentTaskModel");
            task.Name = "Login page";
            task.OnlyInternUserCanSee = true;
            SettingsScreens.Execute(planning, "SaveDocumentCommand");

            Taask stored = Assert.Single(Manager.GetTasksAsync(true).Result);
            // Null in the tuple stands for no stored user.
            Assert.Equal(("Login page", true, null, null), (stored.Name, stored.OnlyInternUserCanSee, stored.Assignee, stored.Responsible));
        }

        /// <summary>
        /// Emptying the assignee's combo box stores the task without one; no save command runs.
        /// </summary>
        [Fact]
        public void TheAssigneeClearedOnAnOpenTaskIsStoredSo()
        {
            object myProjects = MyProjectsWithANewTaskOpen(out _, out TaskModel task);

            // The assignee's combo box is emptied.
            SettingsScreens.Set(myProjects, "SelectedTaskAssigneeUsersList", null);

            Assert.Null(Manager.GetTaskAsync(task.ID, true).Result.Assignee);
        }

        /// <summary>
        /// Reloading an open task after another client changed its responsible shows the new
        /// responsible and writes no history.
        /// </summary>
        [Fact]
        public void ATaskReloadedFromTheTreeShowsTheResponsibleStoredMeanwhileAndIsNotSavedByIt()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            User member = Manager.GetUserAsync(_screens.AddUser("member")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", owner, ProjectType.Private, member);
            long taskId = Manager.AddTaskAsync(new Taask { Name = "Login page", Project = project, Responsible = owner, MainType = TaskMainType.Task, IsActive = true, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now }).Result;
            object view = SettingsScreens.View(typeof(ProjectsMyProjectsUC));
            object myProjects = ShowMyProjects(owner, view);
            object shown = Assert.Single(Items(view, "TreeViewDocuments"));
            // The task is opened first, so the preview click below reloads a task that is already
            // open.
            SettingsScreens.Execute(myProjects, "SelectedTreeViewItemClickedCommand", shown);

            // Another user hands the task on meanwhile.
            using (var other = _screens.NewClient())
            {
                Taask changed = other.GetTaskAsync(taskId).Result;
                changed.Responsible = other.GetUserAsync(member.ID).Result;
                other.UpdateTaskAsync(changed).Wait();
            }
            // The same tree item is clicked again through the preview command.
            SettingsScreens.Execute(myProjects, "SelectedTreeViewItemClickedPreviewCommand", shown);

            Assert.Equal(member.ID, SettingsScreens.Get<TaskModel>(myProjects, "CurrentTaskModel").Responsible.ID);
            using (var other = _screens.NewClient())
            {
                // A fresh client reads the history, which must be empty; the reload did not save
                // the task.
                Assert.Empty(other.GetTaskAsync(taskId).Result.History);
            }
        }

        /// <summary>
        /// A service user's command to leave a public project leaves him a member.
        /// </summary>
        [Fact]
        public void AServiceUserStaysAMemberOfAPublicProjectHeTriesToLeave()
        {
            User owner = Manager.GetUserAsync(_screens.AddUser("owner")).Result;
            // The role is passed as the second argument, here UserRole.Service.
            User service = Manager.GetUserAsync(_screens.AddUser("service", UserRole.Service)).Result;
            long projectId = AddProject("Website", owner, ProjectType.Public, service).ID;
            object projects = ShowProjects(service);

            SettingsScreens.Get<ICommand>(projects, "AddOrRemoveUserFromBinderCommand").Execute(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels").Single(model => model.ID == projectId));

            Assert.Contains(service.ID, Manager.GetProjectAsync(projectId, true).Result.PublicMembers.Select(user => user.ID));
        }

        /// <summary>
        /// A user only in a disabled team still sees its project, but saving a new project logs
        /// that a team name is required.
        /// </summary>
        [Fact]
        public void AUserOnlyInADisabledTeamSeesItsProjectAndIsToldThatANewOneNeedsATeam()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            var team = new Team { Name = "Former team", IsEnabled = false, CreatedDate = DateTime.Now };
            team.Members.Add(user);
            var project = new CommonLayout.Database.Models.Project { Name = "Website", CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now, Team = Manager.GetTeam(Manager.AddTeam(team)) };
            project.Owners.Add(user);
            long projectId = Manager.AddProjectAsync(project).Result;
            object projects = ShowProjects(user);
            // The one listed project is the one in the disabled team.
            Assert.Equal(projectId, Assert.Single(SettingsScreens.Get<ObservableCollection<ProjectModel>>(projects, "ProjectModels")).ID);

            SettingsScreens.Execute(projects, "AddBinderBookingCommand");
            SettingsScreens.Get<ProjectModel>(projects, "BinderModel").Name = "Intranet";
            SettingsScreens.Execute(projects, "SaveBinderCommand");
            // Only part of the message text is matched.
            Assert.Contains(_screens.Logged, message => message.Contains("team name is required"));
        }

        /// <summary>
        /// A member-only task assigned to the user shows in the workspace tree and opens there,
        /// while SelectedProjectNow has ID 0.
        /// </summary>
        [Fact]
        public void AMemberOnlyTaskOfMyProjectIsShownAndOpensUnderAllProjectsInMyWorkspace()
        {
            User user = Manager.GetUserAsync(_screens.AddUser("developer")).Result;
            CommonLayout.Database.Models.Project project = AddProject("Website", user);
            Manager.AddTaskAsync(new Taask { Name = "Login page", Project = project, Assignee = user, OnlyProjectMembersCanSee = true, MainType = TaskMainType.Task, IsActive = true, CreatedDate = DateTime.Now, LastUpdatedDate = DateTime.Now }).Wait();
            object view = SettingsScreens.View(typeof(ProjectMyWorkspaceUC));
            object workspace = ShowMyProjects(user, view);
            Assert.Equal(0, SettingsScreens.Get<CommonLayout.Database.Models.Project>(workspace, "SelectedProjectNow").ID);

            SettingsScreens.Execute(workspace, "SelectedTreeViewItemClickedCommand", Assert.Single(Items(view, "TreeViewDocuments")));

            Assert.Equal("Login page", SettingsScreens.Get<TaskModel>(workspace, "CurrentTaskModel").Name);
        }

        /// <summary>
        /// A file written into a FolderCommander attachment's folder keeps its text after the
        /// attachment is renamed and saved again.
        /// </summary>
        [Fact]
        public void AFolderAttachmentOfATaskSavedAgainKeepsTheFilesPutIntoItsFolder()
        {
            object myProjects = MyProjectsWithANewTaskOpen(out _, out _);
            SettingsScreens.Execute(myProjects, "AddAttachmentCommand");
            var attachment = SettingsScreens.Get<AttachmentTaskModel>(myProjects, "CurrentAttachmentModel");
            attachment.Name = "Drafts";
            attachment.FileType = FileType.FolderCommander;
            SettingsScreens.Execute(myProjects, "SaveAttachmentCommand");
            AttachmentTaskModel folder = SettingsScreens.Get<ObservableCollection<AttachmentTaskModel>>(myProjects, "AttachmentModels").Single();
            // folder.Path is read after the first save, and the file is written into that folder.
            string draft = Path.Combine(folder.Path, "draft.txt");
            File.WriteAllText(draft, "first draft");

            SettingsScreens.Execute(myProjects, "EditAttachmentCommand", folder);
            // The new name is set on the list's model, which EditAttachmentCommand opened.
            folder.Name = "Drafts 2024";
            SettingsScreens.Execute(myProjects, "SaveAttachmentCommand");

            // The file still holds the text written before the rename.
            Assert.Equal("first draft", File.ReadAllText(draft));
        }
    }
}
