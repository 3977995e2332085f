/*
 * Workflow states for a task; the eight described states run from Open at 0 to Rejected at 7, and
 * a zero-initialised field reads Open.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum TaskStateType
    {
        [Description("Common.Enums.Open")]
        Open = 0,
        [Description("Common.Enums.InWork")]
        InWork,
        [Description("Common.Enums.Question")]
        Question,
        [Description("Common.Enums.Answered")]
        Answered,
        [Description("Common.Enums.Later")]
        Later,
        [Description("Common.Enums.Closed")]
        Closed,
        [Description("Common.Enums.Accepted")]
        Accepted,
        [Description("Common.Enums.Rejected")]
        Rejected,
        /// <summary>
        /// ToAnswer's written 8 follows right after Rejected at 7, so the values stay gapless up to
        /// Canceled at 14.
        /// </summary>
        ToAnswer = 8,
        NoState = 9,
        Waiting = 10,
        PlaningState = 11,
        IsDeleted = 12,
        SprintIsFinished = 13,
        Canceled = 14,
    }
}
