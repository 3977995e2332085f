/*
 * Presents one task comment for display: its text, author, timestamp and two visibility
 * restrictions, plus texts derived from them. The two visibility flags feed a combined restricted
 * flag and a tooltip sentence. The author, CurrentLoggedUserID and CurrentUserIsOwnerOrService
 * together decide UserCanDeleteComment. Setters notify the derived properties that read them.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

namespace Caldaria.WorkOrganizer.UserInterface.Models.TaskComment
{
    using User = CommonLayout.Database.Models.User;

    public class TaskCommentModel : BaseViewModel
    {
        private User _who;
        private System.DateTime _when;
        private bool _currentUserIsOwnerOrService;
        private bool _onlyInternUserCanSee;
        private bool _onlyProjectMembersCanSee;

        public TaskCommentModel()
        {
        }

        public long ID { get; set; }
        /// <summary>
        /// Compared with Who.ID in UserCanDeleteComment. Setting it raises no notification.
        /// </summary>
        public long CurrentLoggedUserID { get; set; }

        public string What { get; set; }

        public bool OnlyInternUserCanSee
        {
            get => _onlyInternUserCanSee;
            set
            {
                _onlyInternUserCanSee = value;
                OnPropertyChanged("OnlyInternUserCanSee");
                OnPropertyChanged("CommentIsNotVisisbleForExternOrNotProjectMembers");
            }
        }

        public bool OnlyProjectMembersCanSee
        {
            get => _onlyProjectMembersCanSee;
            set
            {
                _onlyProjectMembersCanSee = value;
                OnPropertyChanged("OnlyProjectMembersCanSee");
                OnPropertyChanged("CommentIsNotVisisbleForExternOrNotProjectMembers");
            }
        }

        /// <summary>
        /// True when either restriction is set.
        /// </summary>
        public bool CommentIsNotVisisbleForExternOrNotProjectMembers
        {
            get => OnlyProjectMembersCanSee || OnlyInternUserCanSee;
        }

        /// <summary>
        /// Appends one sentence per set flag. With both set the sentences are joined, and with only
        /// the intern flag the text starts with a space; with neither it is empty.
        /// </summary>
        public string CommentIsNotVisisbleForExternOrNotProjectMembersToolTipText
        {
            get
            {
                string toolTipText = "";
                if (OnlyProjectMembersCanSee)
                {
                    toolTipText += "Only project members can see this comment.";
                }
                if (OnlyInternUserCanSee)
                {
                    toolTipText += " Only intern users of the organisation can see the comment extern user will not see the comment";
                }                    
                    return toolTipText;
            }
        }
        public System.DateTime When
        {
            get => _when;
            set
            {
                _when = value;
                OnPropertyChanged("When");
                OnPropertyChanged("CreatedDateText");
            }
        }

        /// <summary>
        /// Uses the current culture's long date and short time formats, separated by a space.
        /// </summary>
        public string CreatedDateText
        {
            get
            {
                return When.ToLongDateString() + " " + When.ToShortTimeString();
            }
        }
        public CommonLayout.Database.Models.Project Project { get; set; }

        public CommonLayout.Database.Models.Taask CurrentTask { get; set; }

        public User Who
        {
            get => _who;
            set
            {
                _who = value;
                OnPropertyChanged("Who");
                OnPropertyChanged("CreatedByText");
                OnPropertyChanged("CreatedByTextToolTip");
                OnPropertyChanged("UserCanDeleteComment");
            }
        }

        public bool CurrentUserIsOwnerOrService
        {
            get => _currentUserIsOwnerOrService;
            set
            {
                _currentUserIsOwnerOrService = value;
                OnPropertyChanged("CurrentUserIsOwnerOrService");
                OnPropertyChanged("UserCanDeleteComment");
            }
        }

        /// <summary>
        /// The author may delete, and so may anyone flagged CurrentUserIsOwnerOrService. Who must
        /// be set, since its ID is read directly.
        /// </summary>
        public bool UserCanDeleteComment
        {
            get
            {
                return Who.ID == CurrentLoggedUserID  ||
                    CurrentUserIsOwnerOrService;
            }
        }

        /// <summary>
        /// Null name parts become empty, so a missing author yields " ". Texts over 114 characters
        /// keep their first 111 plus "... ".
        /// </summary>
        public string CreatedByText
        {
            get
            {
                var length = Who?.FirstName + " " + Who?.LastName;

                if (length.Length > 114)
                    length = length.Substring(0, 111) + "... ";
                return length;
            }
        }

        /// <summary>
        /// Joins email and both phone numbers with spaces. Null values become empty.
        /// </summary>
        public string CreatedByTextToolTip
        {
            get
            {
                return Who?.Email + " " + Who?.PhoneNumberMobile + " " + Who?.PhoneNumberOffice;
            }
        }
    }
}
