/*
 * Backs a password prompt with the password the user entered, a login command and a notification
 * string.
 */
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Password
{
	public interface IPasswordDialogViewModel
    {
        string PasswordByUser { get; set; }
        ICommand LoginCommand { get; }
        string Notification { get; set; }
    }
}
