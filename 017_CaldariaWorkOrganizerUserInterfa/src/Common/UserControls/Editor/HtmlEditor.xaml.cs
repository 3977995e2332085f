using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Editor
{
    /// <summary>
    /// HTML editor of the e-mail panel: the editable web browser holds the body being written.
    /// </summary>
    public partial class HtmlEditor : UserControl
    {
        public HtmlEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Folder the attachments of the edited e-mail are downloaded to.
        /// </summary>
        public string DownloadPath { get; set; }

        /// <summary>
        /// Pastes a new line followed by the given HTML at the caret of the editor.
        /// </summary>
        public void InsertNewLineWithText(string text)
        {
            dynamic range = webBrowserEditor.htmlDocument.selection.createRange();
            range.pasteHTML("<br>" + text);
        }
    }
}
