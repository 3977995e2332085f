using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Rises from Low at 0 to Critical at 3, so a numeric comparison ranks priority.
    /// </summary>
    public enum EmailPriority
    {
        [Description("Common.Enums.Low")]
        Low = 0,
        [Description("Common.Enums.High")]
        High = 1,
        [Description("Common.Enums.VeryHigh")]
        VeryHigh = 2,
        [Description("Common.Enums.Critical")]
        Critical = 3,
        /// <summary>
        /// No priority chosen, as in a rule that filters on none.
        /// </summary>
        [Description("Common.Enums.NotSet")]
        NotSet = 4,
        /// <summary>
        /// Normal priority, as the rules filter offers it between Low and High.
        /// </summary>
        [Description("Common.Enums.Normal")]
        Normal = 5,
    }
}
