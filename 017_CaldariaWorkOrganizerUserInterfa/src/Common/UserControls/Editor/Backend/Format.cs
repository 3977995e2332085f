using mshtml;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Editor.Backend
{
    /// <summary>
    /// Holds the editor's HTML document, which the web browser control hands over once its page
    /// has loaded, for the formatting commands.
    /// </summary>
    public static class Format
    {
        public static HTMLDocument htmlDocument;
    }
}
