/*
 * Holds one chat message together with profile details of the person or room it belongs to: sender
 * and receiver IDs, read and favourite state, timestamps, contact fields and a display brush. Most
 * setters return early when the value is unchanged; otherwise they announce the property plus
 * every derived property built from it. The derived properties (inverted flags, availability
 * flags, truncated profile texts and long date strings) are computed on each read and have no
 * setters. PropertyChangedTrigger lets outside code announce any property by name.
 */
using System;
using System.Windows.Media;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Chat
{
    public class ChatMessageModel : BaseViewModel
    {
        private DateTime _createdDate;
        private string _message;
        private long _senderID;
        private long _receiverID;
        private bool _wasRead;
        private string _commonKey;
        private ChatUserOrderType _chatUserOrderType;
        private bool _userWasAddedToFavorite;


        private string _chatUserName;
        private DateTime _lastActiveReceiverDateTime;
        private string _absolutePathToSenderImage;
        private string _absolutePathToSenderAvatar;
        private SolidColorBrush _backgroundChatBrush;
        private PresenceType _presenceTypeDay;

        //chatprofile properties
        private string _scienceTitle;
        private string _userRole;
        private string _phoneNumberOffice;
        private string _phoneNumberMobile;
        private string _email;
        private string _room;
        private string _chatUserNameToolTip;
        private bool _isChatRoom;
        private bool _upsanceTypeIsNotVisible;

        public ChatMessageModel()
        {

        }

        public long ID { get; set; }

        /// <summary>
        /// With internal set, only code in the same assembly can assign this.
        /// </summary>
        public int Index { get; internal set; }



        /// <summary>
        /// Exposes OnPropertyChanged to callers outside the class, so they can announce any
        /// property by name, for example a derived one whose inputs changed elsewhere. The name is
        /// passed through unchecked.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName) {

            OnPropertyChanged(propertyName);

        }

        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set
            {
                // Reassigning the same timestamp raises no notification for either CreatedDate or
                // CreatedDateString.
                if (value == _createdDate)
                    return;

                _createdDate = value;
                OnPropertyChanged(nameof(CreatedDate));
                OnPropertyChanged(nameof(CreatedDateString));
            }
        }

        public string CreatedDateString
        {
            get
            {
                // Long date plus long time, formatted with the current culture at read time; a
                // date that was never set shows DateTime.MinValue.
                return CreatedDate.ToLongDateString() + " " + CreatedDate.ToLongTimeString();
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                // String equality compares values, so assigning equal text, or null over null,
                // does nothing.
                if (value == _message)
                    return;

                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public long SenderID
        {
            get { return _senderID; }
            set
            {
                // Assigning the current ID raises nothing, and that includes assigning the default
                // 0 on a fresh instance.
                if (value == _senderID)
                    return;

                _senderID = value;
                OnPropertyChanged(nameof(SenderID));
            }
        }

        public long ReceiverID
        {
            get { return _receiverID; }
            set
            {
                if (value == _receiverID)
                    return;

                _receiverID = value;
                OnPropertyChanged(nameof(ReceiverID));
            }
        }

        /// <summary>
        /// The key is stored as given, with no format check here.
        /// </summary>
        public string CommonKey
        {
            get { return _commonKey; }
            set
            {
                if (value == _commonKey)
                    return;

                _commonKey = value;
                OnPropertyChanged(nameof(CommonKey));
            }
        }

        public bool WasRead
        {
            get { return _wasRead; }
            set
            {
                if (value == _wasRead)
                    return;

                _wasRead = value;
                OnPropertyChanged(nameof(WasRead));
                // WasNotRead is the inverse and has no setter, so it has to be announced whenever
                // WasRead changes.
                OnPropertyChanged(nameof(WasNotRead));
            }
        }

        public bool WasNotRead
        {
            get
            {
                return !WasRead;
            }
        }



        public bool UserWasAddedToFavorite
        {
            get { return _userWasAddedToFavorite; }
            set
            {
                // Reassigning the same flag does nothing; otherwise both this flag and
                // UserWasNotAddedToFavorite are announced.
                if (value == _userWasAddedToFavorite)
                    return;

                _userWasAddedToFavorite = value;
                OnPropertyChanged(nameof(UserWasAddedToFavorite));
                OnPropertyChanged(nameof(UserWasNotAddedToFavorite));
            }
        }

        public bool UserWasNotAddedToFavorite
        {
            get
            {
                return !UserWasAddedToFavorite;
            }
        }

        public ChatUserOrderType ChatUserOrderType
        {
            get { return _chatUserOrderType; }
            set
            {
                // The enum is compared by value, so only a different order type is announced.
                if (value == _chatUserOrderType)
                    return;

                _chatUserOrderType = value;
                OnPropertyChanged(nameof(ChatUserOrderType));
            }
        }

        public string AbsolutePathToSenderImage
        {
            get { return _absolutePathToSenderImage; }
            set
            {
                // Both path properties only store the text; no file access or path check happens
                // here.
                if (value == _absolutePathToSenderImage)
                    return;

                _absolutePathToSenderImage = value;
                OnPropertyChanged(nameof(AbsolutePathToSenderImage));
            }
        }

        public string AbsolutePathToSenderAvatar
        {
            get { return _absolutePathToSenderAvatar; }
            set
            {
                if (value == _absolutePathToSenderAvatar)
                    return;

                _absolutePathToSenderAvatar = value;
                OnPropertyChanged(nameof(AbsolutePathToSenderAvatar));
            }
        }

        public string Room
        {
            get { return _room; }
            set
            {
                if (value == _room)
                    return;

                _room = value;
                OnPropertyChanged(nameof(Room));
                // Room feeds both the shortened text and the availability flag, so all three names
                // are announced together.
                OnPropertyChanged(nameof(ChatProfileShortRoom));
                OnPropertyChanged(nameof(IsRoomAvailable));
            }
        }

        public string ChatProfileShortRoom
        {
            get
            {
                // Null becomes empty. Text over 36 chars is cut to 33 plus "... ", so 40 chars
                // gives 37. The email, phone and role short forms below apply the same rule.
                string result = Room ?? "";
                if (result.Length > 36)
                {
                    result = result.Substring(0, 33) + "... ";
                }
                return result;
            }
        }

        public bool IsRoomAvailable
        {
            get
            {
                // True only for text that is neither null nor empty; a value made of spaces still
                // counts as available.
                return !string.IsNullOrEmpty(Room);

            }
        }
        public string Email
        {
            get { return _email; }
            set
            {
                if (value == _email)
                    return;

                _email = value;
                OnPropertyChanged(nameof(Email));
                OnPropertyChanged(nameof(ChatProfileShortEmail));
                OnPropertyChanged(nameof(IsEmailAvailable));
            }
        }

        public string ChatProfileShortEmail
        {
            get
            {
                string result = Email ?? "";
                if (result.Length > 36)
                {
                    result = result.Substring(0, 33) + "... ";
                }
                return result;
            }
        }

        public bool IsEmailAvailable
        {
            get
            {
                return !string.IsNullOrEmpty(Email);

            }
        }
        public string PhoneNumberMobile
        {
            get { return _phoneNumberMobile; }
            set
            {
                if (value == _phoneNumberMobile)
                    return;

                _phoneNumberMobile = value;
                OnPropertyChanged(nameof(PhoneNumberMobile));
                // The mobile number follows the Room pattern: the raw value, its 36-char short
                // form and its availability flag change together.
                OnPropertyChanged(nameof(ChatProfileShortPhoneNumberMobile));
                OnPropertyChanged(nameof(IsPhoneNumberMobileAvailable));
            }
        }

        public string ChatProfileShortPhoneNumberMobile
        {
            get
            {
                string result = PhoneNumberMobile ?? "";
                if (result.Length > 36)
                {
                    result = result.Substring(0, 33) + "... ";
                }
                return result;
            }
        }

        public bool IsPhoneNumberMobileAvailable
        {
            get
            {
                return !string.IsNullOrEmpty(PhoneNumberMobile);

            }
        }

        public string PhoneNumberOffice
        {
            get { return _phoneNumberOffice; }
            set
            {
                if (value == _phoneNumberOffice)
                    return;

                _phoneNumberOffice = value;
                OnPropertyChanged(nameof(PhoneNumberOffice));
                OnPropertyChanged(nameof(ChatProfileShortPhoneNumberOffice));
                OnPropertyChanged(nameof(IsPhoneNumberOfficeAvailable));
            }
        }

        public string ChatProfileShortPhoneNumberOffice
        {
            get
            {
                string result = PhoneNumberOffice ?? "";
                if (result.Length > 36)
                {
                    result = result.Substring(0, 33) + "... ";
                }
                return result;
            }
        }

        public bool IsPhoneNumberOfficeAvailable
        {
            get
            {
                return !string.IsNullOrEmpty(PhoneNumberOffice);                

            }
        }


        public string UserRole
        {
            get { return _userRole; }
            set
            {
                if (value == _userRole)
                    return;

                _userRole = value;
                OnPropertyChanged(nameof(UserRole));
                OnPropertyChanged(nameof(ChatProfileShortUserRole));
                // UserRole drives both its short form and IsUserRoleTitleAvailable, so both are
                // announced here.
                OnPropertyChanged(nameof(IsUserRoleTitleAvailable));
            }
        }

        public string ChatProfileShortUserRole
        {
            get
            {
                string result = UserRole ?? "";
                if (result.Length > 36)
                {
                    result = result.Substring(0, 33) + "... ";
                }
                return result;
            }
        }

        public bool IsUserRoleTitleAvailable
        {
            get
            {
                return !string.IsNullOrEmpty(UserRole);

            }
        }

        public string ScienceTitle
        {
            get { return _scienceTitle; }
            set
            {
                if (value == _scienceTitle)
                    return;

                _scienceTitle = value;
                OnPropertyChanged(nameof(ScienceTitle));
                OnPropertyChanged(nameof(ChatProfileShortScienceTitle));
                // ScienceTitle drives both the 8-char short form and IsScienceTitleAvailable.
                OnPropertyChanged(nameof(IsScienceTitleAvailable));
            }
        }

        public bool IsScienceTitleAvailable
        {
            get
            {
                return !string.IsNullOrEmpty(ScienceTitle);

            }
        }

        public string ChatProfileShortScienceTitle
        {
            get
            {
                string result = ScienceTitle ?? "";
                // Unlike the other profile texts, this keeps the first 8 chars with no ellipsis,
                // so "ABCDEFGHIJ" becomes "ABCDEFGH".
                if (result.Length > 8)
                {
                    result = result.Substring(0, 8) ?? "";                    
                }
                return result;
            }
        }

        public string ChatUserNameToolTip
        {
            get { return _chatUserNameToolTip; }
            set
            {
                if (value == _chatUserNameToolTip)
                    return;

                _chatUserNameToolTip = value;
                // The tooltip is set on its own; changing ChatUserName does not update it.
                OnPropertyChanged(nameof(ChatUserNameToolTip));
            }
        }

        public string ChatUserName
        {
            get { return _chatUserName; }
            set
            {
                if (value == _chatUserName)
                    return;

                _chatUserName = value;
                // Two short forms derive from ChatUserName: ChatShortUserName cuts names over 93
                // chars to 90 plus "... ", and ChatProfileShortUserName cuts names over 36 chars
                // to 33 plus "... ".
                OnPropertyChanged(nameof(ChatUserName));
                OnPropertyChanged(nameof(ChatShortUserName));
                OnPropertyChanged(nameof(ChatProfileShortUserName));
            }
        }

        public SolidColorBrush BackgroundChatBrush
        {
            get { return _backgroundChatBrush; }
            set
            {


                // There is no equality guard, so every assignment is announced, including the same
                // brush.
                _backgroundChatBrush = value;
                OnPropertyChanged(nameof(BackgroundChatBrush));
            }
        }

        public string ChatShortUserName
        {
            get
            {
                string result = ChatUserName ?? "";
                // Example: a 100-char name becomes its first 90 chars plus "... ", 94 chars in
                // total, while names of 93 chars or fewer stay whole.
                if (result.Length > 93)
                {
                    result = result.Substring(0, 90) + "... ";
                }
                return result;
            }
        }

        public string ChatProfileShortUserName
        {
            get
            {
                // Uses the same 36-char rule as the other profile texts; both short names read the
                // same ChatUserName.
                string result = ChatUserName ?? "";
                if (result.Length > 36)
                {
                    result = result.Substring(0, 33) + "... ";
                }
                return result;
            }
        }
        public PresenceType PresenceTypeDay
        {
            get { return _presenceTypeDay; }
            set
            {
                // Announced only when the presence type actually changes.
                if (!(value == _presenceTypeDay))
                {
                    _presenceTypeDay = value;
                    OnPropertyChanged(nameof(PresenceTypeDay));
                   
                }
               
            }
        }

        public bool UpsanceTypeIsNotVisible
        {
            get
            {
                return _upsanceTypeIsNotVisible;
            }
            set
            {
                // There is no equality check, so every assignment is announced.
                _upsanceTypeIsNotVisible = value;
                OnPropertyChanged(nameof(UpsanceTypeIsNotVisible));
            }
        }



        public DateTime LastActiveReceiverDateTime
        {
            get { return _lastActiveReceiverDateTime; }
            set
            {
                // DateTime equality guard, so an identical timestamp raises nothing.
                if (value == _lastActiveReceiverDateTime)
                    return;

                _lastActiveReceiverDateTime = value;
                OnPropertyChanged(nameof(LastActiveReceiverDateTime));
                // The string form is derived, so it is announced alongside the timestamp.
                OnPropertyChanged(nameof(LastActiveReceiverDateTimeString));
            }
        }

        public string LastActiveReceiverDateTimeString
        {
            get
            {
                // Formatted the same way as CreatedDateString: current culture, and
                // DateTime.MinValue when never set.
                return LastActiveReceiverDateTime.ToLongDateString() + " " + LastActiveReceiverDateTime.ToLongTimeString();
            }
        }

        public bool IsChatRoom
        {
            get
            {
                return _isChatRoom;
            }
            set
            {
                // There is no equality guard; IsChatRoom and its inverse IsNotChatRoom are both
                // announced on every assignment.
                _isChatRoom = value;
                OnPropertyChanged(nameof(IsChatRoom));
                OnPropertyChanged(nameof(IsNotChatRoom));

            }
        }

        public bool IsNotChatRoom
        {
            get
            {
                // Always the negation of IsChatRoom.
                return !IsChatRoom;
            }
        }

        /// <summary>
        /// Only code in the same assembly can assign this; it stays 0 until set.
        /// </summary>
        public long ChatRoomID { get; internal set; }
    }
}
