/*
 * Lists the request copies made for the current user and lets the user accept, decline or delete
 * them. InitializeApplicationRequestModels turns each matching ApplicationRequest into an
 * ApplicationRequestModel for binding; Accept and Decline go through Decide, which updates every
 * request sharing the model's GUID and then reloads, while Delete removes one record and drops its
 * model without reloading. Command failures are caught and logged by message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Application;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.Models.Applikation;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// View model of the application requests addressed to the current user: the copies of the
    /// requests made for the user, each accepted, declined or deleted as BindersRequestsToMeVM does
    /// for binders.
    /// </summary>
    internal class ApplicationRequestsToMeVM : BaseMvvmViewModel, IApplicationRequestsToMeVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _acceptCommand;
        private readonly Lazy<ICommand> _declineCommand;
        private readonly Lazy<ICommand> _deleteCommand;

        public ApplicationRequestsToMeVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _log = log;
            // Each command takes the bound item as parameter; a parameter that is not an
            // ApplicationRequestModel becomes null and fails inside the try blocks, where it is
            // logged.
            _acceptCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => AcceptCommandExecute(obj), () => true));
            _declineCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => DeclineCommandExecute(obj), () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => DeleteCommandExecute(obj), () => true));
        }

        public ObservableCollection<ApplicationRequestModel> ApplicationRequestModels { get; } = new ObservableCollection<ApplicationRequestModel>();

        public ICommand AcceptCommand => _acceptCommand.Value;
        public ICommand DeclineCommand => _declineCommand.Value;
        public ICommand DeleteCommand => _deleteCommand.Value;

        /// <summary>
        /// The copies made for the current user, newest first.
        /// </summary>
        private void InitializeApplicationRequestModels()
        {
            long currentUserID = _applicationAgent.CurrentUserID.Value;
            ApplicationRequestModels.Clear();
            // A request whose CopiedForUser is null compares as not equal and is left out; sorting
            // by UpdatedDate descending puts the latest change first.
            foreach (ApplicationRequest request in _manageDatabase.GetApplicationRequestsAsync(true).Result
                         .Where(x => x.IsCopy && x.CopiedForUser?.ID == currentUserID).OrderByDescending(x => x.UpdatedDate))
            {
                // RequestedBy concatenates even when the user is missing, giving a single space;
                // Index and Name are null when the request has no Applikation.
                ApplicationRequestModels.Add(new ApplicationRequestModel
                {
                    ID = request.ID,
                    CurrentLoggedUserID = currentUserID,
                    GUID = request.GUID,
                    UpdatedDate = request.UpdatedDate,
                    Index = request.Applikation?.Index,
                    Name = request.Applikation?.Name,
                    DecisionType = request.DecisionType,
                    PermissionType = request.PermissionType,
                    ProjectResponsibles = request.ApplicationResponsibles,
                    RequestedBy = request.RequestedBy?.FirstName + " " + request.RequestedBy?.LastName
                });
            }
        }

        /// <summary>
        /// Accept and Decline differ only in the decision passed to Decide.
        /// </summary>
        private void AcceptCommandExecute(object obj) => Decide(obj as ApplicationRequestModel, DecisionType.Accepted);

        private void DeclineCommandExecute(object obj) => Decide(obj as ApplicationRequestModel, DecisionType.Declined);

        /// <summary>
        /// Writes the user's decision into the request and each of its copies (all share the
        /// GUID): on the user's own responsible entry, and on the request as the responsibles'
        /// decisions give it.
        /// </summary>
        private void Decide(ApplicationRequestModel selectedRequestModel, DecisionType decision)
        {
            try
            {
                long currentUserID = _applicationAgent.CurrentUserID.Value;
                // Every record with the model's GUID is updated, not only the copy shown in the
                // list.
                foreach (ApplicationRequest request in _manageDatabase.GetApplicationRequestsAsync().Result.Where(x => x.GUID == selectedRequestModel.GUID))
                {
                    // Only the current user's own responsible entry is changed; if the user is not
                    // a responsible of this record, only the combined state below is recomputed.
                    ApplicationResponsible responsible = request.ApplicationResponsibles?.FirstOrDefault(x => x.User?.ID == currentUserID);
                    if (responsible != null)
                        responsible.DecisionType = decision;
                    // The new state is computed after the user's entry changes, so their decision
                    // counts toward it.
                    request.DecisionType = GetDecisionType(request.ApplicationResponsibles, decision, request.DecisionType);
                    request.UpdatedDate = DateTime.Now;
                    _manageDatabase.UpdateApplicationRequestAsync(request).Wait();
                }

                // The enum prints by name, e.g. "The application request was Accepted".
                _log.Info("The application request was " + decision, true);
                // Reloading refreshes every model, since the decision changed records beyond the
                // selected one.
                InitializeApplicationRequestModels();
            }
            catch (Exception e)
            {
                _log.Error(e.Message, true);
            }
        }

        /// <summary>
        /// With no responsibles the user's decision is the request's; one declining responsible
        /// declines it, and it is accepted once all have accepted. Until then it keeps its state.
        /// </summary>
        private static DecisionType GetDecisionType(ICollection<ApplicationResponsible> responsibles, DecisionType decision, DecisionType current)
        {
            // A null or empty collection is handled first, before Any and All run; All over no
            // items would otherwise be true and yield Accepted.
            if (responsibles == null || responsibles.Count == 0)
                return decision;
            // E.g. responsibles Accepted and Declined give Declined whatever the user chose;
            // Accepted and an undecided entry keep the current state; two Accepted give Accepted.
            if (responsibles.Any(x => x.DecisionType == DecisionType.Declined))
                return DecisionType.Declined;
            return responsibles.All(x => x.DecisionType == DecisionType.Accepted) ? DecisionType.Accepted : current;
        }

        private void DeleteCommandExecute(object obj)
        {
            try
            {
                var selectedRequestModel = obj as ApplicationRequestModel;
                // Only the record with this model's ID is deleted; other records sharing its GUID
                // remain.
                _manageDatabase.DeleteApplicationRequestAsync(selectedRequestModel.ID).Wait();
                // The model is removed locally instead of reloading the list.
                ApplicationRequestModels.Remove(selectedRequestModel);
                _log.Info("The application request was deleted", true);
            }
            catch (Exception e)
            {
                _log.Error(e.Message, true);
            }
        }

        #region BaseOverride
        /// <summary>
        /// Nothing reloads on refresh; the list is rebuilt on view load and after each decision.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }
        protected override void ViewLoaded(object obj)
        {
            try
            {
                // A load failure is logged by message; as the list is cleared first, it is then
                // empty.
                InitializeApplicationRequestModels();
            }
            catch (Exception e)
            {
                _log.Error("ApplicationRequestsToMeVM.ViewLoaded " + e.Message, true);
            }
        }
        protected override void ViewUnloaded(object obj)
        {
        }
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationAndControl;
        }
        internal override string ReturnViewTitle()
        {
            return LanguageApplicationTranslator.Instance["Application.ApplicationRequestToMe.APPLICATION_REQUESTS_TO_ME"];
        }
        #endregion
    }
}
