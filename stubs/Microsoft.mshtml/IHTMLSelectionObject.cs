// Stand-in for mshtml.IHTMLSelectionObject of the MSHTML interop assembly: the selection of a
// document, called through IDispatch.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLSelectionObject
    {
        /// <summary>The text range of the selection (an IHTMLTxtRange, used late bound).</summary>
        [DispId(1001)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object createRange();
    }
}
