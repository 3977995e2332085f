using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Stored as integers, so add new events at the end with the next number, here 12, rather than
    /// inserting them in the middle.
    /// </summary>
    public enum AlarmEventType
    {
        [Description("Common.Enums.VacationConfirmed")]
        VacationConfirmed = 0,
        [Description("Common.Enums.VacationDenied")]
        VacationDenied = 1,
        [Description("Common.Enums.BinderDeleted")]
        BinderDeleted = 2,
        [Description("Common.Enums.BinderPermission")]
        BinderPermission = 3,
        [Description("Common.Enums.ApplicationPermission")]
        ApplicationPermission = 4,
        [Description("Common.Enums.ProjectDeleted")]
        ProjectDeleted = 5,
        [Description("Common.Enums.ProjectPermission")]
        ProjectPermission = 6,
        [Description("Common.Enums.DocumentWasUnlocked")]
        DocumentWasUnlocked = 7,
        [Description("Common.Enums.Notification")]
        Notification = 8,
        [Description("Common.Enums.TemporaryAlarm")]
        TemporaryAlarm = 9,
        MonthReportUnlocked = 10,
        Task = 11,
    }
}
