/*
 * Embedded copy of Excel's export-quality enum; by declaration order, standard is 0 and minimum 1.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlFixedFormatQuality")]
    public enum XlFixedFormatQuality
    {
        xlQualityStandard,
        xlQualityMinimum
    }
}
