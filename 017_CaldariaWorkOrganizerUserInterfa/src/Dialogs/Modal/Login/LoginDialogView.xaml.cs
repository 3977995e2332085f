using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Login
{
    /// <summary>
    /// Window that the LoginDialog adapter shows.
    /// </summary>
    public partial class LoginDialogView : Window
    {
        public LoginDialogView()
        {
            this.InitializeComponent();
        }
    }
}
