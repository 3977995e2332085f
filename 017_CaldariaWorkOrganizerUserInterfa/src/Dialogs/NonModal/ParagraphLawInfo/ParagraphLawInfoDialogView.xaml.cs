/*
 * Code-behind for a WPF window with no logic of its own beyond its XAML layout.
 */
using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.ParagraphLawInfo
{
    /// <summary>
    /// Interaktionslogik für ParagraphLawInfoDialogView.xaml
    /// </summary>
    public partial class ParagraphLawInfoDialogView : Window
    {
        public ParagraphLawInfoDialogView()
        {
            // Builds the XAML-declared elements; without this call the window opens empty.
            this.InitializeComponent();
        }
    }
}
