/*
 * Declares Word's document COM interface with its Name getter and calls to close the document,
 * export it to a fixed format and save it under a new name. TypeIdentifier, ComImport and the Guid
 * let the runtime treat it as the same type as Word's own interop definition. Each member is
 * implemented by the runtime's COM interop and reached by its DispId. Parameters marshalled as
 * Struct become COM VARIANTs, and DefaultMember makes Name the default member.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
	/// <summary>
	/// The GUID must stay equal to Word's document interface ID, or casting Word objects to this
	/// interface fails.
	/// </summary>
	[TypeIdentifier, Guid("0002096B-0000-0000-C000-000000000046")]
	[DefaultMember("Name")]
	[ComImport]
	public interface _Document
	{
		/// <summary>
		/// DispId 0 marks Name as the default value property, matching the DefaultMember attribute
		/// above.
		/// </summary>
		[DispId(0)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// The three arguments are optional VARIANTs; Type.Missing can be passed by reference for
		/// any that is left out. The DispId must match Word's.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(1105)]
		void Close(
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveChanges,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object OriginalFormat,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object RouteDocument);

		/// <summary>
		/// Writes the document to OutputFileName in the chosen format. From and To, both 1 by
		/// default, bound the pages only when Range asks for a page range. UseISO19005_1 selects
		/// PDF/A output.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(552)]
		void ExportAsFixedFormat(
			[In, MarshalAs(UnmanagedType.BStr)] string OutputFileName,
			[In] WdExportFormat ExportFormat,
			[In, Optional, DefaultParameterValue(false)] bool OpenAfterExport,
			[In, Optional, DefaultParameterValue(WdExportOptimizeFor.wdExportOptimizeForPrint)] WdExportOptimizeFor OptimizeFor,
			[In, Optional, DefaultParameterValue(WdExportRange.wdExportAllDocument)] WdExportRange Range,
			[In, Optional, DefaultParameterValue(1)] int From,
			[In, Optional, DefaultParameterValue(1)] int To,
			[In, Optional, DefaultParameterValue(WdExportItem.wdExportDocumentContent)] WdExportItem Item,
			[In, Optional, DefaultParameterValue(false)] bool IncludeDocProps,
			[In, Optional, DefaultParameterValue(true)] bool KeepIRM,
			[In, Optional, DefaultParameterValue(WdExportCreateBookmarks.wdExportCreateNoBookmarks)] WdExportCreateBookmarks CreateBookmarks,
			[In, Optional, DefaultParameterValue(true)] bool DocStructureTags,
			[In, Optional, DefaultParameterValue(true)] bool BitmapMissingFonts,
			[In, Optional, DefaultParameterValue(false)] bool UseISO19005_1,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object FixedFormatExtClassPtr);

		/// <summary>
		/// Every argument is an optional VARIANT passed by reference; C# lets callers of a
		/// ComImport interface leave out ref and any optional argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[DispId(568)]
		void SaveAs2(
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object FileName,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object FileFormat,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object LockComments,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Password,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object AddToRecentFiles,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object WritePassword,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object ReadOnlyRecommended,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object EmbedTrueTypeFonts,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveNativePictureFormat,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveFormsData,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object SaveAsAOCELetter,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Encoding,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object InsertLineBreaks,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object AllowSubstitutions,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object LineEnding,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object AddBiDiMarks,
			[In, Optional, MarshalAs(UnmanagedType.Struct)] ref object CompatibilityMode);
	}
}
