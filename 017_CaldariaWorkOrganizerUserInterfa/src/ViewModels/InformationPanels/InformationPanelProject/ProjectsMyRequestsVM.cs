/*
 * Backs a panel that lists the project requests made by the logged-in user and lets the user
 * delete one. The user is loaded synchronously in the constructor. When the view loads, the user's
 * own non-copy requests from the last two years are turned into ProjectRequestModel rows. The list
 * property returns those rows sorted newest first by UpdatedDate. Deleting a row removes the
 * request from the database; for a cancelled request it also removes the copies and alarms that
 * share the request's GUID.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectRequestModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    internal class ProjectsMyRequestsVM : BaseMvvmViewModel, IProjectMyRequestsVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private ObservableCollection<ProjectRequestModel> _projectRequestModels;
        private User _currentLoggedUser;
        private string _groupBoxDescription;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly ILog _log;
        /// <summary>
        /// Keeps managaDatabase as its database reference, and blocks on the user lookup so that
        /// InitializeProjectRequestModels and the delete path find CurrentLoggedUser already set.
        /// </summary>
        public ProjectsMyRequestsVM
            (
            IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject,
            IManageDatabase managaDatabase,
            IManageConfiguration manageConfiguration,
            ILog log,
            IManageDatabase manageDatabase
            )
            : base(applicationAgent, manageObservableObject)
        {
            this._applicationAgent = applicationAgent;
            this._manageDatabase = managaDatabase;
            this._log = log;
            this.CurrentLoggedUser = this._manageDatabase.GetUserAsync(this._applicationAgent.CurrentUserID.Value, false).Result;
            // The delete command receives the selected row as its parameter and can always
            // execute.
            this._deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(this.DeleteCommandExecute, () => true));
        }

        public User CurrentLoggedUser
        {
            get { return this._currentLoggedUser; }
            set
            {
                // Equal assignments return early and raise no change notification.
                if (value == this._currentLoggedUser)
                {
                    return;
                }
                this._currentLoggedUser = value;
                this.OnPropertyChanged("CurrentLoggedUser");
            }
        }

        public string GroupBoxDescription
        {
            get { return _groupBoxDescription; }
            set
            {
                _groupBoxDescription = value;
                OnPropertyChanged(nameof(GroupBoxDescription));
            }
        }
        /// <summary>
        /// Each read replaces the backing collection with a new one sorted by UpdatedDate in
        /// descending order. For example, rows updated on days 1, 3 and 2 come back as 3, 2, 1. The
        /// first read also creates the collection when it is missing, so callers get a new instance
        /// on every read.
        /// </summary>
        public ObservableCollection<ProjectRequestModel> ProjectRequestModels
        {
            get
            {
                if (this._projectRequestModels == null)
                {
                    this._projectRequestModels = new ObservableCollection<ProjectRequestModel>();
                }

                this._projectRequestModels = new ObservableCollection<ProjectRequestModel>(this._projectRequestModels.OrderByDescending(x => x.UpdatedDate));
                return this._projectRequestModels;
            }
        }
        public ICommand DeleteCommand
        {
            get { return this._deleteCommand.Value; }
        }
        /// <summary>
        /// Rebuilds the list from the user's requests; expects the backing collection to exist
        /// already, which a prior read of ProjectRequestModels ensures.
        /// </summary>
        private void InitializeProjectRequestModels()
        {
            this._projectRequestModels.Clear();
            if (this.CurrentLoggedUser.ProjectRequests != null && this.CurrentLoggedUser.ProjectRequests.Count > 0)
            {
                // Keeps requests whose requester is the current user, that were updated later than
                // midnight of the same day two years back, and that are not copies.
                var Requests = this.CurrentLoggedUser.ProjectRequests.Where(x => x.RequestedBy.ID == this.CurrentLoggedUser.ID && x.UpdatedDate > DateTime.Today.AddYears(-2) && x.IsCopy == false);
                foreach (var projectRequest in Requests)
                {
                    // Each row copies the request's fields plus the user's ID; Project is
                    // dereferenced, so each request is expected to carry its project.
                    this._projectRequestModels.Add(new ProjectRequestModel()
                    {
                        ID = projectRequest.ID,
                        UpdatedDate = projectRequest.UpdatedDate,
                        Index = projectRequest.Project.Index,
                        Name = projectRequest.Project.Name,
                        DecisionType = projectRequest.DecisionType,
                        PermissionType = projectRequest.PermissionType,
                        GUID = projectRequest.GUID,
                        ProjectResponsibles = projectRequest.ProjectResponsibles,
                        CurrentLoggedUserID = this.CurrentLoggedUser.ID,
                    });
                }
            }
            // Tells the view to reread ProjectRequestModels, which hands it the sorted copy.
            this.OnPropertyChanged("ProjectRequestModels");
        }
        /// <summary>
        /// Deletes the request behind the selected row. When its decision is Cancel, it first
        /// deletes every copy with the same GUID and every alarm with that GUID. The database
        /// deletes are waited on one by one, and any exception is logged as an error instead of
        /// propagating.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                var selectedProjectRequestModel = obj as ProjectRequestModel;
                if (selectedProjectRequestModel.DecisionType == DecisionType.Cancel)
                {
                    // All project requests are fetched and then filtered in memory down to the
                    // copies that share the selected request's GUID.
                    var requests = _manageDatabase.GetProjectRequestsAsync(false).Result.Where(x => x.GUID == selectedProjectRequestModel.GUID && x.IsCopy);
                    foreach (var request in requests)
                    {
                        // Each delete is waited on, so its failures reach the catch below.
                        this._manageDatabase.DeleteProjectRequestAsync(request.ID).GetAwaiter().GetResult();
                    }
                    var alarm = _manageDatabase.GetAlarmsAsync(false).Result.Where(x => x.GUID == selectedProjectRequestModel.GUID);
                    if (alarm != null)
                    {
                        foreach (var alarm2 in alarm)
                        {
                            this._manageDatabase.DeleteAlarm(alarm2.ID);
                        }
                    }
                }
                // Finds the listed row with the selected ID; FirstOrDefault yields null when none
                // matches.
                var itemToDelete = ProjectRequestModels.FirstOrDefault(x => x.ID == selectedProjectRequestModel.ID);
                this._manageDatabase.DeleteProjectRequestAsync(selectedProjectRequestModel.ID).GetAwaiter().GetResult();
                this.ProjectRequestModels.Remove(itemToDelete);
                this._log.Info("Project.ProjectMyRequests.TheProjectRequestWasDeleted", true);
                this.OnPropertyChanged("ProjectRequestModels");
            }
            catch (Exception exc)
            {
                this._log.Error(exc.Message, true);
            }
        }
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }
        /// <summary>
        /// Rebuilds the rows and then sets the group box caption; a failure in either step is
        /// logged, and the panel keeps whatever had been set before the failure.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                this.InitializeProjectRequestModels();
                this.GroupBoxDescription = LanguageProjectTranslator.Instance["Project.ProjectRequest.PROJECT_REQUESTS_TO_JOIN"];
            }
            catch (Exception exc)
            {
                this._log.Error("ProjectsMyRequestsVM.ViewLoaded 100520231841 " + exc.Message, true);
            }
        }
        protected override void ViewUnloaded(object obj)
        {
        }
        /// <summary>
        /// Reports the Pattern panel type to the base view model.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.Pattern;
        }
        /// <summary>
        /// The title is looked up by key in the translator on each call.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Projects.ViewTitle.NaviagtionPanelProjectsRequests"];
        }
    }
}
