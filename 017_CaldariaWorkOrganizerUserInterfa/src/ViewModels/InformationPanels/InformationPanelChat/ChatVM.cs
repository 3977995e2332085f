using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Caldaria.WorkOrganizer.BusinessLayout.ChatDatabase.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Models.Chat;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelChat;
internal partial class ChatVM : BaseMvvmViewModel, IChatVM, IDataSynchronizationObserver
{
    #region GetChatMessageModel
    /// <summary>
    /// All fields of class ChatMessageModel are new instanced in this function. This is no bug!
    /// Because the fields of the class is also used as binding fields and it always needs a new
    /// instance of class ChatMessageModel to trigger the PropertyChanged event. "ChatMessageModel"
    /// is implemented by Interface "INotifyPropertyChanged
    /// This is the new instance of class ChatMessageModel.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="commonKey"></param>
    /// <returns></returns>
    private ChatMessageModel GetChatMessageModel(ChatMessage message, string commonKey)
    {
        // Serializes model creation with other users of _locker, so the shared _messageIndex
        // counter and the user list are read consistently.
        lock (_locker)
        {
            // The sender may be missing from the loaded users; the null-conditional access then
            // yields a name of a single space rather than throwing.
            var user = _usersFromdatabase.FirstOrDefault(c => c.ID == message.SenderID);
            // Direct messages get their model type by direction, while chat room messages always
            // use the sender model with ReceiverID 0.
            if (!message.IsChatRoom)
            {
                // A message addressed to the logged-in user is shown as received and gets the
                // current chat brush; anything else is treated as sent by this user and drawn on
                // white.
                if (message.ReceiverID == CurrentLoggedUser.ID)
                {
                    // Each call increments _messageIndex, so every model built gets a distinct,
                    // rising Index in creation order.
                    return new RecieverChatMessageModel
                    {
                        ID = message.ID,
                        Index = _messageIndex++,
                        CommonKey = commonKey,
                        Message = StringOperationHelper.DecryptChatString(message.Message),
                        ChatUserName = user?.FirstName + " " + user?.LastName,
                        WasRead = message.WasRead,
                        SenderID = message.SenderID,
                        ReceiverID = message.ReceiverID,
                        CreatedDate = message.CreatedDate.Value,
                        UserWasAddedToFavorite = GetUserWasAddedToFavorite(message.SenderID),
                        ChatUserOrderType = GetChatUserOrderType(message.SenderID),
                        AbsolutePathToSenderImage = GetAbsolutePathToSenderImage(message.SenderID),
                        AbsolutePathToSenderAvatar = GetAbsolutePathToSenderAvatar(message.SenderID),
                        BackgroundChatBrush = CurrentBackgroundChatBrush
                    };
                }

                // Same fields as the received model except the background brush, which is always a
                // new white brush.
                return new SenderChatMessageModel
                {
                    ID = message.ID,
                    Index = _messageIndex++,
                    CommonKey = commonKey,
                    Message = StringOperationHelper.DecryptChatString(message.Message),
                    ChatUserName = user?.FirstName + " " + user?.LastName,
                    WasRead = message.WasRead,
                    SenderID = message.SenderID,
                    ReceiverID = message.ReceiverID,
                    CreatedDate = message.CreatedDate.Value,
                    UserWasAddedToFavorite = GetUserWasAddedToFavorite(message.SenderID),
                    ChatUserOrderType = GetChatUserOrderType(message.SenderID),
                    AbsolutePathToSenderImage = GetAbsolutePathToSenderImage(message.SenderID),
                    AbsolutePathToSenderAvatar = GetAbsolutePathToSenderAvatar(message.SenderID),
                    BackgroundChatBrush = new SolidColorBrush(Colors.White)
                };
            }
            else
            {
                // Room messages carry no avatar path and have ReceiverID forced to 0, which is the
                // same marker used when a room message is sent.
                return new SenderChatMessageModel
                {
                    ID = message.ID,
                    Index = _messageIndex++,
                    CommonKey = commonKey,
                    Message = StringOperationHelper.DecryptChatString(message.Message),
                    ChatUserName = user?.FirstName + " " + user?.LastName,
                    WasRead = message.WasRead,
                    SenderID = message.SenderID,
                    ReceiverID = 0,
                    CreatedDate = message.CreatedDate.Value,
                    UserWasAddedToFavorite = GetUserWasAddedToFavorite(message.SenderID),
                    ChatUserOrderType = GetChatUserOrderType(message.SenderID),
                    IsChatRoom = true,
                    AbsolutePathToSenderImage = GetAbsolutePathToSenderImage(message.SenderID),
                    BackgroundChatBrush = new SolidColorBrush(Colors.White)
                };
            }
        }
    }
    #endregion GetChatMessageModel

