/*
 * Code-behind for a WPF window whose whole appearance comes from its XAML markup.
 */
using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Informations
{
    /// <summary>
    /// Interaktionslogik für InformationDialogView.xaml
    /// </summary>
    public partial class InformationDialogView : Window
    {
        public InformationDialogView()
        {
            // Loads the markup into this window; skipping it leaves the window blank.
            this.InitializeComponent();
        }
    }
}
