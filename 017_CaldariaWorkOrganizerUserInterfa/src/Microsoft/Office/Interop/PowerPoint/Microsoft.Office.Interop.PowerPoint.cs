/*
 * Embedded copies of PowerPoint's export and handout-printing enums, tied to the COM type library
 * by identifier and GUID. Their explicit values start at 1 and reach PowerPoint as plain numbers,
 * so they must stay as declared.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Microsoft.Office.Interop.PowerPoint
{
    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpFixedFormatType")]
    [Guid("CD470FBB-4284-4670-87E5-F315EF63D556")]
    public enum PpFixedFormatType
    {
        /// <summary>
        /// XPS is 1 and PDF is 2, the reverse of the order in Excel's XlFixedFormatType.
        /// </summary>
        ppFixedFormatTypeXPS = 1,
        ppFixedFormatTypePDF = 2
    }

    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpFixedFormatIntent")]
    [Guid("2CF9706B-E805-4EF6-BA87-7B7EBBD43D42")]
    public enum PpFixedFormatIntent
    {
        ppFixedFormatIntentScreen = 1,
        ppFixedFormatIntentPrint = 2
    }

    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpPrintHandoutOrder")]
    [Guid("D3A902F8-8526-4DDB-A72E-218C989128DB")]
    public enum PpPrintHandoutOrder
    {
        ppPrintHandoutVerticalFirst = 1 ,
        ppPrintHandoutHorizontalFirst = 2
    }
}
