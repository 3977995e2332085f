using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Password
{
    /// <summary>
    /// View model of the password prompt. The dialog closes with true only when the entered
    /// password equals the expected one; otherwise it stays open and shows a notification.
    /// </summary>
    public class PasswordDialogViewModel : BaseViewModel, IPasswordDialogViewModel, MvvmDialogs.IModalDialogViewModel
    {
        private readonly string _expectedPassword;
        private readonly Lazy<ICommand> _loginCommand;
        private string _passwordByUser;
        private string _notification;
        private bool? _dialogResult;

        public PasswordDialogViewModel(string expectedPassword)
        {
            _expectedPassword = expectedPassword;
            _loginCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LoginCommandExecute));
        }

        public string PasswordByUser
        {
            get { return _passwordByUser; }
            set
            {
                _passwordByUser = value;
                OnPropertyChanged(nameof(PasswordByUser));
            }
        }

        public string Notification
        {
            get { return _notification; }
            set
            {
                _notification = value;
                OnPropertyChanged(nameof(Notification));
            }
        }

        /// <summary>
        /// Setting it raises PropertyChanged, on which the dialog service closes the dialog.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            private set
            {
                _dialogResult = value;
                OnPropertyChanged(nameof(DialogResult));
            }
        }

        public ICommand LoginCommand
        {
            get { return _loginCommand.Value; }
        }

        /// <summary>
        /// True when the entered password, trimmed, equals the expected one.
        /// </summary>
        public bool PasswordIsCorrect
        {
            get { return string.Equals(PasswordByUser?.Trim(), _expectedPassword); }
        }

        private void LoginCommandExecute(object parameter)
        {
            if (!PasswordIsCorrect)
            {
                Notification = "The password is wrong.";
                return;
            }

            DialogResult = true;
        }
    }
}
