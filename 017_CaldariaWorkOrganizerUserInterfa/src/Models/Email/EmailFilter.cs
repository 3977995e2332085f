/*
 * Collects the criteria an email list can be filtered on, together with rule settings. These
 * include folder, a free search text, sender and recipient texts, read and unread flags,
 * attachments, priorities, state flags, colours, a date, labels, account and project. Most setters
 * store the value and notify under their own name. The setters for the text boxes, LastMonthCount,
 * FilterName, EmailAccountID, BackgroundEmailBrushRulesFilter, CreateTask and SelectedProjectID
 * return early when the new value equals the current one, so reassigning the same value raises
 * nothing. Labels move in two steps: callers fill SelectedSupportLabels, then
 * InitializeFilterSupportLabels copies their IDs into FilterSupportLabels. When the object is
 * serialized with Newtonsoft.Json, only that ID list is written, because SelectedSupportLabels is
 * marked JsonIgnore.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.CommonLayout;
using System.Windows.Media;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Autofac;
using System.Drawing.Imaging;
using Newtonsoft.Json;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    public class EmailFilter : BaseViewModel
    {
        private Guid? _folderGUID;
        private EmailFolderType _emailFolderType;
        private string _findTextBox;
        private bool _isEmailReadenButtonActive;
        private bool _isEmailUnReadenButtonActive;
        private CommonLayout.Models.NumberType _lastMonthCount;
        private bool? _hasAttachments;
        private bool _isEmailSendOnlyToMeButtonActive;
        private EmailPriorityGetSentType _emailPriority;
        private bool _isOpenStateFilterActive;
        private bool _isInWorkStateFilterActive;
        private bool _isLatrerStateFilterActive;
        private bool _isCloseStateFilterActive;
        private EmailFolderType? _emailFolderFilterType;
        private SolidColorBrush _backgroundEmailBrushFilter;
        private NumberCommonKeyType? _numberCommonKey;
        private DateTime? _emailOlderThanDateTime;
        private string _findTextEmailFromBox;
        private string _findTextEmailToBox;
        private string _filterName;
        private Dictionary<string, object> _selectedSupportLabels;
        private List<long> _filterSupportLabels;
        private long _emailAccountID;
        private EmailPriority _emailPriorityFilter;
        private Guid? _currentEmaillFilterFolderGuid;
        private bool _isSpamRuleFilter;
        private EmailBackgrounColorType _backgroundEmailBrushRulesFilter;
        private bool _createTask;
        private long? _selectedProjectID;

        public EmailFilter()
        {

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

        /// <summary>
        /// An equal value returns before notifying. The comparison is ordinal and case-sensitive
        /// string equality, so changing only the letter case still counts as a new value and raises
        /// PropertyChanged. Null and an empty string are not equal, so switching between them also
        /// notifies.
        /// </summary>
        public string FindTextBox
        {
            get
            {
                return _findTextBox;
            }
            set
            {
                if (value == _findTextBox)
                {
                    return;
                }

                _findTextBox = value;
                OnPropertyChanged("FindTextBox");
            }
        }

        /// <summary>
        /// Uses the same early return as FindTextBox. The sender and recipient texts are kept apart
        /// from the free search text and from each other.
        /// </summary>
        public string FindTextEmailFromBox
        {
            get
            {
                return _findTextEmailFromBox;
            }
            set
            {
                if (value == _findTextEmailFromBox)
                {
                    return;
                }

                _findTextEmailFromBox = value;
                OnPropertyChanged("FindTextEmailFromBox");
            }
        }

        public string FindTextEmailToBox
        {
            get
            {
                return _findTextEmailToBox;
            }
            set
            {
                if (value == _findTextEmailToBox)
                {
                    return;
                }

                _findTextEmailToBox = value;
                OnPropertyChanged("FindTextEmailToBox");
            }
        }

        /// <summary>
        /// The read and unread flags are separate booleans. Both can be true or both false at once,
        /// because this class does not make them exclusive.
        /// </summary>
        public bool IsEmailReadenButtonActive
        {
            get
            {
                return _isEmailReadenButtonActive;
            }
            set
            {
                _isEmailReadenButtonActive = value;
                OnPropertyChanged("IsEmailReadenButtonActive");
            }
        }

        public bool IsEmailUnReadenButtonActive
        {
            get
            {
                return _isEmailUnReadenButtonActive;
            }
            set
            {
                _isEmailUnReadenButtonActive = value;
                OnPropertyChanged("IsEmailUnReadenButtonActive");
            }
        }

        public bool IsEmailSendOnlyToMeButtonActive
        {
            get
            {
                return _isEmailSendOnlyToMeButtonActive;
            }
            set
            {
                _isEmailSendOnlyToMeButtonActive = value;
                OnPropertyChanged("IsEmailSendOnlyToMeButtonActive");
            }
        }

        /// <summary>
        /// The early-return check uses whatever equality NumberType defines for ==. An assignment
        /// that compares equal raises no notification.
        /// </summary>
        public CommonLayout.Models.NumberType LastMonthCount
        {
            get
            {
                return _lastMonthCount;
            }
            set
            {
                if (value == _lastMonthCount)
                {
                    return;
                }

                _lastMonthCount = value;
                OnPropertyChanged("LastMonthCount");
            }
        }

        /// <summary>
        /// HasAttachments can hold true, false or null. Every assignment, including null, raises a
        /// notification.
        /// </summary>
        public bool? HasAttachments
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


        /// <summary>
        /// Lets outside code raise PropertyChanged for any property name. One use is after changing
        /// a collection such as SelectedSupportLabels in place, which its setter alone would not
        /// report. The name is passed through unchecked, so a misspelled name updates no binding.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public EmailPriorityGetSentType EmailPriority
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
        /// The four state flags IsOpenStateFilterActive, IsInWorkStateFilterActive,
        /// IsLatrerStateFilterActive and IsCloseStateFilterActive are independent, so any
        /// combination of them can be set. Each one notifies on every assignment.
        /// </summary>
        public bool IsOpenStateFilterActive
        {
            get
            {
                return _isOpenStateFilterActive;
            }
            set
            {
                _isOpenStateFilterActive = value;
                OnPropertyChanged("IsOpenStateFilterActive");
            }
        }

        public bool IsInWorkStateFilterActive
        {
            get
            {
                return _isInWorkStateFilterActive;
            }
            set
            {
                _isInWorkStateFilterActive = value;
                OnPropertyChanged("IsInWorkStateFilterActive");
            }
        }

        public bool IsLatrerStateFilterActive
        {
            get
            {
                return _isLatrerStateFilterActive;
            }
            set
            {
                _isLatrerStateFilterActive = value;
                OnPropertyChanged("IsLatrerStateFilterActive");
            }
        }

        public bool IsCloseStateFilterActive
        {
            get
            {
                return _isCloseStateFilterActive;
            }
            set
            {
                _isCloseStateFilterActive = value;
                OnPropertyChanged("IsCloseStateFilterActive");
            }
        }

        /// <summary>
        /// Backed by _emailFolderFilterType and stored apart from EmailFolderType. This one can be
        /// null, while the non-nullable EmailFolderType always holds some enum value, starting at
        /// the enum's default.
        /// </summary>
        public EmailFolderType? EmailRulesFolderFilterType
        {
            get
            {
                return _emailFolderFilterType;
            }
            set
            {
                _emailFolderFilterType = value;
                OnPropertyChanged("EmailRulesFolderFilterType");
            }
        }

        /// <summary>
        /// Holds a WPF SolidColorBrush, while BackgroundEmailBrushRulesFilter holds an
        /// EmailBackgrounColorType value. The two are stored separately, and neither setter updates
        /// the other.
        /// </summary>
        public SolidColorBrush BackgroundEmailBrushFilter
        {
            get
            {
                return _backgroundEmailBrushFilter;
            }
            set
            {
                _backgroundEmailBrushFilter = value;
                OnPropertyChanged("BackgroundEmailBrushFilter");
            }
        }

        /// <summary>
        /// The property name differs from its backing field _numberCommonKey. The notification uses
        /// the property name NumberCommonKeyFilterType, which bindings need.
        /// </summary>
        public NumberCommonKeyType? NumberCommonKeyFilterType
        {
            get
            {
                return _numberCommonKey;
            }
            set
            {
                _numberCommonKey = value;
                OnPropertyChanged("NumberCommonKeyFilterType");
            }
        }

        public DateTime? EmailOlderThanDateTime
        {
            get
            {
                return _emailOlderThanDateTime;
            }
            set
            {
                _emailOlderThanDateTime = value;
                OnPropertyChanged("EmailOlderThanDateTime");
            }
        }

        /// <summary>
        /// FilterName returns early on an equal string, using the same case-sensitive comparison as
        /// the search texts.
        /// </summary>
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

        //Support == Lable
        [JsonIgnore]
        public Dictionary<string, object> SelectedSupportLabels
        {
            // Creates an empty dictionary on first read, so this getter never returns null and
            // callers can add entries directly. If null is assigned through the setter, the next
            // read replaces it with a new empty dictionary. Adding or removing entries raises no
            // PropertyChanged; only replacing the whole dictionary does.
            get
            {
                if (_selectedSupportLabels == null)
                {
                    _selectedSupportLabels = new Dictionary<string, object>();
                }

                return _selectedSupportLabels;
            }
            set
            {
                _selectedSupportLabels = value;
                OnPropertyChanged("SelectedSupportLabels");
            }
        }

        /// <summary>
        /// Rebuilds FilterSupportLabels from the values in SelectedSupportLabels. It first empties
        /// the existing list, keeping the same list instance so anything holding a reference sees
        /// the result. It then appends each value's ID as a SupportLabel, in the dictionary's
        /// enumeration order. For example, with two selected labels whose IDs are 4 and 9, the list
        /// ends as 4 then 9, whatever it held before. The list is changed in place, so no
        /// PropertyChanged is raised for FilterSupportLabels.
        /// </summary>
        public void InitializeFilterSupportLabels()
        {
            FilterSupportLabels?.Clear();

            if (FilterSupportLabels == null)
            {
                FilterSupportLabels = new List<long>();
            }

            foreach (object item in SelectedSupportLabels.Values)
            {
                FilterSupportLabels.Add(((item as CommonLayout.Database.Models.SupportLabel)?.ID).Value);
            }
        }


        /// <summary>
        /// Like SelectedSupportLabels, this getter creates an empty list on first read, so reads
        /// never return null.
        /// </summary>
        public List<long> FilterSupportLabels
        {
            get
            {
                if (_filterSupportLabels == null)
                {
                    _filterSupportLabels = new List<long>();
                }

                return _filterSupportLabels;
            }
            set
            {
                _filterSupportLabels = value;
                OnPropertyChanged("FilterSupportLabels");
            }
        }

        /// <summary>
        /// Defaults to zero until a value is assigned. An equal value returns early without
        /// notifying.
        /// </summary>
        public long EmailAccountID
        {
            get
            {
                return _emailAccountID;
            }
            set
            {
                if (value == _emailAccountID)
                {
                    return;
                }

                _emailAccountID = value;
                OnPropertyChanged("EmailAccountID");
            }
        }

        /// <summary>
        /// There are two priority settings. EmailPriority is of type EmailPriorityGetSentType, and
        /// EmailPriorityFilter is of type EmailPriority. They are stored separately and set
        /// independently.
        /// </summary>
        public EmailPriority EmailPriorityFilter
        {
            get
            {
                return _emailPriorityFilter;
            }
            set
            {
                _emailPriorityFilter = value;
                OnPropertyChanged("EmailPriorityFilter");
            }
        }

        /// <summary>
        /// Backed by _currentEmaillFilterFolderGuid and kept apart from FolderGUID. Setting one
        /// does not change the other.
        /// </summary>
        public Guid? CurrentEmaillRulesFilterFolderGuid
        {
            get
            {
                return _currentEmaillFilterFolderGuid;
            }
            set
            {
                _currentEmaillFilterFolderGuid = value;
                OnPropertyChanged("CurrentEmaillRulesFilterFolderGuid");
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

        public EmailBackgrounColorType BackgroundEmailBrushRulesFilter
        {
            get
            {
                return _backgroundEmailBrushRulesFilter;
            }
            set
            {
                if (value == _backgroundEmailBrushRulesFilter)
                {
                    return;
                }

                _backgroundEmailBrushRulesFilter = value;
                OnPropertyChanged("BackgroundEmailBrushRulesFilter");
            }
        }

        /// <summary>
        /// CreateTask returns early on an equal value, so setting true twice raises only one
        /// notification.
        /// </summary>
        public bool CreateTask
        {
            get
            {
                return _createTask;
            }
            set
            {
                if (value == _createTask)
                {
                    return;
                }

                _createTask = value;
                OnPropertyChanged("CreateTask");
            }
        }

        /// <summary>
        /// Compares the nullable values with the lifted == operator. Null equals null, so assigning
        /// null again raises nothing, while a number and null are never equal. For example,
        /// changing 5 to null notifies, and changing null to null does not.
        /// </summary>
        public long? SelectedProjectID
        {
            get
            {
                return _selectedProjectID;
            }
            set
            {
                if (value == _selectedProjectID)
                {
                    return;
                }

                _selectedProjectID = value;
                OnPropertyChanged("SelectedProjectID");
            }
        }
    }
}
