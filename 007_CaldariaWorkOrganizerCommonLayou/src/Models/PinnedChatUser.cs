/*
 * Records a pinned chat entry, either a single chat user or a chat room, with its order type,
 * favourite flag, a key string, room ID and name, and a last-seen date. All members are plain
 * fields behind properties, and only the second constructor applies any logic.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class PinnedChatUser
    {
        private ChatUserOrderType _chatUserOrderType;
        private long _chatUserID;
        private bool _chatUserAddedToFavorite = false;
        private bool _isChatRoom = false;
        private string _commonKey;
        private DateTime _lastSeenDate;
        private long _chatRoomID = 0;
        private string _chatRoomName;

        /// <summary>
        /// Leaves CommonKey and the room name null, whereas the other constructor defaults both to
        /// empty strings.
        /// </summary>
        public PinnedChatUser()
        {

        }

        public PinnedChatUser(long chatUserID, ChatUserOrderType chatUserOrderType, bool chatUserAddedToFavorite, 
            bool isChatRoom = false, string commonKey="", long chatRoomID = 0, string chatRoomName = "")
        {
            ChatUserID = chatUserID;
            ChatUserOrderType = chatUserOrderType;
            ChatUserAddedToFavorite = chatUserAddedToFavorite;
            IsChatRoom = isChatRoom;
            CommonKey = commonKey;
            // Only chat rooms get a last-seen date, set to the current local time; for a single
            // user it stays DateTime.MinValue, the field's default.
            if (IsChatRoom)
            {
                LastSeenDate = DateTime.Now;
            }

            ChatRoomID = chatRoomID;
            ChatRoomNAme = chatRoomName;
        }

        public long ChatUserID
        {
            get { return _chatUserID; }
            set { _chatUserID = value; }
        }

        public ChatUserOrderType ChatUserOrderType
        {
            get { return _chatUserOrderType; }
            set { _chatUserOrderType = value; }
        }

        public bool ChatUserAddedToFavorite { get => _chatUserAddedToFavorite; set => _chatUserAddedToFavorite = value; }
        public bool IsChatRoom { get => _isChatRoom; set => _isChatRoom = value; }
        public string CommonKey { get => _commonKey; set => _commonKey = value; }
        public DateTime LastSeenDate { get => _lastSeenDate; set => _lastSeenDate = value; }
        public long ChatRoomID { get => _chatRoomID; set => _chatRoomID = value; }
        public string ChatRoomNAme { get => _chatRoomName; set => _chatRoomName = value; }
    }
}
