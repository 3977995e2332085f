/*
 * Stores a search string and four boolean flags named as options for filtering applications, each
 * settable by binding code and announced by property name through the inherited OnPropertyChanged.
 * Nothing here applies the flags to any data; it only keeps them. The member and non-member flags
 * are separate fields, so both can be true, or both false, at the same time.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Applikation
{
    public class ApplicationFilter : BaseViewModel
    {
        private bool _isArchived;
        private string _findTextBox;
        private bool _currentUSerIsMemberInApplication;
        private bool _isVisibleOnlyForMembers;
        private bool _currentUSerIsNotMemberInApplication;

        public ApplicationFilter()
        {

        }
        public bool IsArchived
        {
            get { return _isArchived; }
            set
            {
                // Returns early when the value is unchanged, so a repeated value raises no notice.
                // The other guarded setters in this class follow the same rule.
                if (value == _isArchived)
                {
                    return;
                }
                _isArchived = value;
                OnPropertyChanged("IsArchived");
            }
        }

        public string FindTextBox
        {
            get { return _findTextBox; }
            set
            {
                // Uses string equality, so null and an empty string count as different, and
                // switching between them still raises a notice.
                if (value == _findTextBox)
                {
                    return;
                }
                _findTextBox = value;
                OnPropertyChanged("FindTextBox");
            }
        }

        public bool CurrentUSerIsMemberInApplication
        {
            get
            {
                return _currentUSerIsMemberInApplication;
            }
            set
            {
                if (value == _currentUSerIsMemberInApplication)
                {
                    return;
                }

                _currentUSerIsMemberInApplication = value;
                OnPropertyChanged("CurrentUSerIsMemberInApplication");
            }
        }

        public bool CurrentUSerIsNotMemberInApplication
        {
            get
            {
                return _currentUSerIsNotMemberInApplication;
            }
            set
            {
                if (value == _currentUSerIsNotMemberInApplication)
                {
                    return;
                }

                _currentUSerIsNotMemberInApplication = value;
                OnPropertyChanged("CurrentUSerIsNotMemberInApplication");
            }
        }

        /// <summary>
        /// Unlike the guarded setters above, this one raises its notice on every assignment, even
        /// when the value is repeated.
        /// </summary>
        public bool IsVisibleOnlyForMembers { get => _isVisibleOnlyForMembers; set { _isVisibleOnlyForMembers = value; OnPropertyChanged("IsVisibleOnlyForMembers"); } }
    }
}
