using System;
using System.Windows;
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

        public bool? DialogResult { get; private set; }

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

        private void LoginCommandExecute(object currentWindow)
        {
            if (!PasswordIsCorrect)
            {
                Notification = "The password is wrong.";
                return;
            }

            if (currentWindow is Window window)
            {
                DialogResult = true;
                window.DialogResult = true;
            }
        }
    }
}
