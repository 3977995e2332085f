/*
 * Embedded copy of Excel's export format enum; implicit values make PDF 0 and XPS 1.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlFixedFormatType")]
    public enum XlFixedFormatType
    {
        xlTypePDF,
        xlTypeXPS
    }
}
