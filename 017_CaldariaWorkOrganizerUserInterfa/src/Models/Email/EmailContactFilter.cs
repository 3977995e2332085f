/*
 * Carries six independent on/off flags for narrowing an email contact list: persons only, groups
 * only, public, private, parallel and not parallel. Each setter stores the value and raises a
 * change notification under the property's name every time, even when the value did not change.
 * Nothing in this class stops paired flags, such as public and private, from both being true at
 * once. Any rule that they exclude each other is left to the code that reads them.
 */
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    public class EmailContactFilter : BaseViewModel
    {
        private bool _isEmailFilterOnlyPersonnActive;
        private bool _isEmailFilterOnlyGroupActive;
        private bool _isPublicFilterActive;
        private bool _isPrivateFilterActive;
        private bool _isnotParallelFilterActive;
        private bool _isParallelFilterActive;

        public EmailContactFilter()
        {

        }

        // filter
        public bool IsEmailFilterOnlyPersonnActive
        {
            get
            {
                return _isEmailFilterOnlyPersonnActive;
            }
            set
            {
                _isEmailFilterOnlyPersonnActive = value;
                OnPropertyChanged("IsEmailFilterOnlyPersonnActive");
            }
        }

        public bool IsEmailFilterOnlyGroupActive
        {
            get
            {
                return _isEmailFilterOnlyGroupActive;
            }
            set
            {
                _isEmailFilterOnlyGroupActive = value;
                OnPropertyChanged("IsEmailFilterOnlyGroupActive");
            }
        }

        public bool IsPublicFilterActive
        {
            get
            {
                return _isPublicFilterActive;
            }
            set
            {
                _isPublicFilterActive = value;
                OnPropertyChanged("IsPublicFilterActive");
            }
        }

        public bool IsPrivateFilterActive
        {
            get
            {
                return _isPrivateFilterActive;
            }
            set
            {
                _isPrivateFilterActive = value;
                OnPropertyChanged("IsPrivateFilterActive");
            }
        }

        public bool IsParallelFilterActive
        {
            get
            {
                return _isParallelFilterActive;
            }
            set
            {
                _isParallelFilterActive = value;
                OnPropertyChanged("IsParallelFilterActive");
            }
        }

        /// <summary>
        /// The backing field _isnotParallelFilterActive is spelled differently from the property.
        /// The notification string has to match the property name exactly, not the field name, or
        /// bound views will not update.
        /// </summary>
        public bool IsNotParallelFilterActive
        {
            get
            {
                return _isnotParallelFilterActive;
            }
            set
            {
                _isnotParallelFilterActive = value;
                OnPropertyChanged("IsNotParallelFilterActive");
            }
        }
    }
}
