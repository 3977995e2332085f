// Stand-in for mshtml.IHTMLElement of the MSHTML interop assembly: an element of a document,
// called through IDispatch.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        [DispId(-2147417086)]
        string innerHTML { get; set; }
    }
}
