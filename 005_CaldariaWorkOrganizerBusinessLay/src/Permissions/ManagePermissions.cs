using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.BusinessLayout.Permissions
{
    /// <summary>
    /// Answers permission questions for the signed-in user. Each answer is looked up afresh from
    /// the application agent's current role and a per-role table loaded once at construction. Role
    /// changes therefore take effect on the next property read, while changes to the stored
    /// settings are not seen until a new instance is built.
    /// </summary>
    internal class ManagePermissions : BaseClass, IManagePermissions
    {
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;

        /// <summary>
        /// Holds every permission record the database returned. Only the first entry is used to
        /// build the settings table.
        /// </summary>
        private readonly IList<Permission> _permissions;
        /// <summary>
        /// Outer key is the role and inner key is the permission, giving role -&gt; permission
        /// -&gt; allowed. Reading it with the indexer throws KeyNotFoundException when a role or
        /// permission is absent. It stays null when the database returned no permission records.
        /// </summary>
        private readonly Dictionary<UserRole, Dictionary<UserPermission, bool>> _permissionSettings;

        /// <summary>
        /// Mirror of the agent's role, refreshed on every GetCurrentRole call. It never serves as
        /// an independent cache, so it cannot go stale.
        /// </summary>
        private UserRole _currentRole = UserRole.None;

        private long? _currentUserId = null;

        /// <summary>
        /// Loads the permissions during construction, so the database must be reachable when this
        /// object is resolved.
        /// </summary>
        public ManagePermissions(IApplicationAgent applicationAgent, IManageDatabase manageDatabase)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            // Whatever record comes first decides the permissions for all roles. With several
            // records, the order returned by GetPermissions matters.
            _permissions = _manageDatabase.GetPermissions();

            // On an empty result the settings table is left null. Every table-based property below
            // except CollectPresenceTimeBookingDataOfTheUser then throws NullReferenceException on
            // access.
            if (_permissions.Count > 0)
                _permissionSettings = _permissions[0].GetPermissionSettings();
        }

        #region Allgemeine Berechtigunge

        /// <summary>
        /// Returns true for every role, including None and any unlisted value. The nullable type
        /// never actually yields null here.
        /// </summary>
        public bool? Visible
        {
            get
            {
                UserRole currentUserRole = GetCurrentRole();

                switch (currentUserRole)
                {
                    case UserRole.None:
                        return true;
                    case UserRole.Service:
                        return true;
                    case UserRole.Simple:
                        return true;
                    case UserRole.Advanced:
                        return true;
                    case UserRole.Proffesional:
                        return true;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Hard-coded and independent of the database table. Only role None is denied, and unlisted
        /// role values are allowed.
        /// </summary>
        public bool Read
        {
            get
            {
                UserRole currentUserRole = GetCurrentRole();

                switch (currentUserRole)
                {
                    case UserRole.None:
                        return false;
                    case UserRole.Service:
                        return true;
                    case UserRole.Simple:
                        return true;
                    case UserRole.Advanced:
                        return true;
                    case UserRole.Proffesional:
                        return true;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Hard-coded like Read, but unlisted role values are denied here. None is denied as well,
        /// while every named role other than None may write.
        /// </summary>
        public bool Write
        {
            get
            {
                UserRole currentUserRole = GetCurrentRole();

                switch (currentUserRole)
                {
                    case UserRole.None:
                        return false;
                    case UserRole.Service:
                        return true;
                    case UserRole.Simple:
                        return true;
                    case UserRole.Advanced:
                        return true;
                    case UserRole.Proffesional:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public UserRole CurrentRole
        {
            get { return GetCurrentRole(); }
        }

        #endregion

        /// <summary>
        /// The only table-based property that tolerates a missing table, role or permission entry.
        /// </summary>
        public bool CollectPresenceTimeBookingDataOfTheUser
        {
            get
            {
                // Any exception here, whether a null table or a missing key, yields true. So a
                // missing or partial configuration grants this permission instead of failing.
                try
                {
                    // The local names are shifted one step against the roles. "simple" holds the
                    // None setting, "advanced" the Simple setting, "professional" the Advanced
                    // setting and "administrator" the Professional setting. GetUserPermission maps
                    // them back by position, so role and value line up.
                    bool simple = _permissionSettings[UserRole.None][UserPermission.CollectPresenceTimeBookingDataOfTheUser];
                    bool advanced = _permissionSettings[UserRole.Simple][UserPermission.CollectPresenceTimeBookingDataOfTheUser];
                    bool professional = _permissionSettings[UserRole.Advanced][UserPermission.CollectPresenceTimeBookingDataOfTheUser];
                    bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.CollectPresenceTimeBookingDataOfTheUser];
                    bool service = _permissionSettings[UserRole.Service][UserPermission.CollectPresenceTimeBookingDataOfTheUser];

                    // Service is passed before administrator, matching the parameter order of
                    // GetUserPermission rather than the order the locals are declared in.
                    return GetUserPermission(simple, advanced, professional, service, administrator);
                }
                catch { return true; }
            }
        }

        /// <summary>
        /// Same pattern as every property below. All five role entries are read even though only
        /// one is returned, so a missing entry for any role throws, even one that is not the
        /// current role.
        /// </summary>
        public bool UserCanManageUsers
        {
            get
            {
                // Reads the None-role entry into "simple"; the shifted naming described above
                // applies here and in all later properties.
                bool simple = _permissionSettings[UserRole.None][UserPermission.CanManageUsers];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.CanManageUsers];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.CanManageUsers];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.CanManageUsers];
                bool service = _permissionSettings[UserRole.Service][UserPermission.CanManageUsers];

                // For example, when the current role is Advanced, the value returned is the one
                // stored for UserRole.Advanced, which sits in the local named "professional".
                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserUpsenceTypeIsVisible
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UpsenceTypeIsVisible];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UpsenceTypeIsVisible];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UpsenceTypeIsVisible];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UpsenceTypeIsVisible];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UpsenceTypeIsVisible];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanSavePassword
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanSavePassword];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanSavePassword];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanSavePassword];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanSavePassword];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanSavePassword];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanStartProgramDirectlyINContainer
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanStartProgramDirectlyINContainer];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanStartProgramDirectlyINContainer];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanStartProgramDirectlyINContainer];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanStartProgramDirectlyINContainer];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanStartProgramDirectlyINContainer];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanChangePermissions
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.CanChangePermissions];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.CanChangePermissions];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.CanChangePermissions];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.CanChangePermissions];
                bool service = _permissionSettings[UserRole.Service][UserPermission.CanChangePermissions];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanManageOrganisation
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanManageOrganisation];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanManageOrganisation];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanManageOrganisation];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanManageOrganisation];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanManageOrganisation];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanManageCosttragers
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanManageCosttragers];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanManageCosttragers];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanManageCosttragers];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanManageCosttragers];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanManageCosttragers];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        #region Application

        public bool CanManageApplicationMainWindowControlButtons
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.CanManageApplicationMainWindowControlButtons];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.CanManageApplicationMainWindowControlButtons];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.CanManageApplicationMainWindowControlButtons];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.CanManageApplicationMainWindowControlButtons];
                bool service = _permissionSettings[UserRole.Service][UserPermission.CanManageApplicationMainWindowControlButtons];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool DelayAutoLogoffEnabled
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.DelayAutoLogoffEnabled];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.DelayAutoLogoffEnabled];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.DelayAutoLogoffEnabled];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.DelayAutoLogoffEnabled];
                bool service = _permissionSettings[UserRole.Service][UserPermission.DelayAutoLogoffEnabled];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanManageSkins
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanManageSkins];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanManageSkins];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanManageSkins];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanManageSkins];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanManageSkins];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanManageSystem
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanManageSystem];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanManageSystem];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanManageSystem];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanManageSystem];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanManageSystem];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanManageMaintain
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanManageMaintain];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanManageMaintain];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanManageMaintain];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanManageMaintain];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanManageMaintain];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        #endregion

        #region Binder

        public bool UserCanAddNewBinders
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanAddNewBinders];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanAddNewBinders];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanAddNewBinders];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanAddNewBinders];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanAddNewBinders];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanAddNewProjects
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanAddNewProjects];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanAddNewProjects];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanAddNewProjects];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanAddNewProjects];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanAddNewProjects];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserCanOpenAndEditDocumentDirectInBinder
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserCanOpenAndEditDocumentDirectInBinder];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserCanOpenAndEditDocumentDirectInBinder];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserCanOpenAndEditDocumentDirectInBinder];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserCanOpenAndEditDocumentDirectInBinder];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserCanOpenAndEditDocumentDirectInBinder];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool ShowMiniHelpButtonfFromMenuPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowMiniHelpButtonfFromMenuPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowMiniHelpButtonfFromMenuPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowMiniHelpButtonfFromMenuPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowMiniHelpButtonfFromMenuPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowMiniHelpButtonfFromMenuPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool UserSeeAdditionalMenuInBinder
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserSeeAdditionalMenuInBinder];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserSeeAdditionalMenuInBinder];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserSeeAdditionalMenuInBinder];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserSeeAdditionalMenuInBinder];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserSeeAdditionalMenuInBinder];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }
        #endregion

        #region Project

        public bool UserSeeAdditionalMenuInProject
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.UserSeeAdditionalMenuInProject];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.UserSeeAdditionalMenuInProject];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.UserSeeAdditionalMenuInProject];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.UserSeeAdditionalMenuInProject];
                bool service = _permissionSettings[UserRole.Service][UserPermission.UserSeeAdditionalMenuInProject];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }
        #endregion

        #region NavaigationPanel

        public bool ShowMainModuleInNavaigationPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowMainModuleInNavaigationPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowMainModuleInNavaigationPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowMainModuleInNavaigationPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowMainModuleInNavaigationPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowMainModuleInNavaigationPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool ShowBinderModuleInNavaigationPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowBinderModuleInNavaigationPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowBinderModuleInNavaigationPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowBinderModuleInNavaigationPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowBinderModuleInNavaigationPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowBinderModuleInNavaigationPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool ShowProjectModuleInNavaigationPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowProjectModuleInNavaigationPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowProjectModuleInNavaigationPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowProjectModuleInNavaigationPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowProjectModuleInNavaigationPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowProjectModuleInNavaigationPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool ShowEmailModuleInNavaigationPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowEmailModuleInNavaigationPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowEmailModuleInNavaigationPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowEmailModuleInNavaigationPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowEmailModuleInNavaigationPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowEmailModuleInNavaigationPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool ShowCalendarModuleInNavaigationPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowCalendarModuleInNavaigationPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowCalendarModuleInNavaigationPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowCalendarModuleInNavaigationPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowCalendarModuleInNavaigationPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowCalendarModuleInNavaigationPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool ShowApplicationModuleInNavaigationPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowApplicationModuleInNavaigationPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowApplicationModuleInNavaigationPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowApplicationModuleInNavaigationPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowApplicationModuleInNavaigationPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowApplicationModuleInNavaigationPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool ShowWebBrowserModuleInNavaigationPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowWebBrowserModuleInNavaigationPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowWebBrowserModuleInNavaigationPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowWebBrowserModuleInNavaigationPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowWebBrowserModuleInNavaigationPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowWebBrowserModuleInNavaigationPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        public bool ShowChatModuleInNavaigationPanel
        {
            get
            {
                bool simple = _permissionSettings[UserRole.None][UserPermission.ShowChatModuleInNavaigationPanel];
                bool advanced = _permissionSettings[UserRole.Simple][UserPermission.ShowChatModuleInNavaigationPanel];
                bool professional = _permissionSettings[UserRole.Advanced][UserPermission.ShowChatModuleInNavaigationPanel];
                bool administrator = _permissionSettings[UserRole.Proffesional][UserPermission.ShowChatModuleInNavaigationPanel];
                bool service = _permissionSettings[UserRole.Service][UserPermission.ShowChatModuleInNavaigationPanel];


                return GetUserPermission(simple, advanced, professional, service, administrator);
            }
        }

        #endregion

        /// <summary>
        /// Selects one of the five values by the current role. Parameters are positional: a caller
        /// must pass None, Simple, Advanced, Service and Professional settings in that order.
        /// Swapping the last two would hand Service users the Professional setting.
        /// </summary>
        private bool GetUserPermission(bool _simple, bool _advanced, bool _professional, bool _service, bool _administrator)
        {
            // The role is read again here rather than passed in, so a role change between reading
            // the table and this call is reflected in the choice.
            UserRole currentUserRole = GetCurrentRole();

            switch (currentUserRole)
            {
                case UserRole.None:
                    return _simple;
                case UserRole.Simple:
                    return _advanced;
                case UserRole.Advanced:
                    return _professional;
                case UserRole.Service:
                    return _service;
                case UserRole.Proffesional:
                    return _administrator;
                // A role value outside the five named ones is denied, whatever the table holds.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Always returns the agent's current role. The comparison only avoids a redundant
        /// assignment; the agent's property is still read on every call.
        /// </summary>
        private UserRole GetCurrentRole()
        {
            if (_currentRole != _applicationAgent.CurrentUserRole)
            {
                _currentRole = _applicationAgent.CurrentUserRole;
            }

            return _currentRole;
        }
    }
}
