/*
 * Holds task counts for a statistics bar: eight per-status counts, planned and not planned counts
 * with their split by task, idea and support type, and an effort total. Read-only properties add
 * the statuses into three groups and build tooltip text. They are computed again on every get, so
 * they have no backing field and no setter of their own. Each setter therefore calls
 * OnPropertyChanged for every derived property that reads it, after storing the new value, so a
 * listener that rereads a sum sees the updated figure. A new derived property needs its name added
 * to the notifications of each setter it reads.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Task;

using CommonLayout;

public class StaticticProgressBarModel : BaseViewModel
{
    /// <summary>
    /// Backing fields start at zero, so every sum is zero and each tooltip shows zeros until the
    /// setters are called.
    /// </summary>
    private int _countOfOpenTasks;
    private int _countOfInWorkTasks;
    private int _countOfQuestionTasks;
    private int _countOfAnsweredTasks;
    private int _countOfLaterTasks;
    private int _countOfClosedTasks;
    private int _countOfAcceptedTasks;
    private int _countOfRejectedTasks;
    private int _countOfNotPlannedTask;
    private int _countOfPlannedTask;
    private double _effortOfTasks;
    private int _countOfPlannedTaskTypeTask;
    private int _countOfPlannedTaskTypeIdea;
    private int _countOfPlannedTaskTypeSupport;
    private int _countOfNotPlannedTaskTypeTask;
    private int _countOfNotPlannedTaskTypeIdea;
    private int _countOfNotPlannedTaskTypeSupport;

    public StaticticProgressBarModel() { }

    public int CountOfOpenTasks
    {
        get => _countOfOpenTasks;
        set
        {
            // Assigning the current value returns before any notification, so repeated updates
            // with unchanged counts raise nothing; the other setters in this class guard the same
            // way.
            if (value == _countOfOpenTasks)
                return;

            _countOfOpenTasks = value;

            OnPropertyChanged(nameof(CountOfOpenTasks));
            // Open and question counts feed the same group, so both their setters notify the group
            // sum and its tooltip as well as themselves.
            OnPropertyChanged(nameof(CountOfOpenAndQuestionTasks));
            OnPropertyChanged(nameof(CountOfOpenAndQuestionTasksTextToolTip));
        }
    }

    /// <summary>
    /// In-work, answered and later counts form the second group; each of these three setters
    /// notifies CountOfInWorkAndAnsweredAndLAterTasks and its tooltip besides itself.
    /// </summary>
    public int CountOfInWorkTasks
    {
        get => _countOfInWorkTasks;
        set
        {
            if (value == _countOfInWorkTasks)
                return;

            _countOfInWorkTasks = value;

            OnPropertyChanged(nameof(CountOfInWorkTasks));
            OnPropertyChanged(nameof(CountOfInWorkAndAnsweredAndLAterTasks));
            OnPropertyChanged(nameof(CountOfInWorkAndAnsweredAndLAterTasksTextToolTip));
        }
    }

    public int CountOfQuestionTasks
    {
        get => _countOfQuestionTasks;
        set
        {
            if (value == _countOfQuestionTasks)
                return;

            _countOfQuestionTasks = value;

            OnPropertyChanged(nameof(CountOfQuestionTasks));
            OnPropertyChanged(nameof(CountOfOpenAndQuestionTasks));
            OnPropertyChanged(nameof(CountOfOpenAndQuestionTasksTextToolTip));
        }
    }

    public int CountOfAnsweredTasks
    {
        get => _countOfAnsweredTasks;
        set
        {
            if (value == _countOfAnsweredTasks)
                return;

            _countOfAnsweredTasks = value;

            OnPropertyChanged(nameof(CountOfAnsweredTasks));
            OnPropertyChanged(nameof(CountOfInWorkAndAnsweredAndLAterTasks));
            OnPropertyChanged(nameof(CountOfInWorkAndAnsweredAndLAterTasksTextToolTip));
        }
    }

    public int CountOfLaterTasks
    {
        get => _countOfLaterTasks;
        set
        {
            if (value == _countOfLaterTasks)
                return;

            _countOfLaterTasks = value;

            OnPropertyChanged(nameof(CountOfLaterTasks));
            OnPropertyChanged(nameof(CountOfInWorkAndAnsweredAndLAterTasks));
            OnPropertyChanged(nameof(CountOfInWorkAndAnsweredAndLAterTasksTextToolTip));
        }
    }

    /// <summary>
    /// Closed, accepted and rejected counts form the third group, notified the same way from each
    /// of their three setters.
    /// </summary>
    public int CountOfClosedTasks
    {
        get => _countOfClosedTasks;
        set
        {
            if (value == _countOfClosedTasks)
                return;

            _countOfClosedTasks = value;

            OnPropertyChanged(nameof(CountOfClosedTasks));
            OnPropertyChanged(nameof(CountOfClosedAndAcceptedAndRejectedTasks));
            OnPropertyChanged(nameof(CountOfClosedAndAcceptedAndRejectedTasksTextToolTip));
        }
    }

    public int CountOfAcceptedTasks
    {
        get => _countOfAcceptedTasks;
        set
        {
            if (value == _countOfAcceptedTasks)
                return;

            _countOfAcceptedTasks = value;

            OnPropertyChanged(nameof(CountOfAcceptedTasks));
            OnPropertyChanged(nameof(CountOfClosedAndAcceptedAndRejectedTasks));
            OnPropertyChanged(nameof(CountOfClosedAndAcceptedAndRejectedTasksTextToolTip));
        }
    }

    public int CountOfRejectedTasks
    {
        get => _countOfRejectedTasks;
        set
        {
            if (value == _countOfRejectedTasks)
                return;

            _countOfRejectedTasks = value;

            OnPropertyChanged(nameof(CountOfRejectedTasks));
            OnPropertyChanged(nameof(CountOfClosedAndAcceptedAndRejectedTasks));
            OnPropertyChanged(nameof(CountOfClosedAndAcceptedAndRejectedTasksTextToolTip));
        }
    }

    /// <summary>
    /// The planned total is set on its own and is not derived from the three planned type counts
    /// below. It appears only inside CountOfPlannedTasksTextToolTip, so that tooltip is notified
    /// with it.
    /// </summary>
    public int CountOfPlannedTask
    {
        get => _countOfPlannedTask;
        set
        {
            if (value == _countOfPlannedTask)
                return;

            _countOfPlannedTask = value;

            OnPropertyChanged(nameof(CountOfPlannedTask));
            OnPropertyChanged(nameof(CountOfPlannedTasksTextToolTip));
        }
    }

    public int CountOfNotPlannedTask
    {
        get => _countOfNotPlannedTask;
        set
        {
            if (value == _countOfNotPlannedTask) return;

            _countOfNotPlannedTask = value;

            OnPropertyChanged(nameof(CountOfNotPlannedTask));
            OnPropertyChanged(nameof(CountOfNotPlannedTasksTextToolTip));
        }
    }

    /// <summary>
    /// Recomputed on each read. For example, open 3 and question 2 give 5, and the tooltip reads
    /// "Open:3  Question: 2".
    /// </summary>
    public int CountOfOpenAndQuestionTasks => CountOfOpenTasks + CountOfQuestionTasks;
    public string CountOfOpenAndQuestionTasksTextToolTip => $"Open:{CountOfOpenTasks}  Question: {CountOfQuestionTasks}";

    /// <summary>
    /// With in work 4, answered 1 and later 2 this returns 7, and the tooltip lists the three
    /// parts.
    /// </summary>
    public int CountOfInWorkAndAnsweredAndLAterTasks => CountOfInWorkTasks + CountOfAnsweredTasks + CountOfLaterTasks;
    public string CountOfInWorkAndAnsweredAndLAterTasksTextToolTip => $"In work:{CountOfInWorkTasks}  Answered: {CountOfAnsweredTasks} Later: {CountOfLaterTasks}";

    /// <summary>
    /// Sum of the closed, accepted and rejected counts; for example 5 + 2 + 1 gives 8.
    /// </summary>
    public int CountOfClosedAndAcceptedAndRejectedTasks => CountOfClosedTasks + CountOfAcceptedTasks + CountOfRejectedTasks;
    public string CountOfClosedAndAcceptedAndRejectedTasksTextToolTip => $"Closed:{CountOfClosedTasks}  Accepted: {CountOfAcceptedTasks} Rejected: {CountOfRejectedTasks}";

    /// <summary>
    /// Effort feeds no derived property, so its setter notifies only itself. Its guard compares
    /// doubles with exact equality, so any tiny difference counts as a change.
    /// </summary>
    public double EffortOfTasks
    {
        get => _effortOfTasks;
        set
        {
            if (value == _effortOfTasks) return;

            _effortOfTasks = value;
            OnPropertyChanged(nameof(EffortOfTasks));
        }
    }

    /// <summary>
    /// Each planned type setter notifies the planned tooltip, since that string lists all three
    /// types; the not planned type setters below do the same for their own tooltip.
    /// </summary>
    public int CountOfPlannedTaskTypeTask
    {
        get => _countOfPlannedTaskTypeTask;
        set
        {
            if (value == _countOfPlannedTaskTypeTask) return;

            _countOfPlannedTaskTypeTask = value;

            OnPropertyChanged(nameof(CountOfPlannedTaskTypeTask));
            OnPropertyChanged(nameof(CountOfPlannedTasksTextToolTip));
        }
    }

    public int CountOfPlannedTaskTypeIdea
    {
        get => _countOfPlannedTaskTypeIdea;
        set
        {
            if (value == _countOfPlannedTaskTypeIdea) return;

            _countOfPlannedTaskTypeIdea = value;

            OnPropertyChanged(nameof(CountOfPlannedTaskTypeIdea));
            OnPropertyChanged(nameof(CountOfPlannedTasksTextToolTip));
        }
    }

    public int CountOfPlannedTaskTypeSupport
    {
        get => _countOfPlannedTaskTypeSupport;
        set
        {
            if (value == _countOfPlannedTaskTypeSupport) return;

            _countOfPlannedTaskTypeSupport = value;

            OnPropertyChanged(nameof(CountOfPlannedTaskTypeSupport));
            OnPropertyChanged(nameof(CountOfPlannedTasksTextToolTip));
        }
    }

    public int CountOfNotPlannedTaskTypeTask
    {
        get => _countOfNotPlannedTaskTypeTask;
        set
        {
            if (value == _countOfNotPlannedTaskTypeTask) return;

            _countOfNotPlannedTaskTypeTask = value;

            OnPropertyChanged(nameof(CountOfNotPlannedTaskTypeTask));
            OnPropertyChanged(nameof(CountOfNotPlannedTasksTextToolTip));
        }
    }

    public int CountOfNotPlannedTaskTypeIdea
    {
        get => _countOfNotPlannedTaskTypeIdea;
        set
        {
            if (value == _countOfNotPlannedTaskTypeIdea) return;

            _countOfNotPlannedTaskTypeIdea = value;

            OnPropertyChanged(nameof(CountOfNotPlannedTaskTypeIdea));
            OnPropertyChanged(nameof(CountOfNotPlannedTasksTextToolTip));
        }
    }

    public int CountOfNotPlannedTaskTypeSupport
    {
        get => _countOfNotPlannedTaskTypeSupport;
        set
        {
            if (value == _countOfNotPlannedTaskTypeSupport) return;

            _countOfNotPlannedTaskTypeSupport = value;

            OnPropertyChanged(nameof(CountOfNotPlannedTaskTypeSupport));
            OnPropertyChanged(nameof(CountOfNotPlannedTasksTextToolTip));
        }
    }

    /// <summary>
    /// The total between the slashes comes from CountOfPlannedTask, not from adding the type
    /// counts, so the figures shown need not add up. With total 6 and types 3, 2, 1 the text ends
    /// "Tasks: 3 Ideas: 2 Supports: 1".
    /// </summary>
    public string CountOfPlannedTasksTextToolTip => $"Count of planned tasks: /{CountOfPlannedTask}/ Tasks: {CountOfPlannedTaskTypeTask} Ideas: {CountOfPlannedTaskTypeIdea} Supports: {CountOfPlannedTaskTypeSupport}";
    /// <summary>
    /// Built the same way for the not planned side, from CountOfNotPlannedTask and its three type
    /// counts.
    /// </summary>
    public string CountOfNotPlannedTasksTextToolTip => $"Count of not planned tasks: /{CountOfNotPlannedTask}/ Tasks: {CountOfNotPlannedTaskTypeTask} Ideas: {CountOfNotPlannedTaskTypeIdea} Supports: {CountOfNotPlannedTaskTypeSupport}";
}
