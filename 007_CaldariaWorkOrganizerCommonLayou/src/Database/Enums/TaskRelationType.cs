/*
 * How two tasks relate: Duplicate 0, InRelation 1, Blocks 2, each with a Description key.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum TaskRelationType
    {
        [Description("Common.Enums.Duplicate")]
        Duplicate = 0,
        [Description("Common.Enums.InRelation")]
        InRelation,
        [Description("Common.Enums.Blocks")]
        Blocks
    }
}
