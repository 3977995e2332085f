/*
 * Carries the figures of one project sprint report: who created it and when, the sprint and
 * project, effort values, and counts of planned, unplanned and per-state tasks. Only CreatedBy and
 * CreatedDate raise PropertyChanged, each together with its text property. All other values are
 * plain auto-properties, and their later changes are not announced.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Project;

using User = CommonLayout.Database.Models.User;

public class ProjectRaportModel : BaseViewModel
{
    private User _createdBy;
    private DateTime _createdDate;

    public ProjectRaportModel()
    {
    }

    public long ID { get; set; }

    public User CreatedBy
    {
        get => _createdBy;

        set
        {
            // Raises on every assignment, even when the same user is set again.
            _createdBy = value;
            OnPropertyChanged(nameof(CreatedBy));
            OnPropertyChanged(nameof(CreatedByText));
        }
    }
    /// <summary>
    /// Joins first and last name with one space, so first name "A" and last name "B" give "A B".
    /// CreatedBy must be set before this is read, because it is dereferenced without a check.
    /// </summary>
    public string CreatedByText => CreatedBy.FirstName + " " + CreatedBy.LastName;

    public DateTime CreatedDate
    {
        get => _createdDate;

        set
        {
            _createdDate = value;
            OnPropertyChanged(nameof(CreatedDate));
            OnPropertyChanged(nameof(CreatedDateText));
        }
    }

    /// <summary>
    /// Uses the current culture's short date and short time patterns, separated by one space.
    /// </summary>
    public string CreatedDateText => CreatedDate.ToShortDateString() + " " + CreatedDate.ToShortTimeString();
    public string Name { get; set; }
    public CommonLayout.Database.Models.ProjectSprint Sprint { get; set; }
    public double EffortProOneDay { get; set; }
    public double EffortOfTasks { get; set; }
    public double MaxEffortOfAllProjectMembers { get; set; }
    public int CountOfProjectMembers { get; set; }
    public int ReallySprintDurationInDays { get; set; }
    public int CountOfPlannedTasks { get; set; }
    public int CountOfPlannedTasksTypeTasks { get; set; }
    public int CountOfPlannedTasksTypeIdeas { get; set; }
    public int CountOfPlannedTasksTypeSupports { get; set; }
    public int CountOfNotPlannedTasks { get; set; }
    public int CountOfNotPlannedTasksTypeTasks { get; set; }
    public int CountOfNotPlannedTasksTypeIdeas { get; set; }
    public int CountOfNotPlannedTasksTypeSupports { get; set; }
    public int CountOfOpenTasks { get; set; }
    public int CountOfQuestionTasks { get; set; }
    public int CountOfInWorkTasks { get; set; }
    public int CountOfAnsweredTasks { get; set; }
    public int CountOfLaterTasks { get; set; }
    public int CountOfClosedTasks { get; set; }
    public int CountOfAcceptedTasks { get; set; }
    public int CountOfRejectedTasks { get; set; }
    public string TasksInSprintWithStates { get; set; }
    public string TasksInSprint { get; set; }
    public long? CurrentProjectId { get; set; }
    public CommonLayout.Database.Models.Project CurrentProject { get; set; }
}
