using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The workbook that Workbooks.Add and Workbooks.Open return: the embedded interop view of
    /// Excel's Workbook, with the members of _Workbook.
    /// </summary>
    [Guid("000208DA-0000-0000-C000-000000000046")]
    [ComImport]
    [TypeIdentifier]
    public interface Workbook : _Workbook
    {
    }
}
