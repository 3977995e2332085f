using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Numeric order here is not rank order: High is 1 and Low is 2.
    /// </summary>
    public enum EmailPriorityGetSentType
    {
        [Description("Email.Enums.Normal")]
        Normal = 0,
        [Description("Email.Enums.High")]
        High = 1,
        [Description("Email.Enums.Low")]
        Low = 2,
        /// <summary>
        /// Any importance, as the e-mail filter offers it when it does not filter on importance.
        /// </summary>
        [Description("Email.Enums.All")]
        All = 3,
    }
}
