/*
 * Backs a settings view where the user lists, adds, edits and deletes free days stored through
 * IManageDatabase. The database rows are copied into a private observable collection, and the
 * FreeDayModels getter re-sorts it newest first and renumbers it on every read. Add and edit are
 * modes held by two flags: AddFreeDayCommand or EditCommand fills Description and
 * SelectedFreeDayDate and sets one flag, then SaveCommand writes according to whichever flag is
 * set. Commands that take a parameter cast it to the bound ListView and mark rows through their
 * AllowDrop flag. Column widths follow the navigation panel size when the view loads and on resize
 * refreshes.
 */
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.Models.FreeDay;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
    internal class SettingsFreeDaysVM : BaseMvvmViewModel, ISettingsFreeDaysVM
    {
        private double _widthFirstColumn;
        private double _widthColumnSecond;
        private readonly IApplicationAgent _applicationAgent;
        private bool _isAddFreeDayButtonSelected;
        private bool _isEditFreeDayButtonSelected;
        private readonly Lazy<ICommand> _addFreeDayCommand;
        private readonly ILog _log;
        private ObservableCollection<FreeDayModel> _freeDayModels;
        private FreeDayModel _selectedFreeDayModel;
        private DateTime _selectedFreeDay;
        private string _description;
        /// <summary>
        /// Key of the row being edited, copied from the selected model by EditCommandExecute and
        /// read by the edit branch of SaveCommandExecute to find both the database row and the
        /// local model.
        /// </summary>
        private long _selectedFreeDayModelID;
        private readonly IManageDatabase _manageDatabase;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;

        public SettingsFreeDaysVM(IManageDatabase manageDatabase, ILog log, IDialogService dialogService,
            IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject) : base(
            applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;

            _log = log;

            ResetAllActiveButtons();

            // Each command is built on first access of its property, and every one reports it can
            // always execute. All but Cancel receive the ListView as their parameter.
            _addFreeDayCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddFreeDayCommandExecute, () => true));
            _freeDayModels = new ObservableCollection<FreeDayModel>();
            _cancelCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));

            // Fills the list once at construction; ViewLoaded reloads it each time the view is
            // shown.
            InitializeFreeDayModels();
        }

        public long SelectedFreeDayModelID
        {
            get => _selectedFreeDayModelID;
            set
            {
                // The setter raises no change notification, so a binding to this property is not
                // updated when it changes.
                if (value == _selectedFreeDayModelID) return;
                _selectedFreeDayModelID = value;
            }
        }

        public DateTime SelectedFreeDayDate
        {
            get => _selectedFreeDay;
            set
            {
                if (value == _selectedFreeDay) return;
                _selectedFreeDay = value;
                OnPropertyChanged(nameof(SelectedFreeDayDate));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (value == _description) return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public FreeDayModel SelectedFreeDayModel
        {
            get => _selectedFreeDayModel;
            set
            {
                // Compares references, so assigning a different instance with equal contents still
                // counts as a change.
                if (ReferenceEquals(value, _selectedFreeDayModel)) return;
                _selectedFreeDayModel = value;
                OnPropertyChanged(nameof(SelectedFreeDayModel));
            }
        }

        /// <summary>
        /// Every read replaces the backing collection with a copy sorted by date descending and
        /// writes each item's position into Index. For example, dates 5 March, 1 January and 24
        /// December of the previous year get Index 0, 1 and 2. The row-marking helpers use Index as
        /// a container position, so they depend on this getter having run since the last change to
        /// the collection.
        /// </summary>
        public ObservableCollection<FreeDayModel> FreeDayModels
        {
            get
            {
                var index = 0;
                _freeDayModels = new ObservableCollection<FreeDayModel>(_freeDayModels.OrderByDescending(x => x.FreeDayDate));
                foreach (var userModel in _freeDayModels) userModel.Index = index++;
                return _freeDayModels;
            }
        }

        /// <summary>
        /// Computed from both mode flags, which is why each flag's setter also raises a change for
        /// this property.
        /// </summary>
        public bool IsGroupBoxVisible => IsAddFreeDayButtonSelected || IsEditFreeDayButtonSelected;

        public bool IsAddFreeDayButtonSelected
        {
            get => _isAddFreeDayButtonSelected;
            set
            {
                if (value == _isAddFreeDayButtonSelected) return;
                _isAddFreeDayButtonSelected = value;
                OnPropertyChanged(nameof(IsAddFreeDayButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        public bool IsEditFreeDayButtonSelected
        {
            get => _isEditFreeDayButtonSelected;
            set
            {
                if (value == _isEditFreeDayButtonSelected) return;
                _isEditFreeDayButtonSelected = value;
                OnPropertyChanged(nameof(IsEditFreeDayButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        public double WidthColumnSecond
        {
            get => _widthColumnSecond;
            set
            {
                if (value == _widthColumnSecond) return;
                _widthColumnSecond = value;
                OnPropertyChanged(nameof(WidthColumnSecond));
            }
        }

        public double WidthFirstColumn
        {
            get => _widthFirstColumn;
            set
            {
                if (value == _widthFirstColumn) return;
                _widthFirstColumn = value;
                OnPropertyChanged(nameof(WidthFirstColumn));
            }
        }

        public ICommand AddFreeDayCommand => _addFreeDayCommand.Value;
        public ICommand CancelCommand => _cancelCommand.Value;
        public ICommand SaveCommand => _saveCommand.Value;
        public ICommand DeleteCommand => _deleteCommand.Value;
        public ICommand EditCommand => _editCommand.Value;

        private void InitializeFreeDayModels()
        {
            // Clearing first keeps repeated loads from duplicating rows.
            _freeDayModels.Clear();
            // Blocks on the asynchronous query until it finishes.
            var freeDays = _manageDatabase.GetFreeDaysAsync().Result;
            foreach (var freeDay in freeDays)
                _freeDayModels.Add(
                    new FreeDayModel {ID = freeDay.ID, FreeDayDate = freeDay.FreeDayDate, Description = freeDay.Description, Year = freeDay.Year, YearText = freeDay.Year.ToString()});
            // Makes the bound view re-read the getter, which sorts the new rows and assigns their
            // indices.
            OnPropertyChanged(nameof(FreeDayModels));
        }

        private void AddFreeDayCommandExecute(object userListView)
        {
            // Clears edit mode before add mode is set, so the two flags are never both true
            // through this path.
            ResetAllActiveButtons();
            Description = string.Empty;
            SelectedFreeDayDate = DateTime.Today;
            IsAddFreeDayButtonSelected = true;
            ClearFocusOnCurrentUserListView(userListView);
        }

        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            var listView = (ListView) userListView;
            // ContainerFromIndex returns null for rows whose container has not been generated,
            // such as rows scrolled out of a virtualized list, and those are skipped.
            foreach (FreeDayModel freeDayModel in listView.Items)
            {
                var currentItem = (ListViewItem) listView.ItemContainerGenerator.ContainerFromIndex(freeDayModel.Index);
                if (currentItem != null) currentItem.AllowDrop = false;
            }
        }

        private void SaveCommandExecute(object userListView)
        {
            if (IsAddFreeDayButtonSelected)
            {
                // The match is exact, time included. Stored models hold date-only values, so the
                // check relies on the picked date's .Date.
                var freeDayExist = _freeDayModels.FirstOrDefault(x => x.FreeDayDate.CompareTo(SelectedFreeDayDate.Date) == 0);
                if (freeDayExist != null)
                {
                    _log.Error($"The free date {SelectedFreeDayDate.ToShortDateString()} exist yet ", true);
                }
                else
                {
                    // Building the date from year, month and day drops any time of day before it
                    // is written.
                    var newFreeDay = new FreeDay
                    {
                        FreeDayDate = new DateTime(SelectedFreeDayDate.Year, SelectedFreeDayDate.Month, SelectedFreeDayDate.Day),
                        Description = Description.Trim()
                    };
                    // The identifier returned by the database becomes the model's ID and is used
                    // below to find and scroll to the new row.
                    var newFreeDayID = _manageDatabase.AddFreeDayAsync(newFreeDay).Result;
                    _freeDayModels.Add(GetNewFreeDayModel(newFreeDayID, SelectedFreeDayDate.Date, Description.Trim()));
                    // A date before today is still saved; only the log level differs.
                    if (SelectedFreeDayDate < DateTime.Today)
                        _log.Warning("The selected date  was added" + SelectedFreeDayDate.ToShortDateString() + " but it is smaller than " + DateTime.Today.ToShortDateString(), true);
                    else
                        _log.Info($"The free day:/{SelectedFreeDayDate}/ was added", true);

                    // Raised before scrolling so the ListView holds the re-sorted collection and
                    // Index matches each row's position when ScrollToListViewIndex reads it.
                    OnPropertyChanged(nameof(FreeDayModels));
                    ResetAllActiveButtons();
                    ScrollToListViewIndex((ListView) userListView,newFreeDayID);
                }
            }
            else if (IsEditFreeDayButtonSelected)
            {
                // The row's own ID is excluded, so saving an edit that keeps the same date is not
                // reported as a duplicate.
                var duplicateFreeDay = _freeDayModels.FirstOrDefault(x => x.ID != SelectedFreeDayModelID && x.FreeDayDate.Date == SelectedFreeDayDate.Date);
                if (duplicateFreeDay != null)
                {
                    _log.Error($"The free date {SelectedFreeDayDate.ToShortDateString()} exist yet ", true);
                    return;
                }
                var existingFreeDay = _manageDatabase.GetFreeDayAsync(SelectedFreeDayModelID).Result;
                // Unlike the add branch, the description is stored as typed, without trimming.
                existingFreeDay.Description = Description;
                existingFreeDay.FreeDayDate =
                    new DateTime(SelectedFreeDayDate.Year, SelectedFreeDayDate.Month, SelectedFreeDayDate.Day);
                try
                {
                    // The database is updated first, and the method returns on failure, so a
                    // failed update leaves the local list unchanged.
                    _manageDatabase.UpdateFreeDayAsync(existingFreeDay).Wait();
                }
                catch (Exception e)
                {
                    _log.Error(e.GetBaseException().Message, true);
                    return;
                }
                // The local model is changed in place rather than reloaded, so the list shows the
                // new values without another database query.
                var freeDay = _freeDayModels.Where(x => x.ID == SelectedFreeDayModelID).FirstOrDefault();
                freeDay.Description = Description;
                freeDay.FreeDayDate = SelectedFreeDayDate.Date;
                if (SelectedFreeDayDate < DateTime.Today)
                {
                    _log.Warning("The selected date was updated " + SelectedFreeDayDate.ToShortDateString() + " but it is is smaller than " + DateTime.Today.ToShortDateString(), true);
                }
                else
                {
                    _log.Info($"The free day:/{existingFreeDay.FreeDayDate.ToLongDateString()}/ was updated", true);
                }

                OnPropertyChanged(nameof(FreeDayModels));
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, SelectedFreeDayModelID);
            }
        }

        private void EditCommandExecute(object userListView)
        {
            if (SelectedFreeDayModel == null) return;
            ResetAllActiveButtons();
            // The form works on copies of the model's values, so Cancel leaves the selected model
            // unchanged.
            Description = SelectedFreeDayModel.Description;
            SelectedFreeDayDate = SelectedFreeDayModel.FreeDayDate;
            IsEditFreeDayButtonSelected = true;
            SelectedFreeDayModelID = SelectedFreeDayModel.ID;
            // Runs after the flags and fields are set. It marks only the selected row and brings
            // it into view.
            SetFocusOnCurrentUserListViewItem(userListView);
        }

        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            var listView = (ListView) userListView;
            if (SelectedFreeDayModel == null)
                return;
            foreach (FreeDayModel freeDayModel in listView.Items)
            {
                // Rows are compared by Index, which the FreeDayModels getter kept equal to their
                // list position.
                if (freeDayModel.Index == SelectedFreeDayModel.Index) continue;
                var other = (ListViewItem) listView.ItemContainerGenerator.ContainerFromIndex(freeDayModel.Index);
                if (other != null) other.AllowDrop = false;
            }

            var currentItem =
                (ListViewItem) listView.ItemContainerGenerator.ContainerFromIndex(SelectedFreeDayModel.Index);
            if (currentItem != null) currentItem.AllowDrop = true;
            listView.ScrollIntoView(SelectedFreeDayModel);
        }

        private void DeleteCommandExecute(object obj)
        {
            try
            {
                // Leaves either form mode before deleting. Any failure in the steps below,
                // including a missing selection, goes to the error log instead of propagating.
                ResetAllActiveButtons();
                _manageDatabase.DeleteFreeDayAsync(Convert.ToInt64(SelectedFreeDayModel.ID)).Wait();
                _log.Info("The free day /" + SelectedFreeDayModel.FreeDayDateText + "/ was deleted", true);
                // Removed from the local list only after the database delete and the log call
                // succeed.
                _freeDayModels.Remove(SelectedFreeDayModel);
                OnPropertyChanged(nameof(FreeDayModels));
            }
            catch (Exception e)
            {
                _log.Error(e.GetBaseException().Message, true);
            }
        }

        /// <summary>
        /// Finds the row with the given ID. Selecting it and scrolling to it makes its container
        /// get generated, so ContainerFromItem can return it and mark it through AllowDrop. The
        /// selection is then cleared, so the marked row is not left selected.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long freeDayID)
        {
            foreach (FreeDayModel item in listView.Items)
            {
                if (item.ID == freeDayID)
                {
                    // Uses the model's Index as the list position, which holds only if
                    // FreeDayModels has been re-read since the last change.
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);
                    var listViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem)
                        as ListViewItem;
                    if (listViewItem != null) listViewItem.AllowDrop = true;
                    listView.SelectedItem = null;
                    listView.ScrollIntoView(listViewItem);
                }
            }
        }

        /// <summary>
        /// Builds the list model from the saved values, with Year and its text form taken from the
        /// date.
        /// </summary>
        private FreeDayModel GetNewFreeDayModel(long freeDayID, DateTime selectedFreeDay, string description)
        {
            var freeDayModel = new FreeDayModel
            {
                ID = freeDayID, FreeDayDate = selectedFreeDay, Description = description, Year = selectedFreeDay.Year,
                YearText = selectedFreeDay.Year.ToString()
            };
            return freeDayModel;
        }

        /// <summary>
        /// Unlike ResetAllActiveButtons, this also empties the description and puts the date back
        /// to today, so the next add starts from a blank form.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddFreeDayButtonSelected = false;
            IsEditFreeDayButtonSelected = false;
            Description = string.Empty;
            SelectedFreeDayDate = DateTime.Today;
        }

        /// <summary>
        /// Changing either flag also raises a change for IsGroupBoxVisible. At construction both
        /// flags already hold their default false, so no notification is raised.
        /// </summary>
        private void ResetAllActiveButtons()
        {
            IsAddFreeDayButtonSelected = false;
            IsEditFreeDayButtonSelected = false;
        }

        /// <summary>
        /// Gives 51 percent of the width left beside the command panel. For a navigation panel 1000
        /// wide and a command panel 200 wide, (1000 - 200) * 51 / 100 = 408.
        /// </summary>
        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 51 / 100;
        }

        /// <summary>
        /// Gives 44 percent of the same remaining width. For the same 1000 and 200 that is 800 * 44
        /// / 100 = 352, so the two columns together leave 5 percent unassigned.
        /// </summary>
        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            return (actualWidth - currentCommandPanelWidth) * 44 / 100;
        }

        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Only size refreshes are handled. Other refresh types, or no type at all, change
            // nothing.
            if (refreshType == RefreshType.RefreshViewSize)
            {
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth,
                    _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth,
                    _applicationAgent.CurrentCommandPanelWidth);
            }
        }

        protected override void ViewLoaded(object obj)
        {
            WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth,
                _applicationAgent.CurrentCommandPanelWidth);
            WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth,
                _applicationAgent.CurrentCommandPanelWidth);

            // Clearing the override returns the mouse to each element's own cursor.
            Mouse.OverrideCursor = null;

            // Reloads from the database each time the view is shown, discarding any local state
            // from an earlier display.
            InitializeFreeDayModels();
        }

        protected override void ViewUnloaded(object obj)
        {
        }


        internal override PanelType ReturnPatternPanelType()
        {
            // Always reports this view as belonging to the navigation panel.
            return PanelType.NavigationPanel;
        }

        internal override string ReturnViewTitle()
        {
            // The title is looked up by key in the current language through the shared translator.
            return LanguageTranslator.Instance["SettingsGeneral.ViewTitle.NaviagtionPanelSystemSettingsFreeDays"];
        }
    }
}
