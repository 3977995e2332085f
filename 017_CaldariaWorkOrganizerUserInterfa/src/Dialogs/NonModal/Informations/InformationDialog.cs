/*
 * Wraps InformationDialogView behind MvvmDialogs' IWindow so the dialog service can show it
 * modally or modelessly. Each interface member forwards to the single view built in the
 * constructor, and the DataContext set through the interface becomes the view's binding source.
 */
using System.Windows;
using MvvmDialogs;
using IWindow = MvvmDialogs.IWindow;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Informations
{
    public class InformationDialog : IWindow
    {
        private readonly InformationDialogView _informationDialogView;

        public InformationDialog()
        {
            _informationDialogView = new InformationDialogView();
        }

        object IWindow.DataContext
        {
            get => _informationDialogView.DataContext;
            set => _informationDialogView.DataContext = value;
        }

        bool? IWindow.DialogResult
        {
            get => _informationDialogView.DialogResult;
            set => _informationDialogView.DialogResult = value;
        }

        System.Windows.Controls.ContentControl IWindow.Owner
        {
            get => _informationDialogView.Owner;
            // A non-Window owner makes this cast throw InvalidCastException; null is accepted.
            set => _informationDialogView.Owner = (Window) value;
        }

        bool? IWindow.ShowDialog()
        {
            return _informationDialogView.ShowDialog();
        }

        void IWindow.Show()
        {
            _informationDialogView.Show();
        }
    }
}
