/*
 * A bindable model of one calendar meeting: it holds the meeting's times, subject, organizer,
 * guests, recipient strings and display state, and derives the texts and true/false flags the
 * calendar views show. Each setter raises OnPropertyChanged for its own property and for the
 * computed properties built from it, so a new derived property must be added to the setter of
 * every input it reads. Setting From also rewrites To to one hour later, rounded down to a
 * 5-minute step, and the To setter keeps an end that is not before the start on the start's date.
 * From, To and the To, Cc and Bcc list strings raise
 * OnGuestsOrEmailsOrFromOrToOrLocalisationChanged. From, To, Cc and Bcc also set per-source change
 * flags when that event has a handler, and ResetChangesFromProperties clears those flags.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
    public class MeetingModel : BaseViewModel
    {
        private long _id;

        /// <summary>
        /// Creates empty lists for TaskRelations, References and Attachments, so callers can add
        /// items without null checks. Guests and BelongsToUsers start null, which is why
        /// MeetingWasSentOnlyToMe reads Guests through null-conditional operators.
        /// </summary>
        public MeetingModel()
        {
            TaskRelations = new List<TaskRelationOfMeeting>();
            References = new List<string>();
            Attachments = new List<AttachmentMeeting>();
        }

        /// <summary>
        /// Also raises MeetingIDText, which returns this same number, so bindings on either
        /// property refresh together.
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value;
                OnPropertyChanged(nameof(ID));
                OnPropertyChanged(nameof(MeetingIDText));
            }
        }

        /// <summary>
        /// Exposes the instance itself as a property, so a binding path can reach the whole meeting
        /// object.
        /// </summary>
        public object Myself { get { return this; }}

        private PresenceType _presenceTypeDay;
        /// <summary>
        /// Raises a notification only when the value actually differs, so assigning the current
        /// value again is silent.
        /// </summary>
        public PresenceType PresenceTypeDay { get { return _presenceTypeDay; }
            set {
                if (value != _presenceTypeDay)
                {
                    _presenceTypeDay = value;
                    OnPropertyChanged(nameof(PresenceTypeDay));
                }
            }
        }

        

        private MeetingSourceType _meetingSourceType;
        /// <summary>
        /// Raises a notification only on a real change, and also raises
        /// ReturnButtonCalendarViewOrPlaningViewIsActive, which is computed from this value.
        /// </summary>
        public MeetingSourceType MeetingSourceType
        {
            get { return _meetingSourceType; }
            set {
                if (value != _meetingSourceType)
                {
                    _meetingSourceType = value;
                    OnPropertyChanged(nameof(MeetingSourceType));
                    OnPropertyChanged(nameof(ReturnButtonCalendarViewOrPlaningViewIsActive));
                }
            }
        }

        /// <summary>
        /// True only for the two calendar sources. Any other MeetingSourceType value gives false.
        /// </summary>
        public bool ReturnButtonCalendarViewOrPlaningViewIsActive { get { return this.MeetingSourceType == MeetingSourceType.ComesFromCalendar || this.MeetingSourceType == MeetingSourceType.ComesFromCalendarPLanning; } }

        public long MeetingIDText
        {
            get
            {
                return this.ID;
            }
        }


        /// <summary>
        /// Built again on every read from the times, the duration, the subject, the organizer's
        /// names, the Bcc string (labelled as location), the business-travel flag and the
        /// description. The organizer's names are read without a null check, so Organizer must be
        /// set before this is read. Description arrives with "&lt;br&gt;" in place of line breaks.
        /// The From, To, Subject, Description and Organizer setters raise this property again.
        /// </summary>
        public string ToolTipCalendarString
        {
            get
            {
                return "TIME:" + FromShortText + "-" + ToShortTimeText + " " + DurationText + " " + System.Environment.NewLine + "SUBJECT:" + Subject + " " + System.Environment.NewLine + "ORGANISER: " + Organizer.LastName + " " + Organizer.FirstName + " " + System.Environment.NewLine + "LOCALISATION: " + BccListString + " BUSINESS TRAVEL:" + IsBusinessTravel.ToString() + " " + System.Environment.NewLine + "DESCRIPTION:" + System.Environment.NewLine+ " " + Description;
            }
        }




        private RepeatMeetingType? _repeatMeetingType;
        public RepeatMeetingType? RepeatMeetingType
        {
            get { return _repeatMeetingType; }
            set { _repeatMeetingType = value;
                OnPropertyChanged(nameof(RepeatMeetingType));
            }
        }

        /// <summary>
        /// Raises the texts and date-group flags that read CreatedDate, along with a few that read
        /// From and To.
        /// </summary>
        private DateTime _createdDate;
        public DateTime CreatedDate {
            get { return _createdDate; }
            set {
                _createdDate = value;
                OnPropertyChanged(nameof(CreatedDate));
                OnPropertyChanged(nameof(CreatedDateText));
                OnPropertyChanged(nameof(MeetingTimeDateText));
                OnPropertyChanged(nameof(EmailIsFromTomorrow));
                OnPropertyChanged(nameof(EmailIsFromYesterday));
                OnPropertyChanged(nameof(EmailFromThisWeek));
                OnPropertyChanged(nameof(EmailFromThisMonth));

            }
        }

        /// <summary>
        /// Joins start, end and the creation date using the current culture's long date and time
        /// formats.
        /// </summary>
        public string CreatedDateText
        {
            get { var a = "From " + FromShortText + " to " + ToShortTimeText + " Created Date: " + CreatedDate.Date.ToLongDateString() + "  " + CreatedDate.Date.ToLongTimeString(); return a; }
        }

        /// <summary>
        /// A leading space, then "start : end", for example " 9:05 : 10:05".
        /// </summary>
        public string MeetingTimeDateText
        {
            get { var a = " " + FromShortText + " : " + ToShortTimeText; return a; }
        }

        /// <summary>
        /// Both backing fields start from DateTime.Now and are assigned directly, without the
        /// setters. No 5-minute rounding and no change events happen until From or To is set. A
        /// fresh model therefore spans just over one minute, and DurationText reads "(1m)".
        /// </summary>
        private DateTime _from = DateTime.Now;
        /// <summary>
        /// Stores the raw start with no rounding. It then proposes an end one hour later on the
        /// same date, rounded down to a 5-minute step, and writes it through To, so every change to
        /// From also reshapes To. Example: From 09:07 gives hour 10 and minute 7, rounded to 5, so
        /// To becomes 10:05.
        /// </summary>
        public DateTime From
        {
            get
            {
                return _from;
            }
            set
            {
                // _from must be stored before To is assigned, because the To setter compares
                // against From's date and builds its result on that date.
                _from = value;
                int minute = value.Minute;
                int hour = 0;
                hour = value.Hour + 1;
                // An hour value of 24 cannot go into a DateTime. A start in the 23:00 hour
                // therefore gets the day's last slot instead: 23:20 gives an end of 23:55.
                if (hour >= 24)
                {
                    hour = 23;
                    minute = 55;
                }
                //korigovat aby sedel v krocich po 5min
                if (minute % 5 != 0)
                {
                    // The remainder is subtracted, so minutes are rounded down: 10:37 becomes
                    // 10:35, never 10:40.
                    int number = minute % 5;
                    minute -= number;
                }
                // These notifications fire before To is reassigned, so a listener reading
                // DurationText or ToolTipCalendarString at this point still sees the old end. The
                // To setter raises both again once the end is updated.
                OnPropertyChanged(nameof(From));
                OnPropertyChanged(nameof(FromShortText));
                OnPropertyChanged(nameof(DurationText));
                OnPropertyChanged(nameof(ToolTipCalendarString));
                To = new DateTime(value.Year, value.Month, value.Day, hour, minute, 0);
                // The event carries the raw start value. The From change flag is set only when a
                // handler is attached, so without subscribers EmailsFromToLocalisationChanged
                // stays false.
                if (OnGuestsOrEmailsOrFromOrToOrLocalisationChanged != null)
                {
                    OnGuestsOrEmailsOrFromOrToOrLocalisationChanged(this, new MeetingEventConfiguration(value, MeetingEventValueType.FromValue));
                    EmailsFromToLocalisationChangedFrom = true;
                }
                OnPropertyChanged(nameof(MeetingStartsToday));
                OnPropertyChanged(nameof(EmailIsFromTomorrow));
                OnPropertyChanged(nameof(MeetingReminderIsActiveColorOrange));
                OnPropertyChanged(nameof(MeetingIsNowActiveColorLightGreen));
                OnPropertyChanged(nameof(MeetingIsInFeautureColorGreen));
                // The start hour minus two. A 10:xx start gives 8, and starts at 00:xx or 01:xx
                // give -2 or -1.
                this.StartHourShift = value.Hour - 2;
                OnPropertyChanged(nameof(DurationIsBiggerThanZero));

            }
        }

        private int _startHourShift;
        public int StartHourShift
        {
            get { return _startHourShift; }
            set { _startHourShift = value;
                OnPropertyChanged(nameof(StartHourShift));
            }
        }

        /// <summary>
        /// The four time-state flags compare against DateTime.Now each time they are read. They are
        /// raised only from the From, To and ReminderInMinutes setters or through
        /// PropertyChangedTrigger, so a view sees them follow the clock only when a caller raises
        /// them again.
        /// </summary>
        public bool MeetingIsInPastColorGray { get { return DateTime.Now > this.To; } }

        /// <summary>
        /// True from ReminderInMinutes before From up to, but not including, From. With a 15-minute
        /// reminder and a 10:00 start it is true from 9:45 until just before 10:00. With a reminder
        /// of 0 the window is empty and the flag is always false.
        /// </summary>
        public bool MeetingReminderIsActiveColorOrange { get { return DateTime.Now >= this.From.AddMinutes((-this.ReminderInMinutes)) && DateTime.Now < this.From; } }

        /// <summary>
        /// Both ends are inclusive, so at exactly To this flag is still true, while
        /// MeetingIsInPastColorGray becomes true only after To has passed.
        /// </summary>
        public bool MeetingIsNowActiveColorLightGreen { get { return DateTime.Now >= this.From && DateTime.Now <= this.To; } }

        public bool MeetingIsInFeautureColorGreen { get { return DateTime.Now < this.From; } }

        /// <summary>
        /// Hour without padding, minutes with a leading zero below 10: 9:05, 14:30.
        /// </summary>
        public string FromShortText
        {
            get
            {
                string second = "";
                if (From.Minute < 10)
                {
                    second = "0";
                }
                var a = string.Format("{0}:{1}{2}", From.Hour, second, From.Minute);
                if (a.Length > 28)
                {
                    a = a.Substring(0, 25);
                }
                return a;
            }
        }

        private DateTime _to = DateTime.Now.AddMinutes(1);
        /// <summary>
        /// Normalizes the end in a fixed order. It pins late times to 23:55, forces 23:55 when the
        /// end falls on a later date than From, rounds minutes down to a multiple of 5, and finally
        /// rebuilds the value on a chosen date with seconds dropped.
        /// </summary>
        public DateTime To
        {
            get { return _to; }
            set {
                int minute = value.Minute;
                int hour = value.Hour;
                // Any end from 23:55 to 23:59 is pinned to 23:55, the last 5-minute slot of the
                // day.
                if (hour == 23 && minute >= 55)
                {
                    hour = 23;
                    minute = 55;
                }
                // This compares the date of the new end with the start's date. When the new end
                // lies on a later date, it is forced to
                // 23:55.
                if (value.Date > From.Date)
                {
                    // Example: with From at 22:00 on the 10th, setting To to 01:30 on the 11th
                    // stores 23:55 on the 10th.
                    hour = 23;
                    minute = 55;
                }
                //korigovat aby sedel v krocich po 5min
                if (minute % 5 != 0)
                {
                    // The same rounding down as in From: 10:32 becomes 10:30.
                    int number = minute % 5;
                    minute -= number;
                }

                // An end before the start keeps its own date; any other end takes From's date.
                // Example: with From 10:00, setting To to 09:12 on the same day stores 09:10.
                // DurationText then shows "()" and DurationIsBiggerThanZero is false.
                if (value < From)
                {
                    _to = new DateTime(value.Year, value.Month, value.Day, hour, minute, 0);
                }
                else
                {
                    _to = new DateTime(From.Year, From.Month, From.Day, hour, minute, 0);
                }
                OnPropertyChanged(nameof(To));
                OnPropertyChanged(nameof(ToShortTimeText));
                OnPropertyChanged(nameof(ToShortDateText));
                OnPropertyChanged(nameof(DurationText));
                OnPropertyChanged(nameof(ToShortDateWithDAyNameText));
                OnPropertyChanged(nameof(MeetingIsInPastColorGray));
                OnPropertyChanged(nameof(MeetingReminderIsActiveColorOrange));
                OnPropertyChanged(nameof(MeetingIsNowActiveColorLightGreen));
                OnPropertyChanged(nameof(MeetingIsInFeautureColorGreen));
                OnPropertyChanged(nameof(ToolTipCalendarString));
                // The event carries the value as passed in, before rounding, while _to holds the
                // rounded time, so a subscriber that needs the stored end should read To. As with
                // From, the To change flag is set only when a subscriber is attached.
                if (OnGuestsOrEmailsOrFromOrToOrLocalisationChanged != null)
                {
                    OnGuestsOrEmailsOrFromOrToOrLocalisationChanged(this, new MeetingEventConfiguration(value, MeetingEventValueType.ToValue));
                    EmailsFromToLocalisationChangedTo = true;
                }
                OnPropertyChanged(nameof(StartHourShift));
                OnPropertyChanged(nameof(DurationIsBiggerThanZero));
            }
        }
        /// <summary>
        /// Raises the shared change event with a null value and the RefreshOnly type, so
        /// subscribers can recompute without any property having changed. It sets none of the
        /// change flags.
        /// </summary>
        public void CallOnGuestsOrEmailsOrFromOrToOrLocalisationChanged()
        {
            if (OnGuestsOrEmailsOrFromOrToOrLocalisationChanged != null)
            {
                OnGuestsOrEmailsOrFromOrToOrLocalisationChanged(this, new MeetingEventConfiguration(null, MeetingEventValueType.RefreshOnly));
            }
        }
        /// <summary>
        /// The same hour and padded-minute format as FromShortText, applied to the end.
        /// </summary>
        public string ToShortTimeText
        {
            get
            {
                string second = "";
                if (To.Minute < 10)
                {
                    second = "0";
                }
                var a = string.Format("{0}:{1}{2}", To.Hour, second, To.Minute);
                if (a.Length > 28)
                {
                    a = a.Substring(0, 25);
                }
                return a;
            }
        }

        /// <summary>
        /// Uses the "d MMM yyyy" pattern, so the abbreviated month name follows the current
        /// culture.
        /// </summary>
        public string ToShortDateText
        {
            get
            {
                var shortDate = To.Date.ToString("d MMM yyyy");
                if (shortDate.Length > 28)
                {
                    shortDate = shortDate.Substring(0, 25);
                }
                return shortDate;
            }
        }

        /// <summary>
        /// Full weekday name, day, full month name and year, in the current culture.
        /// </summary>
        public string ToShortDateWithDAyNameText
        {
            get
            {
                return To.Date.ToString("dddd d MMMM yyyy");
            }
        }

        /// <summary>
        /// The cast to int applies to TotalMinutes before the division, so fractions of a minute
        /// are dropped and integer division splits the rest. 90 minutes gives "(1h30m)", 60 gives
        /// "(1h)" and 5 gives "(5m)". A zero or negative span leaves both parts empty and returns
        /// "()".
        /// </summary>
        public string DurationText
        {
            get
            {
                var span = To - From;
                var hours = (int)span.TotalMinutes / 60;
                
                int minutes = (int)span.TotalMinutes % 60;
                var hoursText = (hours > 0) ? string.Format("{0}h", hours) : "";
                var minutesText = (minutes > 0) ? string.Format("{0}m", minutes) : "";
                return "(" + hoursText + minutesText + ")";
            }
        }

        /// <summary>
        /// Uses the same split as DurationText. It is true exactly when DurationText is not "()",
        /// that is, when the end is at least one whole minute after the start.
        /// </summary>
        public bool DurationIsBiggerThanZero
        {
            get
            {
                var span = To - From;
                var hours = (int)span.TotalMinutes / 60;

                int minutes = (int)span.TotalMinutes % 60;

                return hours > 0 || minutes > 0;
            }
        }


        private int _positionMeetingBlockMarginShift;
        /// <summary>
        /// Also raises MarginBlockMeeting, which derives a top margin from this shift, and
        /// MarginBlockMeetingValue, which is stored separately and is not changed here.
        /// </summary>
        public int PositionMeetingBlockMarginShift
        {
            get { return _positionMeetingBlockMarginShift; }
            set { _positionMeetingBlockMarginShift = value;
                OnPropertyChanged(nameof(PositionMeetingBlockMarginShift));
                OnPropertyChanged(nameof(MarginBlockMeeting));
                OnPropertyChanged(nameof(MarginBlockMeetingValue));
            }
        }

        /// <summary>
        /// Only the top edge carries the shift; left, right and bottom stay zero.
        /// </summary>
        public System.Windows.Thickness MarginBlockMeeting { get { return new System.Windows.Thickness(0, PositionMeetingBlockMarginShift, 0, 0); } }

        private System.Windows.Thickness _marginBlockMeetingValue;
        public System.Windows.Thickness MarginBlockMeetingValue
        {
            get { return _marginBlockMeetingValue; }
            set { _marginBlockMeetingValue = value;
                OnPropertyChanged(nameof(MarginBlockMeetingValue));
            }
        }

        private bool _refresh;
        public bool Refresh
        {
            get { return _refresh; }
            set { _refresh = value;
                OnPropertyChanged(nameof(Refresh));
            }
        }


        private double _meetingBlockHeight;
        public double MeetingBlockHeight
        {
            get { return _meetingBlockHeight; }
            set { _meetingBlockHeight = value;
                OnPropertyChanged(nameof(MeetingBlockHeight));
            }
        }


        private double _meetingBlockWidth;
        public double MeetingBlockWidth
        {
            get { return _meetingBlockWidth; }
            set { _meetingBlockWidth = value;
                OnPropertyChanged(nameof(MeetingBlockWidth));
            }
        }




        private DateTime _updatedDate;


        public DateTime UpdatedDate
        {
            get { return _updatedDate; }
            set { _updatedDate = value;
                OnPropertyChanged(nameof(UpdatedDate));
            }
        }

        private string _subject;
        /// <summary>
        /// Raises the tooltips and shortened forms that embed the subject.
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set { _subject = value;
                OnPropertyChanged(nameof(Subject));
                OnPropertyChanged(nameof(DescriptionOfEmail));
                OnPropertyChanged(nameof(SubjectShrortTextRightPanel));
                OnPropertyChanged(nameof(DescriptionOfMeetingToolTip));
                OnPropertyChanged(nameof(ToolTipCalendarString));
                OnPropertyChanged(nameof(SubjectShrortText));
                OnPropertyChanged(nameof(SubjectShrortTextRightPanel));
            }
        }

        /// <summary>
        /// Subjects over 18 characters become their first 15 characters plus "... ", so a
        /// 20-character subject shows as 19 characters. A null subject is treated as empty.
        /// </summary>
        public string SubjectShrortText
        {
            get
            {
                var subject = this.Subject ?? "";
                if (subject.Length > 18)
                {
                    subject = subject.Substring(0, 15) + "... ";
                }
                return subject;
            }
        }

        /// <summary>
        /// The same rule with limits 36 and 33: a 40-character subject becomes its first 33
        /// characters plus "... ".
        /// </summary>
        public string SubjectShrortMailPartText
        {
            get
            {
                var subject = this.Subject ?? "";
                if (subject.Length > 36)
                {
                    subject = subject.Substring(0, 33) + "... ";
                }
                return subject;
            }
        }

        /// <summary>
        /// Cuts only above 58 characters, down to 45 plus "... ". A subject of 46 to 58 characters
        /// is shown whole.
        /// </summary>
        public string SubjectShrortTextRightPanel
        {
            get
            {
                var subject = this.Subject ?? "";
                if (subject.Length > 58)
                {
                    subject = subject.Substring(0, 45) + "... ";
                }
                return subject;
            }
        }

        /// <summary>
        /// Three lines: ID, the organizer's full text, and the subject.
        /// </summary>
        public string DescriptionOfMeetingToolTip
        {
            get
            {
                return $"ID:{ID} {Environment.NewLine}" + "Organizer:" + this.OrganizerNameText + " " + Environment.NewLine + "Subject:" + this.Subject + " " + Environment.NewLine + "";
            }
        }

        /// <summary>
        /// Body are stored there like string formated using HTML tags.
        /// </summary>
        private string _description;
        /// <summary>
        /// The text is stored as given. Each read replaces system line breaks with "&lt;br&gt;", so
        /// the setter takes plain breaks and the getter returns HTML-style ones. A null description
        /// reads as null.
        /// </summary>
        public string Description
        {
            get { return _description?.Replace(Environment.NewLine ?? "", "<br>"); }
            set { _description = value;
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(ToolTipCalendarString));
            }
        }

        public event EventHandler<string> OnAnswerToOrganizatorChanged;

        private string _answerToOrganizator;

        /// <summary>
        /// Stores the answer and notifies first, then passes the new text to
        /// OnAnswerToOrganizatorChanged. This runs on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public string AnswerToOrganizator
        {
            get { return _answerToOrganizator; }
            set { _answerToOrganizator = value;
                OnPropertyChanged(nameof(AnswerToOrganizator));
                if (OnAnswerToOrganizatorChanged != null)
                {
                    OnAnswerToOrganizatorChanged.Invoke(this, value);
                }
            }
        }


        private string _toEmails;
        public string ToEmails
        {
            get { return _toEmails; }

            set
            { _toEmails = value;
                OnPropertyChanged(nameof(ToEmails));
            }
        }

        private string _roomOrLocation;
        public string RoomOrLocation
        {
            get { return _roomOrLocation; }
            set { _roomOrLocation = value;
                OnPropertyChanged(nameof(RoomOrLocation));
            }
        }

        private MeetingMessageType _messageType;
        /// <summary>
        /// MessageType feeds MeetingIsRejectedOrMeetingWasDeleted and re-raises the decision flags.
        /// MeetingMessageType further down has the same enum type but no derived properties.
        /// </summary>
        public MeetingMessageType MessageType
        {
            get { return _messageType; }
            set { _messageType = value;
                OnPropertyChanged(nameof(MessageType));
                OnPropertyChanged(nameof(MeetingIsRejectedOrMeetingWasDeleted));
                OnPropertyChanged(nameof(MeetingIsInProgress));
                OnPropertyChanged(nameof(MeetingIsAccepted));
            }
        }

        private MeetingPriority _meetingPriority;
        public MeetingPriority MeetingPriority
        {
            get { return _meetingPriority; }
            set { _meetingPriority = value;
                OnPropertyChanged(nameof(MeetingPriority));
            }
        }




        /// <summary>
        /// Defined if this meeting ha some attacjments
        /// </summary>
        private bool _hasAttachments;
        /// <summary>
        /// Also raises MettingAttachmentsIsVisible, which needs both this flag and
        /// MeetingRelationsExpanderIsVisible.
        /// </summary>
        public bool HasAttachments
        {
            get { return _hasAttachments; }
            set { _hasAttachments = value;
                OnPropertyChanged(nameof(HasAttachments));
                OnPropertyChanged(nameof(MettingAttachmentsIsVisible));
            }
        }

        private bool _isProjectModuleEnabled;
        public bool IsProjectModuleEnabled
        {
            get { return _isProjectModuleEnabled; }
            set { _isProjectModuleEnabled = value;
                OnPropertyChanged(nameof(IsProjectModuleEnabled));
                OnPropertyChanged(nameof(MeetingRelationsExpanderIsVisibleAndProjectModuleEnabled));
            }
        }

        /// <summary>
        /// True only when the relations expander is visible and the project module is enabled. The
        /// setters of both inputs raise this flag.
        /// </summary>
        public bool MeetingRelationsExpanderIsVisibleAndProjectModuleEnabled
        {
            get
            {
                return this.MeetingRelationsExpanderIsVisible && this.IsProjectModuleEnabled;
            }
        }

        private bool _meetingRelationsExpanderIsVisible;

        /// <summary>
        /// Feeds both combined visibility flags, so its setter raises each of them.
        /// </summary>
        public bool MeetingRelationsExpanderIsVisible
        {
            get { return _meetingRelationsExpanderIsVisible; }
            set { _meetingRelationsExpanderIsVisible = value;
                OnPropertyChanged(nameof(MeetingRelationsExpanderIsVisible));
                OnPropertyChanged(nameof(MettingAttachmentsIsVisible));
                OnPropertyChanged(nameof(MeetingRelationsExpanderIsVisibleAndProjectModuleEnabled));
            }
        }

        public bool MettingAttachmentsIsVisible
        {
            get
            {
                return this.HasAttachments && this.MeetingRelationsExpanderIsVisible;
            }
        }



        private MeetingMessageType _meetingMessageType;
        /// <summary>
        /// Type of message which represent a base design of message
        /// </summary>
        public MeetingMessageType MeetingMessageType
        {
            get { return _meetingMessageType; }
            set { _meetingMessageType = value;
                OnPropertyChanged(nameof(MeetingMessageType));
            }
        }


        /// <summary>
        /// Meeting shoud be visible for guests of only, or should be visible for everyone who has access
        /// </summary>
        private bool _private;
        public bool Private { get { return _private; } set { _private = value;
                OnPropertyChanged(nameof(Private));
                OnPropertyChanged(nameof(IsPrivateTextToolTip));
            } }

        /// <summary>
        /// Picks one of two fixed tooltip texts from Private. The Private setter raises it.
        /// </summary>
        public string IsPrivateTextToolTip
        {
            get
            {
                if (Private)
                    return "Private meeting only you or guests can see the meeting";
                else
                    return "Public meeting all granted guests can see the meeting";
            }
        }

        private bool _addNewMeeting;
        public bool AddNewMeeting { get { return _addNewMeeting; } set { _addNewMeeting = value;
                OnPropertyChanged(nameof(AddNewMeeting));
            } }

        /// <summary>
        /// This meeting is remote(Skype) meeting
        /// </summary>
        private bool _isRemoteMeeting;
        public bool IsRemoteMeeting
        {
            get { return _isRemoteMeeting; }
            set { _isRemoteMeeting = value;
                OnPropertyChanged(nameof(IsRemoteMeeting));
            }
        }

        /// <summary>
        /// This meeting take place in one hole day.
        /// </summary>
        private bool _allDay;
        public bool AllDay
        {
            get { return _allDay; }
            set { _allDay = value;
                OnPropertyChanged(nameof(AllDay));
            }
        }

        private CommonLayout.Database.Models.User _organizer;
        /// <summary>
        /// Raises the organizer texts, the organizer comparison, MeetingWasSentOnlyToMe and the
        /// calendar tooltip.
        /// </summary>
        public CommonLayout.Database.Models.User Organizer { get { return _organizer; } set { _organizer = value;
                OnPropertyChanged(nameof(Organizer));
                OnPropertyChanged(nameof(OrganizerNameShortText));
                OnPropertyChanged(nameof(OrganizerNameText));
                OnPropertyChanged(nameof(SelectedCalendarUserIsOrganiser));
                OnPropertyChanged(nameof(MeetingWasSentOnlyToMe));
                OnPropertyChanged(nameof(ToolTipCalendarString));
            } }

        /// <summary>
        /// With no organizer every part is empty and the result is three spaces.
        /// </summary>
        public string OrganizerNameText
        {
            get
            {
                return $"{Organizer?.FirstName} {Organizer?.LastName} {Organizer?.PhoneNumberMobile} {Organizer?.Email}";
            }
        }

        /// <summary>
        /// Names longer than 28 characters keep their first 25 plus "... ". With no organizer the
        /// result is a single space.
        /// </summary>
        public string OrganizerNameShortText
        {
            get
            {
                var name = $"{Organizer?.FirstName} {Organizer?.LastName}";
                if (name.Length > 28)
                {
                    name = name.Substring(0, 25) + "... ";
                }
                return name;
            }
        }

        public event EventHandler<int> OnReminderInMinutesChanged;

        private int _reminderInMinutes;
        /// <summary>
        /// Raises the three range flags and the reminder colour flag, then passes the new value to
        /// OnReminderInMinutesChanged.
        /// </summary>
        public int ReminderInMinutes
        {
            get
            {
                return _reminderInMinutes;
            }
            set { _reminderInMinutes = value;
                OnPropertyChanged(nameof(ReminderInMinutes));
                OnPropertyChanged(nameof(MeetingReminderIsZero));
                OnPropertyChanged(nameof(MeetingReminderBigger0Smaller30));
                OnPropertyChanged(nameof(MeetingReminderBigger60));
                OnPropertyChanged(nameof(MeetingReminderIsActiveColorOrange));
                if (OnReminderInMinutesChanged != null)
                {
                    OnReminderInMinutesChanged(this, value);
                }
            }
        }

        public bool MeetingReminderIsZero { get { return this.ReminderInMinutes == 0; } }

        /// <summary>
        /// True for 1 through 60 minutes inclusive. Together with the other two flags, every
        /// non-negative value falls into exactly one group, while a negative value makes all three
        /// false.
        /// </summary>
        public bool MeetingReminderBigger0Smaller30 { get { return this.ReminderInMinutes > 0 && this.ReminderInMinutes <= 60; } }
        public bool MeetingReminderBigger60 { get { return this.ReminderInMinutes > 60; } }




        /// <summary>
        /// All people who will be part of this meeting,
        /// They could be Organizer User or ordinary user
        /// </summary>
        private List<GuestMeeting> _guests;
        /// <summary>
        /// Replacing the list notifies only Guests. MeetingWasSentOnlyToMe, which counts these
        /// entries, is raised by the Organizer and SelectedCalendarUser setters.
        /// </summary>
        public List<GuestMeeting> Guests
        {
            get { return _guests; }
            set { _guests = value;
                OnPropertyChanged(nameof(Guests));
            }
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public ICollection<User> BelongsToUsers { get; set; }

        private GuestMeeting _currentMeetingGuest;

        public GuestMeeting CurrentMeetingGuest
        {
            get { return _currentMeetingGuest; }
            set { _currentMeetingGuest = value;
                OnPropertyChanged(nameof(CurrentMeetingGuest));
            }
        }


        private MeetingDecisionType _decisionType;
        /// <summary>
        /// Raises the three decision flags. MeetingIsRejectedOrMeetingWasDeleted also depends on
        /// MessageType.
        /// </summary>
        public MeetingDecisionType DecisionType
        {
            get { return _decisionType; }
            set { _decisionType = value;
                OnPropertyChanged(nameof(DecisionType));
                OnPropertyChanged(nameof(MeetingIsInProgress));
                OnPropertyChanged(nameof(MeetingIsAccepted));
                OnPropertyChanged(nameof(MeetingIsRejectedOrMeetingWasDeleted));
            }
        }

        public bool MeetingIsInProgress
        {
            get { return this.DecisionType == MeetingDecisionType.InProgress; }
        }

        public bool MeetingIsAccepted
        {
            get { return this.DecisionType == MeetingDecisionType.Accepted; }
        }

        public bool MeetingIsRejectedOrMeetingWasDeleted
        {
            // True when the decision is Rejected, or when MessageType is Removed whatever the
            // decision.
            get { return this.DecisionType == MeetingDecisionType.Rejected || this.MessageType == MeetingMessageType.Removed; }
        }

        /// <summary>
        /// If this email was opened at lest once
        /// </summary>
        private bool _emailWasRead;
        public bool EmailWasRead { get { return _emailWasRead; } set { _emailWasRead = value;
                OnPropertyChanged(nameof(EmailWasRead));
            } }

        /// <summary>
        /// Starts true before any value is assigned.
        /// </summary>
        private bool _emailWasSentOnlyToMe = true;
        public bool EmailWasSentOnlyToMe { get { return _emailWasSentOnlyToMe; } set { _emailWasSentOnlyToMe = value;
                OnPropertyChanged(nameof(EmailWasSentOnlyToMe));
            } }



        private EmailColorType _emailForegroundColorType;
        public EmailColorType EmailForegroundColorType
        {
            get { return _emailForegroundColorType; }
            set { _emailForegroundColorType = value;
                OnPropertyChanged(nameof(EmailForegroundColorType));
            }
        }

        private int _repeatCount;
        public int RepeatWeeklyCount
        {
            get { return _repeatCount; }
            set { _repeatCount = value;
                OnPropertyChanged(nameof(RepeatWeeklyCount));
            }
        }

        private int _nextDaysCount;
        public int NextDaysCount
        {
            get { return _nextDaysCount; }
            set { _nextDaysCount = value;
                OnPropertyChanged(nameof(NextDaysCount));
            }
        }

        /// <summary>
        /// Forwards any name unchanged to OnPropertyChanged, so outside code can refresh a derived
        /// property such as the time-based colour flags.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public List<string> References { get; set; }

        /// <summary>
        /// Relation to Task
        /// </summary>
        public List<TaskRelationOfMeeting> TaskRelations
        {
            get;
            set;
        }


        /// <summary>
        /// Files and attachments which will be part of this meeting
        /// </summary>
        public List<AttachmentMeeting> Attachments { get; internal set; }

        public string AbsolutePathToEmailBodyDocumentViewer { get; internal set; }



        /// <summary>
        /// is this email from today?
        /// </summary>
        public bool EmailIsFromToday
        {
            // Compares the creation date with today, not the meeting start.
            get { return this.CreatedDate.Date == DateTime.Today.Date; }
        }

        public bool MeetingStartsToday
        {
            get { return this.From.Date == DateTime.Today.Date; }
        }

        /// <summary>
        /// is this email from tomorrow?
        /// </summary>
        public bool EmailIsFromTomorrow
        {
            // Unlike the neighbouring flags, this one tests From rather than CreatedDate: it is
            // true when the meeting starts tomorrow. Both the From and CreatedDate setters raise
            // it.
            get { return this.From.Date == DateTime.Today.Date.AddDays(1); }
        }

        /// <summary>
        /// is this email from yesterday?
        /// </summary>
        public bool EmailIsFromYesterday
        {
            // True only for a creation date exactly one day before today.
            get { return this.CreatedDate.Date == DateTime.Today.Date.AddDays(-1); }
        }

        /// <summary>
        /// Email is from this week.
        /// </summary>
        public bool EmailFromThisWeek
        {
            // Strictly after today minus 7 days: today and the six days before it count, as does
            // any later date. Seven days ago does not.
            get { return this.CreatedDate.Date > DateTime.Today.Date.AddDays(-7); }
        }
        /// <summary>
        /// Email is from this Month.
        /// </summary>
        public bool EmailFromThisMonth
        {
            // The same rule over a wider span: today, the 30 days before it, and any later date.
            get { return this.CreatedDate.Date > DateTime.Today.Date.AddDays(-31); }
        }


        bool _isItemSelected;

        /// <summary>
        /// Notifies only on a real change, so reselecting an already selected item raises nothing.
        /// </summary>
        public bool IsItemSelected
        {
            get { return _isItemSelected; }
            set
            {
                if (value != _isItemSelected)
                {
                    _isItemSelected = value;
                    OnPropertyChanged(nameof(IsItemSelected));
                }
            }
        }

        public event EventHandler<System.Windows.Media.SolidColorBrush> OnBackgroundEmailBrushChanged;

        private System.Windows.Media.SolidColorBrush _backgroundEmailBrush;
        /// <summary>
        /// Notifies, then passes the new brush to OnBackgroundEmailBrushChanged.
        /// BackgroundEmailBrushInView is stored separately and raises no event.
        /// </summary>
        public System.Windows.Media.SolidColorBrush BackgroundEmailBrush
        {
            get { return _backgroundEmailBrush; }
            set
            {
                _backgroundEmailBrush = value;
                OnPropertyChanged(nameof(BackgroundEmailBrush));
                if (OnBackgroundEmailBrushChanged != null)
                {
                    OnBackgroundEmailBrushChanged(this, value);
                }
            }
        }

        private System.Windows.Media.SolidColorBrush _backgroundEmailBrushInView;
        public System.Windows.Media.SolidColorBrush BackgroundEmailBrushInView
        {
            get { return _backgroundEmailBrushInView; }
            set
            {
                _backgroundEmailBrushInView = value;
                OnPropertyChanged(nameof(BackgroundEmailBrushInView));
            }
        }

        /// <summary>
        /// Informations about email
        /// </summary>
        public string DescriptionOfEmail
        {

            // Built again on each read from ID and Subject, one per line.
            get
            {
                var folderType = "";
                return $"ID:{ID} {Environment.NewLine}" + "Subject:" + this.Subject + " " + Environment.NewLine + "Folder: " + folderType+ "";
            }
        }


        private CommonLayout.Database.Models.User _selectedCalendarUser;
        public CommonLayout.Database.Models.User SelectedCalendarUser
        {
            get { return _selectedCalendarUser; }
            // Raises the two flags computed against the selected user.
            set { _selectedCalendarUser = value;
                OnPropertyChanged(nameof(SelectedCalendarUser));
                OnPropertyChanged(nameof(SelectedCalendarUserIsOrganiser));
                OnPropertyChanged(nameof(MeetingWasSentOnlyToMe));
            }
        }

        public bool SelectedCalendarUserIsOrganiser
        {
            get
            {
                // Compares IDs through null-conditional access. When both the selected user and
                // the organizer are null the comparison is true; when only one is null it is
                // false.
                return this.SelectedCalendarUser?.ID == this.Organizer?.ID;
            }
        }

        /// <summary>
        /// True when a calendar user is selected, that user appears exactly once in Guests, and
        /// Guests holds exactly two entries. Example: the selected user plus one other guest gives
        /// true; adding a third entry gives false. A null user or null Guests gives false.
        /// </summary>
        public bool MeetingWasSentOnlyToMe
        {
            get
            {
                //mame nejakeho selektovaneho uzivatele v kalendari
                bool meetingWasSentOnlyToMe = false;
                if (SelectedCalendarUser != null)
                {
                    var selectedUserIsOnlyGuest = this.Guests?.Where(x => x.UserID == SelectedCalendarUser?.ID);
                    meetingWasSentOnlyToMe = ((selectedUserIsOnlyGuest != null && selectedUserIsOnlyGuest.Count() == 1) && (this.Guests != null && this.Guests.Count == 2));
                }
                return meetingWasSentOnlyToMe;
            }
        }

        private string _toListString;
        /// <summary>
        /// Raises the shared event with GuestsValue only when the text changes. Unlike Cc and Bcc
        /// it sets no change flag, so EmailsFromToLocalisationChanged does not reflect edits to
        /// this list.
        /// </summary>
        public string ToListString
        {
            get { return _toListString; }
            set {
                if (_toListString != value)
                {
                    _toListString = value;
                    OnPropertyChanged(nameof(ToListString));
                    if (OnGuestsOrEmailsOrFromOrToOrLocalisationChanged != null)
                    {
                        OnGuestsOrEmailsOrFromOrToOrLocalisationChanged(this, new MeetingEventConfiguration(value, MeetingEventValueType.GuestsValue));
                    }
                }
            }
        }

        /// <summary>
        /// Clears the four flags, each raising its own notification.
        /// EmailsFromToLocalisationChanged then stays false until From, To, Cc or Bcc is set again
        /// while a subscriber is attached.
        /// </summary>
        public void ResetChangesFromProperties()
        {
            EmailsFromToLocalisationChangedEmail = false;
            EmailsFromToLocalisationChangedFrom = false;
            EmailsFromToLocalisationChangedTo = false;
            EmailsFromToLocalisationChangedLocalisation = false;
        }

        /// <summary>
        /// Computed on read and never raised itself, so a binding on it does not update on its own
        /// when one of the four flags changes.
        /// </summary>
        public bool EmailsFromToLocalisationChanged
        {
            get
            {
                //if some of the property in model was changed this condition will return true else false
                return this.EmailsFromToLocalisationChangedEmail || this.EmailsFromToLocalisationChangedFrom || this.EmailsFromToLocalisationChangedTo || this.EmailsFromToLocalisationChangedLocalisation;
            }
        }

        private bool _emailsFromToLocalisationChangedEmail;
        public bool EmailsFromToLocalisationChangedEmail
        {
            get
            {
                return _emailsFromToLocalisationChangedEmail;
            }
            set
            {
                _emailsFromToLocalisationChangedEmail = value;
                OnPropertyChanged(nameof(EmailsFromToLocalisationChangedEmail));
            }
        }

        private bool _emailsFromToLocalisationChangedFrom;

        public bool EmailsFromToLocalisationChangedFrom
        {
            get
            {
                return _emailsFromToLocalisationChangedFrom;
            }
            set
            {
                _emailsFromToLocalisationChangedFrom = value;
                OnPropertyChanged(nameof(EmailsFromToLocalisationChangedFrom));
            }
        }

        private bool _emailsFromToLocalisationChangedTo;

        public bool EmailsFromToLocalisationChangedTo
        {
            get
            {
                return _emailsFromToLocalisationChangedTo;
            }
            set
            {
                _emailsFromToLocalisationChangedTo = value;
                OnPropertyChanged(nameof(EmailsFromToLocalisationChangedTo));
            }
        }

        private bool _emailsFromToLocalisationChangedLocalisation;

        public bool EmailsFromToLocalisationChangedLocalisation
        {
            get
            {
                return _emailsFromToLocalisationChangedLocalisation;
            }
            set
            {
                _emailsFromToLocalisationChangedLocalisation = value;
                OnPropertyChanged(nameof(EmailsFromToLocalisationChangedLocalisation));
            }
        }

        private string _ccListString;
        /// <summary>
        /// Acts only on a real change. It raises the shared event with EmailsValue and sets the
        /// Email flag, the flag only when a subscriber is attached.
        /// </summary>
        public string CcListString
        {
            get { return _ccListString; }
            set {
                if (value != _ccListString)
                {
                    _ccListString = value;
                    OnPropertyChanged(nameof(CcListString));
                    if (OnGuestsOrEmailsOrFromOrToOrLocalisationChanged != null)
                    {
                        OnGuestsOrEmailsOrFromOrToOrLocalisationChanged(this, new MeetingEventConfiguration(value, MeetingEventValueType.EmailsValue));
                        EmailsFromToLocalisationChangedEmail = true;
                    }
                }
            }
        }

        private bool _wasSelected;
        public bool WasSelected
        {
            get { return _wasSelected; }
            set { _wasSelected = value;
                OnPropertyChanged(nameof(WasSelected));
            }
        }

        private bool _meetingValidationError;
        public bool MeetingValidationError { get { return _meetingValidationError; } set { _meetingValidationError = value; OnPropertyChanged(nameof(MeetingValidationError)); } }

        private bool _meetingValidationWarning;
        public bool MeetingValidationWarning { get { return _meetingValidationWarning; } set { _meetingValidationWarning = value; OnPropertyChanged(nameof(MeetingValidationWarning)); } }

        private bool _meetingValidationCorrect;
        public bool MeetingValidationCorrect { get { return _meetingValidationCorrect; } set { _meetingValidationCorrect = value; OnPropertyChanged(nameof(MeetingValidationCorrect)); } }

        private string _meetingValidationToolTip;
        public string MeetingValidationToolTip { get { return _meetingValidationToolTip; } set { _meetingValidationToolTip = value; OnPropertyChanged(nameof(MeetingValidationToolTip)); } }

        /// <summary>
        /// Shared by From, To, the three list strings and
        /// CallOnGuestsOrEmailsOrFromOrToOrLocalisationChanged. The MeetingEventValueType in the
        /// configuration tells subscribers which of them fired.
        /// </summary>
        public event EventHandler<MeetingEventConfiguration> OnGuestsOrEmailsOrFromOrToOrLocalisationChanged;

        private string _bccListString;
        /// <summary>
        /// Acts only on a real change. It raises the shared event with LocalizationValue and sets
        /// the Localisation flag when a subscriber is attached. This string is also what the
        /// calendar tooltip shows as the location.
        /// </summary>
        public string BccListString
        {
            get { return _bccListString; }
            set { if (value != _bccListString)
                {
                    _bccListString = value;
                    OnPropertyChanged(nameof(BccListString));
                    if (OnGuestsOrEmailsOrFromOrToOrLocalisationChanged != null)
                    {
                        OnGuestsOrEmailsOrFromOrToOrLocalisationChanged(this, new MeetingEventConfiguration(value, MeetingEventValueType.LocalizationValue));
                        EmailsFromToLocalisationChangedLocalisation = true;
                    }
                }
            }
        }


        private bool _meetingIsPrivateUserIsGuestOfTheMeeting;
        public bool MeetingIsPrivateUserIsGuestOfTheMeeting
        {
            get { return _meetingIsPrivateUserIsGuestOfTheMeeting; }
            set { _meetingIsPrivateUserIsGuestOfTheMeeting = value;
                OnPropertyChanged(nameof(MeetingIsPrivateUserIsGuestOfTheMeeting));
            }
        }

        private bool _isBusinessTravel;
        public bool IsBusinessTravel
        {
            get { return _isBusinessTravel; }
            set { _isBusinessTravel = value;
                OnPropertyChanged(nameof(IsBusinessTravel));
            }
        }
        /// <summary>
        /// Both IDs can be set only from code in the same assembly; other code can read them.
        /// </summary>
        public long SelectedCalendarPersonID { get; internal set; }
        public long SelectedPlanningUserID { get; internal set; }
    }
}