    #region Commands
    private void OnLostFocusOverListWithChatUsersCommandExecute(object obj)
    {
      if(_synchronisationIsAllowed)
      { 
      }
    }
    
    #region MyRegion
    /// <summary>
    /// While the pointer is over the chat user list, synchronization is switched off; sending a
    /// message switches it back on.
    /// </summary>
    private void OnMouseIsOverUsersChatCommandExecute(object obj)
    {
        if (_synchronisationIsAllowed)
            _synchronisationIsAllowed = false;
    }
    #endregion

    #endregion Methods commands
    
    //------------------------------MVVM pattern -------------------------PROPERTIES--

    #region Properties:

    public bool IsMouseOverChatUsers
    {
        get => _isMouseOverChatUsers;
        set
        {
            _isMouseOverChatUsers = value;
            OnPropertyChanged(nameof(IsMouseOverChatUsers));
        }
    }

    public string MessageToSend
    {
        get => _messageToSend;
        set
        {
            _messageToSend = value;
            OnPropertyChanged(nameof(MessageToSend));
        }
    }

    public string FindChatUserTextBox
    {
        get => _findChatUserTextBox;
        set
        {
            _findChatUserTextBox = value;
            OnPropertyChanged(nameof(FindChatUserTextBox));
        }
    }
    //------------------------------------------------------METHODS--

    private void OnSendMessageCommandExecute(object obj)
    {
        // Without a selected user or room there is no receiver or common key to build, so only a
        // warning is shown.
        if (CurrentSelectedChatUser == null)
        {
            _log.Warning("Select user to send a message", true);
        }
        else
        {
            // Keeps keyboard focus in the send area whether or not anything is sent.
            _chatUC.SendMessage.Focus();

            // Empty text sends nothing, but synchronization is still re-enabled below.
            if (!string.IsNullOrEmpty(MessageToSend))
            {
                // Text longer than 2222 characters is rejected before any link rewriting, so the
                // rewritten text may end up longer than this.
                if (MessageToSend.Length > 2222)
                {
                    _log.Warning("The message can not be longer than 999 signs", true);
                    return;
                }

                //Create a new link, when user type an URL
                MessageToSend = GetMessageAdjustLink(MessageToSend);

                // Links are rewritten before encryption, so the stored message already contains
                // the anchor markup.
                var message = new ChatMessage();
                message.Message = StringOperationHelper.EncryptChatString(MessageToSend);
                message.SenderID = CurrentLoggedUser.ID;

                // For a direct chat the selected list entry represents the other person, so its
                // SenderID becomes the receiver.
                if (!CurrentSelectedChatUser.IsChatRoom)
                {
                    message.ReceiverID = CurrentSelectedChatUser.SenderID;
                    // Both directions of a conversation share one key because GetCommonKey orders
                    // the two IDs.
                    message.CommonKey = GetCommonKey(message.SenderID, message.ReceiverID);
                }
                else
                {
                    // Room messages use ReceiverID 0 and the room's own CommonKey, matching how
                    // GetChatMessageModel recognizes them.
                    message.ReceiverID = 0;
                    message.CommonKey = CurrentSelectedChatUser.CommonKey;
                    message.IsChatRoom = true;
                }

                // Local time is stored, not UTC.
                message.CreatedDate = DateTime.Now;
                message.WasRead = false;

                // The returned task is not awaited, so the input is cleared straight away, before
                // the write has finished.
                _manageChatDatabase.AddChatMessageAsync(message);
                MessageToSend = "";

                _chatUC.MessageToSendInput.Focus();

                //Reset the textbox for find user when user type an new message
                if (!string.IsNullOrEmpty(FindChatUserTextBox))
                    FindChatUserTextBox = "";
            }

            // Leaving the send action turns synchronization back on after hovering over the user
            // list switched it off.
            _synchronisationIsAllowed = true;
        }
    }

