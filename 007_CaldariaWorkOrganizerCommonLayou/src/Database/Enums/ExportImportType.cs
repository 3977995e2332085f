/*
 * Direction of a transfer: Export as 0, which is the default, and Import as 1.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum ExportImportType
    {
        [Description("Common.Enums.Export")]
        Export = 0,
        [Description("Common.Enums.Import")]
        Import = 1,
    }
}
