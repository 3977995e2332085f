/*
 * Manages password entries that the current user may see: LoadPasswords keeps the public ones and
 * those listing the user as a member, sorted by name. Add and Edit fill EditedPassword, Save adds
 * or updates it with who changed it last and reloads, and Delete removes the selected entry and
 * reloads. Every database call is waited on synchronously, and Save and LoadPasswords both read
 * CurrentUserID.Value for the current user.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Application;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using GalaSoft.MvvmLight.Command;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// View model of the application passwords: the public ones and those of which the current
    /// user is a member, added, edited and deleted through IManageDatabase's Password calls.
    /// </summary>
    internal class ApplicationPasswordsVM : BaseMvvmViewModel, IApplicationPasswordsVM
    {
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;
        private readonly ILog _log;
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _editCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private PasswordKey _selectedPassword;
        /// <summary>
        /// A blank entry with ID 0, which Save treats as new.
        /// </summary>
        private PasswordKey _editedPassword = new PasswordKey();

        public ApplicationPasswordsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject,
            IManageDatabase manageDatabase, ILog log) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _log = log;
            // Commands are created on first access and can always execute; selection checks sit in
            // the execute methods.
            _addCommand = new Lazy<ICommand>(() => new RelayCommand(AddCommandExecute, () => true));
            _editCommand = new Lazy<ICommand>(() => new RelayCommand(EditCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayCommand(DeleteCommandExecute, () => true));
        }

        public ObservableCollection<PasswordKey> Passwords { get; } = new ObservableCollection<PasswordKey>();

        public PasswordKey SelectedPassword
        {
            get => _selectedPassword;
            set
            {
                _selectedPassword = value;
                OnPropertyChanged(nameof(SelectedPassword));
            }
        }

        /// <summary>
        /// The password being written: a new one, or a copy of the selected one that Save writes
        /// back.
        /// </summary>
        public PasswordKey EditedPassword
        {
            get => _editedPassword;
            set
            {
                _editedPassword = value;
                OnPropertyChanged(nameof(EditedPassword));
            }
        }

        public ICommand AddCommand => _addCommand.Value;
        public ICommand EditCommand => _editCommand.Value;
        public ICommand SaveCommand => _saveCommand.Value;
        public ICommand DeleteCommand => _deleteCommand.Value;

        private void AddCommandExecute()
        {
            // Only resets the form; unlike the applications view, no other view is swapped in.
            EditedPassword = new PasswordKey();
        }

        private void EditCommandExecute()
        {
            // The copy carries only the ID and the six fields of CopyPassword, so the edit form
            // never touches the listed entry or its members.
            if (SelectedPassword != null)
                EditedPassword = CopyPassword(new PasswordKey { ID = SelectedPassword.ID }, SelectedPassword);
        }

        /// <summary>
        /// A new password gets the current user as its member; an edited one is written onto the
        /// stored one. Both keep who changed them last.
        /// </summary>
        private void SaveCommandExecute()
        {
            // The current user is read before anything is written; their names feed the
            // last-updated text below.
            User currentUser = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
            // For an existing entry the stored one is loaded and the edited fields copied onto it,
            // keeping its members; a new entry is saved as the edited object itself.
            PasswordKey password = EditedPassword.ID == 0 ? EditedPassword : CopyPassword(_manageDatabase.GetPasswordAsync(EditedPassword.ID).Result, EditedPassword);
            password.LastUpdatedDate = DateTime.Now;
            // The name is first and last joined by a space, e.g. first A and last B give "A B".
            password.LastUpdatedDateByUser = currentUser.FirstName + " " + currentUser.LastName;
            if (password.ID == 0)
            {
                // The creator becomes the first member, so a non-public entry stays visible to
                // them in LoadPasswords.
                password.Members.Add(currentUser);
                _manageDatabase.AddPasswordAsync(password).Wait();
            }
            else
            {
                _manageDatabase.UpdatePasswordAsync(password).Wait();
            }

            // Logged before EditedPassword is reset; password is the saved object either way.
            _log.Info($"The password {password.Name} was saved", true);
            EditedPassword = new PasswordKey();
            LoadPasswords();
        }

        private void DeleteCommandExecute()
        {
            if (SelectedPassword == null)
                return;
            _manageDatabase.DeletePasswordAsync(SelectedPassword.ID).Wait();
            // SelectedPassword still holds the deleted entry, so its name is available for the
            // log; a failed delete throws out of Wait before this runs.
            _log.Info($"The password {SelectedPassword.Name} was deleted", true);
            LoadPasswords();
        }

        private static PasswordKey CopyPassword(PasswordKey target, PasswordKey source)
        {
            // Copies six editable fields; ID, members and the last-updated fields are left to the
            // caller.
            target.Name = source.Name;
            target.Login = source.Login;
            target.Password = source.Password;
            target.PathToApplicationOrWww = source.PathToApplicationOrWww;
            target.Description = source.Description;
            target.IsPublicSeeForAll = source.IsPublicSeeForAll;
            return target;
        }

        private void LoadPasswords()
        {
            long currentUserID = _applicationAgent.CurrentUserID.Value;
            Passwords.Clear();
            // An entry passes if it is public or any member has the current user's ID; e.g. a
            // private entry with members 4 and 9 shows for user 9 but not for user 5.
            foreach (PasswordKey password in _manageDatabase.GetPasswordsAsync(true).Result
                         .Where(x => x.IsPublicSeeForAll || x.Members.Any(member => member.ID == currentUserID)).OrderBy(x => x.Name))
                Passwords.Add(password);
        }

        #region BaseOverride
        /// <summary>
        /// Nothing happens on refresh; the list reloads only on view load and after Save or Delete.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }
        protected override void ViewLoaded(object obj)
        {
            try
            {
                // A load failure is logged by message only; as LoadPasswords clears first, the
                // list is then empty.
                LoadPasswords();
            }
            catch (Exception ex)
            {
                _log.Error("ApplicationPasswordsVM.ViewLoaded " + ex.Message, true);
            }
        }
        protected override void ViewUnloaded(object obj)
        {
        }
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationAndControl;
        }
        internal override string ReturnViewTitle()
        {
            return LanguageApplicationTranslator.Instance["Application.Passwords.NAME"];
        }
        #endregion
    }
}