    /// <summary>
    /// For user friendly reason the user can type a link also. This code create a link from a typed link.
    /// The typed link will be replaced and create a real link
    /// </summary>
    /// <param name="messageToSend"></param>
    /// <returns></returns>
    private string GetMessageAdjustLink(string messageToSend)
    {
        // Tokens are split on spaces and line breaks only, so a link followed directly by
        // punctuation keeps that punctuation as part of the link.
        var listWithLink = new List<string>();
        var arraySplit = messageToSend.Split(new[] {" ", Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
        if (arraySplit is {Length: > 0})
        {
            foreach (var s in arraySplit)
            {
                var trimString = s.Trim();
                if (trimString.StartsWith("http://") || trimString.StartsWith("https://") || trimString.StartsWith("www."))
                    listWithLink.Add(trimString);
            }
        }

        if (listWithLink is {Count: > 0})
        {
            var replacements = new Dictionary<string, string>();
            foreach (var s in listWithLink)
            {
                var setNewLink = "";

                //When URL begins only with "www." an complete link must create
                if (s.StartsWith("www."))
                {
                    setNewLink = "https://" + s;
                    // Every occurrence of the token in the whole message is replaced, and the
                    // anchor is padded with spaces on both sides.
                    replacements[s] = " <a href=\"" + setNewLink + "\"> " + setNewLink + " </a> ";
                }
                else
                    replacements[s] = " <a href=\"" + s + "\"> " + s + " </a> ";
            }

            var pattern = string.Join("|", replacements.Keys.OrderByDescending(k => k.Length).Select(Regex.Escape));
            messageToSend = Regex.Replace(messageToSend, pattern, m => replacements[m.Value]);
        }

        return messageToSend;
    }

    /// <summary>
    /// Builds a key that does not depend on who sends; for example IDs 7 and 3 give "3_7" in either
    /// order.
    /// </summary>
    private string GetCommonKey(long senderID, long receiverID)
    {
        var commonKey = "";
        // Equal IDs fall into the else branch and give "n_n".
        if (senderID > receiverID)
            commonKey = $"{receiverID}_{senderID}";
        else
            commonKey = $"{senderID}_{receiverID}";

        return commonKey;
    }
    #endregion Methods

    //------------------------------MVVM pattern --------------------------------COMMANDS--

    #region Commands

    public void MessageToSendInput_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        MessageToSend = "";
    }

    public void MessageToSendInput_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        MessageToSend = "";
    }

    public void MessageToSendInput_KeyDown(object sender, KeyEventArgs e)
    {
        // Return sends immediately; the key is not marked handled.
        if (e.Key == Key.Return) OnSendMessageCommandExecute(null);
    }

