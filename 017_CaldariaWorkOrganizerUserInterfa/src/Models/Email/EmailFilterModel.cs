/*
 * A list entry for one saved email filter: its ID, name, spam flag and selection state, plus the
 * full EmailFilter it represents. FilterName and IsItemSelected skip the notification when the
 * value is unchanged. ID and IsSpamRuleFilter notify on every assignment.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    public class EmailFilterModel : BaseViewModel
    {
        private long _id;
        private string _filterName;
        private bool _isSpamRuleFilter;
        private bool _isItemSelected;

        public EmailFilterModel()
        {
            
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

        public string FilterName
        {
            get
            {
                return _filterName;
            }
            set
            {
                if (value == _filterName)
                {
                    return;
                }

                _filterName = value;
                OnPropertyChanged("FilterName");
            }
        }

        public bool IsSpamRuleFilter
        {
            get
            {
                return _isSpamRuleFilter;
            }
            set
            {
                _isSpamRuleFilter = value;
                OnPropertyChanged("IsSpamRuleFilter");
            }
        }
       
        /// <summary>
        /// Returns early on an equal value, so selecting an entry that is already selected raises
        /// no second PropertyChanged.
        /// </summary>
        public bool IsItemSelected
        {
            get
            {
                return _isItemSelected;
            }

            set
            {
                if (_isItemSelected == value)
                {
                    return;
                }

                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        /// <summary>
        /// Only code in this assembly can set EmailFilter, and the setter raises no notification. A
        /// view bound to it sees a later assignment only if something else raises PropertyChanged.
        /// </summary>
        public EmailFilter EmailFilter { get; internal set; }

    }
}
