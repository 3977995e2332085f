/*
 * Adapts AboutInfoDialogView to the MvvmDialogs IWindow contract. One view is created per
 * instance, and the data context, result, owner and both show calls are passed straight through to
 * it, so a dialog service can drive the view without knowing its type.
 */
using System.Windows;
using System.Windows.Controls;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.AboutInfo
{
    public class AboutInfoDialog : IWindow
    {
        private readonly AboutInfoDialogView _aboutInfoDialogView;

        public AboutInfoDialog()
        {
            _aboutInfoDialogView = new AboutInfoDialogView();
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
            // Owner has to be a Window or null here; any other ContentControl makes the cast
            // throw.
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
