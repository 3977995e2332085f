/*
 * Shows the sprints of one project at a time and lets the user add, change and delete them.
 * ViewLoaded fills Projects with the logged-in user's owned, non-archived projects, sorted by
 * name. Setting SelectedProject reloads SprintModels from the database, ordered by start date, and
 * resets the form to a blank new sprint. Save and delete write through IManageDatabase and block
 * until the write is done, then reload the list the same way. Save, delete and ViewLoaded log
 * their exceptions to the title panel instead of passing them on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectSprint;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// View model of the project sprints view: the sprints of a project that the user owns, added,
    /// changed and deleted through the ProjectSprint calls.
    /// </summary>
    internal class ProjectSprintsVM : BaseMvvmViewModel, IProjectSprintsVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly ILog _log;
        /// <summary>
        /// The commands are built on first read of the matching property, and each one can always
        /// execute.
        /// </summary>
        private readonly Lazy<ICommand> _newSprintCommand;
        private readonly Lazy<ICommand> _saveSprintCommand;
        private readonly Lazy<ICommand> _deleteSprintCommand;
        /// <summary>
        /// Starts empty so that bindings see a list before ViewLoaded replaces it.
        /// </summary>
        private IList<Project> _projects = new List<Project>();
        private Project _selectedProject;
        private ProjectSprintModel _currentSprintModel;

        public ProjectSprintsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _log = log;

            _newSprintCommand = new Lazy<ICommand>(() => new RelayCommand(NewSprintCommandExecute, () => true));
            _saveSprintCommand = new Lazy<ICommand>(() => new RelayCommand(SaveSprintCommandExecute, () => true));
            _deleteSprintCommand = new Lazy<ICommand>(() => new RelayCommand(DeleteSprintCommandExecute, () => true));
        }

        /// <summary>
        /// The projects that the user owns and that are not archived.
        /// </summary>
        public IList<Project> Projects
        {
            get => _projects;
            private set
            {
                _projects = value;
                OnPropertyChanged(nameof(Projects));
            }
        }

        public Project SelectedProject
        {
            get => _selectedProject;
            set
            {
                _selectedProject = value;
                OnPropertyChanged(nameof(SelectedProject));
                // Every assignment reloads the list and resets the form, even when the value is
                // the same project or null.
                InitializeSprintModels();
            }
        }

        /// <summary>
        /// The instance never changes and is only cleared and refilled, so the view binds to it
        /// once.
        /// </summary>
        public ObservableCollection<ProjectSprintModel> SprintModels { get; } = new ObservableCollection<ProjectSprintModel>();

        /// <summary>
        /// The sprint chosen in the list, or a new one, that the form shows.
        /// </summary>
        public ProjectSprintModel CurrentSprintModel
        {
            get => _currentSprintModel;
            set
            {
                _currentSprintModel = value;
                OnPropertyChanged(nameof(CurrentSprintModel));
            }
        }

        public ICommand NewSprintCommand => _newSprintCommand.Value;

        public ICommand SaveSprintCommand => _saveSprintCommand.Value;

        public ICommand DeleteSprintCommand => _deleteSprintCommand.Value;

        private void InitializeSprintModels()
        {
            // The list is cleared and the form reset before the null check, so choosing no project
            // leaves an empty list and a blank form.
            SprintModels.Clear();
            NewSprintCommandExecute();
            if (SelectedProject == null)
            {
                return;
            }

            // All sprints are read and then filtered to the project in memory. .Result blocks the
            // calling thread until the read finishes, and the earliest start date comes first.
            foreach (ProjectSprint sprint in _manageDatabase.GetProjectSprintsAsync().Result.Where(x => x.ProjectId == SelectedProject.ID).OrderBy(x => x.StartDate))
            {
                // Only the listed fields are copied, so EndDate is not set on the list models.
                SprintModels.Add(new ProjectSprintModel
                {
                    ID = sprint.ID,
                    SprintName = sprint.SprintName,
                    StartDate = sprint.StartDate,
                    DurationInDays = sprint.DurationInDays,
                    IsCurrenSprint = sprint.IsCurrenSprint,
                    Description = sprint.Description,
                    ProjectId = sprint.ProjectId
                });
            }
        }

        private void NewSprintCommandExecute()
        {
            // The ID stays 0, which SaveSprintCommandExecute takes to mean a new sprint. The start
            // date defaults to today.
            CurrentSprintModel = new ProjectSprintModel { StartDate = DateTime.Today };
        }

        /// <summary>
        /// Adds the sprint of the form to the selected project, or stores the changes of the sprint
        /// chosen in the list.
        /// </summary>
        private void SaveSprintCommandExecute()
        {
            try
            {
                if (SelectedProject == null)
                {
                    _log.Error("There is no selected project. Select the project.", isShownInTitlePanel: true);
                    return;
                }

                // With ID 0 a new sprint is created, tied to the selected project and marked
                // active. Otherwise the stored sprint is fetched so that fields the form does not
                // show keep their stored values.
                ProjectSprint sprint = CurrentSprintModel.ID == 0 ? new ProjectSprint { Project = SelectedProject, IsActive = true } : _manageDatabase.GetProjectSprintAsync(CurrentSprintModel.ID).Result;
                sprint.SprintName = CurrentSprintModel.SprintName;
                sprint.StartDate = CurrentSprintModel.StartDate;
                sprint.DurationInDays = CurrentSprintModel.DurationInDays;
                sprint.EndDate = CurrentSprintModel.EndDate;
                sprint.IsCurrenSprint = CurrentSprintModel.IsCurrenSprint;
                sprint.Description = CurrentSprintModel.Description;
                // A sprint built on the line above still has ID 0, while a fetched sprint carries
                // its stored ID, so this picks add or update.
                if (sprint.ID == 0)
                {
                    _manageDatabase.AddProjectSprintAsync(sprint).Wait();
                }
                else
                {
                    _manageDatabase.UpdateProjectSprintAsync(sprint).Wait();
                }

                // The reload also resets the form to a blank sprint, so the saved sprint does not
                // stay selected.
                InitializeSprintModels();
                _log.Info("The sprint " + sprint.SprintName + " was saved", isShownInTitlePanel: true);
            }
            catch (Exception e)
            {
                _log.Error("ProjectSprintsVM.SaveSprint " + e.Message, isShownInTitlePanel: true);
            }
        }

        private void DeleteSprintCommandExecute()
        {
            try
            {
                // A null form, or a new sprint that was never saved, has nothing to delete.
                if (CurrentSprintModel == null || CurrentSprintModel.ID == 0)
                {
                    return;
                }

                _manageDatabase.DeleteProjectSprintAsync(CurrentSprintModel.ID).Wait();
                // The message is logged before the reload because the reload replaces
                // CurrentSprintModel, whose name the message uses.
                _log.Info("The sprint " + CurrentSprintModel.SprintName + " was deleted", isShownInTitlePanel: true);
                InitializeSprintModels();
            }
            catch (Exception e)
            {
                _log.Error("ProjectSprintsVM.DeleteSprint " + e.Message, isShownInTitlePanel: true);
            }
        }

        /// <summary>
        /// Refresh does nothing. The list reloads only when the project changes or after a save or
        /// delete.
        /// </summary>
        protected override void Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {
        }

        protected override void ViewLoaded(object obj)
        {
            try
            {
                // CurrentUserID.Value throws when no user ID is set. The catch logs that error,
                // and Projects keeps its previous list.
                User currentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                Projects = currentLoggedUser.OwnsProjects.Where(x => !x.IsArchived).OrderBy(x => x.Name).ToList();
            }
            catch (Exception e)
            {
                _log.Error("ProjectSprintsVM.ViewLoaded " + e.Message, isShownInTitlePanel: true);
            }
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            // The title comes from the translator under a fixed key, so it follows the current
            // language.
            return LanguageTranslator.Instance["Projects.ProjectPlanning.Sprints"];
        }
    }
}
