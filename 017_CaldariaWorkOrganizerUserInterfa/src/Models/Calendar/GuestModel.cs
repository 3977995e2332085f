/*
 * Represents one meeting guest: name, contact data, reminder, answer text and decision state. The
 * name, phone and email setters also announce the combined name and tooltip texts built from them.
 * The DecisionType setter and the IsRemotelyEmailGuest flag both write GuestMeetingDecisionType,
 * so whichever is assigned last decides its value.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
    public class GuestModel : BaseViewModel
    {


        private string _lastName;
        private string _firstName;
        private string _phone;
        private int _reminderInMinutes;
        private string _answerToOrganizator;
        private bool _isBusinessTravel;
        private MeetingDecisionType _decisionType;
        /// <summary>
        /// Backs IsRemotelyEmailGuest.
        /// </summary>
        private bool _isEmailGuest;
        private GuestMeetingDecisionType _guestMeetingDecisionType;
        private string _email;

        public GuestModel()
        {

        }

        public long ID { get; set; }

        public long UserID { get; set; }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
                OnPropertyChanged(nameof(LastNameFirstName));
                OnPropertyChanged(nameof(LastNameFirstNameToolTip));
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(LastNameFirstName));
                OnPropertyChanged(nameof(LastNameFirstNameToolTip));
            }
        }


        public string LastNameFirstName
        {
            get
            {
                // Null parts concatenate as empty. Results over 58 chars are cut to 45 plus "...
                // ", so a 60-char result becomes 49 chars.
                string result = this.LastName + " " + this.FirstName;
                if (result.Length > 58)
                {
                    result = result.Substring(0, 45) + "... ";
                }
                return result;
            }
        }

        public string LastNameFirstNameToolTip
        {
            get
            {
                // Joins all four values with single spaces; a null value leaves an empty gap
                // between spaces rather than being skipped.
                return this.LastName + " " + this.FirstName + " " + this.Phone + " " + this.Email;
            }
        }


        public string Phone
        {
            get { return _phone; }
            set
            {
                _phone = value;
                OnPropertyChanged(nameof(Phone));
                OnPropertyChanged(nameof(LastNameFirstNameToolTip));
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
                OnPropertyChanged(nameof(LastNameFirstNameToolTip));
            }
        }

        public MeetingDecisionType DecisionType
        {
            get { return _decisionType; }
            set
            {
                _decisionType = value;
                // Accepted, Maybe and Declined map onto the matching guest decision, and any other
                // value leaves GuestMeetingDecisionType as it was. That setter announces its own
                // change before DecisionType is announced below.
                if (_decisionType == MeetingDecisionType.Accepted) this.GuestMeetingDecisionType = GuestMeetingDecisionType.Accepted;
                if (_decisionType == MeetingDecisionType.Maybe) this.GuestMeetingDecisionType = GuestMeetingDecisionType.Maybe;
                if (_decisionType == MeetingDecisionType.Declined) this.GuestMeetingDecisionType = GuestMeetingDecisionType.Declined;

                OnPropertyChanged(nameof(DecisionType));

            }
        }

        public bool IsRemotelyEmailGuest
        {
            get { return _isEmailGuest; }
            set
            {
                _isEmailGuest = value;
                // Setting true resets the guest decision to NoAnswerYet, while setting false
                // leaves it untouched. If DecisionType is later assigned Accepted, Maybe or
                // Declined, that value replaces NoAnswerYet.
                if (_isEmailGuest)
                {
                    GuestMeetingDecisionType = GuestMeetingDecisionType.NoAnswerYet;
                }
               
                OnPropertyChanged(nameof(IsRemotelyEmailGuest));
            }
        }

        public GuestMeetingDecisionType GuestMeetingDecisionType
        {
            get { return _guestMeetingDecisionType; }
            set
            {
                // There is no equality check, so an unchanged value is announced too.
                _guestMeetingDecisionType = value;
                OnPropertyChanged(nameof(GuestMeetingDecisionType));

            }
        }

        /// <summary>
        /// This auto-property raises no notification when it changes.
        /// </summary>
        public MeetingColorBackgroundColorType BackgroundMeetingBrush { get; set; }

        public bool IsBusinessTravel
        {
            get { return _isBusinessTravel; }
            set
            {
                _isBusinessTravel = value;
                OnPropertyChanged(nameof(IsBusinessTravel));
            }
        }

        public int ReminderInMinutes
        {
            get { return _reminderInMinutes; }
            set
            {
                _reminderInMinutes = value;
                OnPropertyChanged(nameof(ReminderInMinutes));
            }
        }

        public string AnswerToOrganizator
        {
            get { return _answerToOrganizator; }
            set
            {
                _answerToOrganizator = value;
                OnPropertyChanged(nameof(AnswerToOrganizator));
                // HasAnswerToOrganizator is derived and has no setter, so its change is announced
                // here.
                OnPropertyChanged(nameof(HasAnswerToOrganizator));
            }
        }

        public bool HasAnswerToOrganizator
        {
            get
            {
                // False for null or empty text; text made only of whitespace counts as an answer.
                return !string.IsNullOrEmpty(AnswerToOrganizator);
            }
        }

        /// <summary>
        /// Null means no meeting ID is set.
        /// </summary>
        public long? MeetingId { get; set; }
    }
}
