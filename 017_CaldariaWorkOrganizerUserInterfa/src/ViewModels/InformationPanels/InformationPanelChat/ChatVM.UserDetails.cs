/*
 * Answers per-user questions for the chat view model: whether a booking date is a free day or a
 * day with zero scheduled work time, where a chat participant's image file lives, when a
 * participant was last active, how the logged-in user has pinned or favorited a chat partner or
 * room, and which brush paints the chat background. Most methods take _locker and read through
 * _manageDatabase, blocking on Result where that query is async. The shared fields _freeDays,
 * _freeDaysTemplate and _userLocalCache carry data between calls, and each pin or favorite lookup
 * first reloads CurrentLoggedUser. Image lookups resolve the configured image folder against the
 * executing directory and fall back to an image packaged in the UI assembly.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.ChatInterfaces;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Chat;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelChat
{
    internal partial class ChatVM : BaseMvvmViewModel, IChatVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Checks if the booking date is a free day for the user.
        /// </summary>
        /// <param name="bookkingDate">The bookking date.</param>
        /// <param name="userID">The user id.</param>
        /// <returns>Return true if the date is a free day.</returns>
        /// <include file='InformationPanelChat.xml' path='doc/MembersPrivate/Member[@name="Chat"]/IsHolyDay/*'/>
        private bool IsHolyDay(DateTime bookkingDate, long userID)
        {
            // _locker serializes access to the shared _freeDays and _freeDaysTemplate fields;
            // GetFreeDays takes the same lock again on the same thread, and C# lock is reentrant,
            // so that nested call does not block.
            lock (_locker)
            {
                User user = _manageDatabase.GetUser(userID);

                // A user's own free days take precedence: when the user has at least one, they
                // replace the shared list entirely and are not merged with the database-wide free
                // days.
                if (user != null && user.UserFreeDays != null && user.UserFreeDays.Count > 0)
                {
                    _freeDays = GetFreeDays(user.UserFreeDays);
                }
                else
                {
                    // _freeDaysTemplate caches the database-wide free days and is fetched only
                    // when the cached list exists and is empty; later calls reuse it without a
                    // query.
                    if (_freeDaysTemplate?.Count == 0)
                    {
                        // Result blocks this thread until the async query finishes, and _locker
                        // stays held for the whole wait.
                        _freeDays = _manageDatabase.GetFreeDaysAsync().Result;
                        // Both fields now reference the same list instance, so a later
                        // user-specific call reassigns _freeDays without touching the cached
                        // template.
                        _freeDaysTemplate = _freeDays;
                    }
                    else
                    {
                        _freeDays = _freeDaysTemplate;
                    }
                }

                // The booking is reduced to midnight of its day: a booking at 14:30 becomes 00:00
                // and matches a FreeDay stored at 00:00 of that day, while a stored date that
                // carries a time part compares unequal. Duplicate entries do no harm, because only
                // existence matters.
                FreeDay freeDay = _freeDays.Where(fd => fd.FreeDayDate.CompareTo(bookkingDate.Date) == 0).FirstOrDefault();
                return freeDay != null ? true : false;
            }
        }

        /// <summary>
        /// Get user specific free days.
        /// </summary>
        /// <param name="userFreeDays"></param>
        /// <returns>Return the free days.</returns>
        /// <include file='InformationPanelChat.xml' path='doc/MembersPrivate/Member[@name="Chat"]/GetFreeDays/*'/>
        private IList<FreeDay> GetFreeDays(ICollection<UserFreeDay> userFreeDays)
        {
            lock (_locker)
            {
                // Each UserFreeDay's Description, FreeDayDate and ID are copied into a new
                // FreeDay, so IsHolyDay can search user and template free days as one type. Output
                // order follows the input, and an empty input yields an empty list.
                List<FreeDay> result = new List<FreeDay>();

                foreach (UserFreeDay item in userFreeDays)
                {
                    FreeDay freeDay = new FreeDay();
                    freeDay.Description = item.Description;
                    freeDay.FreeDayDate = item.FreeDayDate;
                    freeDay.ID = item.ID;

                    result.Add(freeDay);
                }

                return result;
            }
        }

        /// <summary>
        /// Checks if the booking date is a day without work time for the user.
        /// </summary>
        /// <param name="bookkingDate">The bookking date.</param>
        /// <param name="userID">The user id.</param>
        /// <returns>Return true if there is no work time on that day.</returns>
        /// <include file='InformationPanelChat.xml' path='doc/MembersPrivate/Member[@name="Chat"]/IsNoWorkTime/*'/>
        private bool IsNoWorkTime(DateTime bookkingDate, long userID)
        {
            lock (_locker)
            {
                // _userLocalCache holds one user at a time and is reloaded only when a different
                // ID is asked for: calls for user 5, 5, then 7 hit the database twice, and changes
                // to user 5 saved in between stay unseen until the cache switches users.
                if (_userLocalCache == null || _userLocalCache.ID != userID)
                {
                    _userLocalCache = _manageDatabase.GetUser(userID);
                }

                // The fallback template is stored on the cached User object itself, so it is built
                // once per cached user and not on every call.
                if (_userLocalCache.WorkTimeTemplate == null)
                {
                    _userLocalCache.WorkTimeTemplate = this.GetDefaultUSerWorktimeTemplate();
                }

                // Only the work time of the booking's own weekday is checked. A value of exactly 0
                // means no work, any nonzero value counts as a working day, and pauses are not
                // considered.
                switch (bookkingDate.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        if (_userLocalCache.WorkTimeTemplate.MondayWorkTime == 0)
                            return true;
                        break;

                    case DayOfWeek.Tuesday:
                        if (_userLocalCache.WorkTimeTemplate.TuesdayWorkTime == 0)
                            return true;
                        break;

                    case DayOfWeek.Wednesday:
                        if (_userLocalCache.WorkTimeTemplate.WednesdayWorkTime == 0)
                            return true;
                        break;

                    case DayOfWeek.Thursday:
                        if (_userLocalCache.WorkTimeTemplate.ThursdayWorkTime == 0)
                            return true;
                        break;

                    case DayOfWeek.Friday:
                        if (_userLocalCache.WorkTimeTemplate.FridayWorkTime == 0)
                            return true;
                        break;

                    case DayOfWeek.Saturday:
                        if (_userLocalCache.WorkTimeTemplate.SaturdayWorkTime == 0)
                            return true;
                        break;

                    case DayOfWeek.Sunday:
                        if (_userLocalCache.WorkTimeTemplate.SundayWorkTime == 0)
                            return true;
                        break;
                }

                // Reached for any weekday whose work time is nonzero.
                return false;
            }
        }

        /// <summary>
        /// Get default worktime template for user.
        /// </summary>
        /// <returns>Return it.</returns>
        /// <include file='InformationPanelChat.xml' path='doc/MembersPrivate/Member[@name="Chat"]/GetDefaultUSerWorktimeTemplate/*'/>
        private WorkTimeUserTemaplate GetDefaultUSerWorktimeTemplate()
        {
            lock (_locker)
            {
                // result starts as an empty template so that a missing database default still
                // yields a non-null object, with per-day values left at whatever that type
                // initializes them to.
                WorkTimeUserTemaplate result = new WorkTimeUserTemaplate();
                // This blocks on the async query while _locker is held. When IsNoWorkTime calls
                // it, this thread already owns the lock, and reentrancy lets it proceed.
                WorkTimeTemplate workTimeTemplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;

                if (workTimeTemplate != null)
                {
                    // Work time and pause for all seven weekdays are copied from the default
                    // template into a new user-level object, so the cached user holds its own
                    // template instance.
                    result = new WorkTimeUserTemaplate
                    {
                        MondayWorkTime = workTimeTemplate.MondayWorkTime,
                        MondayPause = workTimeTemplate.MondayPause,
                        TuesdayWorkTime = workTimeTemplate.TuesdayWorkTime,
                        TuesdayPause = workTimeTemplate.TuesdayPause,
                        WednesdayWorkTime = workTimeTemplate.WednesdayWorkTime,
                        WednesdayPause = workTimeTemplate.WednesdayPause,
                        ThursdayWorkTime = workTimeTemplate.ThursdayWorkTime,
                        ThursdayPause = workTimeTemplate.ThursdayPause,
                        FridayWorkTime = workTimeTemplate.FridayWorkTime,
                        FridayPause = workTimeTemplate.FridayPause,
                        SaturdayWorkTime = workTimeTemplate.SaturdayWorkTime,
                        SaturdayPause = workTimeTemplate.SaturdayPause,
                        SundayWorkTime = workTimeTemplate.SundayWorkTime,
                        SundayPause = workTimeTemplate.SundayPause
                    };
                }

                return result;
            }

        }

        private string GetAbsolutePathToSenderAvatar(long senderID)
        {
            string absolutePathToImage = "";
            // The sender is looked up in the in-memory _usersFromdatabase list, not in the
            // database; an unknown ID gives null and falls through to the default image file name.
            User user = _usersFromdatabase.FirstOrDefault(c => c.ID == senderID);

            // Get an absolute path to avatar.
            string relativePath = this._applicationAgent.PathToUserImages(_manageConfiguration.PathToDatabase) ?? "";

            // A relative image folder is anchored to the executable's directory and normalized, so
            // "images" becomes the full path of the images folder beside the executable. An empty
            // folder setting resolves to the executing directory itself.
            if (!Path.IsPathRooted(relativePath))
            {
                relativePath = Path.GetFullPath(Path.Combine(_applicationAgent.CurrentExecutingDirectory, relativePath));
            }

            // Path.Combine returns PathToAvatar unchanged when that value is itself rooted, so an
            // avatar stored as an absolute path bypasses the image folder.
            if (!string.IsNullOrEmpty(user?.PathToAvatar))
                absolutePathToImage = Path.Combine(relativePath, user?.PathToAvatar ?? "");
            else
                absolutePathToImage = Path.Combine(relativePath, "default_user_image.png");

            // When neither the avatar nor the default file exists on disk, a WPF pack URI to an
            // image embedded in the UI assembly is returned instead. Callers therefore receive
            // either a file path or a pack URI and must accept both.
            bool isFounded = File.Exists(absolutePathToImage);

            if (!isFounded)
            {
                absolutePathToImage = @"pack://application:,,,/Caldaria.WorkOrganizer.UserInterface;;component/Common/Images/Modules/Main/default_user_image.png";
            }

            return absolutePathToImage;
        }

        private string GetAbsolutePathToSenderChatRoomImage()
        {
            lock (_locker)
            {
                string absolutePathToImage = "";

                // File.Exists returns false for an empty string, so this method returns the
                // packaged default team image.
                bool isFounded = File.Exists(absolutePathToImage);

                if (!isFounded)
                {
                    absolutePathToImage = @"pack://application:,,,/Caldaria.WorkOrganizer.UserInterface;;component/Common/Images/Modules/Main/default_team_image.png";
                }

                return absolutePathToImage;
            }
        }

        private string GetAbsolutePathToSenderImage(long senderID)
        {
            lock (_locker)
            {
                // The steps are the same as in GetAbsolutePathToSenderAvatar, except that this
                // method reads PathToImage instead of PathToAvatar and runs under _locker.
                string absolutePathToImage = "";

                User user = _usersFromdatabase.FirstOrDefault(c => c.ID == senderID);

                // Get an absolute path to the user image.
                string relativePath = this._applicationAgent.PathToUserImages(_manageConfiguration.PathToDatabase) ?? "";

                if (!Path.IsPathRooted(relativePath))
                {
                    relativePath = Path.GetFullPath(Path.Combine(_applicationAgent.CurrentExecutingDirectory, relativePath));
                }

                if (!string.IsNullOrEmpty(user?.PathToImage))
                    absolutePathToImage = Path.Combine(relativePath, user?.PathToImage ?? "");
                else
                    absolutePathToImage = Path.Combine(relativePath, "default_user_image.png");

                bool isFounded = File.Exists(absolutePathToImage);

                if (!isFounded)
                {
                    absolutePathToImage = @"pack://application:,,,/Caldaria.WorkOrganizer.UserInterface;;component/Common/Images/Modules/Main/default_user_image.png";
                }

                return absolutePathToImage;
            }
        }

        private DateTime GetLastActiveReceiverDateTime(long senderID, DateTime dateToday)
        {
            lock (_locker)
            {
                // The user is loaded from the database on each call, so the latest presence
                // bookings are read.
                User chatUser = _manageDatabase.GetUser(senderID);

                // The first booking whose DateToday falls on the same calendar day as dateToday is
                // taken, with times of day ignored; if several exist for that day, collection
                // order decides.
                PresenceTimeBooking lastPresenceTimeBookingForUSerWithChat = chatUser != null ? chatUser.PresenceTimeBookings.FirstOrDefault(x => x.DateToday.Date == dateToday.Date) : null;

                // With no such booking, or no user, the current local time is returned, so a
                // participant without a presence record for that day appears active right now.
                return lastPresenceTimeBookingForUSerWithChat != null ? lastPresenceTimeBookingForUSerWithChat.LastActiveDateTime : DateTime.Now;
            }
        }

        /// <summary>
        /// Get chat user order type.
        /// </summary>
        /// <param name="senderID">The user.</param>
        /// <returns>Return the chat user order type.</returns>
        /// <include file='InformationPanelChat.xml' path='doc/MembersPrivate/Member[@name="Chat"]/GetChatUserOrderType/*'/>
        private ChatUserOrderType GetChatUserOrderType(long senderID)
        {
            lock (_locker)
            {
                List<PinnedChatUser> pinnedChatUsersFavorite = null;

                // CurrentLoggedUser is replaced by a fresh database copy before its settings are
                // read, so pin changes stored since the previous call are seen. All four pin and
                // favorite lookups repeat this reload.
                CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);
                UserSettings settings = CurrentLoggedUser.GetUserSettings();

                // Without settings there can be no pins, so the standard order applies.
                if (settings == null) return ChatUserOrderType.Standard;
                // An absent pin list is replaced by an empty one on the settings object, so the
                // lookup below runs on an empty list and yields Standard.
                if (settings.PinnedAddedToFavoritesChatUsers == null) settings.PinnedAddedToFavoritesChatUsers = new List<PinnedChatUser>();

                pinnedChatUsersFavorite = settings?.PinnedAddedToFavoritesChatUsers?.ToList();

                // The match is on ChatUserID alone; when the same user has duplicate entries, the
                // first one in the stored list wins.
                var result = pinnedChatUsersFavorite.FirstOrDefault(x => x.ChatUserID == senderID);

                return result != null ? result.ChatUserOrderType : ChatUserOrderType.Standard;
            }
        }

        /// <summary>
        /// Get chat room order type.
        /// </summary>
        /// <param name="commonKey">The chat room key.</param>
        /// <returns>Return the chat room order type.</returns>
        /// <include file='InformationPanelChat.xml' path='doc/MembersPrivate/Member[@name="Chat"]/GetChatUserOrderType_/*'/>
        private ChatUserOrderType GetChatUserOrderType(string commonKey, bool isChatRoom)
        {
            lock (_locker)
            {
                List<PinnedChatUser> pinnedChatUsersFavorite = null;

                CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);
                UserSettings settings = CurrentLoggedUser.GetUserSettings();

                if (settings?.PinnedAddedToFavoritesChatUsers == null) settings.PinnedAddedToFavoritesChatUsers = new List<PinnedChatUser>();

                pinnedChatUsersFavorite = settings?.PinnedAddedToFavoritesChatUsers?.ToList();

                // Only entries flagged IsChatRoom whose CommonKey equals commonKey can match, so a
                // direct-chat pin with the same key is never returned; with no match the order is
                // Standard.
                var result = pinnedChatUsersFavorite.FirstOrDefault(x => x.IsChatRoom && x.CommonKey == commonKey);

                return result != null ? result.ChatUserOrderType : ChatUserOrderType.Standard;
            }
        }

        /// <summary>
        /// Get user was added to favorite.
        /// </summary>
        /// <param name="commonKey">The user or chat roome with common key.</param>
        /// <param name="isChatRoom">Is chat room.</param>
        /// <returns>Return true or false.</returns>
        /// <include file='InformationPanelChat.xml' path='doc/MembersPrivate/Member[@name="Chat"]/GetUserWasAddedToFavorite/*'/>
        private bool GetUserWasAddedToFavorite(string commonKey, bool isChatRoom)
        {
            lock (_locker)
            {
                List<PinnedChatUser> pinnedChatUsersFavorite = null;

                CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);
                UserSettings settings = CurrentLoggedUser.GetUserSettings();

                if (settings?.PinnedAddedToFavoritesChatUsers == null) settings.PinnedAddedToFavoritesChatUsers = new List<PinnedChatUser>();

                pinnedChatUsersFavorite = settings?.PinnedAddedToFavoritesChatUsers?.ToList();

                // The same chat-room predicate as the room overload of GetChatUserOrderType is
                // used, so both read one PinnedChatUser entry: that method takes its order type,
                // and this one takes its favorite flag.
                var result = pinnedChatUsersFavorite.FirstOrDefault(x => x.IsChatRoom && x.CommonKey == commonKey);

                // A room without a pin entry counts as not favorited; when an entry exists, its
                // own ChatUserAddedToFavorite flag is returned, and that flag may be false.
                return result != null ? result.ChatUserAddedToFavorite : false;
            }
        }

        /// <summary>
        /// Get user was added to favorite.
        /// </summary>
        /// <param name="senderID">The user.</param>
        /// <returns>Tue result true or false.</returns>
        /// <include file='InformationPanelChat.xml' path='doc/MembersPrivate/Member[@name="Chat"]/GetUserWasAddedToFavorite_/*'/>
        private bool GetUserWasAddedToFavorite(long senderID)
        {
            lock (_locker)
            {
                List<PinnedChatUser> pinnedChatUsersFavorite = null;

                CurrentLoggedUser = _manageDatabase.GetUser(CurrentLoggedUser.ID);
                UserSettings settings = CurrentLoggedUser.GetUserSettings();

                if (settings?.PinnedAddedToFavoritesChatUsers == null) settings.PinnedAddedToFavoritesChatUsers = new List<PinnedChatUser>();
                pinnedChatUsersFavorite = settings?.PinnedAddedToFavoritesChatUsers?.ToList();

                // The lookup is by ChatUserID, as in GetChatUserOrderType(long), so the order type
                // and the favorite flag of a direct chat partner come from the same entry.
                var result = pinnedChatUsersFavorite.FirstOrDefault(x => x.ChatUserID == senderID);

                return result != null ? result.ChatUserAddedToFavorite : false;
            }
        }

        /// <summary>
        /// Get the background email brush by ChatBackgrounColorType.
        /// </summary>
        /// <param name="backgroundEmailBrush">The ChatBackgrounColorType.</param>
        /// <returns>Return the brush.</returns>
        private System.Windows.Media.SolidColorBrush GetBackgroundChatBrush(ChatBackgrounColorType backgroundEmailBrush)
        {
            // Every call builds a new brush, so each caller gets its own instance.
            switch (backgroundEmailBrush)
            {
                // GhostWhite maps to GhostWhite, while White and unknown values map to pure
                // White. The names are those the chat settings store.
                case ChatBackgrounColorType.GhostWhite:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.GhostWhite);
                case ChatBackgrounColorType.White:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                case ChatBackgrounColorType.AliceBlue:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.AliceBlue);
                case ChatBackgrounColorType.LightYellow:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightYellow);
                case ChatBackgrounColorType.OldLace:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.OldLace);
                case ChatBackgrounColorType.Honeydew:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Honeydew);
                case ChatBackgrounColorType.MistyRose:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.MistyRose);
                case ChatBackgrounColorType.Azure:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Azure);
                case ChatBackgrounColorType.Lavender:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Lavender);
                case ChatBackgrounColorType.LavenderBlush:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LavenderBlush);
                case ChatBackgrounColorType.Pink:
                    // These five cases are built from hex color strings parsed by BrushConverter;
                    // ConvertFrom returns object, so the cast to SolidColorBrush is needed.
                    return (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#ffb3ba"));
                case ChatBackgrounColorType.Orange:
                    return (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#ffdfba"));
                case ChatBackgrounColorType.Yellow:
                    return (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#ffffba"));
                case ChatBackgrounColorType.Green:
                    return (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#baffc9"));
                case ChatBackgrounColorType.Blue:
                    return (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#bae1ff"));
                default:
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            }
        }

        #region Data synchronization
        /// <summary>
        /// Static, so one flag is shared by all ChatVM instances; it starts as true.
        /// </summary>
        private static bool _synchronisationIsAllowed = true;
        #endregion
    }
}
