/*
 * Builds the chat view model. It takes its services, reads the logged-in user, creates its
 * commands lazily and subscribes itself to data synchronization. When the view loads, the user is
 * read again and the left list is rebuilt from the active users and chat rooms. Choosing an entry
 * in that list reloads its messages, which are filtered by the entry's common key. Main and empty
 * synchronization packets reload the selected conversation on the view's dispatcher while
 * synchronization is allowed. The find command rebuilds the full list and then removes names that
 * do not match, and the chat link command appends text from plugin classes found by reflection.
 */
using System.Windows;
using System.Windows.Threading;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Models.Chat;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.Common.ChatInterfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat;
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelChat
{
    /// <summary>
    /// The chat: the users and rooms of the logged-in user on the left, the messages of the
    /// selected one, kept in the chat database, on the right.
    /// </summary>
    internal partial class ChatVM : BaseMvvmViewModel, IChatVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Guards the read and reassignment of _usersFromdatabase in LoadChatUsers.
        /// </summary>
        private readonly object _locker = new object();
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;
        private readonly IManageChatDatabase _manageChatDatabase;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageProcess _manageProcess;
        private readonly INavigationManager _navigationManager;
        private readonly ILog _log;
        /// <summary>
        /// Set in ViewLoaded. While it is null, RefreshMessages ignores synchronization packets.
        /// </summary>
        private ChatUC _chatUC;
        /// <summary>
        /// Active users from the last LoadChatUsers call, with the logged-in user still included.
        /// </summary>
        private IList<User> _usersFromdatabase = new List<User>();
        private int _messageIndex;
        private IList<FreeDay> _freeDays;
        // Empty, so the first free day check reads the free days from the database.
        private IList<FreeDay> _freeDaysTemplate = new List<FreeDay>();
        private User _userLocalCache;
        private User _currentLoggedUser;
        /// <summary>
        /// The entry chosen in the left list; its setter reloads the message list.
        /// </summary>
        private ChatMessageModel _currentSelectedChatUser;
        private bool _isMouseOverChatUsers;
        private bool _isUserProfileActive;
        private bool _isAddUserToFavoriteFromProfileActive;
        private string _messageToSend;
        private string _findChatUserTextBox;
        /// <summary>
        /// Both collections are cleared and refilled in place and are never replaced, so the view
        /// stays bound to the same instances.
        /// </summary>
        private ObservableCollection<ChatMessageModel> _listWithChatMessageUserModels = new ObservableCollection<ChatMessageModel>();
        private ObservableCollection<ChatMessageModel> _chatMessageModels = new ObservableCollection<ChatMessageModel>();
        private readonly Lazy<ICommand> _sendMessageCommand;
        private readonly Lazy<ICommand> _findChatUsersCommand;
        private readonly Lazy<ICommand> _mouseIsOverUsersChatCommand;
        private readonly Lazy<ICommand> _lostFocusOverListWithChatUsersCommand;
        private readonly Lazy<ICommand> _addChatUserToFavoriteCommand;
        private readonly Lazy<ICommand> _addChatUserToFavoriteProfilCommand;
        private readonly Lazy<ICommand> _pinChatUserCommand;
        private readonly Lazy<ICommand> _goToDefaultUserBrowserCommand;
        private readonly Lazy<ICommand> _deleteChatUserFromFavoriteCommand;
        private readonly Lazy<ICommand> _deleteChatUserFromFavoriteProfilCommand;
        private readonly Lazy<ICommand> _addChatLinkTextCommand;
        private readonly Lazy<ICommand> _chatSettingsCommand;
        private readonly Lazy<ICommand> _chatGeneralSettingsCommand;
        private readonly Lazy<ICommand> _chatRoomsSettingsCommand;

        private readonly IManagePlugins _managePlugins;

        public ChatVM(IApplicationAgent applicationAgent,
                      IManageObservableObject manageObservableObject,
                      IManageDatabase manageDatabase,
                      IManageChatDatabase manageChatDatabase,
                      IManageConfiguration manageConfiguration,
                      IManageProcess manageProcess,
                      IManageSynchronizationData manageSynchronizationData,
                      INavigationManager navigationManager,
                      ILog log,
                      IManagePlugins managePlugins) : base(applicationAgent, manageObservableObject)
        {
            _managePlugins = managePlugins;
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            _manageChatDatabase = manageChatDatabase;
            _manageConfiguration = manageConfiguration;
            _manageProcess = manageProcess;
            _navigationManager = navigationManager;
            _log = log;
            // CurrentUserID must have a value, or Value throws. The user read here is read again
            // on every ViewLoaded.
            CurrentLoggedUser = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            // Each command is created on the first read of its property, as a RelayCommand that
            // receives the command parameter as an object.
            _sendMessageCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnSendMessageCommandExecute));
            _findChatUsersCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnFindChatUsersCommandExecute));
            _mouseIsOverUsersChatCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnMouseIsOverUsersChatCommandExecute));
            _lostFocusOverListWithChatUsersCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnLostFocusOverListWithChatUsersCommandExecute));
            _addChatUserToFavoriteCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnAddChatUserToFavoriteCommandExecute));
            _addChatUserToFavoriteProfilCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnAddChatUserToFavoriteProfilCommandExecute));
            _pinChatUserCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnPinChatUserCommandExecute));
            _goToDefaultUserBrowserCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnGoToDefaultUserBrowserCommandExecute));
            _deleteChatUserFromFavoriteCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnDeleteChatUserFromFavoriteCommandExecute));
            _deleteChatUserFromFavoriteProfilCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnDeleteChatUserFromFavoriteProfilCommandExecute));
            _addChatLinkTextCommand = new Lazy<ICommand>(() => new RelayCommand<object>(OnAddChatLinkTextCommandExecute));
            // The three settings commands open their page in the information panel region and pass
            // this view model along with the navigation.
            _chatSettingsCommand = new Lazy<ICommand>(() => new RelayCommand(() => _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, typeof(ChatSettingsUC), this)));
            _chatGeneralSettingsCommand = new Lazy<ICommand>(() => new RelayCommand(() => _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, typeof(ChatGeneralSettingsUC), this)));
            _chatRoomsSettingsCommand = new Lazy<ICommand>(() => new RelayCommand(() => _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, typeof(ChatRoomsSettingsUC), this)));
            // Subscribing in the constructor means packets can arrive before the view loads;
            // RefreshMessages ignores them until _chatUC is set.
            manageSynchronizationData.Subscribe(this);
        }

        /// <summary>
        /// Notifies on every assignment, including the one made by RefreshCurrentLooggedUser with
        /// the same user.
        /// </summary>
        public User CurrentLoggedUser
        {
            get => _currentLoggedUser;
            set
            {
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }

        /// <summary>
        /// The background of received messages, as the logged-in user chose it in the chat settings.
        /// </summary>
        public SolidColorBrush CurrentBackgroundChatBrush => GetBackgroundChatBrush(CurrentLoggedUser.GetUserSettings().UserChatBackgrounColorType);

        /// <summary>
        /// The users and rooms the logged-in user can chat with.
        /// </summary>
        public ObservableCollection<ChatMessageModel> ListWithChatMessageUserModels => _listWithChatMessageUserModels;

        /// <summary>
        /// The messages of the selected user or room.
        /// </summary>
        public ObservableCollection<ChatMessageModel> ChatMessageModels => _chatMessageModels;

        /// <summary>
        /// Selecting a user or room shows its messages.
        /// </summary>
        public ChatMessageModel CurrentSelectedChatUser
        {
            get => _currentSelectedChatUser;
            set
            {
                // Any assignment reloads the messages, whether it sets the same entry again or
                // null. A null selection just leaves the message list empty.
                _currentSelectedChatUser = value;
                OnPropertyChanged(nameof(CurrentSelectedChatUser));
                // The reload runs on the caller's thread and waits for the chat database before
                // the setter returns.
                LoadChatMessages();
            }
        }

        public ICommand SendMessageCommand => _sendMessageCommand.Value;
        public ICommand FindChatUsersCommand => _findChatUsersCommand.Value;
        public ICommand MouseIsOverUsersChatCommand => _mouseIsOverUsersChatCommand.Value;
        public ICommand LostFocusOverListWithChatUsersCommand => _lostFocusOverListWithChatUsersCommand.Value;
        public ICommand AddChatUserToFavoriteCommand => _addChatUserToFavoriteCommand.Value;
        public ICommand AddChatUserToFavoriteProfilCommand => _addChatUserToFavoriteProfilCommand.Value;
        public ICommand PinChatUserCommand => _pinChatUserCommand.Value;
        public ICommand AddChatLinkTextCommand => _addChatLinkTextCommand.Value;

        /// <summary>
        /// The chat settings, the general chat settings and the chat rooms are opened from the chat.
        /// </summary>
        public ICommand ChatSettingsCommand => _chatSettingsCommand.Value;
        public ICommand ChatGeneralSettingsCommand => _chatGeneralSettingsCommand.Value;
        public ICommand ChatRoomsSettingsCommand => _chatRoomsSettingsCommand.Value;

        /// <summary>
        /// Reads the logged-in user again by ID. It returns false when the database gives no user
        /// for that ID, and CurrentLoggedUser is then null.
        /// </summary>
        public bool RefreshCurrentLooggedUser()
        {
            CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);
            return CurrentLoggedUser != null;
        }

        /// <summary>
        /// Fills the list with the active users, the logged-in user left out, and the chat rooms.
        /// </summary>
        private void LoadChatUsers()
        {
            // The lock covers only reading the users and assigning the field. The loop below reads
            // the field after the lock is released.
            lock (_locker)
            {
                // Inactive users are left out, so they never appear as chat partners.
                _usersFromdatabase = _manageDatabase.GetUsers().Where(x => !x.IsInactive).ToList();
            }

            // The list is rebuilt from scratch on every call, so favorite flags, order types and
            // image paths are worked out again each time.
            _listWithChatMessageUserModels.Clear();
            // The logged-in user is skipped. Each user entry gets a common key built from both
            // user IDs, and LoadChatMessages later uses that key to pick this pair's messages.
            foreach (User user in _usersFromdatabase.Where(x => x.ID != CurrentLoggedUser.ID))
            {
                _listWithChatMessageUserModels.Add(new SenderChatMessageModel
                {
                    SenderID = user.ID,
                    CommonKey = GetCommonKey(CurrentLoggedUser.ID, user.ID),
                    ChatUserName = user.FirstName + " " + user.LastName,
                    UserWasAddedToFavorite = GetUserWasAddedToFavorite(user.ID),
                    ChatUserOrderType = GetChatUserOrderType(user.ID),
                    AbsolutePathToSenderImage = GetAbsolutePathToSenderImage(user.ID)
                });
            }

            // Rooms are added after the users, and a null result adds no rooms. Room entries carry
            // the room's own common key and ChatRoomID, and no SenderID.
            foreach (ChatRoom chatRoom in _manageChatDatabase.GetChatRoomsAsync(true).Result ?? new List<ChatRoom>())
            {
                _listWithChatMessageUserModels.Add(new SenderChatMessageModel
                {
                    CommonKey = chatRoom.CommonKey,
                    ChatRoomID = chatRoom.ID,
                    IsChatRoom = true,
                    ChatUserName = chatRoom.Name,
                    UserWasAddedToFavorite = GetUserWasAddedToFavorite(chatRoom.CommonKey, true),
                    ChatUserOrderType = GetChatUserOrderType(chatRoom.CommonKey, true),
                    AbsolutePathToSenderImage = GetAbsolutePathToSenderChatRoomImage()
                });
            }

            OnPropertyChanged(nameof(ListWithChatMessageUserModels));
        }

        /// <summary>
        /// Reads the messages of the selected user or room from the chat database, oldest first.
        /// </summary>
        private void LoadChatMessages()
        {
            // The list is cleared first, so the view shows no messages when no entry is selected.
            _chatMessageModels.Clear();
            if (CurrentSelectedChatUser != null)
            {
                string commonKey = CurrentSelectedChatUser.CommonKey;
                // Every chat message is read and then filtered in memory by the selected key. For
                // example, with messages stored under keys A and B, selecting an entry with key A
                // shows only A's messages, earliest CreatedDate first.
                IList<ChatMessage> messages = _manageChatDatabase.GetChatMessagesAsync(true).Result ?? new List<ChatMessage>();
                foreach (ChatMessage message in messages.Where(x => x.CommonKey == commonKey).OrderBy(x => x.CreatedDate))
                {
                    // The selected key is passed along with each message when its display model is
                    // built.
                    _chatMessageModels.Add(GetChatMessageModel(message, commonKey));
                }
            }

            OnPropertyChanged(nameof(ChatMessageModels));
        }

        /// <summary>
        /// Shows only the users and rooms whose name holds the typed text; an empty text shows all.
        /// </summary>
        private void OnFindChatUsersCommandExecute(object obj)
        {
            // The search starts from the full list, so a new search is not narrowed by the
            // previous one.
            LoadChatUsers();
            if (!string.IsNullOrEmpty(FindChatUserTextBox))
            {
                // Uses a case-insensitive substring match; for example, the text "ann" keeps "Anna
                // Smith" and removes "Bob Lee". A null name gives a null comparison that is not
                // below zero, so that entry is kept. ToList takes a snapshot so that entries can
                // be removed while looping.
                foreach (ChatMessageModel model in _listWithChatMessageUserModels.Where(x => x.ChatUserName?.IndexOf(FindChatUserTextBox, StringComparison.OrdinalIgnoreCase) < 0).ToList())
                {
                    _listWithChatMessageUserModels.Remove(model);
                }
            }

            OnPropertyChanged(nameof(ListWithChatMessageUserModels));
        }

        /// <summary>
        /// Opens the link of a message in the default browser of the user.
        /// </summary>
        private void OnGoToDefaultUserBrowserCommandExecute(object obj)
        {
            // The command parameter is turned into text and started through the process service; a
            // null parameter passes an empty string.
            _manageProcess.ProcessStart(obj?.ToString() ?? "");
        }

        /// <summary>
        /// Adds the text of the chat link plugin whose button was pressed (the command parameter)
        /// to the message being written.
        /// </summary>
        private void OnAddChatLinkTextCommandExecute(object obj)
        {
            try
            {
                // The parameter is compared as text with each plugin's ButtonNumber; for example,
                // the parameter "2" picks the first plugin whose ButtonNumber is 2. When nothing
                // matches, the message stays as it was.
                IAddTextToChatMessage chatLink = GetChatLinks().FirstOrDefault(x => x.ButtonNumber.ToString() == obj?.ToString());
                if (chatLink != null)
                {
                    // A null message counts as empty, so the plugin text is appended to whatever
                    // has been typed.
                    MessageToSend = (MessageToSend ?? "") + chatLink.ReturnTextTForChatMesage();
                }
            }
            catch (Exception ex)
            {
                // Errors from loading the plugins or from their text are logged and not thrown to
                // the view.
                _log.Error(ex.Message, true);
            }
        }

        /// <summary>
        /// The chat link plugins: each class of the plugin assemblies that implements
        /// IAddTextToChatMessage.
        /// </summary>
        private IEnumerable<IAddTextToChatMessage> GetChatLinks()
        {
            // Plugin assemblies are scanned on every call, and a new instance of each plugin class
            // is made each time. Interfaces and abstract types are excluded.
            // Activator.CreateInstance needs a public parameterless constructor and throws without
            // one, and the caller logs that error.
            return _managePlugins.LoadAllPluginAssemblies()
                                 .SelectMany(assembly => assembly.GetTypes())
                                 .Where(type => typeof(IAddTextToChatMessage).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                                 .Select(type => (IAddTextToChatMessage)Activator.CreateInstance(type))
                                 .ToList();
        }

        #region Data synchronization
        /// <summary>
        /// Main and empty packets both reload the selected conversation, and their contents are not
        /// read.
        /// </summary>
        public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {
            RefreshMessages();
        }

        /// <summary>
        /// Server notification packets cause no reload here.
        /// </summary>
        public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {
        }

        public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {
            RefreshMessages();
        }

        /// <summary>
        /// New messages of the selected user or room are shown while synchronization is allowed,
        /// that is, while the pointer is not over the user list.
        /// </summary>
        private void RefreshMessages()
        {
            // _synchronisationIsAllowed is checked together with _chatUC, which is only set once
            // ViewLoaded has received the view.
            if (_synchronisationIsAllowed && _chatUC != null)
            {
                // Invoke runs the reload on the view's UI thread, since the bound collections must
                // be changed there. It blocks the synchronization thread until the reload
                // finishes.
                _chatUC.Dispatcher.Invoke(LoadChatMessages);
            }
        }
        #endregion

        #region BaseOverride
        /// <summary>
        /// Does nothing, so the user list is rebuilt only on ViewLoaded or by a search.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }

        protected override void ViewLoaded(object obj)
        {
            try
            {
                // Any object other than a ChatUC leaves _chatUC null, and message refresh from
                // synchronization then stays off.
                _chatUC = obj as ChatUC;
                // The user is read again before the list is built, because the list entries are
                // keyed on its ID.
                RefreshCurrentLooggedUser();
                LoadChatUsers();
            }
            catch (Exception ex)
            {
                _log.Error("ChatVM.ViewLoaded " + ex.Message, true);
            }
            finally
            {
                // Runs in finally, so the cursor is reset whether or not loading succeeded.
                Mouse.OverrideCursor = null;
            }
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        /// <summary>
        /// Tells the base view model that the chat is shown as a navigation and control panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationAndControl;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["Chat.ViewTitle.NaviagtionPanelChat"];
        }
        #endregion
    }
}
