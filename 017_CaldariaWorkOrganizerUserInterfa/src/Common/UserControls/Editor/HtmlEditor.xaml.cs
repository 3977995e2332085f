using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Editor
{
    /// <summary>
    /// HTML editor of the e-mail panel: the editable web browser holds the body being written.
    /// </summary>
    public partial class HtmlEditor : UserControl
    {
        /// <summary>
        /// The page the editor opens, as the view model's AbsolutePathToEmailBodyHtmlEditor gives it:
        /// the body file of the mail answered or forwarded, or a blank page for a new mail.
        /// </summary>
        public static readonly DependencyProperty HtmlPathProperty = DependencyProperty.Register(nameof(HtmlPath), typeof(string), typeof(HtmlEditor),
            new PropertyMetadata(null, (target, e) => ((HtmlEditor)target).webBrowserEditor.CreateWebBrowser(string.IsNullOrEmpty((string)e.NewValue) ? "about:blank" : (string)e.NewValue)));

        public HtmlEditor()
        {
            InitializeComponent();
        }

        public string HtmlPath
        {
            get { return (string)GetValue(HtmlPathProperty); }
            set { SetValue(HtmlPathProperty, value); }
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
