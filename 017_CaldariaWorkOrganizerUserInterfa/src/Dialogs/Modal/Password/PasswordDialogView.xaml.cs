using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Password
{
    /// <summary>
    /// Window that the PasswordDialog adapter shows.
    /// </summary>
    public partial class PasswordDialogView : Window
    {
        public PasswordDialogView()
        {
            this.InitializeComponent();
        }
    }
}
