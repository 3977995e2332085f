/*
 * Shows the non-virtual teams read-only, together with the member list of the chosen team.
 * InitializeTeams runs on view load and on a RefreshView or ReloadView refresh. It refills Teams
 * and then selects the first team. The SelectedTeam setter notifies both SelectedTeam and Members,
 * so the member list in the view follows every change of selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    /// <summary>
    /// The organisation of the main area, read only: the teams (virtual teams left out) and the
    /// members of the selected team. Teams are edited in the maintain area's OrganisationVM, a
    /// separate class.
    /// </summary>
    internal class OrganisationVM : BaseMvvmViewModel, IOrganisationVM
    {
        private readonly IManageDatabase _manageDatabase;
        /// <summary>
        /// Members has no field of its own and is computed from this on every read.
        /// </summary>
        private Team _selectedTeam;

        public OrganisationVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            Teams = new ObservableCollection<Team>();
        }

        public ObservableCollection<Team> Teams { get; }

        public Team SelectedTeam
        {
            get { return _selectedTeam; }
            set
            {
                // Setting the same team object again raises neither notification.
                if (value == _selectedTeam) return;
                _selectedTeam = value;
                OnPropertyChanged(nameof(SelectedTeam));
                // Members is computed, so it only updates in the view because it is notified here.
                OnPropertyChanged(nameof(Members));
            }
        }

        public IList<User> Members
        {
            // A new list is built on every read; a null team or a team without Members gives an
            // empty list instead of null.
            get { return SelectedTeam?.Members?.ToList() ?? new List<User>(); }
        }

        internal void InitializeTeams()
        {
            Teams.Clear();
            // Virtual teams are skipped; all other teams keep the order GetTeams returns.
            foreach (var team in _manageDatabase.GetTeams().Where(x => !x.IsVirtual))
            {
                Teams.Add(team);
            }
            // With no teams this sets null, so Members becomes an empty list.
            SelectedTeam = Teams.FirstOrDefault();
            OnPropertyChanged(nameof(Teams));
        }

        protected override void ViewLoaded(object obj)
        {
            InitializeTeams();
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Other refresh types and null leave the teams and the selection untouched.
            if (refreshType == RefreshType.RefreshView || refreshType == RefreshType.ReloadView)
            {
                InitializeTeams();
            }
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMainOrganisation"];
        }
    }
}
