/*
 * Exposes an AboutCustomInfoDialogView to MvvmDialogs through IWindow. The constructor builds the
 * view once, and every property and show method forwards to it, so a dialog service can bind a
 * view model, set the owner and open the view.
 */
using System.Windows;
using System.Windows.Controls;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutCustomInfo
{
    public class AboutCustomInfoDialog : IWindow
    {
        private readonly AboutCustomInfoDialogView _aboutInfoDialogView;

        public AboutCustomInfoDialog()
        {
            _aboutInfoDialogView = new AboutCustomInfoDialogView();
        }

        object IWindow.DataContext
        {
            get => _aboutInfoDialogView.DataContext;
            set => _aboutInfoDialogView.DataContext = value;
        }

        bool? IWindow.DialogResult
        {
            get => _aboutInfoDialogView.DialogResult;
            set => _aboutInfoDialogView.DialogResult = value;
        }

        ContentControl IWindow.Owner
        {
            get => _aboutInfoDialogView.Owner;
            // The cast accepts only a Window or null; another ContentControl throws
            // InvalidCastException.
            set => _aboutInfoDialogView.Owner = (Window)value;
        }

        bool? IWindow.ShowDialog()
        {
            return _aboutInfoDialogView.ShowDialog();
        }

        void IWindow.Show()
        {
            _aboutInfoDialogView.Show();
        }
    }
}
