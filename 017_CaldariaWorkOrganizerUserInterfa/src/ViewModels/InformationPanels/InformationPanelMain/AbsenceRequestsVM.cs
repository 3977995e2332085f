/*
 * Lists the logged-in user's absence request copies that still wait for a decision, and records an
 * accept or decline on the selected one. View load and a RefreshView or ReloadView refresh call
 * InitializeAbsenceRequests, which rebuilds AbsenceRequests from the database. The two commands
 * are always enabled and call Decide with a fixed decision type. Decide needs
 * SelectedAbsenceRequest to be set by the view. It saves the copy, then finds and recomputes the
 * original by GUID, then reloads the list; the decided copy is no longer Requested, so it drops
 * out.
 */
using System;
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
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// Absence requests addressed to the logged-in user as responsible. The absence view saves one
    /// copy of each request per responsible (IsCopy, CopiedForUser, same GUID as the original);
    /// this view lists the user's copies still requested and accepts or declines them.
    /// </summary>
    internal class AbsenceRequestsVM : BaseMvvmViewModel, IAbsenceRequestsVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly ILog _log;
        /// <summary>
        /// Each command is built on the first read of its property; the command parameter is
        /// ignored, so the decision type comes only from which command ran.
        /// </summary>
        private readonly Lazy<ICommand> _acceptCommand;
        private readonly Lazy<ICommand> _declineCommand;
        /// <summary>
        /// Bound from the view; Decide returns at once while this is null.
        /// </summary>
        private AbsenceRequest _selectedAbsenceRequest;

        public AbsenceRequestsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            AbsenceRequests = new ObservableCollection<AbsenceRequest>();
            _acceptCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => Decide(AbsenceDecisionType.Accepted), () => true));
            _declineCommand = new Lazy<ICommand>(() => new RelayParameterCommand(obj => Decide(AbsenceDecisionType.Declined), () => true));
        }

        public ObservableCollection<AbsenceRequest> AbsenceRequests { get; }

        public AbsenceRequest SelectedAbsenceRequest
        {
            get { return _selectedAbsenceRequest; }
            set
            {
                // Reference comparison, so selecting the same object again raises no notification.
                if (value == _selectedAbsenceRequest) return;
                _selectedAbsenceRequest = value;
                OnPropertyChanged(nameof(SelectedAbsenceRequest));
            }
        }

        public ICommand AcceptCommand
        {
            get { return _acceptCommand.Value; }
        }

        public ICommand DeclineCommand
        {
            get { return _declineCommand.Value; }
        }

        /// <summary>
        /// Loads the copies made for the logged-in user that wait for a decision.
        /// </summary>
        internal void InitializeAbsenceRequests()
        {
            // Clearing first keeps repeated reloads from adding the same requests twice.
            AbsenceRequests.Clear();
            // All three conditions must hold; a copy that is already Accepted or Declined, or an
            // original, is not listed.
            foreach (var absenceRequest in _manageDatabase.GetAbsenceRequestsAsync(true).Result
                .Where(x => x.IsCopy && x.CopiedForUser?.ID == _applicationAgent.CurrentUserID && x.AbsenceDecisionType == AbsenceDecisionType.Requested))
            {
                AbsenceRequests.Add(absenceRequest);
            }
            OnPropertyChanged(nameof(AbsenceRequests));
        }

        /// <summary>
        /// Stores the decision on the user's copy and as the user's own decision among the
        /// responsibles of the original request. Once every responsible has decided, the original
        /// is accepted by all responsibles, or declined by all of them when one declined; until
        /// then it is pending.
        /// </summary>
        internal void Decide(AbsenceDecisionType absenceDecisionType)
        {
            if (SelectedAbsenceRequest == null)
            {
                return;
            }
            try
            {
                // The copy is saved before the original is touched; if this save throws, the catch
                // only logs and the original stays unchanged.
                SelectedAbsenceRequest.AbsenceDecisionType = absenceDecisionType;
                SelectedAbsenceRequest.UpdatedDate = DateTime.Now;
                _manageDatabase.UpdateAbsenceRequestAsync(SelectedAbsenceRequest).Wait();

                // Copies share the original's GUID, so !IsCopy is what picks the original out of
                // the same GUID group.
                var original = _manageDatabase.GetAbsenceRequestsAsync(true).Result.FirstOrDefault(x => x.GUID == SelectedAbsenceRequest.GUID && !x.IsCopy);
                if (original != null)
                {
                    var responsibles = original.AbsenceResponsibles;
                    // Every responsible entry of the current user gets the decision, in case the
                    // user appears more than once.
                    foreach (var responsible in responsibles.Where(x => x.User.ID == _applicationAgent.CurrentUserID))
                    {
                        responsible.AbsenceDecisionType = absenceDecisionType;
                    }
                    // Any state other than Accepted or Declined counts as undecided. Example:
                    // Accepted, Declined, Requested gives Pending; when the third declines,
                    // Accepted, Declined, Declined gives DeclinedByAllResponsibles, because All
                    // requires every entry to be Accepted. With no responsibles, Any is false and
                    // All is true, so the result is AcceptedByAllResponsibles.
                    original.AbsenceDecisionType = responsibles.Any(x => x.AbsenceDecisionType != AbsenceDecisionType.Accepted && x.AbsenceDecisionType != AbsenceDecisionType.Declined) ? AbsenceDecisionType.Pending
                        : responsibles.All(x => x.AbsenceDecisionType == AbsenceDecisionType.Accepted) ? AbsenceDecisionType.AcceptedByAllResponsibles : AbsenceDecisionType.DeclinedByAllResponsibles;
                    original.UpdatedDate = DateTime.Now;
                    _manageDatabase.UpdateAbsenceRequestAsync(original).Wait();
                }
                // The reload removes the decided copy, because it no longer has the Requested
                // state.
                InitializeAbsenceRequests();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; a copy saved before the failure keeps
                // its new decision.
                _log.Error("AbsenceRequestsVM.Decide " + ex.Message, true);
            }
        }

        protected override void ViewLoaded(object obj)
        {
            InitializeAbsenceRequests();
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
            // A null refresh type or any other type leaves the list as it is.
            if (refreshType == RefreshType.RefreshView || refreshType == RefreshType.ReloadView)
            {
                InitializeAbsenceRequests();
            }
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["AbsenceRequests.ViewTitle.NaviagtionPanelMainAbsenceRequests"];
        }
    }
}
