/*
 * Holds one task as a bindable view model. Each setter stores its value and raises PropertyChanged
 * for itself and for the read-only properties listed after it, which are recomputed on every read
 * rather than cached. Tasks form a tree through Parent and Children. A task with no Parent and a
 * Root or Parent structure type counts as a main task; for any other task, the setters of
 * TaskIsPlanned, IsActive, Versions and Sprints discard the given value and copy the root's.
 * Permission flags compare CurrentLoggedUserID with the task's people and the Project's editor and
 * owner lists, so CurrentLoggedUserID, Parent, StructureType and Project should be set before the
 * inherited values are assigned and the flags are read.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Task
{
    using Project = CommonLayout.Database.Models.Project;
    using ProjectSprint = CommonLayout.Database.Models.ProjectSprint;
    using ProjectVersion = CommonLayout.Database.Models.ProjectVersion;
    using SupportLabel = CommonLayout.Database.Models.SupportLabel;
    using User = CommonLayout.Database.Models.User;

    /// <summary>
    /// Every notification goes through BaseViewModel's OnPropertyChanged with the property name as
    /// a string literal. Renaming a property therefore means updating each literal that names it; a
    /// stale literal leaves bindings to that property without refreshes.
    /// </summary>
    public class TaskModel : BaseViewModel
    {
        /// <summary>
        /// Raises no notification. CountOfFoundedWordsFilterText and DescriptionOfDocument read it
        /// on demand.
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// Compared against Responsible, Assignee, CreatedBy, Watchers and the project lists in
        /// every permission and role flag. It raises no notification, so bindings to those flags
        /// keep their old value until another setter or PropertyChangedTrigger raises them. At its
        /// default of 0 it matches only users whose ID is 0.
        /// </summary>
        public long CurrentLoggedUserID { get; set; }

        private string _name;
        private bool _isArchived;


        #region System



        private bool _isVirtual;

        private string _description2;

        private bool _isExpanded;
        private bool _isItemSelected;


        #endregion

        #region Number

        private NumberCommonKeyType? _numberCommonKey;

        #endregion

        #region Responsible

        private User _responsible;

        #endregion

        #region OnlyMembersAreVisible

        private CommonLayout.Database.Models.Binder _binder;

        #endregion

        #region NotificationLevel

        private NotificationShowLevelType _notificationShowLevelType;

        #endregion

        #region PrivateDocument

        private bool _privateDocumentIsVisibleForPublicMembers = false;

        #endregion

        #region Password

        private string _password;


        #endregion

        #region UserWhoHasLocketTest

        private User _lockedBy;
        private bool _isNumberCommonKeyAvailable;
        private User _lastUpdatedBy;
        private DateTime? _lastUpdatedDate;
        private User _createdBy;
        private string _numberText;

        #endregion

        #region UserCanOpenAndEditDocumentDirectInBinder

        private bool _userCanOpenAndEditDocumentDirectInBinder;
        private bool _documentCanBeOpenDirect;
        private string _tags;
        private DateTime? _createdDate;

        #endregion

        #region System

        private bool _isMainTypeAvailable = false;
        private TaskMainType _mainType;

        private TaskStructureType _structureType;

        private Project _project;
        #endregion



        private ObservableCollection<TaskModel> _children;
        private ColorProjectType _fontColor;

        private bool _isActive;
        private User _assignee;

        private TaskPriority _priority;
        private TaskType _taskType;
        private string _description;
        private TaskStateType _stateType;
        private bool _taskIsPlanned;
        private bool _supportTaskComesFromoSupportDesk;
        private long _number;
        private string _solution;
        private bool _supportTaskIsVisibleForSupportDesk;
        private bool _testIsRequired;
        /// <summary>
        /// Has three states. TestIsRequiredOrTestIsSuccessOrNotSuccessButNotNull treats null
        /// differently from both true and false.
        /// </summary>
        private bool? _testWasSuccesfull;
        private User _testedBy;
        /// <summary>
        /// Starts true, so a new task follows the tree-view branches of IsMainTypeAvailable and
        /// UpDownVisible until the flag is cleared.
        /// </summary>
        private bool _isTreeViewActiveListViewInactive = true;
        private ObservableCollection<TaskAcceptanceCriteria> _taskAcceptanceCriterias;
        private DateTime? _activatedDate;
        private EffortType _effortType;
        private bool _refreshSelectedTaskVersions;
        private Dictionary<string, object> _selectedTaskVersions;
        private ObservableCollection<ProjectSprint> _sprints;
        private ObservableCollection<ProjectVersion> _versions;
        private SupportLabel _supportLabel;
        private ObservableCollection<User> _watchers;
        private bool _isMyWorkspaceActiveAnnAllProjectsSelecvted;
        /// <summary>
        /// Backs Parent. Null marks the top of a chain, which IsMainTask, OrdinalButtonsVisible,
        /// UpDownVisible and GetRootTaskModel all test.
        /// </summary>
        private TaskModel _parent;
        private int _priorityOrdinalPLanning;
        private bool _hasSubTasks;
        private int _foundWeight;
        private int _countOfFoundedWordsFilter;
        private bool _ticketIsFromEmail;
        private string _ticketFromEmail;
        private DateTime? _expectedFinishedDate;
        /// <summary>
        /// Starts empty and is overwritten as a side effect each time one of the three
        /// traffic-light getters is read.
        /// </summary>
        private string _trafficLightPlanningToolTip = "";

        /// <summary>
        /// Parent is still null and StructureType still holds its default while these assignments
        /// run, so the conditional Versions and Sprints setters see whatever IsMainTask gives for
        /// that default.
        /// </summary>
        public TaskModel()
        {
            Children = new ObservableCollection<TaskModel>();
            // Versions and Sprints go through their setters, which keep the new collection only
            // when IsMainTask holds at this point.
            Versions = new ObservableCollection<ProjectVersion>();
            Sprints = new ObservableCollection<ProjectSprint>();
            // The remaining six collections are stored with no condition, so each of them starts
            // as an empty, non-null collection. Properties such as AttachmentsExist,
            // UserWatchsTask and PercantageText can therefore count them right away.
            Attachments = new ObservableCollection<AttachmentTask>();
            Histories = new ObservableCollection<TaskHistory>();
            Watchers = new ObservableCollection<User>();
            TaskRelations = new ObservableCollection<CommonLayout.Database.Models.TaskRelation>();
            TaskAcceptanceCriterias = new ObservableCollection<TaskAcceptanceCriteria>();
            Comments = new ObservableCollection<CommonLayout.Database.Models.TaskComment>();
        }

        #region System


        /// <summary>
        /// Stores the value without comparing it to the old one, then raises notifications for the
        /// type-dependent flags that follow. This includes the private support-task flags, so
        /// bindings to the support-desk and responsible-editing properties re-read them.
        /// </summary>
        public TaskMainType MainType
        {
            get => _mainType;
            set
            {
                _mainType = value;
                OnPropertyChanged("MainType");
                OnPropertyChanged("IsMainTypeAvailable");
                OnPropertyChanged("IsMainTYpeTypeAvailableInTaskView");

                OnPropertyChanged("IsSupportTaskAndUserIsResponsible");
                OnPropertyChanged("ShowSupportTaskComesFromoSupportDesk");
                OnPropertyChanged("IsSupportTaskAndUserIsAssignee");
                OnPropertyChanged("SupportTaskComesFromoSupportDeskTaskTypeIsSupportSupoprtLabelNAmeHasValue");

                OnPropertyChanged("UserCanEditTaskResponsible");
            }
        }

        /// <summary>
        /// The checks run in order. A Folder is never available. In list view (flag false), any
        /// other type is available. In tree view, only a Root whose MainType is Task or None is.
        /// For example, a Task with StructureType Parent gives false in tree view and true in list
        /// view. The flag's own setter does not re-raise this property.
        /// </summary>
        public bool IsMainTypeAvailable
        {
            get
            {
                if (MainType == TaskMainType.Folder)
                {
                    return false;
                }

                if (!IsTreeViewActiveListViewInactive)
                {
                    return true;
                }

                if (
                    IsTreeViewActiveListViewInactive == true && (MainType == TaskMainType.Task ||
                     MainType == TaskMainType.None) && StructureType == TaskStructureType.Root)
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Also raises IsMainTask and its negation, because both combine StructureType with Parent.
        /// Changing StructureType does not re-run the root-copy logic of TaskIsPlanned, IsActive,
        /// Versions or Sprints; that runs only when those setters are called.
        /// </summary>
        public TaskStructureType StructureType
        {
            get => _structureType;
            set
            {
                _structureType = value;
                OnPropertyChanged("StructureType");
                OnPropertyChanged("IsMainTypeAvailable");
                OnPropertyChanged("IsStructureTypeAvailable");
                OnPropertyChanged("IsMainTYpeTypeAvailableInTaskView");

                OnPropertyChanged("IsMainTask");
                OnPropertyChanged("IsNotMainTask");
                OnPropertyChanged("IsMainTaskAndProjectNotEqualZero");
            }
        }

        /// <summary>
        /// False only for Root. Every other StructureType value gives true.
        /// </summary>
        public bool IsStructureTypeAvailable
        {
            get
            {
                if (StructureType == TaskStructureType.Root)
                {
                    return false;
                }


                return true;
            }
        }

        /// <summary>
        /// False only for the single combination of Parent structure with Folder main type.
        /// </summary>
        public bool IsMainTYpeTypeAvailableInTaskView
        {
            get
            {
                if (StructureType == TaskStructureType.Parent && MainType == TaskMainType.Folder)
                {
                    return false;
                }

                return true;
            }
        }

        public TaskType TaskType
        {
            get => _taskType;
            set
            {
                _taskType = value;
                OnPropertyChanged("TaskType");
                OnPropertyChanged("IsNotNoneTaskType");
            }
        }


        /// <summary>
        /// False only for TaskType.None. The TaskType setter raises this flag together with itself.
        /// </summary>
        public bool IsNotNoneTaskType
        {
            get
            {
                if (TaskType == TaskType.None)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// A main task stores the given value. For any other task the argument is ignored and the
        /// root's current TaskIsPlanned is copied. For example, setting false on a subtask whose
        /// root is planned leaves it true. The copy is taken at set time, so a later change on the
        /// root reaches the subtask only when its setter runs again.
        /// </summary>
        public bool TaskIsPlanned
        {
            get => _taskIsPlanned;
            set
            {
                if (IsMainTask)
                {
                    _taskIsPlanned = value;
                }
                else
                {
                    // GetRootTaskModel follows Parent links upward. For a non-main task whose
                    // Parent is null, the root is this task itself, so the field keeps its current
                    // value and the assignment has no effect.
                    var rooTaskModel =GetRootTaskModel(this);
                    _taskIsPlanned = rooTaskModel.TaskIsPlanned;
                }

                OnPropertyChanged("TaskIsPlanned");
                OnPropertyChanged("TrafficLichtYellowTaskIsPlannedHasSprintsIsActive");
                OnPropertyChanged("TrafficLichtGreenTaskIsPlannedHasSprintsIsActiveAssigneeOrResponsibleExists");
                OnPropertyChanged("TrafficLichtLightGreenTaskIsPlannedHasSprintsIsActiveAssigneeAndResponsibleExists");
            }
        }


        /// <summary>
        /// Every state-button flag below reads StateType on each access, so all of them are
        /// re-raised here along with the late-icon flag that excludes Closed and Accepted states.
        /// </summary>
        public TaskStateType StateType
        {
            get => _stateType;
            set
            {
                _stateType = value;
                OnPropertyChanged("StateType");
                OnPropertyChanged("OpenStateVisible");
                OnPropertyChanged("OpenStateActive");
                OnPropertyChanged("OpenStateActive2");
                OnPropertyChanged("InWorkStateVisible");
                OnPropertyChanged("InWorkStateActive");
                OnPropertyChanged("QuestionStateVisible");
                OnPropertyChanged("QuestionStateActive");
                OnPropertyChanged("AnsweredStateVisible");
                OnPropertyChanged("AnsweredStateActive");
                OnPropertyChanged("LaterStateVisible");
                OnPropertyChanged("LaterStateActive");
                OnPropertyChanged("CloseStateVisible");
                OnPropertyChanged("CloseStateActive");
                OnPropertyChanged("AcceptedStateVisible");
                OnPropertyChanged("AcceptedStateActive");
                OnPropertyChanged("RejectedStateVisible");
                OnPropertyChanged("RejectedStateActive");
                OnPropertyChanged("CurrentTaskStateIsAaceptedOrRejected");
                OnPropertyChanged("CurrentTaskStateIsNotAaceptedAndNotRejected");
                OnPropertyChanged("IsTaskLateIconVisible");
            }
        }

        public int PriorityOrdinalPLanning
        {
            get => _priorityOrdinalPLanning;
            set
            {
                _priorityOrdinalPLanning = value;
                OnPropertyChanged("PriorityOrdinalPLanning");
            }
        }

        public TaskPriority Priority
        {
            get => _priority;
            set
            {
                _priority = value;
                OnPropertyChanged("Priority");
            }
        }

        public int FoundWeight
        {
            get => _foundWeight;
            set
            {
                _foundWeight = value;
                OnPropertyChanged("FoundWeight");
                OnPropertyChanged("FoundWeightExists");
                OnPropertyChanged("FoundWeightText");
            }
        }

        /// <summary>
        /// Only a weight above zero counts. Zero and negative weights both give false.
        /// </summary>
        public bool FoundWeightExists
        {
            get { return FoundWeight > 0; }
        }

        public string FoundWeightText
        {
            get { return FoundWeight.ToString(); }
        }

        public int CountOfFoundedWordsFilter
        {
            get => _countOfFoundedWordsFilter;
            set
            {
                _countOfFoundedWordsFilter = value;
                OnPropertyChanged("CountOfFoundedWordsFilter");
                OnPropertyChanged("CountOfFoundedWordsFilterExists");
                OnPropertyChanged("CountOfFoundedWordsFilterText");
            }
        }

        public bool CountOfFoundedWordsFilterExists
        {
            get { return CountOfFoundedWordsFilter > 0; }
        }

        /// <summary>
        /// Returns an empty string for an ID of zero or below, whatever the count. Otherwise it
        /// returns the count in its default number format.
        /// </summary>
        public string CountOfFoundedWordsFilterText
        {
            get
            {
                if (ID <= 0)
                {
                    return "";
                }

                return CountOfFoundedWordsFilter.ToString();
            }
        }


        /// <summary>
        /// The Priority setter raises only Priority, so bindings to this flag are not refreshed by
        /// a priority change alone.
        /// </summary>
        public bool IsNotLowPriority
        {
            get { return Priority != TaskPriority.Low; }
        }



        public ColorProjectType FontColor
        {
            get => _fontColor;
            set
            {
                _fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }

        /// <summary>
        /// Raises only itself. IsMainTypeAvailable and UpDownVisible read this flag but are not
        /// re-raised when it changes.
        /// </summary>
        public bool IsTreeViewActiveListViewInactive
        {
            get => _isTreeViewActiveListViewInactive;
            set
            {
                _isTreeViewActiveListViewInactive = value;
                OnPropertyChanged("IsTreeViewActiveListViewInactive");
            }
        }


        /// <summary>
        /// Raises DescriptionOfDocument, which embeds the creation date. CreatedDateText is not
        /// raised and is refreshed only when a binding re-reads it.
        /// </summary>
        public DateTime? CreatedDate
        {
            get => _createdDate;
            set
            {
                _createdDate = value;
                OnPropertyChanged("CreatedDate");
                OnPropertyChanged("CreatedDate");
                OnPropertyChanged("DescriptionOfDocument");
            }
        }

        /// <summary>
        /// Joins the short date and short time in the current culture with a space. With no date
        /// both parts are null, and the result is a single space.
        /// </summary>
        public string CreatedDateText
        {
            get { return CreatedDate?.ToShortDateString() + " " + CreatedDate?.ToShortTimeString(); }
        }

// Buttons on structure right panel are visible if this is the not root. Root has no Up Down buttons
        public bool OrdinalButtonsVisible
        {
            get
            {
                if (Parent == null)
                {
                    return false;
                }

                return true;
            }
        }


        /// <summary>
        /// A plain property with no notification. DescriptionOfDocument reads it on demand.
        /// </summary>
        public DateTime? LastUpdatedDate { get; set; }

        public DateTime? ClosedDate { get; set; }


        public long Level { get; set; }


        public long Ordinal { get; set; }

        public long Effort { get; set; }

        public EffortType EffortType
        {
            get => _effortType;
            set
            {
                _effortType = value;
                OnPropertyChanged("EffortType");
                OnPropertyChanged("EfforIsNotNull");
            }
        }


        /// <summary>
        /// False only for EffortType.Null_0. The EffortType setter raises it.
        /// </summary>
        public bool EfforIsNotNull
        {
            get => EffortType != EffortType.Null_0;
        }

        /// <summary>
        /// Notifies only when the text actually differs from the stored one, which keeps repeated
        /// identical assignments from re-rendering the name-based displays.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (value != _name)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                    OnPropertyChanged("ShortNameRightPanel");
                    OnPropertyChanged("ToolTip");
                    OnPropertyChanged("ShortNameRightStructur");
                    OnPropertyChanged("ToolTipStructureRight");
                    OnPropertyChanged(nameof(DescriptionOfDocument));
                    OnPropertyChanged(nameof(TaskName));
                }
            }
        }

        /// <summary>
        /// Prefixes SupportLabelShortText when the support-desk label condition holds. For example,
        /// a support-desk Task named Printer with label Hardware reads "(Hardware) Printer".
        /// Without that condition it is just Name, or an empty string when Name is null.
        /// </summary>
        public string TaskName
        {
            get
            {
                var x = "";
                if (SupportTaskComesFromoSupportDeskTaskTypeIsSupportSupoprtLabelNAmeHasValue)
                {
                    x= SupportLabelShortText ;
                }

                x += Name ;
                return x;
            }
        }

        public uint Ordner { get; set; }

        public string Index { get; set; }

        /// <summary>
        /// Raises only itself, although ToolTip and ToolTipStructureRight both include the
        /// description. Those tooltips pick up the new text when the Name setter or a fresh read
        /// refreshes them.
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public string Solution
        {
            get => _solution;
            set
            {
                _solution = value;
                OnPropertyChanged("Solution");
                OnPropertyChanged("IsSolution");
            }
        }

        // when is a solution the ticket is update from user we can move resolved ticket to processing tickets
        public bool IsSolution
        {
            // The value is trimmed before the emptiness test, so whitespace-only text and null
            // both give false.
            get { return !string.IsNullOrEmpty(Solution?.Trim()); }
        }


        public string Tags { get; set; }

        /// <summary>
        /// A plain property with no notification. The SupportTaskComes… combination flags that read
        /// it are refreshed only through the SupportTaskComesFromoSupportDesk setter or
        /// PropertyChangedTrigger.
        /// </summary>
        public bool TaskBelongsToMyProjects { get; set; }

        public bool TaskBelongsNotToMyProjects
        {
            get => !TaskBelongsToMyProjects;
        }


        /// <summary>
        /// Follows the same rule as TaskIsPlanned. Only a main task keeps the given value, and any
        /// other task copies the root's IsActive at the moment of the call.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (IsMainTask)
                {
                    _isActive = value;
                }
                else
                {
                    var rooTaskModel = GetRootTaskModel(this);
                    _isActive = rooTaskModel.IsActive;
                }

                OnPropertyChanged("IsActive");
                OnPropertyChanged("TrafficLichtYellowTaskIsPlannedHasSprintsIsActive");
                OnPropertyChanged("TrafficLichtGreenTaskIsPlannedHasSprintsIsActiveAssigneeOrResponsibleExists");
                OnPropertyChanged("TrafficLichtLightGreenTaskIsPlannedHasSprintsIsActiveAssigneeAndResponsibleExists");
            }
        }

        /// <summary>
        /// Raises the late icon, the three deadline flags and their tooltips, because all of them
        /// compute their result from this date and today's date on read.
        /// </summary>
        public DateTime? ExpectedFinishedDate
        {
            get => _expectedFinishedDate;
            set
            {
                _expectedFinishedDate = value;
                OnPropertyChanged("ExpectedFinishedDate");
                OnPropertyChanged("IsTaskLateIconVisible");


                OnPropertyChanged("TaskIsInTime");
                OnPropertyChanged("TaskIsInTimeButWarningIsActive");
                OnPropertyChanged("TaskIsLated");

                OnPropertyChanged("TaskIsInTimeToolTip");
                OnPropertyChanged("TaskIsInTimeButWarningIsActiveToolTip");
                OnPropertyChanged("TaskIsLatedToolTip");
            }
        }


        /// <summary>
        /// Shows for any task with a due date unless it is Closed or Accepted, so a Rejected task
        /// with a date still shows the icon.
        /// </summary>
        public bool IsTaskLateIconVisible
        {
            get
            {
                if (ExpectedFinishedDate != null && !(StateType == TaskStateType.Closed ||
                                                      StateType == TaskStateType.Accepted))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Compares DateTime.Today, which is midnight, against the full stored value. A due date
        /// later today therefore counts as in time, and a due date yesterday does not. With no date
        /// the result is false. When a date is set, this is exactly the negation of TaskIsLated.
        /// </summary>
        public bool TaskIsInTime
        {
            get
            {
                if (ExpectedFinishedDate != null)
                {
                    if ((DateTime.Today <= ExpectedFinishedDate.Value))
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Reads ExpectedFinishedDate.Value, so it needs a date to be set. It prints the whole-day
        /// difference; a task due in 5 days reads "(5 days to finish)".
        /// </summary>
        public string TaskIsInTimeToolTip
        {
            get
            {
                return string.Format("Task is in time ({0} days to finish)",
                    (ExpectedFinishedDate.Value.Date - DateTime.Today.Date).TotalDays);
            }
        }

        /// <summary>
        /// True when the due date is 0 to 3 days ahead, inclusive. For example, due today gives 0
        /// and true, due in 3 days gives true, due in 4 days gives false, and overdue gives a
        /// negative difference and false. This overlaps with TaskIsInTime, which is also true in
        /// that window.
        /// </summary>
        public bool TaskIsInTimeButWarningIsActive
        {
            get
            {
                if (ExpectedFinishedDate != null)
                {
                    if (((ExpectedFinishedDate.Value.Date - DateTime.Today.Date).TotalDays >= 00) &&
                        ((ExpectedFinishedDate.Value.Date - DateTime.Today.Date).TotalDays <= 3))
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }
        }

        public string TaskIsInTimeButWarningIsActiveToolTip
        {
            get
            {
                return string.Format(
                    "Task is in time but warrning - left less than 3 days to finish ({0} days to finish)",
                    (ExpectedFinishedDate.Value.Date - DateTime.Today.Date).TotalDays);
            }
        }

        /// <summary>
        /// True only when today's midnight is after the stored value. A date yesterday gives true,
        /// while any time today gives false because Today is not greater than it.
        /// </summary>
        public bool TaskIsLated
        {
            get
            {
                if (ExpectedFinishedDate != null)
                {
                    if (DateTime.Today > ExpectedFinishedDate.Value)
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Also needs a date to be set. The difference is due minus today, so an overdue task shows
        /// a negative count; due two days ago reads "(-2 days to late)".
        /// </summary>
        public string TaskIsLatedToolTip
        {
            get
            {
                return string.Format("Task is lated  ({0} days to late) ",
                    (ExpectedFinishedDate.Value.Date - DateTime.Today.Date).TotalDays);
            }
        }


        /// <summary>
        /// Raises the future-activation flag and its tooltip, both of which compare this date with
        /// the current date on read.
        /// </summary>
        public DateTime? ActivatedDate
        {
            get => _activatedDate;
            set
            {
                _activatedDate = value;
                OnPropertyChanged("ActivatedDate");
                OnPropertyChanged("IsActivatedSinceBiggerThanCurrentDate");
                OnPropertyChanged("ActivatedSinceBiggerThanCurrentDateToolTip");
            }
        }

        /// <summary>
        /// True only when the activation day is after today's date. For example, activation two
        /// days ahead gives true, while today or any past day gives false, as does no date at all.
        /// </summary>
        public bool IsActivatedSinceBiggerThanCurrentDate
        {
            get
            {
                if (ActivatedDate == null)
                {
                    return false;
                }

                if (DateTime.Now.Date >= ActivatedDate.Value.Date)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// With no date, the text ends after the colon and space.
        /// </summary>
        public string ActivatedSinceBiggerThanCurrentDateToolTip
        {
            get { return "This task will be activ since: " + ActivatedDate?.Date.ToLongDateString(); }
        }

        #endregion

        #region Samba Setting

        public bool OnlyInternUserCanSee { get; set; }
        public bool OnlyProjectMembersCanSee { get; set; }
        /// <summary>
        /// A plain property with no notification. UserCanEditTask, UserCanEditTaskResponsible and
        /// DescriptionOfDocument read it, and the creator alone is enough for the first two.
        /// </summary>
        public User CreatedBy { get; set; }

        /// <summary>
        /// Raised by the Assignee setter with the new user, which may be null.
        /// </summary>
        public event EventHandler<User> OnAssigneeChanged;
        // This is part of editory assignee. It must call from expander in additional properties of task, the last one
        public User Assignee
        {
            get => _assignee;
            set
            {
                _assignee = value;

                // Runs before any PropertyChanged notification, so handlers see the new Assignee
                // while bound properties have not yet been re-read. The event also fires when the
                // same user is assigned again.
                OnAssigneeChanged?.Invoke(this, value);

                OnPropertyChanged("Assignee");
                OnPropertyChanged("IsReposnsibleAsignneeOrOwner");
                OnPropertyChanged("AssigneeInfoirmation");


                OnPropertyChanged("UserCanEditTask");
                OnPropertyChanged("UserCanAddNewSubTask");
                OnPropertyChanged("UserIsAssigneeOrResponsibleOrWatcher");

                OnPropertyChanged("TrafficLichtYellowTaskIsPlannedHasSprintsIsActive");
                OnPropertyChanged("TrafficLichtGreenTaskIsPlannedHasSprintsIsActiveAssigneeOrResponsibleExists");
                OnPropertyChanged("TrafficLichtLightGreenTaskIsPlannedHasSprintsIsActiveAssigneeAndResponsibleExists");
            }
        }

        /// <summary>
        /// Raised only when the new value differs from the stored one by !=. PropertyChanged for
        /// TestedBy is raised on every assignment regardless.
        /// </summary>
        public event EventHandler<User> OnTestedByChanged;
        public User TestedBy
        {
            get => _testedBy;
            set
            {
                if (_testedBy != value)
                {
                    _testedBy = value;
                    OnTestedByChanged?.Invoke(this, value);
                }

                OnPropertyChanged("TestedBy");
            }
        }


        public bool CurrentTaskStateIsAaceptedOrRejected
        {
            get
            {
                if (StateType == TaskStateType.Accepted || StateType == TaskStateType.Rejected)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Exactly the negation of CurrentTaskStateIsAaceptedOrRejected. Both are raised by the
        /// StateType setter.
        /// </summary>
        public bool CurrentTaskStateIsNotAaceptedAndNotRejected
        {
            get
            {
                if (StateType == TaskStateType.Accepted || StateType == TaskStateType.Rejected)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Builds one line of name, phones and email, then a line break and the assignee's
        /// Represent value. With no assignee, the null-conditional reads yield only the separators
        /// and the " Represent:" label.
        /// </summary>
        public string AssigneeInfoirmation
        {
            get
            {
                {
                    return Assignee?.FirstName + " " + Assignee?.LastName + " / " + Assignee?.PhoneNumberMobile +
                           "/ " + Assignee?.PhoneNumberOffice + " / " + Assignee?.Email + " " +
                           Environment.NewLine + " Represent:" + Assignee?.Represent;
                }
            }
        }


        /// <summary>
        /// Lets code outside the class raise PropertyChanged for any property name. This is needed
        /// for derived properties whose inputs have no notifying setter, such as those reading
        /// TaskBelongsToMyProjects, CreatedBy or CurrentLoggedUserID.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public User LastUpdatedBy { get; set; }

        public event EventHandler<User> OnResponsibleChanged;

        // This is part of editory responsible. It must call from expander in additional properties of task, the last one.  Is connected with grid Right
        public User Responsible
        {
            get => _responsible;
            set
            {
                _responsible = value;
                // As with Assignee, the event fires before the property notifications and on every
                // assignment, including re-assigning the same user.
                OnResponsibleChanged?.Invoke(this, value);
                OnPropertyChanged("Responsible");
                OnPropertyChanged("ResponsibleText");
                OnPropertyChanged("ResponsibleShortText");
                OnPropertyChanged("ResponsibleContactText");
                OnPropertyChanged("DescriptionOfDocument");


                OnPropertyChanged("IsSupportTaskAndUserIsResponsible");
                OnPropertyChanged("IsReposnsibleAsignneeOrOwner");
                OnPropertyChanged("IsSupportTaskAndUserIsAssignee");

                OnPropertyChanged("UserCanEditTask");
                OnPropertyChanged("UserCanAddNewSubTask");

                OnPropertyChanged("UserIsAssigneeOrResponsibleOrWatcher");

                OnPropertyChanged("TrafficLichtYellowTaskIsPlannedHasSprintsIsActive");
                OnPropertyChanged("TrafficLichtGreenTaskIsPlannedHasSprintsIsActiveAssigneeOrResponsibleExists");
                OnPropertyChanged("TrafficLichtLightGreenTaskIsPlannedHasSprintsIsActiveAssigneeAndResponsibleExists");
            }
        }

        /// <summary>
        /// Each missing person contributes only empty name parts, so with neither set the result is
        /// "Responsible   Assignee:  ".
        /// </summary>
        public string ResponsibleText
        {
            get
            {
                return "Responsible " + Responsible?.FirstName + " " + Responsible?.LastName + " Assignee: " +
                       Assignee?.FirstName + " " + Assignee?.LastName;
            }
        }

        /// <summary>
        /// The contact line is built from Responsible, while the trailing Represent value is read
        /// from Assignee.
        /// </summary>
        public string ResponsibleContactText
        {
            get
            {
                return Responsible?.FirstName + " " + Responsible?.LastName + " " + Responsible?.PhoneNumberMobile +
                       " " + Responsible?.PhoneNumberOffice + " " + Responsible?.Email + "  " + Environment.NewLine +
                       " Represent:" + Assignee?.Represent;
            }
        }

        /// <summary>
        /// With no responsible the result is a single space. A full name longer than 24 characters
        /// is cut to its first 21 characters plus "... ", so a 30-character name becomes 25
        /// characters.
        /// </summary>
        public string ResponsibleShortText
        {
            get
            {
                {
                    var x = Responsible?.FirstName + " " + Responsible?.LastName;

                    if (x.Length > 24)
                    {
                        x = x.Substring(0, 21) + "... ";
                    }

                    return x;
                }
            }
        }


        /// <summary>
        /// Set independently of Project. This class never copies one into the other.
        /// </summary>
        public long? ProjectId { get; set; }
        public long CountOfFoundedWords { get; set; }

        /// <summary>
        /// Raises the two test/criteria summaries and the test-state flag, all of which read
        /// TestIsRequired.
        /// </summary>
        public bool TestIsRequired
        {
            get => _testIsRequired;
            set
            {
                _testIsRequired = value;
                OnPropertyChanged("TestIsRequired");

                OnPropertyChanged("TestIsRequiredOrAceptanceCriteriaExist");
                OnPropertyChanged("TestIsRequiredOrAceptanceCriteriaExistToolTip");
                OnPropertyChanged("TestIsRequiredOrTestIsSuccessOrNotSuccessButNotNull");
            }
        }

        public bool? TestWasSuccesfull
        {
            get => _testWasSuccesfull;
            set
            {
                _testWasSuccesfull = value;
                OnPropertyChanged("TestWasSuccesfull");
                OnPropertyChanged("TestIsRequiredOrTestIsSuccessOrNotSuccessButNotNull");
                OnPropertyChanged("TestWasSuccesfull2");
            }
        }

        /// <summary>
        /// Returns the same value as TestWasSuccesfull and is raised by its setter. It exists as a
        /// second read-only binding source.
        /// </summary>
        public bool? TestWasSuccesfull2
        {
            get { return TestWasSuccesfull; }
        }



        /// <summary>
        /// True when a test is required or at least one acceptance criterion is present. Replacing
        /// TaskAcceptanceCriterias, or adding to it, does not raise this property.
        /// </summary>
        public bool TestIsRequiredOrAceptanceCriteriaExist
        {
            get
            {
                if (TestIsRequired || (TaskAcceptanceCriterias != null && TaskAcceptanceCriterias.Count > 0))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Always starts with the test sentence, and appends the criteria sentence after two spaces
        /// only when the list is non-empty. Both parts can therefore appear together.
        /// </summary>
        public string TestIsRequiredOrAceptanceCriteriaExistToolTip
        {
            get
            {
                var x = "";
                if (TestIsRequired)
                    x += "Test is required and must be succesfull.";
                else
                    x += "Test is NOT required";

                if (TaskAcceptanceCriterias != null && TaskAcceptanceCriterias.Count > 0)
                {
                    x += "  Aceptance criterias exist all must be accepted to change the state on accepted";
                }

                return x;
            }
        }


        /// <summary>
        /// True once a test is required or any result, success or failure, has been recorded. It is
        /// false only when no test is required and the result is still null.
        /// </summary>
        public bool TestIsRequiredOrTestIsSuccessOrNotSuccessButNotNull
        {
            get
            {
                if (TestIsRequired || TestWasSuccesfull != null)
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Raises NumberText as well. NumberText is stored separately and not computed from Number,
        /// so this only makes bindings re-read whatever NumberText currently holds.
        /// </summary>
        public long Number
        {
            get => _number;
            set
            {
                _number = value;
                OnPropertyChanged("Number");
                OnPropertyChanged("NumberText");
            }
        }

        public string NumberText
        {
            get { return _numberText; }
            set
            {
                _numberText = value;
                OnPropertyChanged("NumberText");
            }
        }

        /// <summary>
        /// Project feeds every permission check and the project/team lines of
        /// DescriptionOfDocument, so its setter re-raises those.
        /// </summary>
        public Project Project
        {
            get => _project;
            set
            {
                _project = value;
                OnPropertyChanged("Project");
                OnPropertyChanged("UserCanEditTask");
                OnPropertyChanged("UserCanDeleteTask");
                OnPropertyChanged("UpDownVisible");
                OnPropertyChanged("UserCanEditTaskResponsible");
                OnPropertyChanged("DescriptionOfDocument");
                OnPropertyChanged("IsMainTaskAndProjectNotEqualZero");
            }
        }

        /// <summary>
        /// Requires edit rights and a Root or Parent structure type. Neither setter of those inputs
        /// re-raises UserCanEditTask's inputs for StructureType changes, although the StructureType
        /// setter does not raise this flag.
        /// </summary>
        public bool UserCanAddNewSubTask
        {
            get
            {
                if (UserCanEditTask &&
                    (StructureType == TaskStructureType.Root ||
                     StructureType == TaskStructureType.Parent
                    ))
                {
                    return true;
                }

                return false;
            }
        }



        /// <summary>
        /// The checks run in order. A task without a parent gets no buttons. List view gets none
        /// either. A task that is its parent's only child gets none. Finally, the current user must
        /// be able to edit. If Parent.Children is null, the sibling-count check is skipped.
        /// </summary>
        public bool UpDownVisible
        {
            get
            {
                if (Parent == null)
                {
                    return false;
                }

                if (IsTreeViewActiveListViewInactive == false)
                {
                    return false;
                }
                // if it has got only one child, it does not have to have got up down

                if (Parent != null && Parent.Children != null && Parent.Children.Count < 2)
                {
                    return false;
                }


                if (UserCanEditTask == false)
                {
                    return false;
                }

                return true;
            }
        }

        public bool UserCanNotEditTask
        {
            get { return !UserCanEditTask; }
        }

        /// <summary>
        /// Being responsible, assignee or creator grants editing at once. Otherwise the answer
        /// depends on the project type: Private uses PrivateEditors together with Owners, Public
        /// uses PublicEditors together with Owners, and any other type or a missing Project gives
        /// false.
        /// </summary>
        public bool UserCanEditTask
        {
            get
            {
                {
                    // A missing person yields a null ID, which never equals the long
                    // CurrentLoggedUserID, so a null Responsible, Assignee or CreatedBy simply
                    // fails this test.
                    if (Responsible?.ID == CurrentLoggedUserID ||
                        Assignee?.ID == CurrentLoggedUserID ||
                        CreatedBy?.ID == CurrentLoggedUserID)
                    {
                        return true;
                    }


                    var result = false;

                    if (Project != null)
                    {
                        if (Project.ProjectType == ProjectType.Private)
                        {
                            // Union reads both lists, so for a private project PrivateEditors and
                            // Owners must not be null. Users are then matched by ID rather than by
                            // object identity.
                            var list = Project.PrivateEditors.Union(Project.Owners).Distinct();
                            if (list != null)
                            {
                                foreach (var user in list)
                                {
                                    if (user.ID == CurrentLoggedUserID)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        else if (Project.ProjectType == ProjectType.Public)
                        {
                            var list = Project.PublicEditors.Union(Project.Owners).Distinct();
                            if (list != null)
                            {
                                foreach (var user in list)
                                {
                                    if (user.ID == CurrentLoggedUserID)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }

                    return result;
                }
            }
        }


        /// <summary>
        /// Uses only the project editor and owner lists. Unlike UserCanEditTask, being responsible,
        /// assignee or creator of the task does not grant deletion.
        /// </summary>
        public bool UserCanDeleteTask
        {
            get
            {
                var result = false;

                if (Project != null)
                {
                    if (Project.ProjectType == ProjectType.Private)
                    {
                        var list = Project.PrivateEditors.Union(Project.Owners).Distinct();
                        if (list != null)
                        {
                            foreach (var user in list)
                            {
                                if (user.ID == CurrentLoggedUserID)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else if (Project.ProjectType == ProjectType.Public)
                    {
                        var list = Project.PublicEditors.Union(Project.Owners).Distinct();
                        if (list != null)
                        {
                            foreach (var user in list)
                            {
                                if (user.ID == CurrentLoggedUserID)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }


                return result;
            }
        }

        /// <summary>
        /// The negation of the workspace flag, raised by that flag's setter.
        /// </summary>
        public bool IsMyWorkspaceNotActiveAndNoAllProjectSelected
        {
            get => !IsMyWorkspaceActiveAndAllProjectSelected;
        }

        //default project is selected  , aal is activ, and we are in my workspace

        public bool IsMyWorkspaceActiveAndAllProjectSelected
        {
            get { return _isMyWorkspaceActiveAnnAllProjectsSelecvted; }
            set
            {
                _isMyWorkspaceActiveAnnAllProjectsSelecvted = value;
                OnPropertyChanged("IsMyWorkspaceActiveAndAllProjectSelected");
                OnPropertyChanged("UserCanEditTaskResponsible");
                OnPropertyChanged("UserCanNotEditTaskResponsible");
                OnPropertyChanged("IsMyWorkspaceNotActiveAndNoAllProjectSelected");
            }
        }

        public bool UserCanNotEditTaskResponsible
        {
            get { return !UserCanEditTaskResponsible; }
        }


        /// <summary>
        /// Responsible editing is refused outright in the all-projects workspace view. Otherwise
        /// the responsible person or the creator may edit, but not the assignee, and after that the
        /// same project-list rules as UserCanEditTask apply.
        /// </summary>
        public bool UserCanEditTaskResponsible
        {
            get
            {
                if (_isMyWorkspaceActiveAnnAllProjectsSelecvted == true) // cannot edit respinsible in mw all prokects
                {
                    return false;
                }

                // Assignee is left out here, which is what separates this check from
                // UserCanEditTask.
                if (Responsible?.ID == CurrentLoggedUserID ||
                    CreatedBy?.ID == CurrentLoggedUserID)
                {
                    return true;
                }


                var result = false;

                if (Project != null)
                {
                    if (Project.ProjectType == ProjectType.Private)
                    {
                        var list = Project.PrivateEditors.Union(Project.Owners).Distinct();
                        if (list != null)
                        {
                            foreach (var user in list)
                            {
                                if (user.ID == CurrentLoggedUserID)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else if (Project.ProjectType == ProjectType.Public)
                    {
                        var list = Project.PublicEditors.Union(Project.Owners).Distinct();
                        if (list != null)
                        {
                            foreach (var user in list)
                            {
                                if (user.ID == CurrentLoggedUserID)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Compares watchers by ID with the current user. An empty or null list gives false.
        /// </summary>
        public bool UserWatchsTask
        {
            get
            {
                if (Watchers == null || Watchers.Count <= 0)
                {
                    return false;
                }

                foreach (var w in Watchers)
                {
                    if (w.ID == CurrentLoggedUserID)
                    {
                        return true;
                    }
                }

                return false;
            }
        }



        /// <summary>
        /// Concatenation never produces null, so a task with no name or description yields just the
        /// line break.
        /// </summary>
        public string ToolTipStructureRight
        {
            get
            {
                var s = Name + System.Environment.NewLine + Description;

                return s ?? "";
            }
        }

        /// <summary>
        /// Puts SupportLabelText, which includes its usage tip, in front of the name and
        /// description when the support-desk label condition holds.
        /// </summary>
        public string ToolTip
        {
            get
            {
                string x = "";
                if (SupportTaskComesFromoSupportDeskTaskTypeIsSupportSupoprtLabelNAmeHasValue)
                {
                    x = SupportLabelText;
                }

                x = x + Name + System.Environment.NewLine + Description;
                return x ?? "";
            }
        }

        /// <summary>
        /// Name must be non-null because its Length is read directly. Names longer than 39
        /// characters are cut to 36 plus "... ", so a 50-character name becomes 40 characters.
        /// </summary>
        public string ShortNameRightPanel
        {
            get
            {
                {
                    var x = Name;

                    if (x.Length > 39)
                    {
                        x = x.Substring(0, 36) + "... ";
                    }

                    return x;
                }
            }
        }

        /// <summary>
        /// Also needs a non-null Name. The limit is 13 characters: longer names keep 10 characters
        /// plus "... ", so "Implementation plan" becomes "Implementa... ".
        /// </summary>
        public string ShortNameRightStructur
        {
            get
            {
                {
                    var x = Name;

                    if (x.Length > 13)
                    {
                        x = x.Substring(0, 10) + "... ";
                    }

                    return x;
                }
            }
        }

        #endregion

        #region Support desk has got own support task, created from helpdesk

        /// <summary>
        /// Raises every combination flag and tooltip built on this value, including the
        /// label-prefix condition used by TaskName and ToolTip. It does not raise TaskName or
        /// ToolTip themselves.
        /// </summary>
        public bool SupportTaskComesFromoSupportDesk
        {
            get { return _supportTaskComesFromoSupportDesk; }
            set
            {
                _supportTaskComesFromoSupportDesk = value;

                OnPropertyChanged("SupportTaskComesFromoSupportDesk");
                OnPropertyChanged("ShowSupportTaskComesFromoSupportDesk");
                OnPropertyChanged("SupportTaskComesFromoSupportDeskOrTaskBelongsToMyProjects");
                OnPropertyChanged("SupportTaskComesFromoSupportDeskAndTAskIsOfTypeSupport");
                OnPropertyChanged("SupportTaskComesFromoSupportDeskOrTaskBelongsToMyProjectsToolTip");
                OnPropertyChanged("SupportTaskComesFromoSupportDeskTaskTypeIsSupportSupoprtLabelNAmeHasValue");

                OnPropertyChanged("SupportTaskComesNOTFromoSupportDeskAndTaskBelongsToMyProjects");
                OnPropertyChanged("SupportTaskComesNOTFromoSupportDeskAndTaskBelongsNOTToMyProjects");
                OnPropertyChanged("SupportTaskComesFromoSupportDeskAndTaskBelongsToMyProjects");
                OnPropertyChanged("SupportTaskComesFromoSupportDeskAndTaskBelongsNOTToMyProjects");
            }
        }

        /// <summary>
        /// Raises the three-part visibility flag that also requires a Task main type and a
        /// support-desk origin.
        /// </summary>
        public bool SupportTaskIsVisibleForSupportDesk
        {
            get { return _supportTaskIsVisibleForSupportDesk; }
            set
            {
                _supportTaskIsVisibleForSupportDesk = value;

                OnPropertyChanged("SupportTaskIsVisibleForSupportDesk");

                OnPropertyChanged(
                    "SupportTaskComesFromoSupportDeskAndTAskIsOfTypeSupportAndSupportTaskIsVisibleForSupportDesk");
            }
        }


        /// <summary>
        /// All four parts must hold: support-desk origin, Task main type, a label, and a label name
        /// with non-whitespace text. The label's null check comes before Name.Trim, so a missing
        /// label short-circuits safely, but a label whose Name is null must not reach the Trim
        /// call.
        /// </summary>
        public bool SupportTaskComesFromoSupportDeskTaskTypeIsSupportSupoprtLabelNAmeHasValue
        {
            get
            {
                return SupportTaskComesFromoSupportDesk && MainType == TaskMainType.Task &&
                       SupportLabel != null && !string.IsNullOrEmpty(SupportLabel.Name.Trim());
            }
        }


        /// <summary>
        /// displays task in task (my, all),project section, decide archive button visible or not
        /// </summary>
        public bool SupportTaskComesFromoSupportDeskOrTaskBelongsToMyProjects
        {
            get { return SupportTaskComesFromoSupportDesk || TaskBelongsToMyProjects; }
        }

        /// <summary>
        /// These four flags cover the four combinations of the two inputs, so exactly one of them
        /// is true at any time.
        /// </summary>
        public bool SupportTaskComesNOTFromoSupportDeskAndTaskBelongsToMyProjects
        {
            get { return !SupportTaskComesFromoSupportDesk && TaskBelongsToMyProjects; }
        }

        public bool SupportTaskComesNOTFromoSupportDeskAndTaskBelongsNOTToMyProjects
        {
            get { return !SupportTaskComesFromoSupportDesk && !TaskBelongsToMyProjects; }
        }

        public bool SupportTaskComesFromoSupportDeskAndTaskBelongsToMyProjects
        {
            get { return SupportTaskComesFromoSupportDesk && TaskBelongsToMyProjects; }
        }

        public bool SupportTaskComesFromoSupportDeskAndTaskBelongsNOTToMyProjects
        {
            get { return SupportTaskComesFromoSupportDesk && !TaskBelongsToMyProjects; }
        }

        /// <summary>
        /// Because exactly one of the four combination flags holds, exactly one of the four
        /// messages is assigned, and the initial empty string is always replaced.
        /// </summary>
        public string SupportTaskComesFromoSupportDeskOrTaskBelongsToMyProjectsToolTip
        {
            get
            {
                string x = "";

                if (SupportTaskComesNOTFromoSupportDeskAndTaskBelongsToMyProjects)
                {
                    x = "Support task comes NOT from support desk.Task belongs to Your projects and can be planned";
                }

                if (SupportTaskComesNOTFromoSupportDeskAndTaskBelongsNOTToMyProjects)
                {
                    x = "Support task comes NOT from support desk.Task belongs NOT to Your projects and can NOT be planned"
                        + System.Environment.NewLine +
                        "Only you see the task. Nobody knows You done it only responsible or assignne of the support task";
                }

                if (SupportTaskComesFromoSupportDeskAndTaskBelongsToMyProjects)
                {
                    x = "Support task comes from support desk.Task belongs to Your projects and can be planned";
                }

                if (SupportTaskComesFromoSupportDeskAndTaskBelongsNOTToMyProjects)
                {
                    x = "Support task comes from support desk.Task belongs NOT to Your projects and can NOT be planned. In this case it is ok It was created via help desk";
                }

                return x;
            }
        }

        /// <summary>
        /// Builds the same information from the two inputs directly as two sentences, one about
        /// origin and one about project membership.
        /// </summary>
        public string SupportTaskComesFromoSupportDeskOrTaskBelongsToMyProjectsToolTip2
        {
            get
            {
                var x = "";

                if (SupportTaskComesFromoSupportDesk)
                    x += "Support task comes from support desk.";
                else
                    x += "Support task comes NOT from support desk.";

                if (TaskBelongsToMyProjects)
                {
                    x += "Support task belongs to your projects and can be planned";
                }
                else
                {
                    x += "Support task belongs NOT to your projects and can NOT be planned";
                }

                return x;
            }
        }

        /// <summary>
        /// Depends only on MainType being Task, so the MainType setter raises it.
        /// </summary>
        public bool ShowSupportTaskComesFromoSupportDesk
        {
            get { return MainType == TaskMainType.Task; }
        }

        /// <summary>
        /// Requires both the Task main type and the support-desk origin.
        /// </summary>
        public bool SupportTaskComesFromoSupportDeskAndTAskIsOfTypeSupport
        {
            get { return MainType == TaskMainType.Task && SupportTaskComesFromoSupportDesk; }
        }

        /// <summary>
        /// Adds visibility for the support desk on top of the previous two conditions. Only the
        /// SupportTaskIsVisibleForSupportDesk setter raises it.
        /// </summary>
        public bool SupportTaskComesFromoSupportDeskAndTAskIsOfTypeSupportAndSupportTaskIsVisibleForSupportDesk
        {
            get
            {
                return MainType == TaskMainType.Task && SupportTaskComesFromoSupportDesk &&
                       SupportTaskIsVisibleForSupportDesk;
            }
        }

        #endregion

        public bool IsItemSelected
        {
            get => _isItemSelected;
            set
            {
                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        /// <summary>
        /// Backed by the _isExpanded field, which no other member reads.
        /// </summary>
        public bool IsItemExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsItemExpanded");
            }
        }


        /// <summary>
        /// Built fresh on each read from the people, dates, ID, versions, sprints, project and
        /// team. Missing people or dates leave their labels with blank values. Only the setters of
        /// CreatedDate, Name, Responsible and Project raise it.
        /// </summary>
        public string DescriptionOfDocument
        {
            get
            {
                var x = "Responsible: " + Responsible?.FirstName + " " + Responsible?.LastName + " " +
                        Responsible?.Email + " " + Responsible?.PhoneNumberMobile + " " + Environment.NewLine;
                x = x + "Updated by: " + LastUpdatedBy?.FirstName + " " + LastUpdatedBy?.LastName + " " +
                    LastUpdatedBy?.Email + " " + LastUpdatedBy?.PhoneNumberMobile + " " + Environment.NewLine;
                x = x + "Updated date: " + LastUpdatedDate?.ToShortDateString() + " " +
                    LastUpdatedDate?.ToShortTimeString() + " " + Environment.NewLine;
                x = x + "Created by: " + CreatedBy?.FirstName + " " + CreatedBy?.LastName + " " + CreatedBy?.Email +
                    " " + CreatedBy?.PhoneNumberMobile
                    + " " + Environment.NewLine;

                x = x + "Created time: " + CreatedDate?.ToShortDateString() + " " +
                    CreatedDate?.ToShortTimeString() + " " + Environment.NewLine;


                x = x + string.Format("TaskNumber: {0} {1}", this.ID, Environment.NewLine);
                x = x + "How to add color to description or comments, use html elements: <font color=\"red\">your text</font>  " +
                    Environment.NewLine + " black,red,green,blue,orange,purple,gray,granat " + Environment.NewLine;



                // GetVersions and GetSprints enumerate the collections, so Versions and Sprints
                // must both be non-null here.
                x = x + " Versions: " + GetVersions(Versions) + " " + Environment.NewLine;
                x = x + "Sprints: " + GetSprints(Sprints) + " " + Environment.NewLine;
                x = x + string.Format("Project: {0}({1}) {2}",this.Project?.Name, this.Project?.ID,Environment.NewLine);
                x = x + string.Format("Team: {0}({1}) {2}",this.Project?.Team?.Name, this.Project?.Team?.ID,Environment.NewLine);

                return x;
            }
        }

        /// <summary>
        /// Appends each trimmed name followed by " ,", splits on commas dropping empty pieces, and
        /// joins with ",". For example, 1.0 and 2.0 give "1.0 ,2.0 ,", then the pieces "1.0 " and
        /// "2.0 ", and the result "1.0 ,2.0 ". An empty collection gives "". A null entry adds "
        /// ,", which leaves a single-space piece, and a non-null version needs a non-null
        /// VersionName.
        /// </summary>
        public string GetVersions(ObservableCollection<ProjectVersion> versions)
        {
            string x = "";
            foreach (var version in versions)
            {
                x += version?.VersionName.Trim() + " ,";
            }

            // RemoveEmptyEntries drops the empty piece after the trailing comma but keeps
            // whitespace-only pieces.
            var versionsList = x.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            x = string.Join(",",versionsList.ToArray());

            return x;
        }

        /// <summary>
        /// Works like GetVersions but skips null sprints explicitly, so a null entry adds nothing.
        /// Each remaining sprint needs a non-null SprintName.
        /// </summary>
        public string GetSprints(ObservableCollection<ProjectSprint> sprints)
        {
            string x = "";
            foreach (var sprint in sprints)
            {
                if (sprint == null) continue;
                x += sprint?.SprintName.Trim() + " ,";
            }

            var sprintsList = x.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            x = string.Join(",", sprintsList.ToArray());

            return x;
        }

        /// <summary>
        /// Needs a non-null sprint flagged as current and a non-blank sprint text, so a current
        /// sprint whose name is blank does not count.
        /// </summary>
        public bool TaskHasGotCurrentSprint
        {
            get
            {
                var currentSprint = Sprints.Where(x => x != null && x.IsCurrenSprint == true).FirstOrDefault();
                if (currentSprint != null && SprintsShortText.Trim().Length > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public string TaskHasGotCurrentSprintToolTip
        {
            get
            {
                var x = "";
                if (TaskHasGotCurrentSprint)
                {
                    x = "Made in current sprint. Has got sprints " + System.Environment.NewLine + " " +
                        SprintsTextToolTip;
                }
                else
                {
                    x = "Not made in current sprint. Has got sprints " + System.Environment.NewLine + " " +
                        SprintsTextToolTip;
                }

                return x ?? "";
            }
        }

        /// <summary>
        /// Goes through the truncated text, but the first 24 characters of any non-blank list are
        /// enough for the trimmed length to be above zero.
        /// </summary>
        public bool TaskHasGotSprints
        {
            get
            {
                if (SprintsShortText.Trim().Length > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reading this getter rewrites TrafficLightPlanningToolTip, which raises PropertyChanged
        /// from inside a property read. The result requires sprints, an active state and a planned
        /// state, and ignores the people.
        /// </summary>
        public bool TrafficLichtYellowTaskIsPlannedHasSprintsIsActive
        {
            get
            {
                if (TaskHasGotSprints && IsActive == true && TaskIsPlanned == true)
                {
                    TrafficLightPlanningToolTip =
                        "Task has got sprints, is active, is planned, assignee AND responsible NOT exist. Task is prepared";
                }
                else
                {
                    TrafficLightPlanningToolTip =
                        " Task is NOT prepared. Adjust the sprints, is active, is planned, assignee, responsible.";
                }

                return TaskHasGotSprints && IsActive == true && TaskIsPlanned == true;
            }
        }

 
        /// <summary>
        /// Assigns its tooltip text whether or not the condition holds, so the shared tooltip ends
        /// up showing the text of whichever traffic-light getter a binding read last. The result
        /// adds at least one of Assignee or Responsible to the yellow conditions.
        /// </summary>
        public bool TrafficLichtGreenTaskIsPlannedHasSprintsIsActiveAssigneeOrResponsibleExists
        {
            get
            {
                TrafficLightPlanningToolTip =
                    "Task has got sprints, is active, is planned, assignee OR responsible exist";

                return TaskHasGotSprints && IsActive == true && TaskIsPlanned == true &&
                       (Assignee != null || Responsible != null);
            }
        }

    
        /// <summary>
        /// Requires both Assignee and Responsible, so whenever this is true the green and yellow
        /// flags are true as well.
        /// </summary>
        public bool TrafficLichtLightGreenTaskIsPlannedHasSprintsIsActiveAssigneeAndResponsibleExists
        {
            get
            {
                TrafficLightPlanningToolTip =
                    "Task has got sprints, is active, is planned, assignee AND responsible exist";

                return TaskHasGotSprints && IsActive == true && TaskIsPlanned == true &&
                       (Assignee != null && Responsible != null);
            }
        }

        /// <summary>
        /// Set from the traffic-light getters rather than by outside code in the shown class. Its
        /// setter notifies every time it is assigned.
        /// </summary>
        public string TrafficLightPlanningToolTip
        {
            get => _trafficLightPlanningToolTip;
            set
            {
                _trafficLightPlanningToolTip = value;
                OnPropertyChanged("TrafficLightPlanningToolTip");
            }
        }


        /// <summary>
        /// Count includes null entries, which GetSprints skips. For example, one null and one named
        /// sprint make TaskHasGotTwoSprints true while the text lists one name.
        /// </summary>
        public bool TaskHasGotOneSprint
        {
            get
            {
                if (TaskHasGotSprints && Sprints?.Count == 1)
                {
                    return true;
                }

                return false;
            }
        }

        public bool TaskHasGotTwoSprints
        {
            get
            {
                if (TaskHasGotSprints && Sprints?.Count == 2)
                {
                    return true;
                }

                return false;
            }
        }

        public bool TaskHasGotThreeSprints
        {
            get
            {
                if (TaskHasGotSprints && Sprints?.Count == 3)
                {
                    return true;
                }

                return false;
            }
        }


        public bool TaskHasGotMoreThanThreeSprints
        {
            get
            {
                if (TaskHasGotSprints && Sprints?.Count > 3)
                {
                    return true;
                }

                return false;
            }
        }

        public string TaskHasGotMoreThanThreeSprintsToolTip
        {
            get { return string.Format("Task made in /{0}/ sprints", CountOfSprints); }
        }

        /// <summary>
        /// Needs Sprints to be non-null, since it calls Value on the nullable count.
        /// </summary>
        public int CountOfSprints
        {
            get { return (Sprints?.Count).Value; }
        }


        /// <summary>
        /// Lists longer than 27 characters keep 24 characters plus "... ". TaskHasGotSprints and
        /// TaskHasGotCurrentSprint test this shortened text.
        /// </summary>
        public string SprintsShortText
        {
            get
            {
                var x = SprintsText;
                if (x.Length > 27)
                {
                    x = x.Substring(0, 24) + "... ";
                }

                return x;
            }
        }

        public string SprintsText
        {
            get
            {
                var x = "";

                x = GetSprints(Sprints);


                return x;
            }
        }

        /// <summary>
        /// Puts the current sprint's name, untrimmed and between slashes, in front of the full
        /// list. That sprint therefore appears twice, once at the front and once in the list.
        /// </summary>
        public string SprintsTextToolTip
        {
            get
            {
                var x = "";

                var currentSprint = Sprints.Where(s => s != null && s.IsCurrenSprint == true).FirstOrDefault();

                if (currentSprint != null)
                {
                    x = "Current sprint: /" + currentSprint.SprintName + "/, ";
                }

                x += GetSprints(Sprints);

                return x;
            }
        }


        /// <summary>
        /// Counts children that are Accepted, Closed or Rejected, and uses integer division, so the
        /// percentage is truncated. For example, Closed, Rejected and InWork give "| (2/3 - 66%)".
        /// Without children it returns "".
        /// </summary>
        public string PercantageText
        {
            get
            {
                string x = "";
                var countOfResolved = 0;

                if (Children != null && Children.Count > 0)
                {
                    foreach (var c in Children)
                    {
                        if ((c.StateType == TaskStateType.Accepted || c.StateType == TaskStateType.Closed) ||
                            c.StateType == TaskStateType.Rejected)
                        {
                            countOfResolved += 1;
                        }
                    }

                    // Children.Count is above zero here, so the division cannot be by zero.
                    var perc = (countOfResolved * 100) / Children.Count;
                    x = string.Format("| ({0}/{1} - {2}%)", countOfResolved, Children.Count, perc);
                }

                return x;
            }
        }


        /// <summary>
        /// Only criteria whose IsSuccesfull is true count; false and null do not. For example, one
        /// success among four criteria gives " (1/4 - 25%)".
        /// </summary>
        public string TaskAcceptanceCriteriasPercantageText
        {
            get
            {
                string x = "";
                var countOfResolved = 0;
                if (TaskAcceptanceCriterias != null && TaskAcceptanceCriterias.Count > 0)
                {
                    foreach (var c in TaskAcceptanceCriterias)
                    {
                        if (c.IsSuccesfull == true)
                        {
                            countOfResolved += 1;
                        }
                    }

                    var perc = (countOfResolved * 100) / TaskAcceptanceCriterias.Count;
                    x = string.Format(" ({0}/{1} - {2}%)", countOfResolved, TaskAcceptanceCriterias.Count, perc);
                }

                return x;
            }
        }

        /// <summary>
        /// Assignee or responsible identity is checked first, then ownership through the Project's
        /// Owners list.
        /// </summary>
        public bool IsReposnsibleAsignneeOrOwner
        {
            get
            {
                if (Assignee?.ID == CurrentLoggedUserID ||
                    Responsible?.ID == CurrentLoggedUserID ||
                    UserIsOwner)
                {
                    return true;
                }


                return false;
            }
        }

        /// <summary>
        /// A plain flag that this class never relates to Parent, StructureType or IsMainTask.
        /// </summary>
        public bool IsRoot { get; set; }

        /// <summary>
        /// Raises IsMainTask and its negation. Values already copied from a root by the inherited
        /// setters stay as they are when Parent changes.
        /// </summary>
        public TaskModel Parent
        {
            get => _parent;
            set
            {
                _parent = value;
                OnPropertyChanged("Parent");
                OnPropertyChanged("IsMainTask");
                OnPropertyChanged("IsNotMainTask");
            }
        }

        public bool IsMainTaskAndProjectNotEqualZero
        {
            get { return IsMainTask; }
        }

        /// <summary>
        /// A main task has no parent and a Root or Parent structure type. It decides whether the
        /// TaskIsPlanned, IsActive, Versions and Sprints setters keep their argument.
        /// </summary>
        public bool IsMainTask
        {
            get
            {
                return Parent == null && (StructureType == TaskStructureType.Root ||
                                          StructureType == TaskStructureType.Parent
                );
            }
        }

        /// <summary>
        /// The logical negation of IsMainTask.
        /// </summary>
        public bool IsNotMainTask
        {
            get
            {
                return Parent != null || (StructureType != TaskStructureType.Root &&
                       StructureType != TaskStructureType.Parent);
            }
        }


        /// <summary>
        /// Only replacing the collection raises PercantageText. Adding or removing children, or
        /// changing a child's state, does not.
        /// </summary>
        public ObservableCollection<TaskModel> Children
        {
            get => _children;
            set
            {
                _children = value;
                OnPropertyChanged("Children");
                OnPropertyChanged("PercantageText");
            }
        }


        /// <summary>
        /// Attachments and TaskRelations are auto-properties, so these existence flags are never
        /// raised from this class.
        /// </summary>
        public bool AttachmentsExist
        {
            get { return Attachments != null && Attachments.Count > 0; }
        }


        public bool RelationsExist
        {
            get { return TaskRelations != null && TaskRelations.Count > 0; }
        }

        public bool TaskAcceptanceCriteriasExist
        {
            get
            {
                return TaskAcceptanceCriterias != null && TaskAcceptanceCriterias.Count > 0;
            }
        }

        /// <summary>
        /// For a non-main task this shares the root's collection instance, so items added to the
        /// root's collection are visible here. Unlike Sprints, this setter raises no
        /// PropertyChanged.
        /// </summary>
        public ObservableCollection<ProjectVersion> Versions
        {
            get => _versions;
            set
            {
                if (IsMainTask)
                {
                    _versions = value;
                }
                else
                {
                    var rooTaskModel = GetRootTaskModel(this);
                    _versions = rooTaskModel.Versions;
                }
            }
        }

        /// <summary>
        /// Same root-sharing rule as Versions. For a parentless non-main task the root is the task
        /// itself, so the stored collection stays unchanged and may remain null. Every
        /// sprint-derived display is raised afterwards.
        /// </summary>
        public ObservableCollection<ProjectSprint> Sprints
        {
            get => _sprints;
            set
            {
                if (IsMainTask)
                {
                    _sprints = value;
                }
                else
                {
                    var rooTaskModel = GetRootTaskModel(this);
                    _sprints = rooTaskModel.Sprints;
                }

                OnPropertyChanged("Sprints");
                OnPropertyChanged("SprintsShortText");
                OnPropertyChanged("SprintsText");
                OnPropertyChanged("TaskHasGotCurrentSprint");
                OnPropertyChanged("TaskHasGotSprints");
                OnPropertyChanged("TaskHasGotTwoSprints");
                OnPropertyChanged("TaskHasGotThreeSprints");
                OnPropertyChanged("TaskHasGotMoreThanThreeSprints");
                OnPropertyChanged("CountOfSprints");
                OnPropertyChanged("TaskHasGotOneSprint");
                OnPropertyChanged("SprintsTextToolTip");
                OnPropertyChanged("TaskHasGotCurrentSprintToolTip");
                OnPropertyChanged("TrafficLichtYellowTaskIsPlannedHasSprintsIsActive");
                OnPropertyChanged("TrafficLichtGreenTaskIsPlannedHasSprintsIsActiveAssigneeOrResponsibleExists");
                OnPropertyChanged("TrafficLichtLightGreenTaskIsPlannedHasSprintsIsActiveAssigneeAndResponsibleExists");
            }
        }

        public ObservableCollection<AttachmentTask> Attachments { get; set; }

        public ObservableCollection<TaskHistory> Histories { get; set; }

        public ObservableCollection<CommonLayout.Database.Models.TaskComment> Comments { get; set; }

        public ObservableCollection<CommonLayout.Database.Models.TaskRelation> TaskRelations { get; set; }

        /// <summary>
        /// Replacing the list raises only the criteria percentage text, not
        /// TestIsRequiredOrAceptanceCriteriaExist or TaskAcceptanceCriteriasExist.
        /// </summary>
        public ObservableCollection<TaskAcceptanceCriteria> TaskAcceptanceCriterias
        {
            get => _taskAcceptanceCriterias;
            set
            {
                _taskAcceptanceCriterias = value;
                OnPropertyChanged("TaskAcceptanceCriterias");
                OnPropertyChanged("TaskAcceptanceCriteriasPercantageText");
            }
        }

        /// <summary>
        /// Raises UserIsAssigneeOrResponsibleOrWatcher but not UserWatchsTask.
        /// </summary>
        public ObservableCollection<User> Watchers
        {
            get => _watchers;
            set
            {
                _watchers = value;
                OnPropertyChanged("Watchers");
                OnPropertyChanged("UserIsAssigneeOrResponsibleOrWatcher");
            }
        }
        /// <summary>
        /// Follows Parent links recursively to the topmost task. Parent links must end in null,
        /// since a cycle would recurse until the stack overflows.
        /// </summary>
        private TaskModel GetRootTaskModel(TaskModel currentTaskModel)
        {
            if (currentTaskModel.Parent != null)
                return GetRootTaskModel(currentTaskModel.Parent);
            else
                return currentTaskModel;

        }


        /// <summary>
        /// Visible for InWork, Answered, Later, Closed, Accepted and Rejected; any other state
        /// hides it.
        /// </summary>
        public bool OpenStateVisible // if is open then not show it
        {
            get
            {
                if (StateType == TaskStateType.InWork || StateType == TaskStateType.Answered ||
                    StateType == TaskStateType.Later || StateType == TaskStateType.Closed ||
                    StateType == TaskStateType.Accepted || StateType == TaskStateType.Rejected)
                {
                    return true;
                }

                return false;
            }
        }

        public bool OpenStateActive
        {
            get { return StateType == TaskStateType.Open; }
        }

        /// <summary>
        /// Returns the same value as OpenStateActive. The StateType setter raises both.
        /// </summary>
        public bool OpenStateActive2
        {
            get { return StateType == TaskStateType.Open; }
        }

        /// <summary>
        /// Offered from Open, Answered, Later and Closed, but not from ToAnswer, Accepted, Rejected
        /// or InWork itself.
        /// </summary>
        public bool InWorkStateVisible
        {
            get
            {
                if (StateType == TaskStateType.Open || StateType == TaskStateType.Answered ||
                    StateType == TaskStateType.Later ||
                    StateType == TaskStateType.Closed)
                {
                    return true;
                }

                return false;
            }
        }

        public bool InWorkStateActive
        {
            get { return StateType == TaskStateType.InWork; }
        }

        /// <summary>
        /// Offered from InWork, Answered, Later and Closed, but not from Open.
        /// </summary>
        public bool QuestionStateVisible
        {
            get
            {
                if (StateType == TaskStateType.InWork || StateType == TaskStateType.Answered ||
                    StateType == TaskStateType.Later ||
                    StateType == TaskStateType.Closed)
                {
                    return true;
                }

                return false;
            }
        }

        public bool QuestionStateActive
        {
            get { return StateType == TaskStateType.ToAnswer; }
        }

        /// <summary>
        /// Offered only while the task is in ToAnswer.
        /// </summary>
        public bool AnsweredStateVisible
        {
            get { return StateType == TaskStateType.ToAnswer; }
        }

        public bool AnsweredStateActive
        {
            get { return StateType == TaskStateType.Answered; }
        }

        /// <summary>
        /// Offered from Open, InWork, Answered and Closed.
        /// </summary>
        public bool LaterStateVisible
        {
            get
            {
                if (StateType == TaskStateType.Open || StateType == TaskStateType.InWork ||
                    StateType == TaskStateType.Answered ||
                    StateType == TaskStateType.Closed)
                {
                    return true;
                }

                return false;
            }
        }

        public bool LaterStateActive
        {
            get { return StateType == TaskStateType.Later; }
        }

        /// <summary>
        /// Offered from Open, InWork, Answered and Later, so an Accepted or Rejected task cannot be
        /// closed from these buttons.
        /// </summary>
        public bool CloseStateVisible
        {
            get
            {
                if (StateType == TaskStateType.Open || StateType == TaskStateType.InWork ||
                    StateType == TaskStateType.Answered ||
                    StateType == TaskStateType.Later
                   )
                {
                    return true;
                }

                return false;
            }
        }

        public bool CloseStateActive
        {
            get { return StateType == TaskStateType.Closed; }
        }

        /// <summary>
        /// The state must be one of Open, InWork, Answered, Later or Closed, and the user must be a
        /// project owner or the assignee of a Task-type task. Neither role input raises this flag
        /// when ownership changes through Project.
        /// </summary>
        public bool
            AcceptedStateVisible // is visible only for owners of projects and for assignee and support desk tasks
        {
            get
            {
                if (
                    (StateType == TaskStateType.Open || StateType == TaskStateType.InWork ||
                     StateType == TaskStateType.Answered ||
                     StateType == TaskStateType.Later || StateType == TaskStateType.Closed
                    ) && (UserIsOwner || IsSupportTaskAndUserIsAssignee)

                )
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Offered from Open, InWork and Later, without any role check.
        /// </summary>
        public bool RejectedStateVisible
        {
            get
            {
                if (StateType == TaskStateType.Open || StateType == TaskStateType.InWork
                    || StateType == TaskStateType.Later
                   )
                {
                    return true;
                }

                return false;
            }
        }

        public bool RejectedStateActive
        {
            get { return StateType == TaskStateType.Rejected; }
        }

        private bool IsSupportTaskAndUserIsResponsible
        {
            get { return MainType == TaskMainType.Task && Responsible.ID == CurrentLoggedUserID; }
        }

        /// <summary>
        /// Uses the null-conditional ID, so with no assignee it is false.
        /// </summary>
        private bool IsSupportTaskAndUserIsAssignee
        {
            get { return MainType == TaskMainType.Task && Assignee?.ID == CurrentLoggedUserID; }
        }

        /// <summary>
        /// Checks the same three roles as UserWatchsTask plus assignee and responsible. A null
        /// Watchers list makes the Any test compare null with true, which gives false.
        /// </summary>
        public bool UserIsAssigneeOrResponsibleOrWatcher
        {
            get
            {
                if (Assignee?.ID == CurrentLoggedUserID)
                {
                    return true;
                }

                if (Responsible?.ID == CurrentLoggedUserID)
                {
                    return true;
                }


                if (Watchers?.Any(x => x.ID == CurrentLoggedUserID) == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Needs a Project, and that project's Owners list must be non-null for Distinct to run.
        /// Owners are matched by ID.
        /// </summary>
        public bool UserIsOwner
        {
            get
            {
                bool result = false;
                if (Project != null)
                {
                    var list = Project.Owners.Distinct();
                    if (list != null)
                    {
                        foreach (var user in list)
                        {
                            if (user.ID == CurrentLoggedUserID)
                            {
                                return true;
                            }
                        }
                    }
                }

                return result;
            }
        }

        public bool AcceptedStateActive
        {
            get { return StateType == TaskStateType.Accepted; }
        }




        #region Support Label

        /// <summary>
        /// Raises the label-prefix condition and both label texts. TaskName and ToolTip, which use
        /// them, are not raised here.
        /// </summary>
        public SupportLabel SupportLabel
        {
            get => _supportLabel;
            set
            {
                _supportLabel = value;
                OnPropertyChanged("SupportLabel");
                OnPropertyChanged("SupportTaskComesFromoSupportDeskTaskTypeIsSupportSupoprtLabelNAmeHasValue");
                OnPropertyChanged("SupportLabelShortText");
                OnPropertyChanged("SupportLabelText");
            }
        }

        /// <summary>
        /// The name is trimmed, and an empty string is used when the label or name is missing.
        /// Names longer than 16 characters keep 13 plus "... ", and the result is wrapped as
        /// "(name) ". A missing label gives "() ".
        /// </summary>
        public string SupportLabelShortText
        {
            get
            {
                var x = SupportLabel?.Name?.Trim()??"";

                if (x.Length > 16)
                {
                    x = x.Substring(0, 13) + "... ";
                }

                return $"({x}) ";
            }
        }

        /// <summary>
        /// Uses the whole trimmed name followed by a space inside the parentheses, then appends the
        /// usage tip. A missing label gives "( )".
        /// </summary>
        public string SupportLabelText
        {
            get
            {
                var x = SupportLabel?.Name?.Trim() + " ";
                return $"({x}) (Tip: first 13 sign of  support label name will be shown at the beginning of the task name)";
            }
        }


        #endregion

        /// <summary>
        /// A stored flag that this class does not derive from Children.
        /// </summary>
        public bool HasSubTasks
        {
            get => _hasSubTasks;
            set
            {
                _hasSubTasks = value;
                OnPropertyChanged("HasSubTasks");
            }
        }

        /// <summary>
        /// Writable only within the same assembly, unlike the neighbouring counters.
        /// </summary>
        public long CountOfReallFoundedWords { get; internal set; }

        /// <summary>
        /// Raises only itself. TicketFromEmail is set separately through its own setter.
        /// </summary>
        public bool TicketIsFromEmail
        {
            get => _ticketIsFromEmail;
            set
            {
                _ticketIsFromEmail = value;
                OnPropertyChanged("TicketIsFromEmail");
            }
        }

        public string TicketFromEmail // if it is from email what email is it
        {
            get => _ticketFromEmail;
            set
            {
                _ticketFromEmail = value;
                OnPropertyChanged("TicketFromEmail");
            }
        }

     
    }
}
