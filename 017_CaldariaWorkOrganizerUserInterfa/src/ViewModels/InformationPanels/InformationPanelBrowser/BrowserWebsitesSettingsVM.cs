/*
 * Manages a settings panel that lists public browser websites and lets users add, edit or delete
 * them. InitializeWebsiteModels loads the public websites from the database into _websiteModels.
 * The WebsiteModels getter sorts that list by UpdatedDate and renumbers Index on every read, and
 * the ListView helpers rely on that numbering to find rows. The Add and Edit commands set one of
 * two mode flags, which together decide whether the edit form is shown. Save writes the form to
 * the database only for Administrator or Service users and then reloads the list, while Edit works
 * on a copy of the selected row so the list row stays untouched until Save.
 */
using Autofac;
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBrowser;
using Caldaria.WorkOrganizer.UserInterface.Models.Browser;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBrowser
{
    /// <summary>
    /// The view passes its ListView as the parameter of the Add, Edit and Save commands, and the
    /// handlers cast it back to mark item containers through AllowDrop.
    /// </summary>
    class BrowserWebsitesSettingsVM : BaseMvvmViewModel, IBrowserWebsitesSettingsVM
    {
        #region Private members

        /// <summary>
        /// Replaced by a sorted copy each time WebsiteModels is read, so Save and Delete change
        /// whichever instance the field holds at that moment and then raise the WebsiteModels
        /// change so the view reads it again.
        /// </summary>
        private ObservableCollection<BrowserWebsiteModel> _websiteModels;

        /// <summary>
        /// Both widths are percentages of the navigation panel width minus the command panel width;
        /// see Refresh and ViewLoaded.
        /// </summary>
        private double _widthFirstColumn;
        private double _widthColumnSecond;

        /// <summary>
        /// Bound to the edit form. In add mode it is a fresh empty model, and in edit mode it is
        /// the same instance as _selectedWebsiteModelCache.
        /// </summary>
        private BrowserWebsiteModel _editedWebsiteModel;
        /// <summary>
        /// Every command that sets one of these flags clears both first, so after any command at
        /// most one of them is true.
        /// </summary>
        private bool _isAddButtonSelected;
        private bool _isEditButtonSelected;

        private BrowserWebsiteModel _selectedWebsiteModel;
        /// <summary>
        /// Holds a copy of the selected row so typing in the form does not change the list row
        /// before Save maps the values back.
        /// </summary>
        private BrowserWebsiteModel _selectedWebsiteModelCache;

        private readonly BusinessLayout.Database.Interfaces.IManageDatabase _manageDatabase;
        private readonly CommonLayout.Interfaces.IApplicationAgent _applicationAgent;

        /// <summary>
        /// Each command is built on the first read of its property.
        /// </summary>
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;

        /// <summary>
        /// Its Role decides whether Save may write anything.
        /// </summary>
        private User _currentLoggedUser;
        private readonly CommonLayout.Interfaces.ILog _log;
        private readonly IComponentContext _container;
        /// <summary>
        /// Setting it reloads the website list from the database.
        /// </summary>
        private EnumEnumerationMember _selectedUserEmailPermissionAccount;
        private ObservableCollection<EnumEnumerationMember> _systemUsers;
        /// <summary>
        /// Active users read once in the constructor; later changes to users are not seen by this
        /// instance.
        /// </summary>
        private List<User> _usersFromDatabase;
        /// <summary>
        /// Created empty on first read of EmailPermissionTypes and replaced by
        /// InitializeEmailPermissionType.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _emailPermissionTypes;

        #endregion

        /// <summary>
        /// The setter has no equality check, so every assignment raises a change, including the
        /// reload in ViewLoaded.
        /// </summary>
        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }

            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        #region Constructor

        /// <summary>
        /// Blocks on the database while reading the current user; the website list itself is not
        /// loaded here but in ViewLoaded.
        /// </summary>
        public BrowserWebsitesSettingsVM(CommonLayout.Interfaces.IApplicationAgent applicationAgent,
            IManageObservableObject manageObservableObject, BusinessLayout.Database.Interfaces.IManageDatabase manageDatabase,
            CommonLayout.Interfaces.ILog log, IDialogService dialogService, IComponentContext container)
            : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            _container = container;

            // .Result waits synchronously for the asynchronous read.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                 
            _websiteModels = new ObservableCollection<BrowserWebsiteModel>();
            _editedWebsiteModel = new BrowserWebsiteModel();
            _selectedWebsiteModelCache = new BrowserWebsiteModel();

            // The fields already default to false, so both setters return early here and raise no
            // change events.
            ResetAllActiveButtons();

            // Each can-execute delegate returns true, so the buttons stay enabled and the handlers
            // make their own checks, such as Edit returning when nothing is selected.
            _addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(new Action<object>(AddCommandExecute), () => true));
            _cancelCommand = new Lazy<ICommand>(() => new RelayCommand(new Action(CancelCommandExecute), () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(new Action<object>(SaveCommandExecute), () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(new Action<object>(DeleteCommandExecute), () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(new Action<object>(EditCommandExecute), () => true));


            _usersFromDatabase = _manageDatabase.GetUsers().Where(x => !x.IsInactive).ToList();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The setter skips equal values, so a size refresh that leaves the width unchanged raises
        /// no event.
        /// </summary>
        public double WidthColumnSecond
        {
            get
            {
                return _widthColumnSecond;
            }
            set
            {
                if (value == _widthColumnSecond)
                {
                    return;
                }

                _widthColumnSecond = value;
                OnPropertyChanged(nameof(WidthColumnSecond));
            }
        }

        public double WidthFirstColumn
        {
            get
            {
                return _widthFirstColumn;
            }
            set
            {
                if (value == _widthFirstColumn)
                {
                    return;
                }

                _widthFirstColumn = value;
                OnPropertyChanged(nameof(WidthFirstColumn));
            }
        }

        /// <summary>
        /// No equality check, so assigning the same instance still raises a change.
        /// </summary>
        public BrowserWebsiteModel EditedWebsiteModel
        {
            get { return _editedWebsiteModel; }
            set
            {
                _editedWebsiteModel = value;
                OnPropertyChanged(nameof(EditedWebsiteModel));
            }
        }

        #region Buttons

        public ICommand AddCommand
        {
            get
            {
                return _addCommand.Value;
            }
        }

        /// <summary>
        /// Has no backing field, so both flag setters raise its change themselves.
        /// </summary>
        public bool IsGroupBoxVisible
        {
            get
            {
                return IsAddButtonSelected || IsEditButtonSelected;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand.Value;
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand.Value;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand.Value;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand.Value;
            }
        }

        public bool IsAddButtonSelected
        {
            get
            {
                return _isAddButtonSelected;
            }
            set
            {
                if (value == _isAddButtonSelected)
                {
                    return;
                }
                _isAddButtonSelected = value;
                OnPropertyChanged(nameof(IsAddButtonSelected));
                // Without this event the form would keep its old visibility when the flag changes.
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        public bool IsEditButtonSelected
        {
            get
            {
                return _isEditButtonSelected;
            }
            set
            {
                if (value == _isEditButtonSelected)
                {
                    return;
                }
                _isEditButtonSelected = value;
                OnPropertyChanged(nameof(IsEditButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        #endregion Buttons

        /// <summary>
        /// The setter returns early when the same value is assigned again.
        /// </summary>
        public BrowserWebsiteModel SelectedWebsiteModel
        {
            get { return _selectedWebsiteModel; }
            set
            {
                if (value == _selectedWebsiteModel)
                {
                    return;
                }

                _selectedWebsiteModel = value;
                OnPropertyChanged(nameof(SelectedWebsiteModel));
            }
        }

        /// <summary>
        /// A new value runs InitializeTeamModels before the change event is raised.
        /// </summary>
        public BrowserWebsiteModel SelectedWebsiteModelCache
        {
            get
            {
                return _selectedWebsiteModelCache;
            }
            set
            {
                if (value == _selectedWebsiteModelCache)
                {
                    return;
                }

                _selectedWebsiteModelCache = value;
                InitializeTeamModels();
                OnPropertyChanged(nameof(SelectedWebsiteModelCache));
            }
        }

        /// <summary>
        /// The setter has no equality check, so even reassigning the same member triggers a full
        /// database reload.
        /// </summary>
        public EnumEnumerationMember SelectedUserEmailAccountPermissionList
        {
            get
            {
                return _selectedUserEmailPermissionAccount;
            }
            set
            {
                _selectedUserEmailPermissionAccount = value;
                OnPropertyChanged(nameof(SelectedUserEmailAccountPermissionList));
                InitializeWebsiteModels();
            }
        }




        /// <summary>
        /// Each read builds a new collection sorted ascending by UpdatedDate, stores it in the
        /// field and numbers Index from zero. Rows dated D3, D1, D2 come back as D1, D2, D3 with
        /// Index 0, 1, 2. OrderBy is stable, so rows with equal dates keep their insertion order.
        /// </summary>
        public ObservableCollection<BrowserWebsiteModel> WebsiteModels
        {
            get
            {
                var index = 0;
                _websiteModels = new ObservableCollection<BrowserWebsiteModel>(_websiteModels.OrderBy(x => x.UpdatedDate));
                foreach (var item in _websiteModels)
                {
                    item.Index = index++;
                }
                return _websiteModels;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Goes through the setters so the IsGroupBoxVisible change fires when a flag actually
        /// changes.
        /// </summary>
        private void ResetAllActiveButtons()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
        }

        /// <summary>
        /// Edits in edit mode went only to the cached copy, so dropping the form model leaves the
        /// list row as it was.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;

            EditedWebsiteModel = new BrowserWebsiteModel();
        }

        /// <summary>
        /// userListView must be a ListView, because ClearFocusOnCurrentUserListView casts it and
        /// throws InvalidCastException on anything else.
        /// </summary>
        private void AddCommandExecute(object userListView)
        {
            ResetAllActiveButtons();
            EditedWebsiteModel = new BrowserWebsiteModel();
            IsAddButtonSelected = true;
            ClearFocusOnCurrentUserListView(userListView);
        }

        /// <summary>
        /// Does nothing when no row is selected. Otherwise it switches to edit mode, copies the
        /// selected row into a new cache model and binds the form to that copy.
        /// </summary>
        private void EditCommandExecute(object userListView)
        {
            if (SelectedWebsiteModel == null) { return; }
            ResetAllActiveButtons();
            IsEditButtonSelected = true;

            // A new instance always passes the setter's equality check, so InitializeTeamModels
            // runs here as well as at the end of this method.
            SelectedWebsiteModelCache = new BrowserWebsiteModel();
            MapData(SelectedWebsiteModelCache, SelectedWebsiteModel);

            // From here until Save or Cancel, EditedWebsiteModel and
            // SelectedWebsiteModelCache are the same instance, and the edit branch
            // of Save relies on that.
            EditedWebsiteModel = SelectedWebsiteModelCache;

            SetFocusOnCurrentUserListViewItem(userListView);
            InitializeTeamModels();
        }



        /// <summary>
        /// Copies eight fields from source to target; a null or empty CreatedUser becomes an empty
        /// string.
        /// </summary>
        private void MapData(BrowserWebsiteModel target, BrowserWebsiteModel source)
        {
            target.ID = source.ID;
            target.Index = source.Index;
            target.Name = source.Name;
            target.WebUrl = source.WebUrl;
            target.IsPublic = source.IsPublic;
            target.IsHistory = source.IsHistory;            
            target.UpdatedDate = source.UpdatedDate;
            target.CreatedUser = String.IsNullOrEmpty(source.CreatedUser) ? "" : source.CreatedUser ;
          
        }

        /// <summary>
        /// Uses AllowDrop as a marker: false on every other row's container and true on the
        /// selected row's container. ContainerFromIndex returns null for rows whose container has
        /// not been generated, which is why each result is checked. The lookup relies on Index
        /// matching the row position.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object objUserListView)
        {
            // The cast happens before the selection check, so a non-ListView parameter throws even
            // when nothing is selected.
            var userListView = (ListView)objUserListView;
            if (SelectedWebsiteModel == null) { return; }

            foreach (BrowserWebsiteModel item in userListView.Items)
            {
                if (item.Index != SelectedWebsiteModel.Index)
                {
                    var listViewItem = (ListViewItem)userListView.ItemContainerGenerator.ContainerFromIndex(item.Index);
                    if (listViewItem != null)
                    {
                        listViewItem.AllowDrop = false;
                    }
                }
            }

            var listViewItemSelected = (ListViewItem)userListView.ItemContainerGenerator.ContainerFromIndex(SelectedWebsiteModel.Index);
            if (listViewItemSelected != null)
            {
                listViewItemSelected.AllowDrop = true;
            }
            userListView.ScrollIntoView(SelectedWebsiteModel);
        }

        /// <summary>
        /// The form is hidden first, so it stays hidden even if the delete fails. Any exception,
        /// including the one thrown when nothing is selected, is logged at 412 with its message. If
        /// the database call throws, the local list is left unchanged.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {       

            try
            {
                ResetAllActiveButtons();

                var currentId = SelectedWebsiteModel.ID;
                
                // Waits for the delete to finish before the row is removed locally, so the list
                // never drops a row that the database still holds because the call failed.
                _manageDatabase.DeleteBrowserWebsiteAsync(SelectedWebsiteModel.ID).GetAwaiter().GetResult();
                _log.Info($"The browser website with id /{SelectedWebsiteModel.ID}/ was deleted", true);
                _websiteModels.Remove(SelectedWebsiteModel);

                OnPropertyChanged(nameof(WebsiteModels));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
            }
        }

        /// <summary>
        /// Users with any other role only get a warning, and neither the database nor the list
        /// changes. After the add or edit branch, InitializeWebsiteModels reloads the list, so the
        /// rows end up showing the stored values, such as the new UpdatedDate. When neither flag is
        /// set, only that reload happens.
        /// </summary>
        private void SaveCommandExecute(object userListView)
        {
            if(CurrentLoggedUser.Role == UserRole.Administrator || CurrentLoggedUser.Role == UserRole.Service)
            {

                #region Add
                if (IsAddButtonSelected)
                {
                    // The new record is always saved as public and not history, whatever the form
                    // shows, and is dated now and tied to the current user.
                    var model = new BrowserWebsite
                    {
                        Name = EditedWebsiteModel.Name,   
                        WebUrl = EditedWebsiteModel.WebUrl,
                        IsPublic = true,
                        IsHistory = false,
                        UpdatedDate = DateTime.Now,
                        CurrentUserId = CurrentLoggedUser.ID,
                        GUID = Guid.NewGuid(),
                    };

                    var returnedId = _manageDatabase.AddBrowserWebsiteAsync(model).Result;

                    // The ID returned by the database is written into the form model, and that
                    // same instance becomes the new list row.
                    EditedWebsiteModel.ID = returnedId;
                    _websiteModels.Add(EditedWebsiteModel);
                    _log.Info($"The browser website with the id:/{EditedWebsiteModel.ID}/ was added",true);
                    OnPropertyChanged(nameof(WebsiteModels));
                    ResetAllActiveButtons();
                    // The cast requires the command parameter to be a ListView.
                    ScrollToListViewIndex((ListView)userListView, returnedId);
                }
                #endregion

                #region Edit
                else if (IsEditButtonSelected)
                {
                    // Reads the stored record again by the cached ID. If it no longer exists, the
                    // method returns with edit mode and the form still active.
                    var editedWebsite = _manageDatabase.GetBrowserWebsiteAsync(SelectedWebsiteModelCache.ID, false).Result;
                    if (editedWebsite == null) { return; }

                    editedWebsite.Name = SelectedWebsiteModelCache.Name;                    
                    editedWebsite.WebUrl = SelectedWebsiteModelCache.WebUrl;
                    editedWebsite.IsPublic = SelectedWebsiteModelCache.IsPublic;
                    editedWebsite.IsHistory = SelectedWebsiteModelCache.IsHistory;
                    editedWebsite.UpdatedDate = DateTime.Now;
                    // The update records the current user and the current time, not the values
                    // held in the cache.
                    editedWebsite.CurrentUserId = CurrentLoggedUser.ID;
                    
                    _manageDatabase.UpdateBrowserWebsiteAsync(editedWebsite).GetAwaiter().GetResult();

                    // This is the cache's ID, because EditedWebsiteModel and
                    // SelectedWebsiteModelCache are the same instance during an edit.
                    var viewItemToUpdate = _websiteModels.Where(x => x.ID == EditedWebsiteModel.ID).FirstOrDefault();

                    MapData(viewItemToUpdate, EditedWebsiteModel);
                    _log.Info($"The browser website with id :/{EditedWebsiteModel.ID}/ was updated", true);
                    OnPropertyChanged(nameof(WebsiteModels));
                    ResetAllActiveButtons();
                    ScrollToListViewIndex((ListView)userListView, EditedWebsiteModel.ID);
                }
                #endregion
                InitializeWebsiteModels();
            }
            else
            {
                _log.Warning("You are not administrator or service you cano not add public links", true);
            }
        }

        /// <summary>
        /// First makes sure the main email accounts directory exists. Both branches then call
        /// GetPathToEmailAccountDirectory, which creates the account's own folder. An IOException
        /// is logged and ends the method.
        /// </summary>
        private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
        {
            var pathToEmailAccountsMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");

            try
            {
                if (!Directory.Exists(pathToEmailAccountsMainDirectoryName))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToEmailAccountsMainDirectoryName);
                    var folderOfEmailAccont = this.GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, emailAccount.ID);
                    return;
                }
                else
                {
                    var folderOfEmailAccont = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, emailAccount.ID);
                    return;

                }
            }
            catch (IOException e)
            {
                _log.Error(e.Message, true);
                return;
            }
        }

        /// <summary>
        /// Builds the folder path from the main directory and the folder name given by the
        /// application agent, and creates the folder if it is missing. Returns null after logging
        /// an IOException; exceptions of other types, such as UnauthorizedAccessException,
        /// propagate.
        /// </summary>
        private string GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long binderID)
        {
            string pathToDirectory = null;
            try
            {
                var emailAccountFolderName = _applicationAgent.EmailAccountFolderName(binderID);

                pathToDirectory = Path.Combine(pathToEmailAccountMainDirectoryName, emailAccountFolderName);

                if (!Directory.Exists(pathToDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToDirectory);
                }
            }
            catch (IOException e)
            {
                _log.Error(e.Message, true);
                return null;
            }
            return pathToDirectory;
        }

        /// <summary>
        /// For the row whose ID matches, it selects and scrolls to the row at that row's Index,
        /// marks its container through AllowDrop and then clears the selection again. The visible
        /// highlight is therefore carried by AllowDrop and not by the selection.
        /// </summary>
        public void ScrollToListViewIndex(ListView listView, long freeDayID)
        {
            foreach (BrowserWebsiteModel item in listView.Items)
            {
                if (item.ID == freeDayID)
                {
                    // Index equals the row position only because the WebsiteModels
                    // getter renumbered it when the list was last read.
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);

                    var managerListViewItem = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (managerListViewItem != null)
                    {
                        managerListViewItem.AllowDrop = true;
                    }

                    listView.SelectedItem = null;
                    listView.ScrollIntoView(managerListViewItem);
                }
            }
        }

        /// <summary>
        /// Sets AllowDrop to false on every row that has a generated container; rows without one
        /// are skipped.
        /// </summary>
        private void ClearFocusOnCurrentUserListView(object objUserListView)
        {
            var userListView = (ListView)objUserListView;

            foreach (BrowserWebsiteModel item in userListView.Items)
            {
                var listViewItem = (ListViewItem)userListView.ItemContainerGenerator.ContainerFromIndex(item.Index);
                if (listViewItem != null)
                {
                    listViewItem.AllowDrop = false;
                }
            }
        }

        /// <summary>
        /// Only RefreshViewSize recalculates the column widths, and every other refresh type is
        /// ignored.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = default)
        {
            if (refreshType == RefreshType.RefreshViewSize)
            {
                // For a navigation panel 1200 wide and a command panel 200 wide, the first column
                // gets 1000 × 51 / 100 = 510 and the second gets 440.
                var actualWidth = _applicationAgent.NavigationPanel.ActualWidth;

                WidthColumnSecond = GetWidthColumnEditUser(actualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(actualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }
        }

        /// <summary>
        /// Reads the current user again, sizes the columns and reloads the website list. Any
        /// failure is logged with a fixed prefix, and the cursor override is cleared in both paths.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;

                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);

                Mouse.OverrideCursor = null;
               
                InitializeWebsiteModels();
            }
            catch (Exception ex)
            {
                _log.Error("BrowserWebsitesSettingsVM.ViewLoaded 1005202322559870 " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// A command panel wider than the navigation panel gives a negative width, which is
        /// returned unchanged.
        /// </summary>
        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            return ((actualWidth - currentCommandPanelWidth) * 51) / 100;
        }

        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            return ((actualWidth - currentCommandPanelWidth) * 44) / 100;
        }


        /// <summary>
        /// Clears the collection currently held in the field, then fills it with every stored
        /// website whose IsPublic is true. CreatedUser is built as last name, space, first name of
        /// the record's user. With no public websites the list stays empty, and the change is still
        /// raised so the view reads it again.
        /// </summary>
        private void InitializeWebsiteModels()
        {
            _websiteModels.Clear();


            List<BrowserWebsite> browserWebsites = new List<BrowserWebsite>(_manageDatabase.GetBrowserWebsitesAsync(false).Result.Where(x => x.IsPublic));
            if (browserWebsites != null)
            {
                if (browserWebsites.Count > 0)
                {
                    foreach (BrowserWebsite model in browserWebsites)
                    {
                        _websiteModels.Add
                            (new BrowserWebsiteModel()
                            {
                                ID = model.ID,
                                Name = model.Name,
                                WebUrl = model.WebUrl,
                                UpdatedDate = model.UpdatedDate,   
                                IsHistory =  model.IsHistory,
                                IsPublic = model.IsPublic,
                                CreatedUser = model.CurrentUser.LastName + " " + model.CurrentUser.FirstName
                        });
                    }
                }
            }
            OnPropertyChanged(nameof(WebsiteModels));
        }

        protected override void ViewUnloaded(object obj)
        {

        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.LinksDropDownPanel;
        }

        /// <summary>
        /// The title comes from LanguageTranslator by its resource key.
        /// </summary>
        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Organisation.ViewTitle.NaviagtionPanelMaintainCosttragers"];
        }

        /// <summary>
        /// Never returns null; the first read creates an empty collection.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> EmailPermissionTypes
        {
            get
            {
                if (_emailPermissionTypes == null) { _emailPermissionTypes = new ObservableCollection<EnumEnumerationMember>(); }
                return _emailPermissionTypes;
            }
        }

        /// <summary>
        /// The old collection is emptied before it is replaced, so a binding that still holds it
        /// sees it empty until it reads the property again after the change event.
        /// </summary>
        private void InitializeEmailPermissionType()
        {
            _emailPermissionTypes?.Clear();
            var enumValues = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(CalendarPermissionType), false));

            _emailPermissionTypes = enumValues;
            OnPropertyChanged(nameof(EmailPermissionTypes));
        }

        /// <summary>
        /// Each read builds a new collection sorted by Description and stores it in the field, so
        /// the instance returned is always the current field.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> SystemUsers
        {
            get
            {
                if (_systemUsers == null) { _systemUsers = new ObservableCollection<EnumEnumerationMember>(); }
                _systemUsers = new ObservableCollection<EnumEnumerationMember>(_systemUsers.OrderBy(x => x.Description));
                return _systemUsers;
            }
        }

        /// <summary>
        /// Adds one entry per active user except the current user, and skips any ID that is already
        /// present. A user with last name A and first name B becomes "A B (o.)" if external and "A
        /// B " otherwise, with the User itself as Value.
        /// </summary>
        private void InitializeResponsibleUsersForPermissions()
        {
            // Clear empties the field, because the getter has just stored the collection it
            // returns.
            SystemUsers.Clear();

            if (_usersFromDatabase != null)
            {
                foreach (var user in _usersFromDatabase)
                {
                    if (user.ID == CurrentLoggedUser.ID) { continue; } //do not show me
                    if (user.IsInactive) { continue; } //do not show inactive users

                    var enumEnumerationMember = new EnumEnumerationMember();

                    var isExternalEmployeeString = user.IsExternalEmployee ? "(o.)" : "";

                    var userFirst = _usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID);

                    if (userFirst != null)
                    {
                        enumEnumerationMember.Description = user.LastName + " " + user.FirstName + " " + isExternalEmployeeString;
                        enumEnumerationMember.ID = user.ID;
                        enumEnumerationMember.Value = _usersFromDatabase?.FirstOrDefault(x => x.ID == user.ID);

                        if (_systemUsers.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            _systemUsers.Add(enumEnumerationMember);
                        }
                    }
                }
            }
            OnPropertyChanged(nameof(SystemUsers));
        }

        private void InitializeTeamModels()
        {            
           
        }

        #endregion
    }
}
