/*
 * Exposes NotificationDialogView through MvvmDialogs' IWindow so the dialog service can drive it.
 * Each interface member forwards to the one view made in the constructor, and the DataContext
 * given through the interface becomes the view's binding source.
 */
using System.Windows;
using MvvmDialogs;
using IWindow = MvvmDialogs.IWindow;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Notification
{
    public class NotificationDialog : IWindow
    {
        private readonly NotificationDialogView _notificationDialogView;

        public NotificationDialog()
        {
            _notificationDialogView = new NotificationDialogView();
        }

        object IWindow.DataContext
        {
            get => _notificationDialogView.DataContext;
            set => _notificationDialogView.DataContext = value;
        }

        bool? IWindow.DialogResult
        {
            get => _notificationDialogView.DialogResult;
            set => _notificationDialogView.DialogResult = value;
        }

        System.Windows.Controls.ContentControl IWindow.Owner
        {
            get => _notificationDialogView.Owner;
            // Throws InvalidCastException for an owner that is a ContentControl but not a Window;
            // null is allowed.
            set => _notificationDialogView.Owner = (Window) value;
        }

        bool? IWindow.ShowDialog()
        {
            return _notificationDialogView.ShowDialog();
        }

        void IWindow.Show()
        {
            _notificationDialogView.Show();
        }
    }
}
