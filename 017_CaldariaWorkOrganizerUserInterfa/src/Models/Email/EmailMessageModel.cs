/*
 * Holds one email's data for WPF binding, inheriting OnPropertyChanged from BaseViewModel. Each
 * setter stores its backing field and then raises PropertyChanged for itself and for the computed
 * properties that read it, so bound views re-read sender, date, recipient and state-button values.
 * Computed getters are worked out again on every read from stored fields and the current clock,
 * and nothing is cached. Two events, one for the background brush and one for the number key, let
 * other code react after the notification. The constructor creates the lists empty, so the
 * recipient summaries can call Count and Select on them straight away.
 */
using GalaSoft.MvvmLight.Command;
using MvvmDialogs;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    /// <summary>
    /// Notifications pass property names as literal strings, so renaming any property means
    /// updating every string that refers to it, including those raised from other setters.
    /// </summary>
    public class EmailMessageModel : BaseViewModel
    {
        private long _id;
        private string _messageID;
        private string _fromAddress;
        private string _subject;
        private string _body;
        private bool _isBodyHtml;
        private bool _emailWasRead;
        private bool _isIncomingEmail;
        private EmailFolderType _emailFolderType;
        private EmailColorType _emailForegroundColorType;
        private NumberCommonKeyType? _numberCommonKey;
        private Guid? _folderGUID;
        private EmailPriorityGetSentType _emailPriorityGetSentType;
        private EmailStateType _emailStateType;
        private EmailPriority _emailPriority;
        private EmailAccount _emailAccount;
        private DateTime _dateSent;
        private string _fromDisplayName;
        private bool _hasAttachments;
        private DateTime _createdDate;
        private SolidColorBrush _backgroundEmailBrush;
        private bool _isItemSelected;
        private int _backgroundEmailBrushItem;
        private bool _isMainEmailInHistory;
        private bool _hasAnyAttachments;
        private EmailFolderModel _currentEmailFolderModel;
        private List<EmailAddress> _toList;
        private List<EmailAddress> _ccList;
        private List<EmailAddress> _bccList;
        private string _ccListString;
        private string _toListString;
        private string _bccListString;
        private bool _isNewEmail;
        /// <summary>
        /// Starts as true, so a new model reports that it was sent only to the user until a caller
        /// sets it otherwise.
        /// </summary>
        private bool _emailWasSentOnlyToMe = true;
        private bool _isReallArchived;

        /// <summary>
        /// Creates every list empty rather than null, because ToListGetString, CcListGetString and
        /// ToTLongText dereference ToList and CcList without checks; assigning null later would
        /// make those getters throw.
        /// </summary>
        public EmailMessageModel()
        {
            TaskRelations = new List<TaskRelationOfEmail>();
            References = new List<string>();
            Attachments = new List<AttachmentEmail>();

            ToList = new List<EmailAddress>();
            CcList = new List<EmailAddress>();
            BccList = new List<EmailAddress>();
        }

        public long ID
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }

        public DateTime CreatedDate
        {
            get
            {
                return _createdDate;
            }

            set
            {
                _createdDate = value;
                OnPropertyChanged("CreatedDate");
            }
        }

        public bool IsMainEmailInHistory
        {
            get
            {
                return _isMainEmailInHistory;
            }

            set
            {
                _isMainEmailInHistory = value;
                OnPropertyChanged("IsMainEmailInHistory");
            }
        }

        public DateTime DateSent
        {
            get
            {
                return _dateSent;
            }

            // The four text formats and the four recency flags all read DateSent, so each is
            // raised here. The flags also read DateTime.Today, which raises nothing itself; they
            // are re-evaluated only when DateSent is set again or PropertyChangedTrigger is
            // called.
            set
            {
                _dateSent = value;
                OnPropertyChanged("DateSent");
                OnPropertyChanged("DateSentText");
                OnPropertyChanged("DateSentTextWithTime");
                OnPropertyChanged("DateSentShortText");
                OnPropertyChanged("DateSentWithTimeText");
                OnPropertyChanged("EmailIsFromToday");
                OnPropertyChanged("EmailIsFromYesterday");
                OnPropertyChanged("EmailFromThisWeek");
                OnPropertyChanged("EmailFromThisMonth");
            }
        }

        public bool EmailIsFromToday
        {
            get
            {
                // Compares calendar dates only, so the time of day on either side does not matter.
                return DateSent.Date == DateTime.Today.Date;
            }
        }

        public bool EmailIsFromYesterday
        {
            get
            {
                // True only for the single day before today; an email from today is not counted as
                // yesterday.
                return DateSent.Date == DateTime.Today.AddDays(-1).Date;
            }
        }

        public bool EmailFromThisWeek
        {
            get
            {
                // Strict greater-than over a rolling seven days: with today the 10th, the bound is
                // the 3rd, so the 4th and later count and the 3rd does not. Today and yesterday
                // also satisfy it, so these flags overlap rather than exclude each other.
                return DateSent.Date > DateTime.Today.AddDays(-7).Date;
            }
        }

        public bool EmailFromThisMonth
        {
            get
            {
                // A rolling 31-day window, not the calendar month: with today 1 February the bound
                // is 1 January, so 2 January onward counts.
                return DateSent.Date > DateTime.Today.AddDays(-31).Date;
            }
        }

        public string DateSentText
        {
            get
            {
                // Long and short date and time strings follow the current thread culture, so the
                // same date can render differently on different machines.
                return DateSent.Date.ToLongDateString();
            }
        }

        public string DateSentTextWithTime
        {
            get
            {
                // Custom pattern with abbreviated day and month names from the current culture, a
                // two-digit day, the year and 24-hour time.
                return DateSent.ToString("ddd, dd MMM yyy HH:mm");
            }
        }

        public string DateSentShortText
        {
            get
            {
                return DateSent.Date.ToShortDateString();
            }
        }

        public string DateSentWithTimeText
        {
            get
            {
                return DateSent.Date.ToLongDateString() + " " + DateSent.ToShortTimeString();
            }
        }

        public string MessageID
        {
            get
            {
                return _messageID;
            }

            set
            {
                _messageID = value;
                OnPropertyChanged("MessageID");
            }
        }

        public string FromAddress
        {
            get
            {
                return _fromAddress;
            }

            set
            {
                _fromAddress = value;
                // Raises the combined sender texts because both concatenate this address with the
                // display name.
                OnPropertyChanged("FromAddress");
                OnPropertyChanged("FromShrortText");
                OnPropertyChanged("FromLongText");
            }
        }

        public string FromDisplayName
        {
            get
            {
                return _fromDisplayName;
            }

            set
            {
                _fromDisplayName = value;
                OnPropertyChanged("FromDisplayName");
                OnPropertyChanged("FromShrortText");
                OnPropertyChanged("FromShrortRightPanelText");
                OnPropertyChanged("FromLongText");
            }
        }

        public string FromLongText
        {
            get
            {
                // A null display name or address concatenates as empty, so the result can start or
                // end with a single space.
                var result = FromDisplayName + " " + FromAddress;
                return result;
            }
        }

        public string FromShrortText
        {
            get
            {
                var result = FromDisplayName + " " + FromAddress;

                // Text longer than 26 characters is cut to its first 23 plus "... ", giving 27; a
                // 30-character sender becomes 23 characters, three dots and a space, while exactly
                // 26 is left whole.
                if (result.Length > 26)
                {
                    result = result.Substring(0, 23) + "... ";
                }

                return result;
            }
        }

        public string FromShrortRightPanelText
        {
            get
            {
                // Treats a null address as empty before measuring it; over 11 characters it is cut
                // to 8 plus "... ", so a 20-character address shows as 12 characters.
                var result = FromAddress ?? "";

                if (result.Length > 11)
                {
                    result = result.Substring(0, 8) + "... ";
                }

                return result;
            }
        }

        public bool IsItemSelected
        {
            get
            {
                return _isItemSelected;
            }

            set
            {
                // Returns early on an unchanged value, so repeated selection of the same item
                // raises no notification.
                if (value == _isItemSelected)
                    return;

                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        /// <summary>
        /// Raised from the BackgroundEmailBrush setter after PropertyChanged, on every set, even
        /// when the new brush equals the old one or is null.
        /// </summary>
        public event EventHandler<SolidColorBrush> OnBackgroundEmailBrushChanged;

        public SolidColorBrush BackgroundEmailBrush
        {
            get
            {
                return _backgroundEmailBrush;
            }

            set
            {
                _backgroundEmailBrush = value;
                OnPropertyChanged("BackgroundEmailBrush");
                OnBackgroundEmailBrushChanged?.Invoke(this, value);
            }
        }

        public string Subject
        {
            get
            {
                return _subject;
            }

            set
            {
                _subject = value;
                OnPropertyChanged("Subject");
                // DescriptionOfEmail embeds the subject, so it is raised alongside Subject.
                OnPropertyChanged("DescriptionOfEmail");
            }
        }

        public string SubjectShrortText
        {
            get
            {
                // Null subject becomes empty; over 18 characters it is cut to 15 plus "... ".
                var result = Subject ?? "";

                if (result.Length > 18)
                {
                    result = result.Substring(0, 15) + "... ";
                }

                return result;
            }
        }

        public string Body
        {
            get
            {
                return _body;
            }

            set
            {
                _body = value;
                OnPropertyChanged("Body");
            }
        }

        public string PathBodyName { get; set; }

        public bool HasAttachments
        {
            get
            {
                return _hasAttachments;
            }

            set
            {
                _hasAttachments = value;
                OnPropertyChanged("HasAttachments");
            }
        }

        public bool HasAnyAttachments
        {
            get
            {
                return _hasAnyAttachments;
            }

            set
            {
                _hasAnyAttachments = value;
                OnPropertyChanged("HasAnyAttachments");
            }
        }

        public string DescriptionOfEmail
        {
            get
            {
                var result = "";


                // Only the Folder type appends the folder model's name after a colon; the
                // null-conditional access means a missing CurrentEmailFolderModel still yields the
                // enum description followed by a bare colon.
                if (EmailFolderType == EmailFolderType.Folder)
                {
                    result = Helper.GetDescriptionFromEnumValue(EmailFolderType, typeof(EmailFolderType));
                    result = result + ":" + CurrentEmailFolderModel?.Name;
                }
                else
                {
                    result = Helper.GetDescriptionFromEnumValue(EmailFolderType, typeof(EmailFolderType));

                }

                // Builds three lines: the ID, the subject and the folder text. For ID 42 and
                // subject Hi the first two lines read "ID:42 " and "Subject:Hi ", each ending with
                // a space before its line break.
                return $"ID:{ID} {Environment.NewLine}" + "Subject:" + Subject + " " + Environment.NewLine + "Folder: " + result;
            }
        }

        public bool IsBodyHtml
        {
            get
            {
                return _isBodyHtml;
            }

            set
            {
                _isBodyHtml = value;
                OnPropertyChanged("IsBodyHtml");
            }
        }

        public bool EmailWasRead
        {
            get
            {
                return _emailWasRead;
            }

            set
            {
                _emailWasRead = value;
                OnPropertyChanged("EmailWasRead");

                // Each of the four visible flags returns false while the email is unread, so they
                // must be re-read when this changes; the active flags depend only on the state and
                // are not raised here.
                OnPropertyChanged("CloseStateVisible");
                OnPropertyChanged("LaterStateVisible");
                OnPropertyChanged("OpenStateVisible");
                OnPropertyChanged("InWorkStateVisible");
            }
        }

        public bool IsIncomingEmail
        {
            get
            {
                return _isIncomingEmail;
            }

            set
            {
                _isIncomingEmail = value;
                OnPropertyChanged("IsIncomingEmail");
            }
        }

        public bool EmailWasSentOnlyToMe
        {
            get
            {
                return _emailWasSentOnlyToMe;
            }

            set
            {
                _emailWasSentOnlyToMe = value;
                OnPropertyChanged("EmailWasSentOnlyToMe");
            }
        }

        public EmailFolderType EmailFolderType
        {
            get
            {
                return _emailFolderType;
            }

            set
            {
                _emailFolderType = value;
                OnPropertyChanged("EmailFolderType");
                // The button flag reads EmailFolderType, and DescriptionOfEmail uses it for the
                // folder line, so both are raised.
                OnPropertyChanged("MoveToMailsButtonVisible");

                OnPropertyChanged("DescriptionOfEmail");
            }
        }

        public EmailFolderModel CurrentEmailFolderModel
        {
            get
            {
                return _currentEmailFolderModel;
            }

            set
            {
                _currentEmailFolderModel = value;
                OnPropertyChanged("CurrentEmailFolderModel");
                OnPropertyChanged("DescriptionOfEmail");
            }
        }

        /// <summary>
        /// False only for the Emails folder type; every other folder type shows the button.
        /// </summary>
        public bool MoveToMailsButtonVisible
        {
            get
            {
                if (EmailFolderType == EmailFolderType.Emails)
                {
                    return false;
                }

                return true;
            }
        }

        public EmailColorType EmailForegroundColorType
        {
            get
            {
                return _emailForegroundColorType;
            }

            set
            {
                _emailForegroundColorType = value;
                OnPropertyChanged("EmailForegroundColorType");
            }
        }

        /// <summary>
        /// Raised from the NumberCommonKey setter, with the new nullable value, after both property
        /// notifications.
        /// </summary>
        public event EventHandler<NumberCommonKeyType?> OnNumberCommonKeyChanged;

        public NumberCommonKeyType? NumberCommonKey
        {
            get
            {
                return _numberCommonKey;
            }

            // Null clears the key and makes IsNumberCommonKeyAvailable false. Listeners get the
            // nullable value after PropertyChanged has been raised.
            set
            {
                _numberCommonKey = value;
                OnPropertyChanged("NumberCommonKey");
                OnPropertyChanged("IsNumberCommonKeyAvailable");
                OnNumberCommonKeyChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Derived from the nullable key, so it flips whenever the key is cleared or assigned.
        /// </summary>
        public bool IsNumberCommonKeyAvailable
        {
            get
            {
                return NumberCommonKey.HasValue;
            }
        }

        public Guid? FolderGUID
        {
            get
            {
                return _folderGUID;
            }

            set
            {
                _folderGUID = value;
                OnPropertyChanged("FolderGUID");
            }
        }

        public EmailPriorityGetSentType EmailPriorityGetSentType
        {
            get { return _emailPriorityGetSentType; }
            set
            {
                _emailPriorityGetSentType = value;
                OnPropertyChanged("EmailPriorityGetSentType");
            }
        }

        public EmailStateType EmailStateType
        {
            get
            {
                return _emailStateType;
            }

            set
            {
                _emailStateType = value;
                OnPropertyChanged("EmailStateType");

                // All eight state flags read EmailStateType, so each is raised whenever the state
                // changes.
                OnPropertyChanged("CloseStateVisible");
                OnPropertyChanged("CloseStateActive");
                OnPropertyChanged("LaterStateVisible");
                OnPropertyChanged("LaterStateActive");
                OnPropertyChanged("OpenStateActive");
                OnPropertyChanged("OpenStateVisible");
                OnPropertyChanged("InWorkStateVisible");
                OnPropertyChanged("InWorkStateActive");
            }
        }

        /// <summary>
        /// Each visible flag hides its button until the email has been read, then shows it when the
        /// state is one of the four other listed values. The button for the current state is
        /// therefore hidden, and any state value not listed hides it as well.
        /// </summary>
        public bool OpenStateVisible
        {
            get
            {
                if (EmailWasRead == false)
                {
                    return false;
                }

                // For a read email in Later state, the Open, InWork and Close buttons are visible,
                // Later is hidden, and LaterStateActive is true.
                if (EmailStateType == EmailStateType.InWork || EmailStateType == EmailStateType.Later ||
                    EmailStateType == EmailStateType.Closed || EmailStateType == EmailStateType.None)
                {
                    return true;
                }

                return false;
            }
        }

        public bool OpenStateActive
        {
            get
            {
                // The active flags mark the current state alone and ignore EmailWasRead.
                return EmailStateType == EmailStateType.Open;
            }
        }

        public bool InWorkStateVisible
        {
            get
            {
                if (EmailWasRead == false)
                {
                    return false;
                }

                // Same pattern as the Open button, with InWork excluded instead.
                if (EmailStateType == EmailStateType.Open || EmailStateType == EmailStateType.Later ||
                    EmailStateType == EmailStateType.Closed || EmailStateType == EmailStateType.None)
                {
                    return true;
                }

                return false;
            }
        }

        public bool InWorkStateActive
        {
            get
            {
                return EmailStateType == EmailStateType.InWork;
            }
        }

        public bool LaterStateVisible
        {
            get
            {
                if (EmailWasRead == false)
                {
                    return false;
                }

                // Same pattern, with Later excluded.
                if (EmailStateType == EmailStateType.Open || EmailStateType == EmailStateType.InWork || EmailStateType == EmailStateType.Closed ||
                    EmailStateType == EmailStateType.None)
                {
                    return true;
                }

                return false;
            }
        }

        public bool LaterStateActive
        {
            get
            {
                return EmailStateType == EmailStateType.Later;
            }
        }

        public bool CloseStateVisible
        {
            get
            {
                if (EmailWasRead == false)
                {
                    return false;
                }

                // Same pattern, with Closed excluded.
                if (EmailStateType == EmailStateType.Open || EmailStateType == EmailStateType.InWork || EmailStateType == EmailStateType.Later ||
                    EmailStateType == EmailStateType.None)
                {
                    return true;
                }

                return false;
            }
        }

        public bool CloseStateActive
        {
            get
            {
                return EmailStateType == EmailStateType.Closed;
            }
        }

        public EmailPriority EmailPriority
        {
            get
            {
                return _emailPriority;
            }

            set
            {
                _emailPriority = value;
                OnPropertyChanged("EmailPriority");
            }
        }

        /// <summary>
        /// Lets outside code raise a notification by name for derived values whose inputs change
        /// without a setter here, such as after lists are changed in place. A misspelled name
        /// raises silently with no effect.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public EmailAccount EmailAccount
        {
            get
            {
                return _emailAccount;
            }

            set
            {
                _emailAccount = value;
                OnPropertyChanged("EmailAccount");
            }
        }

        /// <summary>
        /// References and TaskRelations are plain auto-properties, so replacing them or changing
        /// their contents raises no notification.
        /// </summary>
        public List<string> References { get; set; }

        public List<TaskRelationOfEmail> TaskRelations { get; set; }

        public List<EmailAddress> ToList
        {
            get
            {
                return _toList;
            }

            // Adding to or removing from the existing list raises nothing; only assigning a new
            // list raises these names. ToListString is a separately stored value and is not
            // rebuilt from the list, so raising it only makes bindings re-read its current
            // content.
            set
            {
                _toList = value;
                OnPropertyChanged("ToList");
                OnPropertyChanged("ToListString");
                OnPropertyChanged("ToListGetString");
            }
        }


        public string ToListGetString
        {
            get
            {
                // Joins each address's Email with commas and no spaces, and an empty list gives an
                // empty string.
                return string.Join(",", ToList.Select(x => x.Email).ToArray());
            }
        }

        public string ToListString
        {
            get
            {
                return _toListString;
            }

            // Stores without raising PropertyChanged; bindings see a new value only when the
            // matching list setter or PropertyChangedTrigger raises this name.
            set
            {
                _toListString = value;
            }
        }

        public List<EmailAddress> CcList
        {
            get
            {
                return _ccList;
            }

            set
            {
                // As with ToList, the stored CcListString is raised but not recomputed from the
                // new list.
                _ccList = value;
                OnPropertyChanged("CcList");
                OnPropertyChanged("CcListString");
                OnPropertyChanged("CcListGetString");
            }
        }
        public string CcListGetString
        {
            get
            {
                return string.Join(",", CcList.Select(x => x.Email).ToArray());
            }
        }

        public string CcListString
        {
            get
            {
                return _ccListString;
            }

            set
            {
                _ccListString = value;
            }
        }

        public List<EmailAddress> BccList
        {
            get
            {
                return _bccList;
            }

            set
            {
                // BCC has no joined-address getter, so only the list and its stored string are
                // raised.
                _bccList = value;
                OnPropertyChanged("BccList");
                OnPropertyChanged("BccListString");
            }
        }

        public string BccListString
        {
            get
            {
                return _bccListString;
            }

            set
            {
                _bccListString = value;
            }
        }

        /// <summary>
        /// Combines the To and CC recipients for display; BCC is never included, and no setter
        /// raises this or the two properties built on it.
        /// </summary>
        public string ToTLongText
        {
            get
            {
                var result = "";
                // The "to:" part appears only with more than one To recipient, so a single direct
                // recipient is left out. With one To address and CC "c@x", the result is " cc:c@x"
                // with a leading space.
                if (ToList.Count > 1)
                {
                    result = "to:" + ToListGetString;
                }

                if (CcList.Count > 0)
                {
                    result = result + " cc:" + CcListGetString;
                }

                return result ?? "";
            }
        }

        public string ToShortText
        {
            get
            {
                var result = ToTLongText ?? "";

                // Over 444 characters the text is cut to 441 plus "... "; the Trim afterwards
                // strips that trailing space and any leading space, so the result is at most 444
                // characters.
                if (result.Length > 444)
                {
                    result = result.Substring(0, 441) + "... ";
                }

                return result.Trim();
            }
        }

        public bool ToCccTextIsVisible
        {
            get
            {
                // True when there are at least two To recipients or any CC recipient, because only
                // then does ToShortText have content.
                return !string.IsNullOrEmpty(ToShortText);
            }
        }

        /// <summary>
        /// The internal setter means only code in the same assembly can replace the list; others
        /// can still change its contents.
        /// </summary>
        public List<AttachmentEmail> Attachments { get; internal set; }

        public string AbsolutePathToEmailBodyDocumentViewer { get; internal set; }

        public bool IsNewEmail
        {
            get
            {
                return _isNewEmail;
            }

            set
            {
                _isNewEmail = value;
                OnPropertyChanged("IsNewEmail");
                // IsResponseEmail is simply the negation of this flag, so it is raised alongside
                // it.
                OnPropertyChanged("IsResponseEmail");
            }
        }

        public bool IsResponseEmail
        {
            get
            {
                return !IsNewEmail;
            }
        }

        public bool IsReallArchived
        {
            get
            {
                return _isReallArchived;
            }

            set
            {
                _isReallArchived = value;
                OnPropertyChanged("IsReallArchived");
            }
        }
    }
}
