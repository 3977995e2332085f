/*
 * Adapts the AdvertisementDialogView window to MvvmDialogs' IWindow so the dialog service can
 * drive it. Every interface member forwards to the one view created in the constructor, so the
 * DataContext assigned through the interface becomes the view's binding source.
 */
using System.Windows;
using MvvmDialogs;
using IWindow = MvvmDialogs.IWindow;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Advertisement
{
    public class AdvertisementDialog : IWindow
    {
        private readonly AdvertisementDialogView _aboutInfoDialogView;

        public AdvertisementDialog()
        {
            _aboutInfoDialogView = new AdvertisementDialogView();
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

        System.Windows.Controls.ContentControl IWindow.Owner
        {
            get => _aboutInfoDialogView.Owner;
            // The cast throws InvalidCastException when the owner is a ContentControl that is not
            // a Window; null passes through.
            set => _aboutInfoDialogView.Owner = (Window) value;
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
