/*
 * Code-behind for a WPF window; this part only loads the layout declared in XAML.
 */
using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Notification
{
    /// <summary>
    /// Interaktionslogik für NotificationDialogView.xaml
    /// </summary>
    public partial class NotificationDialogView : Window
    {
        public NotificationDialogView()
        {
            // Creates the window's elements from the markup, which must happen before it is shown.
            this.InitializeComponent();
        }
    }
}
