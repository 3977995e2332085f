/*
 * Holds the settings a task list is filtered by: a name and search text, task type buttons, one
 * flag per task state, nullable three-way options and a month count. It also filters by
 * responsible, assignee, watcher, sprint, version and support labels. Object-valued filters are
 * marked JsonIgnore, and each copies its ID into a paired long? property, so Newtonsoft.Json
 * serializes only the IDs. Support labels follow the same split: the selection dictionary is
 * ignored, and InitializeFilterSupportLabels must be called after it changes to rebuild the
 * serialized ID list. Most setters notify even when the value is unchanged; only FilterName,
 * FindTextBox and LastMonthCount skip equal values.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Task;

using System.Collections.Generic;
using CommonLayout;
using CommonLayout.Database.Enums;
using CommonLayout.Database.Models;
using CommonLayout.Models;
using Newtonsoft.Json;

public class TaskFilter : BaseViewModel
{
    private bool? _isActive;
    private string _findTextBox;
    private bool _isIdeaFilterButtonActive;
    private bool _isTaskFilterButtonActive;
    private bool _isSupportTaskFilterButtonActive;
    private NumberType _lastMonthCount;

    private bool _isOpenStateFilterActive;
    private bool _isInWorkStateFilterActive;
    private bool _isQuestionStateFilterActive;
    private bool _isAnsweredStateFilterActive;
    private bool _isLatrerStateFilterActive;
    private bool _isCloseStateFilterActive;
    private bool _isAcceptStateFilterActive;
    private User _responsibleFilter;
    private User _assigneeFilter;
    private User _watcherFilter;
    private bool? _taskIsPLannedFilter;
    private bool _isRejectedStateFilterActive;
    private ProjectSprint _sprintFilter;
    private TaskType? _taskTypeFilter;
    private ProjectVersion _versionFilter;

    public TaskFilter()
    {
    }

    public string FilterName
    {
        get => _filterName;
        set
        {
            // Equal strings leave the name untouched and raise nothing; string == compares
            // content, not reference.
            if (value == _filterName) return;

            _filterName = value;

            OnPropertyChanged(nameof(FilterName));
        }
    }

    private string _filterName;

    public string FindTextBox
    {
        get => _findTextBox;
        set
        {
            if (value == _findTextBox) return;

            _findTextBox = value;

            OnPropertyChanged(nameof(FindTextBox));
        }
    }

    public bool? IsActive
    {
        get => _isActive;
        set
        {
            _isActive = value;
            OnPropertyChanged(nameof(IsActive));
        }
    }

    private bool? _hasSprints;
    public bool? HasSprints
    {
        get => _hasSprints;
        set
        {
            _hasSprints = value;
            OnPropertyChanged(nameof(HasSprints));
        }
    }
    public bool? IsSupportTaskVisibleForHelpDesk
    {
        get => _isSupportTaskVisibleForHelpDesk;
        set
        {
            _isSupportTaskVisibleForHelpDesk = value;
            OnPropertyChanged(nameof(IsSupportTaskVisibleForHelpDesk));
        }
    }
    private bool? _isSupportTaskVisibleForHelpDesk;

    /// <summary>
    /// The three type buttons are independent flags; no setter changes another, so any combination
    /// can be on at once.
    /// </summary>
    public bool IsIdeaFilterButtonActive
    {
        get => _isIdeaFilterButtonActive;
        set
        {
            _isIdeaFilterButtonActive = value;
            OnPropertyChanged(nameof(IsIdeaFilterButtonActive));
        }
    }

    public bool IsTaskFilterButtonActive
    {
        get => _isTaskFilterButtonActive;
        set
        {
            _isTaskFilterButtonActive = value;
            OnPropertyChanged(nameof(IsTaskFilterButtonActive));
        }
    }

    public bool IsSupportTaskFilterButtonActive
    {
        get => _isSupportTaskFilterButtonActive;
        set
        {
            _isSupportTaskFilterButtonActive = value;
            OnPropertyChanged(nameof(IsSupportTaskFilterButtonActive));
        }
    }

    public NumberType LastMonthCount
    {
        get => _lastMonthCount;
        set
        {
            if (value == _lastMonthCount) return;

            _lastMonthCount = value;

            OnPropertyChanged(nameof(LastMonthCount));
        }
    }

    /// <summary>
    /// Lets outside code raise a notification for any property name. Changes made in place, such as
    /// adding to SelectedSupportLabels or FilterSupportLabels, bypass the setters and raise nothing
    /// unless this is called.
    /// </summary>
    public void PropertyChangedTrigger(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }

    public bool IsOpenStateFilterActive
    {
        get => _isOpenStateFilterActive;
        set
        {
            _isOpenStateFilterActive = value;
            OnPropertyChanged(nameof(IsOpenStateFilterActive));
        }
    }

    public bool IsInWorkStateFilterActive
    {
        get => _isInWorkStateFilterActive;
        set
        {
            _isInWorkStateFilterActive = value;
            OnPropertyChanged(nameof(IsInWorkStateFilterActive));
        }
    }

    public bool IsQuestionStateFilterActive
    {
        get => _isQuestionStateFilterActive;
        set
        {
            _isQuestionStateFilterActive = value;
            OnPropertyChanged(nameof(IsQuestionStateFilterActive));
        }
    }

    public bool IsAnsweredStateFilterActive
    {
        get => _isAnsweredStateFilterActive;
        set
        {
            _isAnsweredStateFilterActive = value;
            OnPropertyChanged(nameof(IsAnsweredStateFilterActive));
        }
    }

    public bool IsLatrerStateFilterActive
    {
        get => _isLatrerStateFilterActive;
        set
        {
            _isLatrerStateFilterActive = value;
            OnPropertyChanged(nameof(IsLatrerStateFilterActive));
        }
    }

    public bool IsCloseStateFilterActive
    {
        get => _isCloseStateFilterActive;
        set
        {
            _isCloseStateFilterActive = value;
            OnPropertyChanged(nameof(IsCloseStateFilterActive));
        }
    }

    public bool IsAcceptStateFilterActive
    {
        get => _isAcceptStateFilterActive;
        set
        {
            _isAcceptStateFilterActive = value;
            OnPropertyChanged(nameof(IsAcceptStateFilterActive));
        }
    }

    public bool IsRejectedStateFilterActive
    {
        get => _isRejectedStateFilterActive;
        set
        {
            _isRejectedStateFilterActive = value;
            OnPropertyChanged(nameof(IsRejectedStateFilterActive));
        }
    }
    
    /// <summary>
    /// The user object is not serialized. After Newtonsoft.Json deserialization only
    /// ResponsibleIDFilter is restored, and ResponsibleFilter stays null until it is assigned
    /// again.
    /// </summary>
    [JsonIgnore]
    public User ResponsibleFilter
    {
        get => _responsibleFilter;
        set
        {
            _responsibleFilter = value;
            OnPropertyChanged(nameof(ResponsibleFilter));
            // Copies the ID so the serialized form follows the selection; assigning null clears
            // the ID through the null-conditional access.
            ResponsibleIDFilter = ResponsibleFilter?.ID;
            OnPropertyChanged(nameof(ResponsibleIDFilter));
        }
    }
    
    /// <summary>
    /// Setting the ID directly does not look up or change ResponsibleFilter, so the two can differ
    /// until the object is set again.
    /// </summary>
    public long? ResponsibleIDFilter
    {
        get => _responsibleIDFilter;
        set
        {
            _responsibleIDFilter = value;

            OnPropertyChanged(nameof(ResponsibleIDFilter));
        }
    }
    
    [JsonIgnore]
    public ProjectSprint SprintFilter
    {
        get => _sprintFilter;
        set
        {
            _sprintFilter = value;
            // Here the ID is copied before either notification, so a listener of SprintFilter
            // already sees the matching SprintIDFilter.
            SprintIDFilter = SprintFilter?.ID;
            OnPropertyChanged(nameof(SprintFilter));
            OnPropertyChanged(nameof(SprintIDFilter));
        }
    }
    
    public long? SprintIDFilter
    {
        get => _sprintIDFilter;
        set
        {
            _sprintIDFilter = value;

            OnPropertyChanged(nameof(SprintIDFilter));
        }
    }
    
    [JsonIgnore]
    public ProjectVersion VersionFilter
    {
        get => _versionFilter;
        set
        {
            _versionFilter = value;
            // Same object-to-ID copy as SprintFilter; a null version clears VersionIDFilter.
            VersionIDFilter = VersionFilter?.ID;
            OnPropertyChanged(nameof(VersionFilter));
            OnPropertyChanged(nameof(VersionIDFilter));
        }
    }
    
    public long? VersionIDFilter
    {
        get => _versionIDFilter;
        set
        {
            _versionIDFilter = value;

            OnPropertyChanged(nameof(VersionIDFilter));
        }
    }
    
    /// <summary>
    /// The nullable enum is kept as it is, with no ID mirror, so Newtonsoft.Json serializes it
    /// directly.
    /// </summary>
    public TaskType? TaskTypeFilter
    {
        get => _taskTypeFilter;
        set
        {
            _taskTypeFilter = value;
            OnPropertyChanged(nameof(TaskTypeFilter));
        }
    }

    /// <summary>
    /// Assignee and watcher repeat the sprint pattern: JSON ignores the user object and its ID
    /// property carries the value.
    /// </summary>
    [JsonIgnore]
    public User AssigneeFilter
    {
        get => _assigneeFilter;
        set
        {
            _assigneeFilter = value;
            AssigneeIDFilter = AssigneeFilter?.ID;
            OnPropertyChanged(nameof(AssigneeFilter));
            OnPropertyChanged(nameof(AssigneeIDFilter));
        }
    }
    
    public long? AssigneeIDFilter
    {
        get => _assigneeIDFilter;
        set
        {
            _assigneeIDFilter = value;

            OnPropertyChanged(nameof(AssigneeIDFilter));
        }
    }
    
    [JsonIgnore]
    public User WatcherFilter
    {
        get => _watcherFilter;
        set
        {
            _watcherFilter = value;

            WatcherIDFilter = WatcherFilter?.ID;
            OnPropertyChanged(nameof(WatcherFilter));
            OnPropertyChanged(nameof(WatcherIDFilter));
        }
    }
    
    public long? WatcherIDFilter
    {
        get => _watcherIDFilter;
        set
        {
            _watcherIDFilter = value;
            
            OnPropertyChanged(nameof(WatcherIDFilter));
        }
    }

    /// <summary>
    /// Nullable bool filters such as this keep null as a third value distinct from false, and
    /// Newtonsoft.Json writes it out as null.
    /// </summary>
    public bool? TaskIsPLannedFilter
    {
        get => _taskIsPLannedFilter;
        set
        {
            _taskIsPLannedFilter = value;
            OnPropertyChanged(nameof(TaskIsPLannedFilter));
        }
    }

    private bool? _taskIsInTime;
    public bool? TaskIsInTime
    {
        get => _taskIsInTime;
        set
        {
            _taskIsInTime = value;
            OnPropertyChanged(nameof(TaskIsInTime));
        }
    }

    private Dictionary<string, object> _selectedSupportLabels;
    
    [JsonIgnore]
    public Dictionary<string, object> SelectedSupportLabels
    {
        // Created on first read, so callers never get null. Assigning null is allowed, and the
        // next read replaces it with a new empty dictionary.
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
            OnPropertyChanged(nameof(SelectedSupportLabels));
        }
    }

    /// <summary>
    /// Rebuilds FilterSupportLabels from the values of SelectedSupportLabels and ignores the keys.
    /// For example, values of a label with ID 4, null and a label with ID 9 give [4, 9].
    /// </summary>
    public void InitializeFilterSupportLabels()
    {
        // Clearing first makes repeated calls replace the list rather than append to it. The list
        // is changed in place, so no notification for FilterSupportLabels is raised.
        FilterSupportLabels?.Clear();
        
        if (FilterSupportLabels == null)
        {
            FilterSupportLabels = new List<long>();   
        }
        
        foreach (var item in SelectedSupportLabels.Values)
        {
            // Null values are skipped; any other value must be a SupportLabel, or the cast throws
            // InvalidCastException.
            if (item == null) 
                continue;
            
            FilterSupportLabels.Add(((SupportLabel)item).ID);
        }
    }
    
    /// <summary>
    /// Backing fields for the ID mirrors and the label list. They stay null until set, except
    /// _filterSupportLabels, which its getter fills on first read.
    /// </summary>
    private long? _versionIDFilter;
    private long? _assigneeIDFilter;
    private long? _watcherIDFilter;
    private long? _sprintIDFilter;
    private List<long> _filterSupportLabels;
    private long? _responsibleIDFilter;

    /// <summary>
    /// Serialized, unlike SelectedSupportLabels, and created lazily like it, so reads never return
    /// null.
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
            OnPropertyChanged(nameof(FilterSupportLabels));
        }
    }
}
