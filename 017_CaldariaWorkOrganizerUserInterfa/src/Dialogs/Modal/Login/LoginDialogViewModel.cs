/*
 * A login attempt runs through LoginCommandExecute, which sends the typed credentials to the
 * database. Only a returned user id fills the application agent's current user id, login and role,
 * closes the dialog by setting DialogResult and raises the logged-in event. A rejected login only
 * sets Notification, so the user can retry in the same dialog. Login, Password and Notification
 * each raise PropertyChanged so the view stays in step.
 */
using System;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Login
{
    /// <summary>
    /// View model of the login dialog. A login the database knows becomes the current user of the
    /// application agent, the dialog closes and the user logged in event is raised; otherwise the
    /// dialog stays open and shows a notification.
    /// </summary>
    public class LoginDialogViewModel : BaseViewModel, ILoginDialogViewModel, MvvmDialogs.IModalDialogViewModel
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageEventManager _manageEventManager;
        /// <summary>
        /// Created on the first read of LoginCommand, so every binding gets the same command
        /// instance.
        /// </summary>
        private readonly Lazy<ICommand> _loginCommand;
        private string _login;
        private string _password;
        private string _notification;
        private bool? _dialogResult;

        public LoginDialogViewModel(IManageDatabase manageDatabase, IApplicationAgent applicationAgent, IManageEventManager manageEventManager)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageEventManager = manageEventManager;
            _loginCommand = new Lazy<ICommand>(() => new RelayParameterCommand(LoginCommandExecute));
        }

        public string Login
        {
            get { return _login; }
            set
            {
                _login = value;
                OnPropertyChanged(nameof(Login));
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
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

        private void LoginCommandExecute(object parameter)
        {
            // Null fields, as before the user types anything, are sent as empty strings. A null
            // result means the database rejected the pair.
            long? userId = _manageDatabase.Login(Login ?? string.Empty, Password ?? string.Empty);
            if (userId == null)
            {
                Notification = "The login or the password is wrong.";
                return;
            }

            // The agent is filled before DialogResult and the event, so handlers of the logged-in
            // event already see the new user. The stored login is trimmed, while the database got
            // the text as typed.
            _applicationAgent.CurrentUserID = userId;
            _applicationAgent.CurrentUserLogin = Login.Trim();
            // A second database call fetches the user record by the id just returned, only to read
            // its role.
            _applicationAgent.CurrentUserRole = _manageDatabase.GetUser(userId.Value).Role;
            DialogResult = true;
            _manageEventManager.OnUserLogedIn(EventArgs.Empty);
        }
    }
}
