using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectRequestModel;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelProject;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// View model of the project requests addressed to the user: the copies made for the user as
    /// a responsible of the project, accepted, declined or deleted as binder requests are.
    /// </summary>
    internal class ProjectsRequestsToMeVM : BaseMvvmViewModel, IProjectRequestsToMeVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageAlarm _manageAlarm;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _acceptCommand;
        private readonly Lazy<ICommand> _declineCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private User _currentLoggedUser;

        public ProjectsRequestsToMeVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log, IManageAlarm manageAlarm) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _log = log;
            _manageAlarm = manageAlarm;

            // The parameter is cast with "as", so anything other than a ProjectRequestModel
            // reaches Decide as null. The exception that follows is caught and logged there.
            _acceptCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => Decide(obj as ProjectRequestModel, DecisionType.Accepted), () => true));
            _declineCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => Decide(obj as ProjectRequestModel, DecisionType.Declined), () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
        }

        public ObservableCollection<ProjectRequestModel> ProjectRequestModels { get; } = new ObservableCollection<ProjectRequestModel>();

        public ICommand AcceptCommand => _acceptCommand.Value;

        public ICommand DeclineCommand => _declineCommand.Value;

        public ICommand DeleteCommand => _deleteCommand.Value;

        /// <summary>
        /// The copies made for the user, each shown with its original's state.
        /// </summary>
        private void InitializeProjectRequestModels()
        {
            ProjectRequestModels.Clear();
            // Blocks on the database call. Both callers, ViewLoaded and Decide, wrap this in try,
            // so a failure is logged and not thrown to the view.
            IList<ProjectRequest> requests = _manageDatabase.GetProjectRequestsAsync().Result;
            // Only the copies made for the current user are listed. _currentLoggedUser must
            // already be set by ViewLoaded. A copy with no CopiedForUser is skipped.
            foreach (ProjectRequest copy in requests.Where(x => x.IsCopy && x.CopiedForUser?.ID == _currentLoggedUser.ID))
            {
                // The original, with the same GUID and not a copy, supplies the shown state;
                // without one the copy itself is shown. ID stays the copy's, so Delete removes
                // only the user's copy.
                ProjectRequest request = requests.FirstOrDefault(x => x.GUID == copy.GUID && !x.IsCopy) ?? copy;
                ProjectRequestModels.Add(new ProjectRequestModel
                {
                    ID = copy.ID,
                    CurrentLoggedUserID = _currentLoggedUser.ID,
                    UpdatedDate = request.UpdatedDate,
                    Index = request.Project.Index,
                    Name = request.Project.Name,
                    DecisionType = request.DecisionType,
                    PermissionType = request.PermissionType,
                    GUID = request.GUID,
                    IsPublicBinder = request.IsPublicProject,
                    BinderID = request.Project.ID,
                    ProjectResponsibles = request.ProjectResponsibles,
                    RequestedBy = request.RequestedBy.FirstName + " " + request.RequestedBy.LastName
                });
            }
        }

        /// <summary>
        /// Sets the user's decision on the original and on every copy of the request. A request
        /// that one responsible declines is declined; one that all accept is accepted, and its
        /// requester then joins the project with the permission asked for.
        /// </summary>
        private void Decide(ProjectRequestModel selectedRequestModel, DecisionType decision)
        {
            try
            {
                DecisionType? requestDecision = null;
                User requester = null;
                // The original and all copies share the GUID and are updated alike. ToList takes
                // the list before any update is written.
                foreach (ProjectRequest request in _manageDatabase.GetProjectRequestsAsync().Result.Where(x => x.GUID == selectedRequestModel.GUID).ToList())
                {
                    ProjectResponsible responsible = request.ProjectResponsibles?.FirstOrDefault(x => x.User?.ID == _currentLoggedUser.ID);
                    // A request where the current user is not a responsible is left untouched and
                    // sets neither requestDecision nor requester.
                    if (responsible == null)
                    {
                        continue;
                    }

                    responsible.DecisionType = decision;
                    // One decline outweighs any acceptances. If neither branch applies, the
                    // request state stays as it was. For example, with two responsibles, one
                    // accepted and one undecided, nothing changes.
                    if (request.ProjectResponsibles.Any(x => x.DecisionType == DecisionType.Declined))
                    {
                        request.DecisionType = DecisionType.Declined;
                    }
                    else if (request.ProjectResponsibles.All(x => x.DecisionType == DecisionType.Accepted))
                    {
                        request.DecisionType = DecisionType.Accepted;
                    }
                    // These end up holding the values of the last request processed.
                    requestDecision = request.DecisionType;
                    requester = request.RequestedBy;
                    _manageDatabase.UpdateProjectRequestAsync(request).Wait();
                }

                // requestDecision stays null when the user is a responsible on none of the
                // requests; then only the reload below happens.
                if (requestDecision == DecisionType.Accepted)
                {
                    AcceptPermissionForUser(selectedRequestModel, requester);
                }

                // The requester is alarmed only on a final outcome, with text such as "Project
                // permission accepted". A still pending decision sends nothing.
                if (requestDecision == DecisionType.Accepted || requestDecision == DecisionType.Declined)
                {
                    _manageAlarm.SendAlarmToUser(_currentLoggedUser, requester, AlarmEventType.ProjectPermission,
                        typeof(ProjectsMyRequestsUC), typeof(CommandPanelProjectVM), "Project permission " + requestDecision.Value.ToString().ToLower(),
                        selectedRequestModel.GUID, AlarmType.UserAlarm);
                }

                // Reloaded so the list shows the originals' new state.
                InitializeProjectRequestModels();
                _log.Info("The project request was updated", isShownInTitlePanel: true);
            }
            catch (Exception e)
            {
                _log.Error(e.Message, isShownInTitlePanel: true);
            }
        }

        private void AcceptPermissionForUser(ProjectRequestModel selectedRequestModel, User requester)
        {
            Project project = _manageDatabase.GetProjectAsync(selectedRequestModel.BinderID).Result;
            // The model's IsPublicBinder, when set, takes precedence over the project's own flag.
            bool isPublic = selectedRequestModel.IsPublicBinder ?? project.IsPublicBinder;
            // Edit permission joins an editors list. Any other permission joins a members list.
            ICollection<User> users = selectedRequestModel.PermissionType == PermissionType.Edit
                ? (isPublic ? project.PublicEditors : project.PrivateEditors)
                : (isPublic ? project.PublicMembers : project.PrivateMembers);
            // A requester already in the list is not added again.
            if (!users.Contains(requester))
            {
                users.Add(requester);
            }

            _manageDatabase.UpdateProjectAsync(project).Wait();
        }

        /// <summary>
        /// Deletes the user's copy of the request.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                // A null or non-model parameter throws here and is logged; otherwise the copy is
                // deleted by its ID.
                var selectedRequestModel = obj as ProjectRequestModel;
                _manageDatabase.DeleteProjectRequestAsync(selectedRequestModel.ID).Wait();
                // The row is removed locally instead of reloading the list.
                ProjectRequestModels.Remove(selectedRequestModel);
                _log.Info("The project request was deleted", isShownInTitlePanel: true);
            }
            catch (Exception e)
            {
                _log.Error(e.Message, isShownInTitlePanel: true);
            }
        }

        /// <summary>
        /// Does nothing: the list is reloaded only when the view loads and after a decision.
        /// </summary>
        protected override void Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {
        }

        protected override void ViewLoaded(object obj)
        {
            try
            {
                // Must run before InitializeProjectRequestModels, which compares against this
                // user. Without a current user ID this throws, the error is logged and the list
                // stays empty.
                _currentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                InitializeProjectRequestModels();
            }
            catch (Exception e)
            {
                _log.Error("ProjectsRequestsToMeVM.ViewLoaded " + e.Message, isShownInTitlePanel: true);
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
            return LanguageTranslator.Instance["Projects.ViewTitle.NaviagtionPanelProjectsRequestsToMe"];
        }
    }
}
