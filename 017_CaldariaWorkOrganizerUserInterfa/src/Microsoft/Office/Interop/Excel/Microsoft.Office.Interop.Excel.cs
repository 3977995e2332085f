/*
 * Declares embedded COM interop interfaces for driving Excel, and only the members listed here are
 * reachable from managed code. From an _Application object, Workbooks gives a collection whose Add
 * or Open returns a workbook. That workbook can be exported to PDF or XPS with ExportAsFixedFormat
 * and then closed, after which the application can Quit. Each call is dispatched to Excel by its
 * DispId, so these numbers and the interface GUIDs must match Excel's type library.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// DefaultMember maps to _Default, whose DispId 0 is the COM default-value ID.
    /// </summary>
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [DefaultMember("_Default")]
    [ComImport]
    [TypeIdentifier]
    public interface _Application
    {
        [DispId(572)]
        Workbooks Workbooks {[DispId(572), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0)]
        string _Default {[DispId(0), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// LCIDConversion(0) means the unmanaged accessor takes a locale ID as its first argument.
        /// The runtime supplies it, so managed code just gets or sets the bool.
        /// </summary>
        [DispId(343)]
        bool DisplayAlerts { [DispId(343), LCIDConversion(0), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(343), LCIDConversion(0), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [DispId(347)]
        bool DisplayStatusBar { [DispId(347), LCIDConversion(0), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(347), LCIDConversion(0), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [DispId(302), MethodImpl(MethodImplOptions.InternalCall)]
        void Quit();

        [DispId(382)]
        bool ScreenUpdating { [DispId(382), LCIDConversion(0), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(382), LCIDConversion(0), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [DispId(558)]
        bool Visible { [DispId(558), LCIDConversion(0), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(558), LCIDConversion(0), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [DispId(1212)]
        bool EnableEvents { [DispId(1212), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(1212), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }


        /// <summary>
        /// The window handle comes back as a 32-bit int rather than an IntPtr.
        /// </summary>
        [DispId(1950)]
        int Hwnd { [DispId(1950), MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    [Guid("000208DA-0000-0000-C000-000000000046")]
    [ComImport]
    [TypeIdentifier]
    public interface _Workbook
    {
        /// <summary>
        /// LCIDConversion(3) places the locale ID after the three optional arguments. Optional
        /// object parameters are marshalled as VARIANTs; pass Type.Missing to leave one out so
        /// Excel applies its default.
        /// </summary>
        [LCIDConversion(3)]
        [DispId(277)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close(
            [Optional, MarshalAs(UnmanagedType.Struct), In] object SaveChanges,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Filename,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object RouteWorkbook);

        /// <summary>
        /// Only Type is required. For example, xlTypePDF (0) with a file path and Type.Missing for
        /// every other argument writes a PDF. Quality takes an XlFixedFormatQuality value boxed as
        /// object.
        /// </summary>
        [DispId(2493)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ExportAsFixedFormat(
            [In] XlFixedFormatType Type,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Filename,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object Quality,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object IncludeDocProperties,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object IgnorePrintAreas,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object From,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object To,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object OpenAfterPublish,
            [Optional, MarshalAs(UnmanagedType.Struct), In] object FixedFormatExtClassPtr);

    }


    [DefaultMember("_Default")]
    [Guid("000208DB-0000-0000-C000-000000000046")]
    [ComImport]
    [TypeIdentifier]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// Template is optional, and LCIDConversion(1) inserts the locale ID right after it.
        /// </summary>
        [LCIDConversion(1)]
        [DispId(181)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Add([In][MarshalAs(UnmanagedType.Struct), Optional] object Template);

        /// <summary>
        /// Only Filename is required and is marshalled as a BSTR. Fourteen optional VARIANTs
        /// follow, and LCIDConversion(15) puts the locale ID after all fifteen arguments.
        /// </summary>
        [LCIDConversion(15)]
        [DispId(1923)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Workbook Open([In][MarshalAs(UnmanagedType.BStr)] string Filename, [Optional][MarshalAs(UnmanagedType.Struct), In] object UpdateLinks,
            [Optional][MarshalAs(UnmanagedType.Struct), In] object ReadOnly, [Optional][MarshalAs(UnmanagedType.Struct), In] object Format,
            [Optional][MarshalAs(UnmanagedType.Struct), In] object Password, [Optional][MarshalAs(UnmanagedType.Struct), In] object WriteResPassword,
            [Optional][MarshalAs(UnmanagedType.Struct), In] object IgnoreReadOnlyRecommended, [Optional][MarshalAs(UnmanagedType.Struct), In] object Origin,
            [Optional][MarshalAs(UnmanagedType.Struct), In] object Delimiter, [Optional][MarshalAs(UnmanagedType.Struct), In] object Editable,
            [Optional][MarshalAs(UnmanagedType.Struct), In] object Notify, [Optional][MarshalAs(UnmanagedType.Struct), In] object Converter,
            [Optional][MarshalAs(UnmanagedType.Struct), In] object AddToMru, [Optional][MarshalAs(UnmanagedType.Struct), In] object Local,
            [Optional][MarshalAs(UnmanagedType.Struct), In] object CorruptLoad);

    }
}
