using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteTextBox
{
    /// <summary>
    /// User control that shows the text box where an address is typed; the browser and the
    /// newspaper feeds react to Enter pressed in it.
    /// </summary>
    public class AutocompleteTextBoxUC : UserControl
    {
        public AutocompleteTextBoxUC()
        {
            Content = new TextBox();
        }
    }
}
