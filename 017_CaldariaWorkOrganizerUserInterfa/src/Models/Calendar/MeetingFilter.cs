/*
 * Adds meeting criteria to the inherited EmailFilter: three decision-state flags, a
 * send-only-to-me flag, a private flag, an organizer flag, a priority, a date and two search
 * texts. Every setter stores the value and raises a change notification on every assignment. Each
 * notification is named by a string literal rather than nameof, so renaming a property means
 * changing its literal too. The class applies no filtering itself; it only holds the values for
 * code that reads them.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
    /// <summary>
    /// Filter state for the meeting list: the mail list's filter plus the meeting's own criteria
    /// (the selected user's decision, organizer, priority, start date, creator and location).
    /// </summary>
    public class MeetingFilter : EmailFilter
    {
        /// <summary>
        /// The three decision flags are independent booleans that all start false; nothing here
        /// stops several of them being true at once.
        /// </summary>
        private bool _isMeetingDecisionTypeInProgress;
        private bool _isMeetingDecisionTypeAccepted;
        private bool _isMeetingDecisionTypeDeclined;
        private bool _isMeetingSendOnlyToMeButtonActive;
        private bool _isPrivateFilter;
        private bool _selectedUserIsOrganizer;
        /// <summary>
        /// Starts at MeetingPriority.None explicitly instead of relying on the enum's zero value.
        /// </summary>
        private MeetingPriority _meetingPriorityFilter = MeetingPriority.None;
        /// <summary>
        /// Nullable, so the filter can hold no date at all, which is also its starting state.
        /// </summary>
        private DateTime? _emailYoungerThanDateTime;
        /// <summary>
        /// Both search texts start null, not empty, and code reading them sees null until a value
        /// is set.
        /// </summary>
        private string _findTextMeetingCreatorBox;
        private string _findTextMeetingLocationBox;

        /// <summary>
        /// The constructor is empty, but field initializers such as the priority default still run
        /// before it.
        /// </summary>
        public MeetingFilter()
        {

        }

        public bool IsMeetingDecisionTypeInProgress
        {
            get { return _isMeetingDecisionTypeInProgress; }
            set
            {
                _isMeetingDecisionTypeInProgress = value;
                // If this property is renamed, this literal must change with it or the bound view
                // stops being notified.
                OnPropertyChanged("IsMeetingDecisionTypeInProgress");
            }
        }

        public bool IsMeetingDecisionTypeAccepted
        {
            get { return _isMeetingDecisionTypeAccepted; }
            set
            {
                _isMeetingDecisionTypeAccepted = value;
                OnPropertyChanged("IsMeetingDecisionTypeAccepted");
            }
        }

        public bool IsMeetingDecisionTypeDeclined
        {
            get { return _isMeetingDecisionTypeDeclined; }
            set
            {
                _isMeetingDecisionTypeDeclined = value;
                OnPropertyChanged("IsMeetingDecisionTypeDeclined");
            }
        }

        public bool IsMeetingSendOnlyToMeButtonActive
        {
            get { return _isMeetingSendOnlyToMeButtonActive; }
            set
            {
                _isMeetingSendOnlyToMeButtonActive = value;
                OnPropertyChanged("IsMeetingSendOnlyToMeButtonActive");
            }
        }

        public bool IsPrivateFilter
        {
            get { return _isPrivateFilter; }
            set
            {
                _isPrivateFilter = value;
                OnPropertyChanged("IsPrivateFilter");
            }
        }

        public bool SelectedUserIsOrganizer
        {
            get { return _selectedUserIsOrganizer; }
            set
            {
                _selectedUserIsOrganizer = value;
                OnPropertyChanged("SelectedUserIsOrganizer");
            }
        }

        public MeetingPriority MeetingPriorityFilter
        {
            get { return _meetingPriorityFilter; }
            set
            {
                _meetingPriorityFilter = value;
                OnPropertyChanged("MeetingPriorityFilter");
            }
        }

        public DateTime? EmailYoungerThanDateTime
        {
            get { return _emailYoungerThanDateTime; }
            set
            {
                _emailYoungerThanDateTime = value;
                OnPropertyChanged("EmailYoungerThanDateTime");
            }
        }

        public string FindTextMeetingCreatorBox
        {
            get { return _findTextMeetingCreatorBox; }
            set
            {
                _findTextMeetingCreatorBox = value;
                OnPropertyChanged("FindTextMeetingCreatorBox");
            }
        }

        public string FindTextMeetingLocationBox
        {
            get { return _findTextMeetingLocationBox; }
            set
            {
                _findTextMeetingLocationBox = value;
                OnPropertyChanged("FindTextMeetingLocationBox");
            }
        }
    }
}
