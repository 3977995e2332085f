/*
 * Task categories from None at 0 to ChangeRequest at 7, each with a Description key; a
 * zero-initialised field reads None.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum TaskType
    {
        [Description("Common.Enums.None")]
        None = 0,
        [Description("Common.Enums.Bug")]
        Bug,
        [Description("Common.Enums.Feature")]
        Feature,
        [Description("Common.Enums.Problem")]
        Problem,
        [Description("Common.Enums.Fix")]
        Fix,
        [Description("Common.Enums.UseCase")]
        UseCase,
        [Description("Common.Enums.Test")]
        Test,
        [Description("Common.Enums.ChangeRequest")]
        ChangeRequest,
        /// <summary>
        /// Backlog is written as 8, right after ChangeRequest, and has no Description key.
        /// </summary>
        Backlog = 8,
    }
}
