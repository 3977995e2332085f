/*
 * Drives a maintenance panel for costtragers: it loads them from the database into an in-memory
 * list, and lets the user add, edit or delete one and assign teams to it. Add and edit share one
 * form bound to CosttragerModel. In edit mode that form is a detached clone
 * (SelectedCosttragerModelCache), so cancelling leaves the listed entry untouched. Save writes to
 * the database first and only then updates the list. The two mode flags decide which model
 * InitializeTeamModels reads memberships from. List positions rely on Index, which the
 * CosttragerModels getter renumbers after each sort.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.Models.Costtrager;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMaintain
{
    internal class CosttragersVM : BaseMvvmViewModel, ICosttragersVM
    {
        //MVVM private fields
        private ObservableCollection<CosttragerModel> _costtragerModels;
        private double _widthFirstColumn;
        private double _widthColumnSecond;
        private CosttragerModel _costtragerModel;
        private bool _isAddCosttragerButtonSelected;
        private bool _isEditCosttragerButtonSelected;
        private CosttragerModel _selectedCosttragerModel;
        /// <summary>
        /// Working copy edited in edit mode; it is filled by MapData from the selected entry, so
        /// list entries change only when a save succeeds.
        /// </summary>
        private CosttragerModel _selectedCosttragerModelCache;

        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;

        //Deklaration RelayCommands
        private readonly Lazy<ICommand> _addCosttragerCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;
        private readonly ILog _log;

        public CosttragersVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase, ILog log, MvvmDialogs.IDialogService dialogService) : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _costtragerModels = new ObservableCollection<CosttragerModel>();
            _manageDatabase = manageDatabase;
            _costtragerModel = new CosttragerModel();
            _selectedCosttragerModelCache = new CosttragerModel();
            _log = log;

            // Sets both mode flags to false, which hides the form group box until Add or Edit is
            // chosen.
            ResetAllActiveButtons();

            _addCosttragerCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCosttragerCommandExecute, () => true));
            _cancelCommand = new Lazy<ICommand>(() => new GalaSoft.MvvmLight.Command.RelayCommand(CancelCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));

            // Runs before _teamModels exists; this is safe only because loading costtragers does
            // not touch the team list.
            InitializeCosttragerModels();

            //Command Team

            _teamModels = new ObservableCollection<TeamItem>();
            // Virtual teams are dropped here and again in the TeamModels getter. This list is
            // loaded once per view model and is not reloaded by ViewLoaded.
            _teamsFromDatabase = _manageDatabase.GetTeams().Where(x=>!x.IsVirtual).ToList();
            _addTeamToCosttragerCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddTeamToCosttragerCommandExecute, () => true));
            _removeTeamFromCosttragerCommand = new Lazy<ICommand>(() => new RelayParameterCommand(RemoveTeamFromCosttragerCommandExecute, () => true));
        }

        public double WidthColumnSecond
        {
            get => _widthColumnSecond; set
            {
                if (value == _widthColumnSecond)
                    return;
                _widthColumnSecond = value;
                OnPropertyChanged(nameof(WidthColumnSecond));
            }
        }

        public double WidthFirstColumn
        {
            get => _widthFirstColumn;
            set
            {
                if (value == _widthFirstColumn)
                    return;
                _widthFirstColumn = value;
                OnPropertyChanged(nameof(WidthFirstColumn));
            }
        }

        public CosttragerModel CosttragerModel
        {
            get => _costtragerModel; set
            {
                if (value == _costtragerModel)
                    return;
                _costtragerModel = value;
                OnPropertyChanged(nameof(CosttragerModel));
            }
        }

        public ICommand AddCosttragerCommand => _addCosttragerCommand.Value;

        /// <summary>
        /// True while either mode is active; both flag setters raise its change so the bound form
        /// shows or hides with them.
        /// </summary>
        public bool IsGroupBoxVisible => IsAddCosttragerButtonSelected || IsEditCosttragerButtonSelected;

        public ICommand CancelCommand => _cancelCommand.Value;

        public ICommand SaveCommand => _saveCommand.Value;

        public ICommand DeleteCommand => _deleteCommand.Value;

        public ICommand EditCommand => _editCommand.Value;

        public bool IsAddCosttragerButtonSelected
        {
            get => _isAddCosttragerButtonSelected;
            set
            {
                if (value == _isAddCosttragerButtonSelected)
                    return;
                _isAddCosttragerButtonSelected = value;
                OnPropertyChanged(nameof(IsAddCosttragerButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        public bool IsEditCosttragerButtonSelected
        {
            get => _isEditCosttragerButtonSelected; set
            {
                if (value == _isEditCosttragerButtonSelected)
                    return;
                _isEditCosttragerButtonSelected = value;
                OnPropertyChanged(nameof(IsEditCosttragerButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        public CosttragerModel SelectedCosttragerModel
        {
            get => _selectedCosttragerModel; set
            {
                if (value == _selectedCosttragerModel)
                    return;
                _selectedCosttragerModel = value;
                OnPropertyChanged(nameof(SelectedCosttragerModel));
            }
        }

        public CosttragerModel SelectedCosttragerModelCache
        {
            get => _selectedCosttragerModelCache; set
            {
                // Assigning a new cache rebuilds the team list at once. The constructor writes the
                // field directly, so no rebuild runs before _teamModels is created.
                if (value == _selectedCosttragerModelCache)
                    return;
                _selectedCosttragerModelCache = value;
                InitializeTeamModels();
                OnPropertyChanged(nameof(SelectedCosttragerModelCache));
            }
        }

        /// <summary>
        /// Every read replaces the backing collection with a copy sorted by Name descending, then
        /// renumbers Index from zero. For names A, C, B the result is C=0, B=1, A=2. Later Add and
        /// Remove calls act on this latest copy.
        /// </summary>
        public ObservableCollection<CosttragerModel> CosttragerModels
        {
            get
            {
                int index = 0;
                _costtragerModels = new ObservableCollection<CosttragerModel>(_costtragerModels.OrderByDescending(x => x.Name));
                foreach (var item in _costtragerModels)
                {
                    item.Index = index++;
                }
                return _costtragerModels;
            }
        }

        private void ResetAllActiveButtons()
        {
            IsAddCosttragerButtonSelected = false;
            IsEditCosttragerButtonSelected = false;
        }

        /// <summary>
        /// Leaves the selection and list untouched; any edits made to the clone are simply dropped
        /// with it.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddCosttragerButtonSelected = false;
            IsEditCosttragerButtonSelected = false;
            CosttragerModel = new CosttragerModel();
        }

        /// <summary>
        /// Flags are reset before add mode is set, so edit mode can never stay on alongside it. The
        /// team rebuild runs after the flag, so it reads the empty new model and marks no team as a
        /// member.
        /// </summary>
        private void AddCosttragerCommandExecute(object userListView)
        {
            ResetAllActiveButtons();
            CosttragerModel = new CosttragerModel();
            IsAddCosttragerButtonSelected = true;
            ClearFocusOnCurrentUserListView(userListView);
            InitializeTeamModels();
        }

        /// <summary>
        /// With nothing selected the command does nothing and the current mode stays as it was.
        /// </summary>
        private void EditCommandExecute(object userListView)
        {
            if (SelectedCosttragerModel == null)
                return;
            ResetAllActiveButtons();
            IsEditCosttragerButtonSelected = true;
            //Clone the data from SelectedCosttragerModel to SelectedCosttragerModelCache for working on the data
            SelectedCosttragerModelCache = new CosttragerModel();
            MapData(SelectedCosttragerModelCache, SelectedCosttragerModel);
            // The form and the cache are now the same object, so edits in the form land in the
            // cache and not in the listed entry.
            CosttragerModel = SelectedCosttragerModelCache;
            SetFocusOnCurrentUserListViewItem(userListView);
            InitializeTeamModels();
        }

        /// <summary>
        /// Copies every field, including Index, from source to target. Teams gets a new collection
        /// holding the same Team objects, so adding or removing teams on one model does not change
        /// the other's list.
        /// </summary>
        private void MapData(CosttragerModel target, CosttragerModel source)
        {
            target.Description = source.Description;
            target.ID = source.ID;
            target.Inactive = source.Inactive;
            target.Index = source.Index;
            target.Name = source.Name;
            target.Number = source.Number;
            target.Teams = new ObservableCollection<CommonLayout.Database.Models.Team>(source.Teams);
        }

        /// <summary>
        /// Sets AllowDrop on the selected entry's container and clears it on the others, then
        /// scrolls to the entry. It finds containers by Index, so it depends on Index matching the
        /// displayed position.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            ListView userList = (ListView)userListView;

            if (SelectedCosttragerModel == null)
                return;

            foreach (CosttragerModel item in userList.Items)
            {
                if (item.Index != SelectedCosttragerModel.Index)
                {
                    // ContainerFromIndex gives null for containers that are not generated; the
                    // type pattern skips those.
                    if (userList.ItemContainerGenerator.ContainerFromIndex(item.Index) is ListViewItem previousListItem)
                        previousListItem.AllowDrop = false;
                }
            }

            ListViewItem currentListItem = userList.ItemContainerGenerator.ContainerFromIndex(SelectedCosttragerModel.Index) as ListViewItem;
            if (currentListItem != null)
                currentListItem.AllowDrop = true;

            userList.ScrollIntoView(SelectedCosttragerModel);
        }

        /// <summary>
        /// If nothing is selected, reading the ID throws, and the catch logs the message instead of
        /// letting it escape.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                ResetAllActiveButtons();
                // The delete task is started and not awaited; the entry is removed from the
                // in-memory list straight after.
                _ = _manageDatabase.DeleteCosttragerAsync(SelectedCosttragerModel.ID);
                _log.Info(string.Format("The costtrager with id /{0}/ was deleted", SelectedCosttragerModel.ID), true);
                _ = _costtragerModels.Remove(SelectedCosttragerModel);
                OnPropertyChanged(nameof(CosttragerModels));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
            }
        }

        /// <summary>
        /// Does nothing unless a mode is active. In either mode it scrolls to the saved entry by
        /// its ID at the end, because the list is resorted by name.
        /// </summary>
        private void SaveCommandExecute(object userListView)
        {
            if (IsAddCosttragerButtonSelected)
            {
                // Uniqueness is checked against Number only, in the loaded list. A match logs an
                // error and returns, leaving the form open in add mode.
                CosttragerModel existID = _costtragerModels.FirstOrDefault(x => x.Number.CompareTo(CosttragerModel.Number) == 0);
                if (existID != null)
                {
                    _log.Error(string.Format("The costrager with the number {0} exist yet ", CosttragerModel.Number), true);
                    return;
                }

                CommonLayout.Database.Models.Costtrager newCosttrager = new()
                {
                    Number = CosttragerModel.Number,
                    Name = CosttragerModel.Name,
                    Description = CosttragerModel.Description,
                    Inactive = CosttragerModel.Inactive,
                };

                foreach (CommonLayout.Database.Models.Team item in CosttragerModel.Teams)
                    newCosttrager.Teams.Add(item);

                // Blocks until the database returns the new ID. The form object itself then
                // becomes the list entry, so it carries the stored ID.
                long newCosttragerID = _manageDatabase.AddCosttragerAsync(newCosttrager).Result;
                CosttragerModel.ID = newCosttragerID;

                _costtragerModels.Add(CosttragerModel);

                _log.Info(string.Format("The costrager with the id:/{0}/ was added", CosttragerModel.ID), true);
                OnPropertyChanged(nameof(CosttragerModels));
                ResetAllActiveButtons();

                ScrollToListViewIndex((ListView)userListView, newCosttragerID);
            }
            else if (IsEditCosttragerButtonSelected)
            {
               // Reads the stored entity fresh by the cache's ID; if it is not found, save returns
               // silently and edit mode stays on.
               CommonLayout.Database.Models.Costtrager   costtrager = _manageDatabase.GetCosttragerAsync(SelectedCosttragerModelCache.ID).Result;
                if (costtrager == null)
                    return;

               costtrager.Number = SelectedCosttragerModelCache.Number;
               costtrager.Name = SelectedCosttragerModelCache.Name;
               costtrager.Description = SelectedCosttragerModelCache.Description;
               costtrager.Inactive = SelectedCosttragerModelCache.Inactive;
               costtrager.Teams =     SelectedCosttragerModelCache.Teams;

                // The in-memory list is updated from the cache only once the database has taken the
                // update. If it refuses, the error is logged and the form stays in edit mode.
                if (!_manageDatabase.UpdateCosttragerAsync(costtrager).Result)
                {
                    _log.Error(string.Format("The costtrager with id :/{0}/ was not updated", CosttragerModel.ID), true);
                    return;
                }

                // In edit mode CosttragerModel is the cache, so this finds the original list entry
                // by the cache's ID and copies the saved values into it.
                CosttragerModel model = _costtragerModels.Where(x => x.ID == CosttragerModel.ID).FirstOrDefault();

                MapData(model, CosttragerModel);

                _log.Info(string.Format("The costtrager with id :/{0}/ was updated", CosttragerModel.ID), true);
                OnPropertyChanged(nameof(CosttragerModels));
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, CosttragerModel.ID);
            }
        }

        /// <summary>
        /// For the entry with the given ID, selects it by Index and scrolls to it. It sets
        /// AllowDrop on its container, then clears the selection, so only the AllowDrop flag stays
        /// on that entry.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long costtragerID)
        {
            foreach (CosttragerModel item in listView.Items)
            {
                if (item.ID == costtragerID)
                {
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);

                    ListViewItem listViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (listViewItem != null)
                        listViewItem.AllowDrop = true;
                    listView.SelectedItem = null;
                    listView.ScrollIntoView(listViewItem);
                }
            }
        }

        /// <summary>
        /// Turns AllowDrop off on every generated container. Add mode calls this so that no entry
        /// stays flagged as the edited one.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            ListView userList = (ListView)userListView;

            foreach (CosttragerModel item in userList.Items)
            {
                if (userList.ItemContainerGenerator.ContainerFromIndex(item.Index) is ListViewItem previousListItem)
                    previousListItem.AllowDrop = false;
            }
        }

        /// <summary>
        /// Only a view-size refresh is handled; the column widths are recomputed from the
        /// navigation panel width minus the command panel width.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            if (refreshType == RefreshType.RefreshViewSize)
            {
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }
        }

        /// <summary>
        /// Each load recomputes widths and reloads both costtragers and the team list. The cursor
        /// override is cleared in both try and finally, so it is reset whether or not loading
        /// fails.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                _ = Mouse.OverrideCursor = null;

                InitializeCosttragerModels();
                InitializeTeamModels();
            }
            catch (Exception ex)
            {
                _log.Error("CosttragersVM.ViewLoaded 1005202322594578 " + ex.Message, true);
            }
            finally
            {
                _ = Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Gives the first column 51 percent of the free width. For 1200 and 200 the free width is
        /// 1000, so the result is 510.
        /// </summary>
        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            return ((actualWidth - currentCommandPanelWidth) * 51) / 100;
        }

        /// <summary>
        /// Gives the second column 44 percent of the same free width, 440 for the example above.
        /// The two columns together take 95 percent.
        /// </summary>
        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            return ((actualWidth - currentCommandPanelWidth) * 44) / 100;
        }

        /// <summary>
        /// Rebuilds the list in place from the database and gives each entry its own copy of its
        /// team collection. Index stays unset until the CosttragerModels getter is next read.
        /// </summary>
        private void InitializeCosttragerModels()
        {
            _costtragerModels.Clear();
            var costragerModels = _manageDatabase.GetCosttragersAsync().Result;
            foreach (CommonLayout.Database.Models.Costtrager item in costragerModels)
            {
                _costtragerModels.Add(new CosttragerModel
                {
                    ID = item.ID,
                    Number = item.Number,
                    Name = item.Name,
                    Description = item.Description,
                    Inactive = item.Inactive,
                    Teams = new ObservableCollection<CommonLayout.Database.Models.Team>(item.Teams),
                });
            }
            OnPropertyChanged(nameof(CosttragerModels));
        }

        protected override void ViewUnloaded(object obj)
        { }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.One;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance[@"Organisation.ViewTitle.NaviagtionPanelMaintainCosttragers"];
        }

        //Teams handling

        private ObservableCollection<TeamItem> _teamModels;
        /// <summary>
        /// Non-virtual teams loaded once in the constructor; every team list rebuild takes its
        /// entries from here.
        /// </summary>
        private List<CommonLayout.Database.Models.Team> _teamsFromDatabase;
        private TeamItem _selectedTeamModel;

        //Deklaration RelayCommands
        private readonly Lazy<ICommand> _addTeamToCosttragerCommand;

        private readonly Lazy<ICommand> _removeTeamFromCosttragerCommand;

        public ICommand AddTeamToCosttragerCommand => _addTeamToCosttragerCommand.Value;

        public ICommand RemoveTeamFromCosttragerCommand => _removeTeamFromCosttragerCommand.Value;

     

        public TeamItem SelectedTeamModel
        {
            get => _selectedTeamModel;
            set
            {
                if (value == _selectedTeamModel)
                    return;
                _selectedTeamModel = value;
                OnPropertyChanged(nameof(SelectedTeamModel));
            }
        }

        /// <summary>
        /// Every read builds a new sorted copy with virtual teams left out and members listed
        /// first, since true sorts after false and the order is descending.
        /// </summary>
        public ObservableCollection<TeamItem> TeamModels
        {
            get
            {
                _teamModels = new ObservableCollection<TeamItem>(_teamModels.Where(x => !x.IsVirtual).OrderByDescending(x => x.IsMember));
                return _teamModels;
            }
        }

        /// <summary>
        /// Expects a team to be selected. It loads that team by ID, adds it to the form model's
        /// teams, and rebuilds the list so the team shows as a member.
        /// </summary>
        private void AddTeamToCosttragerCommandExecute(object obj)
        {
            Team team = _manageDatabase.GetTeam(SelectedTeamModel.ID);
            CosttragerModel.Teams.Add(team);
            InitializeTeamModels();
        }

        /// <summary>
        /// Loads the selected team by ID again and removes it from the form model's teams. Whether
        /// it is found depends on how the collection compares Team objects.
        /// </summary>
        private void RemoveTeamFromCosttragerCommandExecute(object obj)
        {
            Team team = _manageDatabase.GetTeam(SelectedTeamModel.ID);
            CosttragerModel.Teams.Remove(team);
            InitializeTeamModels();
        }

        /// <summary>
        /// Rebuilds the team list from the database teams and marks a team as a member when its ID
        /// appears in the active model's teams. In add mode that is CosttragerModel, and in edit
        /// mode the cache. With neither mode active, no team is marked.
        /// </summary>
        private void InitializeTeamModels()
        {
            _teamModels.Clear();

            foreach (Team item in _teamsFromDatabase)
            {
                TeamItem teamItem = new()
                {
                    ID = item.ID,
                    Name = item.Name,
                    Description = item.Description,
                    IsMember = false
                };

                if (IsAddCosttragerButtonSelected)
                {
                    if (CosttragerModel != null)
                    {
                        foreach (Team x in CosttragerModel?.Teams)
                        {
                            if (x.ID == item.ID)
                            {
                                teamItem.IsMember = true;
                                break;
                            }
                        }
                    }
                }
                else if (IsEditCosttragerButtonSelected)
                {
                    if (SelectedCosttragerModelCache != null)
                    {
                        foreach (Team x in SelectedCosttragerModelCache?.Teams)
                        {
                            if (x.ID == item.ID)
                            {
                                teamItem.IsMember = true;
                                break;
                            }
                        }
                    }
                }

                _teamModels.Add(teamItem);
                // Runs once per team added, so bindings read the TeamModels getter again after
                // each one.
                OnPropertyChanged(nameof(TeamModels));
            }
        }
    }
}
