/*
 * Backs a settings screen where the permission flags of one user role at a time are viewed,
 * toggled and saved. Role choices come from the UserRole enum with translated descriptions.
 * Picking a role reloads that role's flags from the first stored permission record, and the
 * Permissions getter hands the view a freshly sorted, indexed copy. While the view is loaded, a
 * collection change enables Save, which writes the role's flags back into the full settings map
 * and disables the button again. The info command shows the selected permission's title and
 * description and marks its list item.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using Caldaria.WorkOrganizer.UserInterface.Models.Permission;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Permission = Caldaria.WorkOrganizer.UserInterface.Models.Permission.Permission;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings
{
    class PermissionsVM : BaseMvvmViewModel, IPermissionsVM
    {
        #region Private properties
        private readonly IManageDatabase _manageDatabase;
        private readonly IApplicationAgent _applicationAgent;

        // Commands.
        private readonly Lazy<ICommand> _savePermissionsCommand;
        /// <summary>
        /// Created once and only cleared and refilled, so the bound instance never changes.
        /// </summary>
        private readonly ObservableCollection<EnumerationMember> _userRoles;
        /// <summary>
        /// Replaced by a new sorted instance on every read of Permissions, so code holding an older
        /// reference does not see later loads.
        /// </summary>
        private TrulyObservableCollection<Permission> _permissions;
        private UserRole _selectedUserRole;
        private bool _isSaveButtonEnabled;
        private bool _isInfoButtonSelected;
        private Permission _selectedPermission;
        private readonly Lazy<ICommand> _closeInfoCommand;
        private readonly Lazy<ICommand> _infoButtonCommand;
        private readonly ILog _log;
        readonly IManageObservableObject _manageObservableObject;
        readonly IManageLicence _manageLicence;
        #endregion

        #region Constructor
        /// <summary>
        /// Dependencies are assigned before SelectedUserRole is set, because its setter loads from
        /// the database and checks the licence.
        /// </summary>
        public PermissionsVM(IManageDatabase manageDatabase,
            IApplicationAgent applicationAgent, ILog log, IManageObservableObject manageObservableObject, IManageLicence manageLicence) : base(applicationAgent, manageObservableObject)
        {
            _manageObservableObject = manageObservableObject;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageLicence = manageLicence;
            _userRoles = new ObservableCollection<EnumerationMember>();
            _permissions = new TrulyObservableCollection<Permission>();
            InitializeUserRoles();

            // Commands
            IsSaveButtonEnabled = false;
            // The command is created on first access of SavePermissionsCommand.
            _savePermissionsCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SavePermissionsCommandExecute, () => true));
            SelectedUserRole = UserRole.Simple;
            IsInfoButtonSelected = false;
            _closeInfoCommand = new Lazy<ICommand>(() => new RelayCommand(CloseInfoCommandExecute, () => true));
            _infoButtonCommand = new Lazy<ICommand>(() => new RelayParameterCommand(InfoButtonCommandExecute, () => true));
            // This runs after SelectedUserRole is set, so it loads the Simple permissions. The
            // Simple setter above has already loaded them once.
            InitializePermissions();
            _log = log;
        }

        /// <summary>
        /// Pairs with ViewLoaded so edits only turn on Save while the view is shown; only the
        /// instance held at unload time is unsubscribed.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {
            _permissions.CollectionChanged -= _permissions_CollectionChanged;
        }

        protected override void ViewLoaded(object obj)
        {
            _permissions.CollectionChanged += _permissions_CollectionChanged;
        }

        /// <summary>
        /// The event's kind is ignored, so a Clear or Add enables Save just as an edit would.
        /// </summary>
        private void _permissions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsSaveButtonEnabled = true;
        }
        #endregion

        #region Properties
        public ObservableCollection<Permission> Permissions
        {
            get
            {
                // Each read sorts by title and renumbers Index from 0, so Index matches the list
                // position when the view shows this order. For titles "B" and "A", "A" gets Index
                // 0 and "B" gets Index 1.
                var index = 0;
                _permissions = new TrulyObservableCollection<Permission>(_permissions.OrderBy(x => x.UserPermissionTitle));
                // The new instance needs its own subscription, or later edits would not enable
                // Save.
                _permissions.CollectionChanged += _permissions_CollectionChanged;
                foreach (var permission in _permissions)
                {
                    permission.Index = index++;
                }
                return _permissions;
            }
        }

        public Permission SelectedPermission
        {
            get => _selectedPermission;
            set
            {
                if (value == _selectedPermission)
                {
                    return;
                }

                _selectedPermission = value;
                OnPropertyChanged(nameof(SelectedPermission));
            }
        }

        public ObservableCollection<EnumerationMember> UserRoles => _userRoles;
        /// <summary>
        /// Computed from SelectedPermission, whose setter does not raise change events for these
        /// two properties; InfoButtonCommandExecute raises them instead.
        /// </summary>
        public string PermissionTitle => SelectedPermission?.UserPermissionTitle;
        public string PermissionDescription => SelectedPermission?.UserPermissionDescription;

        public UserRole SelectedUserRole
        {
            get => _selectedUserRole;
            set
            {
                if (value == _selectedUserRole)
                {
                    return;
                }

                _selectedUserRole = value;
                OnPropertyChanged(nameof(SelectedUserRole));
                // Reloading raises Clear and Add events that may turn Save on, so the flag is
                // reset after the reload and Permissions is announced so the view rebinds.
                InitializePermissions();
                OnPropertyChanged(nameof(Permissions));
                IsSaveButtonEnabled = false;
            }
        }

        public bool IsInfoButtonSelected
        {
            get => _isInfoButtonSelected;
            set
            {
                if (value == _isInfoButtonSelected)
                {
                    return;
                }

                _isInfoButtonSelected = value;
                OnPropertyChanged(nameof(IsInfoButtonSelected));
            }
        }

        public bool IsSaveButtonEnabled
        {
            get => _isSaveButtonEnabled;
            set
            {
                if (value == _isSaveButtonEnabled)
                {
                    return;
                }

                _isSaveButtonEnabled = value;
                OnPropertyChanged(nameof(IsSaveButtonEnabled));
            }
        }

        public ICommand InfoButtonCommand => _infoButtonCommand.Value;
        public ICommand CloseInfoCommand => _closeInfoCommand.Value;
        public ICommand SavePermissionsCommand => _savePermissionsCommand.Value;
        #endregion

        #region Commands
        /// <summary>
        /// Save User roles to database.
        /// </summary>
        private void SavePermissionsCommandExecute(object obj)
        {
            var permissionSettings = new Dictionary<UserPermission, bool>();
            // Reading Permissions here rebuilds and re-sorts the collection. Dictionary.Add throws
            // if the same UserPermission appears twice.
            foreach (var permission in Permissions)
            {
                permissionSettings.Add(permission.UserPermission, permission.IsPermissionEnabled);
            }

            var storedPermission = _manageDatabase.GetPermissions().FirstOrDefault();
            var settings = storedPermission.GetPermissionSettings();
            // Only the selected role's entry is replaced, with exactly the permissions now listed;
            // the other roles keep their stored flags.
            settings[SelectedUserRole] = permissionSettings;

            _manageDatabase.SetPermission(1L, settings);
            IsSaveButtonEnabled = false;
            // Save is turned off again after writing, so it only comes back on after a new change.
            _log.Info("Permissions were changed", true);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called again on Refresh, so the Administrator entry follows the current user's role at
        /// that time.
        /// </summary>
        private void InitializeUserRoles()
        {
            _userRoles.Clear();
            _userRoles.Add(new EnumerationMember {Value = UserRole.Simple, Description = GetDescription(UserRole.Simple)});
            _userRoles.Add(new EnumerationMember { Value = UserRole.Advanced, Description = GetDescription(UserRole.Advanced) });
            _userRoles.Add(new EnumerationMember {Value = UserRole.Proffesional, Description = GetDescription(UserRole.Proffesional) });
            // Only a Service user gets the Administrator role in the list and can edit its permissions.
            if (_applicationAgent.CurrentUserRole == UserRole.Service)
            {
                _userRoles.Add(new EnumerationMember { Value = UserRole.Administrator, Description = GetDescription(UserRole.Administrator) });
            }
        }

        private string GetDescription(object enumValue)
        {
            // Looks up the enum field by name. Without a Description attribute the raw enum name
            // is shown untranslated.
            var fieldInfo = typeof(UserRole).GetField(enumValue.ToString());
            var descriptionAttribute = fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).FirstOrDefault() as System.ComponentModel.DescriptionAttribute;
            return descriptionAttribute != null ? Translate(descriptionAttribute.Description) : enumValue.ToString();
        }

        private string Translate(string description)
        {
            return LanguageTranslator.Instance[description];
        }

        private void InitializePermissions()
        {
            _permissions.Clear();
            // Only the first stored permission record is read; it holds the flags of every role.
            var permission = _manageDatabase.GetPermissions().FirstOrDefault();
            var db_settings = permission.GetPermissionSettings();

            var permissions = db_settings[SelectedUserRole];
            foreach (var userPermission in permissions.Keys)
            {
                // The Password_Manager permission is hidden unless the binder module is licensed,
                // so it is neither shown nor included when saving.
                if (userPermission == UserPermission.Password_Manager && !_manageLicence.IsBinderModuleEnabled)
                {
                    continue;
                }

                _permissions.Add(new Permission(userPermission, permissions[userPermission]));
            }
        }

        private void CloseInfoCommandExecute()
        {
            IsInfoButtonSelected = false;
        }

        /// <summary>
        /// The parameter is the permissions ListView passed from the view. The title and
        /// description events are raised after the item is marked, so the info panel shows the
        /// permission selected at click time.
        /// </summary>
        private void InfoButtonCommandExecute(object permissionListView)
        {
            IsInfoButtonSelected = true;
            SetFocusOnCurrentUserListViewItem(permissionListView);
            OnPropertyChanged(nameof(PermissionTitle));
            OnPropertyChanged(nameof(PermissionDescription));
        }

        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            ListView listView = (ListView)userListView;
            ListViewItem item = null;

            // With nothing selected, no item is marked and the list is not scrolled.
            if (SelectedPermission == null)
            {
                return;
            }

            foreach (Permission permission in listView.Items)
            {
                if (permission.Index != SelectedPermission.Index)
                {
                    // ContainerFromIndex returns null for items without a realized container, such
                    // as virtualized rows off screen, so those are skipped.
                    item = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(permission.Index);
                    if (item != null)
                        item.AllowDrop = false;
                }
            }

            // AllowDrop is used as a marker: true only on the selected permission's container,
            // false on the other realized ones.
            item = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(SelectedPermission.Index);
            if (item != null)
                item.AllowDrop = true;

            listView.ScrollIntoView(SelectedPermission);
        }

        /// <summary>
        /// Resets the info panel and Save state and rebuilds the role list before reloading
        /// permissions.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            // reset all
            IsSaveButtonEnabled = false;
            IsInfoButtonSelected = false;
            InitializeUserRoles();
            OnPropertyChanged(nameof(UserRoles));

            // refresh bindings
            SelectedUserRole = UserRole.Advanced;
            SelectedUserRole = UserRole.Simple;
        }

        internal override string ReturnViewTitle()
        {
            // The key is looked up in the translator as written.
            return LanguageTranslator.Instance["Pemission.ViewTitle.NAvigationPanel/MAintain/Permissions"];
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.Edit;
        }
        #endregion
    }

    /// <summary>
    /// Pairs a value with its display text for the role picker; here Value holds a UserRole and
    /// Description the translated name.
    /// </summary>
    public class EnumerationMember
    {
        public string Description { get; set; }
        public object Value { get; set; }
    }
}
