/*
 * View model for a settings panel where the signed-in user changes their own password. Three
 * PasswordBox handlers copy the typed text into the OldPassword, NewPassword and RepeatNewPassword
 * properties, and the save command then checks them in a fixed order: new and repeat match and are
 * not empty, the new one passes length rules, and the old one equals the stored password once
 * decrypted. Only after all three checks pass is the new password encrypted and written back. Each
 * outcome is shown through the bound Notification text and a Green or Red ColorType.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings
{
    internal class ChangePasswordVM : BaseMvvmViewModel, IChangePasswordVM
    {
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageObservableObject _manageObservableObject;
        private ColorType _colorType;
        private string _oldPassword;
        private string _newPassword;
        private string _repeatNewPassword;
        private string _notification;

        /// <summary>
        /// Built on the first read of SaveCommand; the RelayCommand's can-execute always returns
        /// true, so every check happens inside SaveCommandExecute.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;

        private readonly IManageDatabase _manageDatabase;

        public ChangePasswordVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageObservableObject = manageObservableObject;

            // Starts green so the view has a neutral colour before any save attempt.
            ColorType = ColorType.Green;
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, () => true));
        }
        private void SaveCommandExecute()
        {
            // Clears the colour and message from the previous attempt so a stale result is not
            // left showing.
            ColorType = ColorType.Green;
            Notification = string.Empty;

            // Runs before any database access. For example "abcd" against "abce" stops here, and
            // two untouched boxes (both null) are equal but caught by IsNullOrEmpty.
            if (NewPassword != RepeatNewPassword || string.IsNullOrEmpty(NewPassword))
            {
                ColorType = ColorType.Red;
                Notification = LanguageTranslator.Instance["ChangePasword.NewAndRepeatPAsswordAreNotEqualOrEmpty"];
                 return;
            }

            // ValidLoginAndPassword writes its own Notification, so only the colour is set here.
            if(!ValidLoginAndPassword(NewPassword))
            {
                ColorType = ColorType.Red;
                return;
            }

            // Reached only with well-formed input, so the stored user is read only when the new
            // password could actually be saved.
            if (!OldPasswordIsEqualToPasswordInDatabase())
            {
                ColorType = ColorType.Red;
                Notification = LanguageTranslator.Instance["ChangePasword.OldPasswordIsNotEqualToPasswordInDatabase"];
                return;
            }

            // The message depends solely on the boolean returned by IManageDatabase.UpdateUser.
            if (UpdateUser())
            {
                ColorType = ColorType.Green;
                Notification = LanguageTranslator.Instance["ChangePasword.PasswordWasUpdated"];
            }
            else
            {
                ColorType = ColorType.Red;
                Notification = LanguageTranslator.Instance["ChangePasword.PasswordWasNotUpdated"];
            }
        }
        private bool UpdateUser()
        {
            // Loads the user again instead of keeping a copy, then changes only Password on that
            // instance before saving it.
            User currentUser = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);

            // The key is the user's login joined with the shared constant, plus an integer array
            // that must stay identical to the one used in OldPasswordIsEqualToPasswordInDatabase,
            // or stored passwords can no longer be compared.
            string password = StringOperationHelper.Encrypt(NewPassword, currentUser.Login + StringOperationHelper.PRIVATE_KEY_FOR_PASSWORD, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 });
            currentUser.Password = password;

            bool isUpdated = _manageDatabase.UpdateUser(currentUser);

            return isUpdated;
        }

        private bool OldPasswordIsEqualToPasswordInDatabase()
        {
            User currentUser = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);

            // Compares plain text after decryption, so a null OldPassword (old box never typed in)
            // never equals a non-null decrypted value.
            if (StringOperationHelper.Decrypt(currentUser.Password, currentUser.Login + StringOperationHelper.PRIVATE_KEY_FOR_PASSWORD, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }) != OldPassword)
                return false;

            return true;
        }

        public ICommand SaveCommand => _saveCommand.Value;

        /// <summary>
        /// Every setter below returns early on an equal value, so bindings get PropertyChanged only
        /// on real changes.
        /// </summary>
        public ColorType ColorType
        {
            get => _colorType;
            set
            {
                if (value == _colorType)
                    return;

                _colorType = value;
                OnPropertyChanged(nameof(ColorType));
            }
        }

        public string Notification
        {
            get => _notification;
            set
            {
                if (value == _notification)
                    return;

                _notification = value;
                OnPropertyChanged(nameof(Notification));
            }
        }

        public string OldPassword
        {
            get => _oldPassword;
            set
            {
                if (value == _oldPassword)
                    return;
                _oldPassword = value;
                OnPropertyChanged(nameof(OldPassword));
            }
        }

        public string NewPassword
        {
            get => _newPassword;
            set
            {
                if (value == _newPassword)
                    return;
                _newPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        public string RepeatNewPassword
        {
            get => _repeatNewPassword;
            set
            {
                if (value == _repeatNewPassword)
                    return;
                _repeatNewPassword = value;
                OnPropertyChanged(nameof(RepeatNewPassword));
            }
        }

        /// <summary>
        /// Meant for a PasswordBox PasswordChanged event, because WPF does not let
        /// PasswordBox.Password be data-bound; any other sender makes the cast throw.
        /// </summary>
        public void OldPasswordChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            PasswordBox passwordBox = (PasswordBox)sender;
            OldPassword = passwordBox.Password;
        }

        public void NewPasswordChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            PasswordBox passwordBox = (PasswordBox)sender;
            NewPassword = passwordBox.Password;
        }

        public void RepeatNewPasswordChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            PasswordBox passwordBox = (PasswordBox)sender;
            RepeatNewPassword = passwordBox.Password;
        }
        private bool ValidLoginAndPassword(string password)
        {
            // The trim affects only this local copy. "  ab " becomes "ab" and fails the length
            // rule, while "abcd " passes and NewPassword is saved with its trailing space.
            password = password.Trim();

            // Catches whitespace-only input such as "   ", which passed the earlier IsNullOrEmpty
            // check.
            if (string.IsNullOrEmpty(password))
            {
                Notification = LanguageTranslator.Instance["ManageUsers.LoginOrPassworIsEmpty"];
                return false;
            }

            // Four characters is the shortest length accepted.
            if (password.Length < 4)
            {
                Notification = LanguageTranslator.Instance["ManageUsers.TheLengthMustBeLongerThan3"];
                return false;
            }

            return true;
        }
        /// <summary>
        /// No refresh, load or unload work is needed, because all state comes from the password
        /// boxes.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {

        }
        protected override void ViewLoaded(object obj)
        {

        }
        protected override void ViewUnloaded(object obj)
        {

        }

        /// <summary>
        /// Identifies this view as the change-password panel of the settings menu.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.MenuSettingsChangePassword;
        }

        internal override string ReturnViewTitle()
        {
            return LanguageTranslator.Instance["ChangePassword.ViewTitle.MenuSetingsChangePassword"];
        }
    }
}
