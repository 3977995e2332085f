/*
 * Work states for an item, numbered 0 to 4. None, at 0, is what an unset value reads as.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum EmailStateType
    {
        [Description("Common.Enums.None")]
        None = 0,
        [Description("Common.Enums.Open")]
        Open = 1,
        [Description("Common.Enums.InWork")]
        InWork = 2,
        [Description("Common.Enums.Later")]
        Later = 3,
        [Description("Common.Enums.Closed")]
        Closed = 4,
    }
}
