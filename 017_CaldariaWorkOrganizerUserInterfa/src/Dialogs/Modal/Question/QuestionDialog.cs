/*
 * Wraps a QuestionDialogView in the MvvmDialogs IWindow interface so a dialog service can set its
 * data context, result and owner, and then show it modally or not. Each member forwards to the one
 * view created in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using MvvmDialogs;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question
{
    public class QuestionDialog : IWindow
    {
        private readonly QuestionDialogView _questionDialogView;

        public QuestionDialog()
        {
            _questionDialogView = new QuestionDialogView();
        }

        object IWindow.DataContext
        {
            get => _questionDialogView.DataContext;
            set => _questionDialogView.DataContext = value;
        }

        bool? IWindow.DialogResult
        {
            get => _questionDialogView.DialogResult;
            set => _questionDialogView.DialogResult = value;
        }

        ContentControl IWindow.Owner
        {
            get => _questionDialogView.Owner;
            // Owner must be a Window or null. Any other ContentControl makes this cast throw
            // InvalidCastException.
            set => _questionDialogView.Owner = (Window)value;
        }

        bool? IWindow.ShowDialog()
        {
            return _questionDialogView.ShowDialog();
        }

        void IWindow.Show()
        {
            _questionDialogView.Show();
        }
    }
}
