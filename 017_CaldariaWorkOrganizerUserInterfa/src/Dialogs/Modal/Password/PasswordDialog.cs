/*
 * Whatever MvvmDialogs sets or reads through IWindow lands on the single PasswordDialogView. So
 * the result read after ShowDialog is that window's own DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Password
{
    /// <summary>
    /// Adapter that lets MvvmDialogs drive the password window through IWindow, forwarding every
    /// member to the one view instance created here.
    /// </summary>
    public class PasswordDialog : IWindow
    {
        private readonly PasswordDialogView _passwordDialogView;

        public PasswordDialog()
        {
            _passwordDialogView = new PasswordDialogView();
        }

        object IWindow.DataContext
        {
            get => _passwordDialogView.DataContext;
            set => _passwordDialogView.DataContext = value;
        }

        bool? IWindow.DialogResult
        {
            get => _passwordDialogView.DialogResult;
            set => _passwordDialogView.DialogResult = value;
        }

        ContentControl IWindow.Owner
        {
            get => _passwordDialogView.Owner;
            // The owner must be a Window. Any other ContentControl makes the cast throw
            // InvalidCastException, while null passes through as no owner.
            set => _passwordDialogView.Owner = (Window)value;
        }

        /// <summary>
        /// Blocks until the window closes and returns its DialogResult.
        /// </summary>
        bool? IWindow.ShowDialog()
        {
            return _passwordDialogView.ShowDialog();
        }

        void IWindow.Show()
        {
            _passwordDialogView.Show();
        }
    }
}