    public void FindUserInput_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return) OnFindChatUsersCommandExecute(null);
    }

    public void FindUserInput_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        FindChatUserTextBox = "";
    }

    public void FindUserInput_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        FindChatUserTextBox = "";
    }

    #region Command GoToDefaultUserBrowserCommand

    public ICommand GoToDefaultUserBrowserCommand => _goToDefaultUserBrowserCommand.Value;

    #endregion Command GoToDefaultUserBrowserCommand

    #region Command DeleteChatUserFromFavoriteCommand

    public ICommand DeleteChatUserFromFavoriteCommand => _deleteChatUserFromFavoriteCommand.Value;

    #endregion Command DeleteChatUserFromFavoriteCommand

    #region Command DeleteChatUserFromFavoriteProfilCommand

    public ICommand DeleteChatUserFromFavoriteProfilCommand => _deleteChatUserFromFavoriteProfilCommand.Value;

    public bool IsUserProfileActive
    {
        get => _isUserProfileActive;
        set
        {
            _isUserProfileActive = value;
            OnPropertyChanged(nameof(IsUserProfileActive));
        }
    }

    /// <summary>
    /// The profile path relies on CurrentSelectedChatUser instead of the command parameter, which
    /// is why null is passed on.
    /// </summary>
    private void OnDeleteChatUserFromFavoriteProfilCommandExecute(object obj)
    {
        IsUserProfileActive = true;
        OnDeleteChatUserFromFavoriteCommandExecute(null);
    }

    /// <summary>
    /// Removes the favorite mark of a user or room, both in the stored user settings and in the
    /// visible list.
    /// </summary>
    private void OnDeleteChatUserFromFavoriteCommandExecute(object obj)
    {
        //When user selected an user and want to delete this, the user ID (SenderID) delivers
        //the ChatMessageModelUser
        var ChatMessageModel = CurrentSelectedChatUser;

        //Whwen user is active in user profile... is the objects empty and the ChatMessageModelUser
        //is already known
        if (!IsUserProfileActive)
        {
            // From the list, the command parameter must be a ChatMessageModel; it also becomes the
            // current selection.
            ChatMessageModel = (ChatMessageModel)obj;
            CurrentSelectedChatUser = ChatMessageModel;
        }

        // The profile flag is reset on every call, so the next call from the list uses the
        // parameter again.
        IsUserProfileActive = false;

        // Entries that are not favorites are left untouched.
        if (ChatMessageModel != null)
            if (ChatMessageModel.UserWasAddedToFavorite)
            {
                //-------------------Delete User in pinned chats into the database
                //First all an the database will be readed
                CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);

                //Set the setting to the logged user
                var userSettings = CurrentLoggedUser.GetUserSettings();
                // Settings may hold no pinned list yet; an empty one is created so the lookups
                // below cannot fail.
                if (userSettings.PinnedAddedToFavoritesChatUsers == null)
                    userSettings.PinnedAddedToFavoritesChatUsers = new List<PinnedChatUser>();

                // Works on a copy of the list, which is assigned back to the settings before
                // saving.
                var PinnedChatUsers = userSettings?.PinnedAddedToFavoritesChatUsers?.ToList();

                //Delete or add user order type in the pinned textbox
                PinnedChatUser pinnedChatUser = null;

                //Is the selected user a chatuser or chatroom user
                if (!ChatMessageModel.IsChatRoom)
                {
                    //1. case is an chat user selected
                    pinnedChatUser = PinnedChatUsers.FirstOrDefault(x => x.ChatUserID == ChatMessageModel.SenderID);
                }
                else
                {
                    //2. case is an chat room user selected
                    pinnedChatUser = PinnedChatUsers.FirstOrDefault(x => x.IsChatRoom &&
                                                                         x.CommonKey == ChatMessageModel.CommonKey);
                }

                //Find the user which should be deleted to the pinned list
                if (pinnedChatUser == null)
                {
                    //I case both are zero, nothing will be deleted. It should be prevented!
                    if (!ChatMessageModel.IsChatRoom)
                    {
                        // Without a stored entry, one is written with favorite false, so the
                        // settings keep an explicit record for this user.
                        PinnedChatUsers.Add(new PinnedChatUser(ChatMessageModel.SenderID,
                                                               ChatUserOrderType.Undefinied,
                                                               false));
                    }
                    else
                    {
                        // Room entries are stored with user ID 0 and are identified by their
                        // CommonKey only.
                        PinnedChatUsers.Add(new PinnedChatUser(0,
                                                               ChatUserOrderType.Undefinied,
                                                               false,
                                                               true,
                                                               ChatMessageModel.CommonKey));
                    }

                    userSettings.PinnedAddedToFavoritesChatUsers = PinnedChatUsers;

                    //Write changes to the database
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    // The user is read from the database at the start of the method, so this save
                    // is based on the latest stored settings, not on the cached copy.
                    _manageDatabase.UpdateUser(CurrentLoggedUser);
                }
                else
                {
                    //Remove completely
                    PinnedChatUsers.Remove(pinnedChatUser);

                    // Removing the entry drops both the favorite mark and any pin order for this
                    // user.
                    if (pinnedChatUser != null)
                    {
                        //Or set user status to false
                        pinnedChatUser.ChatUserOrderType = pinnedChatUser.ChatUserOrderType;
                        pinnedChatUser.ChatUserAddedToFavorite = false;
                    }

                    userSettings.PinnedAddedToFavoritesChatUsers = PinnedChatUsers;

                    //Write changes to the database
                    CurrentLoggedUser.SetUserSettings(userSettings);
                    _manageDatabase.UpdateUser(CurrentLoggedUser);
                }

                ChatMessageModel withChatMessageUserModel = null;

                if (!ChatMessageModel.IsChatRoom)
                    withChatMessageUserModel = ListWithChatMessageUserModels
                       .FirstOrDefault(x => x.SenderID == ChatMessageModel.SenderID);
                else
                    withChatMessageUserModel = ListWithChatMessageUserModels
                       .FirstOrDefault(x => x.IsChatRoom && x.CommonKey == ChatMessageModel.CommonKey);

                // Updates the matching entry in the shown list straight away, without waiting for
                // the next synchronization.
                if (withChatMessageUserModel != null)
                {
                    withChatMessageUserModel.UserWasAddedToFavorite = false;

                    //This implementation is needed because not the complete Property int the class is watched
                    //for Notifichanged... so declare it manual
                    withChatMessageUserModel.PropertyChangedTrigger(
                        nameof(withChatMessageUserModel.UserWasAddedToFavorite));
                }
                //----------------------------

                //With this four lines the GUI can react faster, in synchronization timestamp the user wants to see
                //the acion is already done

                //Set from status added to favorite to false
                CurrentSelectedChatUser.UserWasAddedToFavorite = false;
                // The selection and the passed model can be different objects, so both are set.
                ChatMessageModel.UserWasAddedToFavorite = false;

                // Update with the new sender/receiver
                OnPropertyChanged(nameof(ListWithChatMessageUserModels));
                // Resets any wait cursor set elsewhere.
                Mouse.OverrideCursor = null;
            }
    }

    /// <summary>
    /// The profile view passes no parameter, so the flag tells the add method to use the current
    /// selection.
    /// </summary>
    private void OnAddChatUserToFavoriteProfilCommandExecute(object obj)
    {
        IsAddUserToFavoriteFromProfileActive = true;
        OnAddChatUserToFavoriteCommandExecute(null);
    }

    public bool IsAddUserToFavoriteFromProfileActive
    {
        get => _isAddUserToFavoriteFromProfileActive;
        set
        {
            _isAddUserToFavoriteFromProfileActive = value;
            OnPropertyChanged(nameof(IsAddUserToFavoriteFromProfileActive));
        }
    }
    #endregion Command DeleteChatUserFromFavoriteProfilCommand

    #region Command AddChatUserToFavoriteCommand
    /// <summary>
    /// Marks a user or room as favorite in the stored settings and in the visible list.
    /// </summary>
    private void OnAddChatUserToFavoriteCommandExecute(object obj)
    {
        //When user selected an user and want to add this, the user ID (SenderID) delivers
        //the ChatMessageModelUser
        var ChatMessageModel = CurrentSelectedChatUser;
        if (!IsAddUserToFavoriteFromProfileActive)
        {
            // From the list, the parameter must be a ChatMessageModel; a null parameter here
            // causes a NullReferenceException when IsChatRoom is read.
            ChatMessageModel = (ChatMessageModel)obj;
            CurrentSelectedChatUser = ChatMessageModel;
        }
        IsAddUserToFavoriteFromProfileActive = false;
        //-------Add User in pinned chats into the database
        //First all an the database will be readed
        CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);

        //Set the setting to the logged user
        var userSettings = CurrentLoggedUser.GetUserSettings();
        if (userSettings.PinnedAddedToFavoritesChatUsers == null)
            userSettings.PinnedAddedToFavoritesChatUsers = new List<PinnedChatUser>();

        var PinnedChatUsers = userSettings?.PinnedAddedToFavoritesChatUsers?.ToList();

        //1. get the selected user
        PinnedChatUser pinnedChatUser = null;

        //Is the selected user a chatuser or chatroom user
        if (!ChatMessageModel.IsChatRoom)
        {
            //1. case is an chat user selected
            pinnedChatUser = PinnedChatUsers.FirstOrDefault(x => x.ChatUserID == ChatMessageModel.SenderID);
        }
        else
        {
            //2. case is an chat room user selected
            pinnedChatUser = PinnedChatUsers.FirstOrDefault(x => x.IsChatRoom &&
                                                                 x.CommonKey == ChatMessageModel.CommonKey);
            
            
        }
        if (pinnedChatUser == null)
        {
            if (!ChatMessageModel.IsChatRoom)
            {
                // A new favorite starts with order type Undefinied, that is, not pinned.
                PinnedChatUsers.Add(new PinnedChatUser(ChatMessageModel.SenderID, ChatUserOrderType.Undefinied, true));
            }
            else
            {
                // Unlike the delete and pin paths, a new room entry here also stores the room ID
                // and short name.
                PinnedChatUsers.Add(new PinnedChatUser(0, ChatUserOrderType.Undefinied, true, true,
                                                       ChatMessageModel.CommonKey,
                                                       ChatMessageModel.ChatRoomID,
                                                       ChatMessageModel.ChatShortUserName));
            }

            userSettings.PinnedAddedToFavoritesChatUsers = PinnedChatUsers;

            //Write changes to the database
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }
        else
        {
            // Adding an existing entry as favorite again clears its pin order.
            pinnedChatUser.ChatUserOrderType = ChatUserOrderType.Undefinied;
            pinnedChatUser.ChatUserAddedToFavorite = true;

            userSettings.PinnedAddedToFavoritesChatUsers = PinnedChatUsers;

            //Write changes to the database
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }

        ChatMessageModel withChatMessageUserModel = null;

        if (!ChatMessageModel.IsChatRoom)
            withChatMessageUserModel = ListWithChatMessageUserModels
               .FirstOrDefault(x => x.SenderID == ChatMessageModel.SenderID);
        else
            withChatMessageUserModel = ListWithChatMessageUserModels
               .FirstOrDefault(x => x.IsChatRoom && x.CommonKey == ChatMessageModel.CommonKey);

        if (withChatMessageUserModel != null)
        {
            withChatMessageUserModel.UserWasAddedToFavorite = true;

            //This implementation is needed because not the complete Property int the class is watched
            //for Notifichanged... so declare it manual
            withChatMessageUserModel.PropertyChangedTrigger(nameof(withChatMessageUserModel.UserWasAddedToFavorite));
        }

        //----------------------------
        //With this four lines the GUI can react faster, in synchronization timestamp the user wants to see
        //the acion is already done

        //Set from status added to favorite to true
        CurrentSelectedChatUser.UserWasAddedToFavorite = true;
        ChatMessageModel.UserWasAddedToFavorite = true;

        // Update with the new sender/receiver
        OnPropertyChanged(nameof(ListWithChatMessageUserModels));
        Mouse.OverrideCursor = null;
    }
    #endregion Command AddChatUserToFavoriteCommand

    #region Command PinChatUserCommand
    /// <summary>
    /// Moves the pin order one step further: Undefinied, First, Second, Third, then back to
    /// Undefinied. Any other value falls back to Undefinied.
    /// </summary>
    private void OnPinChatUserCommandExecute(object obj)
    {
        // The parameter must be a ChatMessageModel; the new order is written to it before anything
        // is saved.
        var ChatMessageModel = (ChatMessageModel)obj;

        //Cycle through orders types which can by assigned to selected user in pinned textbox
        if (ChatMessageModel.ChatUserOrderType == ChatUserOrderType.Undefinied)
            ChatMessageModel.ChatUserOrderType = ChatUserOrderType.First;
        else if (ChatMessageModel.ChatUserOrderType == ChatUserOrderType.First)
            ChatMessageModel.ChatUserOrderType = ChatUserOrderType.Second;
        else if (ChatMessageModel.ChatUserOrderType == ChatUserOrderType.Second)
            ChatMessageModel.ChatUserOrderType = ChatUserOrderType.Third;
        else if (ChatMessageModel.ChatUserOrderType == ChatUserOrderType.Third)
            ChatMessageModel.ChatUserOrderType = ChatUserOrderType.Undefinied;
        else
            ChatMessageModel.ChatUserOrderType = ChatUserOrderType.Undefinied;

        //First all is an database readed
        CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);

        //Set the setting to the logged user
        var userSettings = CurrentLoggedUser.GetUserSettings();

        // Settings may hold no pinned list yet; an empty one is created first.
        if (userSettings.PinnedAddedToFavoritesChatUsers == null)
            userSettings.PinnedAddedToFavoritesChatUsers = new List<PinnedChatUser>();

        var PinnedChatUsers = userSettings?.PinnedAddedToFavoritesChatUsers?.ToList();

        //1. get the selected user
        PinnedChatUser pinnedChatUser = null;

        //Is the selected user a chatuser or chatroom user
        if (!ChatMessageModel.IsChatRoom)
        {
            //1. case is an chat user selected
            pinnedChatUser = PinnedChatUsers.FirstOrDefault(x => x.ChatUserID == ChatMessageModel.SenderID);
        }
        else
        {
            //2. case is an chat room user selected
            pinnedChatUser = PinnedChatUsers.FirstOrDefault(x => x.IsChatRoom &&
                                                                 x.CommonKey == ChatMessageModel.CommonKey);
        }

        if (pinnedChatUser == null)
        {
            if (!ChatMessageModel.IsChatRoom)
            {
                // Pinning a user who has no stored entry also marks them as favorite.
                PinnedChatUsers.Add(new PinnedChatUser(ChatMessageModel.SenderID, ChatMessageModel.ChatUserOrderType,
                                                       true));
            }
            else
            {
                PinnedChatUsers.Add(new PinnedChatUser(0, ChatMessageModel.ChatUserOrderType, true, true,
                                                       ChatMessageModel.CommonKey));
            }

            userSettings.PinnedAddedToFavoritesChatUsers = PinnedChatUsers;

            //Write changes to the database
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }
        else
        {
            // An existing entry only takes on the new order; its favorite flag stays as it was.
            pinnedChatUser.ChatUserOrderType = ChatMessageModel.ChatUserOrderType;

            userSettings.PinnedAddedToFavoritesChatUsers = PinnedChatUsers;

            //Write changes to the database
            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }

        ChatMessageModel withChatMessageUserModel = null;

        if (!ChatMessageModel.IsChatRoom)
            withChatMessageUserModel = ListWithChatMessageUserModels
               .FirstOrDefault(x => x.SenderID == ChatMessageModel.SenderID);
        else
            withChatMessageUserModel = ListWithChatMessageUserModels
               .FirstOrDefault(x => x.IsChatRoom && x.CommonKey == ChatMessageModel.CommonKey);

        //Adjust the user chat order (where he should located in textbox... first, second, third or undefined
        //and let the GUI react fast before synchronizationstamp
        if (withChatMessageUserModel != null)
        {
            // Copies the order to the shown list entry and raises the change event by hand,
            // because this property does not notify on its own.
            withChatMessageUserModel.ChatUserOrderType = ChatMessageModel.ChatUserOrderType;

            //This implementation is needed because not the complete Property int the class is watched
            //for Notifichanged... so declare it manual
            withChatMessageUserModel.PropertyChangedTrigger(nameof(withChatMessageUserModel.ChatUserOrderType));
        }

        // Update with the new sender/receiver
        OnPropertyChanged(nameof(ListWithChatMessageUserModels));

        // Resets any wait cursor set elsewhere.
        Mouse.OverrideCursor = null;
    }
    #endregion Command PinChatUserCommand
    #endregion Commands
}
