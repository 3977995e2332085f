using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.BindableRichTexxtBox
{
    /// <summary>
    /// Rich text box of the comment and description fields.
    /// </summary>
    public class BindableRichTextBox : RichTextBox
    {
    }
}
