// Stand-in for mshtml.HTMLDocument of the MSHTML interop assembly: the members the project calls
// on the document of a WPF WebBrowser. It is the COM dispinterface DispHTMLDocument, so a cast of
// WebBrowser.Document to it and each call go to MSHTML itself through IDispatch.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocument
    {
        /// <summary>"On" makes the document editable.</summary>
        [DispId(1014)]
        string designMode { get; set; }

        [DispId(1017)]
        IHTMLSelectionObject selection { get; }

        [DispId(1058)]
        void clear();

        [DispId(1075)]
        IHTMLElement documentElement { get; }

        [DispId(1089)]
        void focus();
    }
}
