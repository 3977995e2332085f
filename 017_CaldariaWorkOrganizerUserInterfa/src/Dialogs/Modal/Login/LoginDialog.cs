using System.Windows;
using System.Windows.Controls;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Login
{
    /// <summary>
    /// Adapter that lets MvvmDialogs drive the login window through IWindow, forwarding every
    /// member to the one view instance created here.
    /// </summary>
    public class LoginDialog : IWindow
    {
        private readonly LoginDialogView _loginDialogView;

        public LoginDialog()
        {
            _loginDialogView = new LoginDialogView();
        }

        object IWindow.DataContext
        {
            get => _loginDialogView.DataContext;
            set => _loginDialogView.DataContext = value;
        }

        /// <summary>
        /// The dialog result is held on the view, so a value set through here is what ShowDialog
        /// returns.
        /// </summary>
        bool? IWindow.DialogResult
        {
            get => _loginDialogView.DialogResult;
            set => _loginDialogView.DialogResult = value;
        }

        ContentControl IWindow.Owner
        {
            get => _loginDialogView.Owner;
            // The owner must be a Window at runtime; any other ContentControl makes this cast
            // throw.
            set => _loginDialogView.Owner = (Window)value;
        }

        bool? IWindow.ShowDialog()
        {
            return _loginDialogView.ShowDialog();
        }

        void IWindow.Show()
        {
            _loginDialogView.Show();
        }
    }
}
