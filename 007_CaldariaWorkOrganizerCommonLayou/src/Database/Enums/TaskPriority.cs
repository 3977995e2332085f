/*
 * Task priority levels; a zero-initialised field reads Low, and Normal is 5, above Critical at 3,
 * so sorting by value does not rank by urgency.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum TaskPriority
    {
        [Description("Common.Enums.Low")]
        Low = 0,
        [Description("Common.Enums.High")]
        High,
        [Description("Common.Enums.VeryHigh")]
        VeryHigh,
        [Description("Common.Enums.Critical")]
        Critical,
        None = 4,
        Normal = 5,
    }
}
