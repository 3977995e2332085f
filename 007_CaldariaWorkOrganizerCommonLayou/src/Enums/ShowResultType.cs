/*
 * Who sees results: visible for all at 0, only for the creator at 1.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Enums
{
    public enum ShowResultType
    {
        [Description("Common.ShowResultType.ResultVisibleForAll")]
        ResultVisibleForAll = 0,
        [Description("Common.ShowResultType.ResultVisibleOnlyForCreator")]
        ResultVisibleOnlyForCreator
    }
}
