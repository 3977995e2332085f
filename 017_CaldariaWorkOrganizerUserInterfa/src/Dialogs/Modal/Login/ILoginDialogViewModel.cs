/*
 * Backs a login dialog with login and password text, a login command and a notification string.
 */
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Login
{
    public interface ILoginDialogViewModel
    {
        string Login { get; set; }
        string Password { get; set; }
        ICommand LoginCommand { get; }
        string Notification { get; set; }
    }
}
