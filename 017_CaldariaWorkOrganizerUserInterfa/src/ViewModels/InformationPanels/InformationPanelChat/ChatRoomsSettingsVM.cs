/*
 * Backs a settings panel where the logged-in user lists, adds, edits and deletes the chat rooms
 * they created, and where two list columns are sized from the panel width. Commands bound from the
 * view drive a small mode switch: Add or Edit sets one of two flags that shows the editing group
 * box, Save writes through the chat database service according to that flag, and Cancel or a
 * finished save clears both flags. Database calls are waited on synchronously on the calling
 * thread. The ChatRoomModels getter re-sorts the list and renumbers each model's Index to match
 * its row, and the ListView helpers rely on this when they look up row containers by index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autofac;
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces;
using System.IO;
using Caldaria.WorkOrganizer.UserInterface.Models.Chat;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelChat
{
    class ChatRoomsSettingsVM : BaseMvvmViewModel, IChatRoomsSettingsVM
    {

        /// <summary>
        /// Backing list for ChatRoomModels. The getter replaces it with a re-sorted copy on every
        /// read, so code that keeps a reference to an older instance will not see later changes.
        /// </summary>
        private ObservableCollection<ChatRoomModel> _chatRoomModels;
        /// <summary>
        /// The width of the first column in the UserListView
        /// </summary>
        private double _widthFirstColumn;
        /// <summary>
        /// The width of the second column in the UserListView
        /// </summary>
        private double _widthColumnSecond;
        /// <summary>
        /// The current chosen chat room model
        /// </summary>
        private ChatRoomModel _editedChatRoomModel;
        /// <summary>
        /// True in case if add button is selected
        /// </summary>
        private bool _isAddButtonSelected;
        /// <summary>
        /// True in case if show button is selected
        /// </summary>
        private bool _isEditButtonSelected;
        /// <summary>
        /// The chat room model which is currently selected
        /// </summary>
        private ChatRoomModel _selectedChatRoomModel;
        /// <summary>
        /// The selected chat room model from the Grid
        /// </summary>
        private ChatRoomModel _selectedChatRoomModelCache;

        /// <summary>
        /// Loaded by user ID in the constructor and again on ViewLoaded. Its ID filters chat rooms
        /// by creator and marks the user skipped in the permission user list.
        /// </summary>
        private User _currentLoggedUser;
        /// <summary>
        /// Assigning through the property reloads the chat room list, even when the same value is
        /// assigned again.
        /// </summary>
        private EnumEnumerationMember _selectedUserEmailPermissionAccount;
        /// <summary>
        /// Backing list for SystemUsers. Filled by InitializeResponsibleUsersForPermissions and
        /// replaced by a sorted copy on each read.
        /// </summary>
        private ObservableCollection<EnumEnumerationMember> _systemUsers;
        private readonly IManageDatabase _manageDatabase;
        private readonly IManageChatDatabase _manageChatDatabase;
        private readonly IApplicationAgent _applicationAgent;
        #region Command's Initialization
        /// <summary>
        /// The command objects are built on the first read of their properties, so binding never
        /// creates commands that the view does not use.
        /// </summary>
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _cancelCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private readonly Lazy<ICommand> _editCommand;

        #endregion
        private readonly ILog _log;
        private readonly IComponentContext _container;
        /// <summary>
        /// Active users, read once in the constructor. InitializeResponsibleUsersForPermissions
        /// builds its list from this snapshot and does not query the database again.
        /// </summary>
        private List<User> _usersFromDatabase;

        public ChatRoomsSettingsVM(
              IApplicationAgent applicationAgent,
              IManageObservableObject manageObservableObject,
              IManageDatabase manageDatabase,
              ILog log,
              IManageChatDatabase manageChatDatabase,
              IDialogService dialogService,
              IComponentContext container)
               : base(applicationAgent, manageObservableObject)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _log = log;
            _container = container;
            _manageChatDatabase = manageChatDatabase;
            // Calling .Value on CurrentUserID throws InvalidOperationException when no user ID is
            // set, so construction needs a logged-in user. .Result blocks until the user is read.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
            _chatRoomModels = new ObservableCollection<ChatRoomModel>();
            // Both models start non-null so bindings to EditedChatRoomModel and
            // SelectedChatRoomModelCache have a target before Add or Edit runs.
            _editedChatRoomModel = new ChatRoomModel();
            _selectedChatRoomModelCache = new ChatRoomModel();
            // Runs while the flags are still false. The setters' equality check then skips
            // notification, so this only fixes the starting state.
            ResetAllActiveButtons();
            // Every command can always execute, so each handler must guard its own preconditions,
            // as EditCommandExecute does for a missing selection.
            this._addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCommandExecute, () => true));
            this._cancelCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandExecute, () => true));
            this._saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
            this._deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
            this._editCommand = new Lazy<ICommand>(() => new RelayParameterCommand(EditCommandExecute, () => true));
            // Only active users are kept, which makes the IsInactive test in
            // InitializeResponsibleUsersForPermissions always pass for this list.
            _usersFromDatabase = _manageDatabase.GetUsers().Where(x => !x.IsInactive).ToList();
        }

        /// <summary>
        /// The Currently User (logged user which is using this app)
        /// </summary>
        public User CurrentLoggedUser
        {
            get { return _currentLoggedUser; }
            // Raises PropertyChanged on every assignment, including when the same user object is
            // assigned again.
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        /// <summary>
        /// This property is used in the xaml to resize the width of the second column in the List Control
        /// </summary>
        public double WidthColumnSecond
        {
            get
            {
                return this._widthColumnSecond;
            }
            set
            {
                // Double equality skips the notification when ViewLoaded or Refresh computes the
                // same width again.
                if (value == this._widthColumnSecond)
                {
                    return;
                }

                this._widthColumnSecond = value;
                OnPropertyChanged(nameof(WidthColumnSecond));
            }
        }

        /// <summary>
        /// This property is used in the xaml to resize the width of the first column in the List Control
        /// </summary>
        public double WidthFirstColumn
        {
            get
            {
                return this._widthFirstColumn;
            }
            set
            {
                if (value == this._widthFirstColumn)
                {
                    return;
                }

                this._widthFirstColumn = value;
                OnPropertyChanged(nameof(WidthFirstColumn));
            }
        }

        /// <summary>
        /// The chat room model which is used for the insert 
        /// </summary>
        public ChatRoomModel EditedChatRoomModel
        {
            get
            {
                return _editedChatRoomModel;
            }
            // Edit assigns the copy held in SelectedChatRoomModelCache, so form edits change that
            // copy and not the row shown in the list until Save maps them back.
            set
            {
                _editedChatRoomModel = value;
                OnPropertyChanged(nameof(EditedChatRoomModel));
            }
        }
        public ICommand AddCommand
        {
            get
            {
                return _addCommand.Value;
            }
        }

        /// <summary>
        /// Derived from the two mode flags. Both flag setters raise its change notification,
        /// because nothing else would tell the view to re-read it.
        /// </summary>
        public bool IsGroupBoxVisible
        {
            get { return this.IsAddButtonSelected || IsEditButtonSelected; }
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

        /// <summary>
        /// True means in current panel is Add Button selected
        /// </summary>
        public bool IsAddButtonSelected
        {
            get { return _isAddButtonSelected; }
            set
            {
                // The early return keeps IsGroupBoxVisible from being re-announced when the flag
                // does not change.
                if (value == _isAddButtonSelected)
                {
                    return;
                }

                _isAddButtonSelected = value;
                OnPropertyChanged(nameof(IsAddButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        public bool IsEditButtonSelected
        {
            get { return _isEditButtonSelected; }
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

        /// <summary>
        /// The chat room model which is currently selected
        /// </summary>
        public ChatRoomModel SelectedChatRoomModel
        {
            get
            {
                return _selectedChatRoomModel;
            }
            set
            {
                if (value == _selectedChatRoomModel)
                {
                    return;
                }

                _selectedChatRoomModel = value;
                OnPropertyChanged(nameof(SelectedChatRoomModel));
            }
        }

        /// <summary>
        /// The selected chat room model from the Grid
        /// </summary>
        public ChatRoomModel SelectedChatRoomModelCache
        {
            get
            {
                return _selectedChatRoomModelCache;
            }
            // Reference equality is used, so assigning a new but identical model still counts as a
            // change and calls InitializeTeamModels.
            set
            {
                if (value == _selectedChatRoomModelCache)
                {
                    return;
                }

                _selectedChatRoomModelCache = value;
                InitializeTeamModels();
                OnPropertyChanged(nameof(SelectedChatRoomModelCache));
            }
        }

        public EnumEnumerationMember SelectedUserEmailAccountPermissionList
        {
            get
            {
                return _selectedUserEmailPermissionAccount;
            }
            // Each assignment reloads the chat rooms from the database through
            // InitializeChatRoomModels.
            set
            {
                _selectedUserEmailPermissionAccount = value;
                OnPropertyChanged(nameof(SelectedUserEmailAccountPermissionList));
                InitializeChatRoomModels();
            }
        }

        public ObservableCollection<ChatRoomModel> ChatRoomModels
        {
            // Every read rebuilds the collection ordered by UpdatedDate and renumbers Index from
            // 0. For example, three rooms read back in any order get Index 0, 1 and 2 in date
            // order. OrderBy is stable, so rooms with equal dates keep their current order.
            get
            {
                int index = 0;
                _chatRoomModels = new ObservableCollection<ChatRoomModel>(_chatRoomModels.OrderBy(x => x.UpdatedDate));
                foreach (var item in _chatRoomModels)
                {
                    item.Index = index++;
                }
                return _chatRoomModels;
            }
        }

        /// <summary>
        /// Clearing both flags through their setters hides the group box via the IsGroupBoxVisible
        /// notification.
        /// </summary>
        private void ResetAllActiveButtons()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
        }

        /// <summary>
        /// Discards the edited data by swapping in a blank model. Neither the list nor the database
        /// is touched.
        /// </summary>
        private void CancelCommandExecute()
        {
            IsAddButtonSelected = false;
            IsEditButtonSelected = false;
            EditedChatRoomModel = new ChatRoomModel();
        }

        /// <summary>
        /// The parameter must be the ListView, because ClearFocusOnCurrentUserListView casts it and
        /// the cast throws for any other type.
        /// </summary>
        private void AddCommandExecute(object userListView)
        {
            ResetAllActiveButtons();
            EditedChatRoomModel = new ChatRoomModel();
            IsAddButtonSelected = true;
            // No existing row stays marked while a new room is entered.
            ClearFocusOnCurrentUserListView(userListView);

        }

        private void EditCommandExecute(object userListView)
        {
            // Without a selected row there is nothing to copy, so the mode stays unchanged.
            if (SelectedChatRoomModel == null)
            {
                return;
            }
            ResetAllActiveButtons();
            IsEditButtonSelected = true;
            // The selected row is copied into a fresh model so that editing and then cancelling
            // leaves the row unchanged. SaveCommandExecute later copies the edited values back
            // with MapData.
            SelectedChatRoomModelCache = new ChatRoomModel();
            MapData(SelectedChatRoomModelCache, SelectedChatRoomModel);
            EditedChatRoomModel = SelectedChatRoomModelCache;
            SetFocusOnCurrentUserListViewItem(userListView);
            InitializeTeamModels();
        }

        /// <summary>
        /// Copies the seven displayed fields from source onto target and turns a null CreatedUser
        /// into an empty string. The target must already exist, because the method assigns into it.
        /// </summary>
        private void MapData(ChatRoomModel target, ChatRoomModel source)
        {
            target.ID = source.ID;
            target.Index = source.Index;
            target.Name = source.Name;
            target.CommonKey = source.CommonKey;
            target.IsPublic = source.IsPublic;
            target.UpdatedDate = source.UpdatedDate;
            target.CreatedUser = source.CreatedUser ?? "";
        }

        /// <summary>
        /// Marks the selected row by setting AllowDrop to true on its container and false on every
        /// other row's container, then scrolls the row into view. It looks containers up by Index,
        /// so it needs Index to equal the row position.
        /// </summary>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            ListView listView = (ListView)userListView;
            if (SelectedChatRoomModel == null)
            {
                return;
            }
            foreach (ChatRoomModel item in listView.Items)
            {
                if (item.Index != SelectedChatRoomModel.Index)
                {
                    // ContainerFromIndex returns null for rows whose containers have not been
                    // generated, for example rows scrolled out of a virtualized list. Those rows
                    // are skipped.
                    var listviewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(item.Index);
                    if (listviewItem != null)
                        listviewItem.AllowDrop = false;
                }
            }
            var listiem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(SelectedChatRoomModel.Index);
            if (listiem != null)
                listiem.AllowDrop = true;
            listView.ScrollIntoView(SelectedChatRoomModel);
        }
        /// <summary>
        /// Any exception is logged and swallowed, including a failed database delete or a missing
        /// selection. When the delete fails, the row stays in the list.
        /// </summary>
        private void DeleteCommandExecute(object obj)
        {
            try
            {
                ResetAllActiveButtons();
                // The database delete finishes before the row is removed locally, so a failed
                // delete never removes the row from the view.
                _manageChatDatabase.DeleteChatRoomAsync(SelectedChatRoomModel.ID).GetAwaiter().GetResult();
                _log.Info($"The chat room with id /{SelectedChatRoomModel.ID}/ was deleted", true);
                _chatRoomModels.Remove(SelectedChatRoomModel);
                // Removing one row leaves a gap in the Index numbers. This notification makes the
                // view re-read ChatRoomModels, whose getter renumbers the rows.
                OnPropertyChanged(nameof(ChatRoomModels));
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, true);
            }
        }

        /// <summary>
        /// Which branch runs depends on the mode flags. With neither flag set, only the reload at
        /// the end runs. The parameter must be the ListView, because both branches cast it.
        /// </summary>
        private void SaveCommandExecute(object userListView)
        {
            if (IsAddButtonSelected)
            {
                // The limit counts only rooms whose creator is the current user. For example, a
                // user who already has 27 rooms gets an error and no insert.
                List<ChatRoom> chatRooms = _manageChatDatabase.GetChatRoomsAsync(false).Result.Where(x => x.CreatorUserID == CurrentLoggedUser.ID)?.ToList();
                if (chatRooms != null && chatRooms.Count >= 27)
                {
                    _log.Error("You can have maximal 27 chat rooms. Edit chat ", true);
                    // Returning here skips the final reload and leaves the Add mode active, so the
                    // user can change the input.
                    return;
                }
                ChatRoom chatRoom = new ChatRoom()
                {
                    Name = EditedChatRoomModel.Name,
                    CommonKey = EditedChatRoomModel.CommonKey.EncryptChatFileName(),
                    CreatedDate = DateTime.Now,
                    CreatorUserID = CurrentLoggedUser.ID,
                    GUID = System.Guid.NewGuid()
                };


                // The database-assigned ID is copied to the edited model so ScrollToListViewIndex
                // can find the new row by ID.
                long id = _manageChatDatabase.AddChatRoomAsync(chatRoom).Result;
                EditedChatRoomModel.ID = id;
                _chatRoomModels.Add(EditedChatRoomModel);
                _log.Info($"The chat room with the id:/{EditedChatRoomModel.ID}/ was added", true);
                OnPropertyChanged(nameof(ChatRoomModels));
                ResetAllActiveButtons();
                // Runs before the reload at the end, while the list still holds the model that was
                // just added.
                ScrollToListViewIndex((ListView)userListView, id);
            }
            else if (IsEditButtonSelected)
            {
                // The stored row is read again and only its Name and CommonKey are overwritten.
                // Other stored columns keep their values. A missing row ends the save without a
                // reload.
                var chat = _manageChatDatabase.GetChatRoomAsync(this.SelectedChatRoomModelCache.ID, false).Result;
                if (chat == null)
                    return;
                // SelectedChatRoomModelCache and EditedChatRoomModel point to the same object
                // after EditCommandExecute, so these values are the ones the user typed.
                chat.Name = this.SelectedChatRoomModelCache.Name;
                chat.CommonKey = this.SelectedChatRoomModelCache.CommonKey.EncryptChatFileName();

                _manageChatDatabase.UpdateChatRoomAsync(chat).GetAwaiter().GetResult();
                ChatRoomModel chatRoomModel = _chatRoomModels.Where(x => x.ID == EditedChatRoomModel.ID).FirstOrDefault();
                // Copies the saved values onto the matching list row, so the list shows the change
                // before it is reloaded.
                MapData(chatRoomModel, EditedChatRoomModel);
                _log.Info($"The chat room with id :/{EditedChatRoomModel.ID}/ was updated", true);
                OnPropertyChanged(nameof(ChatRoomModels));
                ResetAllActiveButtons();
                ScrollToListViewIndex((ListView)userListView, EditedChatRoomModel.ID);
            }

            // Rebuilds the list from the database after any save, replacing the models added or
            // updated locally above.
            InitializeChatRoomModels();
        }

        /// <summary>
        /// Creates the main email account directory when it is missing and then the account's own
        /// folder inside it. An IOException is logged and not rethrown.
        /// </summary>
        private void CreateAFolderInPathToEmailAccountsOfTheEmailAccountIfNotExtst(EmailAccount emailAccount)
        {
            string pathToEmailAccountMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");
            try
            {
                if (!Directory.Exists(pathToEmailAccountMainDirectoryName))
                {
                    DirectoryInfo dirInfo1 = Directory.CreateDirectory(pathToEmailAccountMainDirectoryName);
                    GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                }
                else
                {
                    GetPathToEmailAccountDirectory(pathToEmailAccountMainDirectoryName, emailAccount.ID);
                }
            }
            catch (IOException iox)
            {
                _log.Error(iox.Message, true);
            }
        }

        /// <summary>
        /// Is not thread save
        /// </summary>
        /// <param name="pathToEmailAccountMainDirectoryName"></param>
        /// <param name="binderID"></param>
        /// <returns>full path to binderID</returns>
        private string GetPathToEmailAccountDirectory(string pathToEmailAccountMainDirectoryName, long binderID)
        {
            // Stays null when building the path or creating the folder throws an IOException, and
            // null is then returned.
            string fullPathToBinder = null;
            try
            {
                string binderName = _applicationAgent.EmailAccountFolderName(binderID);
                // The folder name comes from the application agent for the given ID and is joined
                // under the main directory.
                fullPathToBinder = Path.Combine(pathToEmailAccountMainDirectoryName, binderName);
                if (!Directory.Exists(fullPathToBinder))
                {
                    // Directory.CreateDirectory also creates any missing parent directories, so
                    // this call would work even without the main directory step.
                    DirectoryInfo dirInfo2 = Directory.CreateDirectory(fullPathToBinder);
                }
            }
            catch (IOException iox)
            {
                _log.Error(iox.Message, true);
                return null;
            }
            return fullPathToBinder;
        }

        public void ScrollToListViewIndex(ListView listView, long freeDayID)
        {
            // Matches the row by ID and then addresses it by its Index. This works only while
            // Index equals the row position, as the ChatRoomModels getter ensures.
            // The selection is set so the row can be scrolled to and its container found, and it
            // is then cleared again.
            foreach (ChatRoomModel item in listView.Items)
            {
                if (item.ID == freeDayID)
                {
                    // freeDayID is compared with each chat room's ID. On a match the row is
                    // reached through its Index.
                    listView.SelectedItem = listView.Items.GetItemAt(item.Index);
                    listView.ScrollIntoView(listView.Items[item.Index]);

                    ListViewItem lvi = listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) as ListViewItem;
                    if (lvi != null)
                    {
                        lvi.AllowDrop = true;
                    }
                    listView.SelectedItem = null;
                    listView.ScrollIntoView(lvi);
                }
            }
        }

        private void ClearFocusOnCurrentUserListView(object userListView)
        {
            ListView listView = (ListView)userListView;
            foreach (ChatRoomModel item in listView.Items)
            {
                var listviewItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(item.Index);
                if (listviewItem != null)
                    listviewItem.AllowDrop = false;
            }
        }
        /// <summary>
        /// Both widths use the navigation panel width minus the command panel width, so they shrink
        /// as the command panel grows.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            // Only a change of the view size recomputes the column widths.
            if (refreshType == RefreshType.RefreshViewSize)
            {
                // For example, a navigation panel 1200 wide with a command panel 200 wide gives
                // 440 for this column and 510 for the first.
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
            }
        }


        /// <summary>
        /// Reloads the current user first, because InitializeChatRoomModels filters the rooms by
        /// that user's ID. Errors are logged, and the finally block clears any cursor override on
        /// both paths.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            try
            {
                CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;
                WidthColumnSecond = GetWidthColumnEditUser(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                WidthFirstColumn = GetWidthColumnManageUsers(_applicationAgent.NavigationPanel.ActualWidth, _applicationAgent.CurrentCommandPanelWidth);
                Mouse.OverrideCursor = null;
                InitializeChatRoomModels();
            }
            catch (Exception ex)
            {
                _log.Error("ChatRoomsSettingsVM.ViewLoaded 10052023225945 " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

        }

        /// <summary>
        /// Returns the width for the columns in the list of users
        /// </summary>
        private double GetWidthColumnManageUsers(double actualWidth, double currentCommandPanelWidth)
        {
            // 51 percent of the space left beside the command panel. A negative space gives a
            // negative width.
            return (actualWidth - currentCommandPanelWidth) * 51.0 / 100.0;
        }

        /// <summary>
        /// Returns the width for the column in the edit user area
        /// </summary>
        private double GetWidthColumnEditUser(double actualWidth, double currentCommandPanelWidth)
        {
            // 44 percent of the same remaining space, so the two columns together take 95 percent
            // of it.
            return (actualWidth - currentCommandPanelWidth) * 44.0 / 100.0;
        }

        /// <summary>
        /// Clears the list and refills it with the current user's rooms. Each model gets only ID,
        /// Name and the decrypted CommonKey. The notification makes the getter sort the rooms and
        /// number their Index values.
        /// </summary>
        private void InitializeChatRoomModels()
        {
            _chatRoomModels.Clear();
            List<ChatRoom> chatRooms = _manageChatDatabase.GetChatRoomsAsync(false).Result.Where(x => x.CreatorUserID == CurrentLoggedUser.ID)?.ToList();
            if (chatRooms != null && chatRooms.Count > 0)
            {

                foreach (var chatRoom in chatRooms)
                {
                    _chatRoomModels.Add(new ChatRoomModel()
                    {
                        ID = chatRoom.ID,
                        Name = chatRoom.Name,
                        CommonKey = chatRoom.CommonKey.DecryptChatFileName(),
                    });
                }
            }
            OnPropertyChanged(nameof(ChatRoomModels));
        }

        /// <summary>
        /// Nothing is released on unload. The list and the user snapshot stay in memory for the
        /// next load.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
        }


        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Chat.Title.NaviagtionPanelMaintain"];
        }

       

        /// <summary>
        /// Returns an empty collection until InitializeEmailPermissionType fills it. A read never
        /// returns null.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> EmailPermissionTypes
        {
            get
            {
                if (this._emailPermissionTypes == null)
                {
                    this._emailPermissionTypes = new ObservableCollection<EnumEnumerationMember>();
                }
                return this._emailPermissionTypes;
            }
        }

        private ObservableCollection<EnumEnumerationMember> _emailPermissionTypes;
        private void InitializeEmailPermissionType()
        {
            // The old collection is cleared before being replaced, so a view still bound to it
            // shows no stale entries.
            if (this._emailPermissionTypes != null)
            {
                this._emailPermissionTypes.Clear();
            }
            // The entries come from the CalendarPermissionType members returned by
            // Helper.GetEnumValues.
            var _allEmailPermissionTypesEmun = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(CalendarPermissionType), false));
            this._emailPermissionTypes = _allEmailPermissionTypesEmun;
            OnPropertyChanged(nameof(EmailPermissionTypes));
        }


        /// <summary>
        /// Each read replaces the backing collection with a copy sorted by Description, so the
        /// order holds after users are added.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> SystemUsers
        {
            get
            {
                if (_systemUsers == null)
                {
                    _systemUsers = new ObservableCollection<EnumEnumerationMember>();
                }
                _systemUsers = new ObservableCollection<EnumEnumerationMember>(_systemUsers.OrderBy(x => x.Description));
                return _systemUsers;
            }
        }

        /// <summary>
        /// Lists every active user except the current one. Each entry's Description is "LastName
        /// FirstName " followed by "(o.)" for external employees, its ID is the user ID and its
        /// Value is the user object. An ID already in the list is not added again.
        /// </summary>
        private void InitializeResponsibleUsersForPermissions()
        {
            // The getter replaces _systemUsers before returning it, so this Clear empties the same
            // collection that the loop below adds to.
            SystemUsers.Clear();
            if (_usersFromDatabase != null)
            {
                foreach (User user in _usersFromDatabase)
                {
                    if (user.ID == CurrentLoggedUser.ID)
                    {
                        continue;
                    }
                    else if (!user.IsInactive)
                    {
                        EnumEnumerationMember enumEnumerationMember = new EnumEnumerationMember();
                        string str = user.IsExternalEmployee ? "(o.)" : "";
                        User databaseUser = _usersFromDatabase?.FirstOrDefault((User x) => x.ID == user.ID);
                        if (databaseUser != null)
                        {
                            enumEnumerationMember.Description = user.LastName + " " + user.FirstName + " " +
                                                                str;
                            enumEnumerationMember.ID = user.ID;
                            enumEnumerationMember.Value = _usersFromDatabase?.FirstOrDefault(
                                (User x) => x.ID == user.ID);
                            // This duplicate check uses _systemUsers directly, because reading
                            // SystemUsers would replace the collection being filled.
                            if (_systemUsers.FirstOrDefault((EnumEnumerationMember x) => x.ID == user.ID) == null)
                            {
                                _systemUsers.Add(enumEnumerationMember);
                            }
                        }
                       

                    }
                }
            }
            // Changes to the collection were made on the field, so the view picks them up when it
            // re-reads SystemUsers after this notification.
            OnPropertyChanged(nameof(SystemUsers));
        }

        private void InitializeTeamModels()
        {

        }
    }
}
