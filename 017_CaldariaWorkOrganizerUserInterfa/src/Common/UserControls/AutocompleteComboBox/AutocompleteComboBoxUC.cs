using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.AutocompleteComboBox
{
    /// <summary>
    /// User control that shows the autocomplete combo box, which filters its items by the typed text.
    /// </summary>
    public class AutocompleteComboBoxUC : UserControl
    {
        public AutocompleteComboBoxUC()
        {
            Content = new FilteredComboBox();
        }
    }
}
