/*
 * Answers permission questions for whichever role the application agent reports when the question
 * is asked. The constructor loads the permission records from the database once and keeps the
 * settings table of the first record, which maps each role to its own map of permission flags.
 * Most boolean properties pass one UserPermission key to GetUserPermission, which reads the role
 * through GetCurrentRole and looks the key up in that role's row. Visible, Read and Write instead
 * decide from the role alone with fixed switches. Because the role is read on every access, a role
 * change needs no reset, but the table is never reloaded after construction.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.BusinessLayout.Permissions
{
    internal class ManagePermissions : BaseClass, IManagePermissions
    {
        /// <summary>
        /// Source of the current role, consulted on every permission read.
        /// </summary>
        private readonly IApplicationAgent _applicationAgent;
        /// <summary>
        /// Used only by the constructor to fetch the permission records.
        /// </summary>
        private readonly IManageDatabase _manageDatabase;

        /// <summary>
        /// Every record returned by the database; only the constructor reads it, to take the
        /// settings of the first one.
        /// </summary>
        private readonly IList<Permission> _permissions;
        /// <summary>
        /// Role to permission to allowed flag. A role or permission missing from the nested maps
        /// makes the dictionary indexer throw KeyNotFoundException when it is looked up.
        /// </summary>
        private readonly Dictionary<UserRole, Dictionary<UserPermission, bool>> _permissionSettings;

        /// <summary>
        /// Last role seen from the agent. It starts at None and is overwritten by GetCurrentRole on
        /// each read, so it is never older than the most recent query.
        /// </summary>
        private UserRole _currentRole = UserRole.None;

        private long? _currentUserId = null;

        public ManagePermissions(IApplicationAgent applicationAgent, IManageDatabase manageDatabase)
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            // The database is queried only here; every later answer comes from the table taken
            // below.
            _permissions = _manageDatabase.GetPermissions();

            // Only the first record counts and any further records are ignored. With an empty list
            // the table stays null, and every GetUserPermission lookup for a listed role then
            // throws.
            if (_permissions.Count > 0)
                _permissionSettings = _permissions[0].GetPermissionSettings();
        }

        #region Allgemeine Berechtigunge

        /// <summary>
        /// Every role, including None and any unlisted value, yields true, so this nullable getter
        /// never returns null or false.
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
        /// Only None is refused; any other role, listed here or not, may read.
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
        /// Granted only to Service, Simple, Advanced and Proffesional; None and every role not
        /// named in these cases fall to false.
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

        /// <summary>
        /// Same value that GetUserPermission switches on; reading it also refreshes the cached
        /// role.
        /// </summary>
        public UserRole CurrentRole
        {
            get { return GetCurrentRole(); }
        }

        #endregion

        public bool CollectPresenceTimeBookingDataOfTheUser
        {
            get
            {
                // Unlike the other flags, this one answers true whenever the lookup throws, for
                // example when the database gave no records and the table is null, or when the
                // role's row lacks this key.
                try
                {
                    return GetUserPermission(UserPermission.CollectPresenceTimeBookingDataOfTheUser);
                }
                catch { return true; }
            }
        }

        /// <summary>
        /// Same pattern as every property below: the current role's own entry decides.
        /// </summary>
        public bool UserCanManageUsers
        {
            get
            {
                // If the role's row exists but lacks this key, the getter throws rather than
                // returning false. This holds for every property routed through GetUserPermission
                // except the presence-time one above.
                return GetUserPermission(UserPermission.CanManageUsers);
            }
        }

        public bool UserUpsenceTypeIsVisible
        {
            get
            {
                return GetUserPermission(UserPermission.UpsenceTypeIsVisible);
            }
        }

        public bool UserCanSavePassword
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanSavePassword);
            }
        }

        public bool UserCanStartProgramDirectlyINContainer
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanStartProgramDirectlyINContainer);
            }
        }

        public bool UserCanChangePermissions
        {
            get
            {
                return GetUserPermission(UserPermission.CanChangePermissions);
            }
        }

        public bool UserCanManageOrganisation
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanManageOrganisation);
            }
        }

        public bool UserCanManageCosttragers
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanManageCosttragers);
            }
        }

        #region Application

        /// <summary>
        /// The flags in this region are looked up one at a time, so a role may hold any mix of
        /// them; none implies another.
        /// </summary>
        public bool CanManageApplicationMainWindowControlButtons
        {
            get
            {
                return GetUserPermission(UserPermission.CanManageApplicationMainWindowControlButtons);
            }
        }

        public bool DelayAutoLogoffEnabled
        {
            get
            {
                return GetUserPermission(UserPermission.DelayAutoLogoffEnabled);
            }
        }

        public bool UserCanManageSkins
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanManageSkins);
            }
        }

        public bool UserCanManageSystem
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanManageSystem);
            }
        }

        public bool UserCanManageMaintain
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanManageMaintain);
            }
        }

        #endregion

        #region Binder

        public bool UserCanAddNewBinders
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanAddNewBinders);
            }
        }

        public bool UserCanAddNewProjects
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanAddNewProjects);
            }
        }

        public bool UserCanOpenAndEditDocumentDirectInBinder
        {
            get
            {
                return GetUserPermission(UserPermission.UserCanOpenAndEditDocumentDirectInBinder);
            }
        }

        public bool ShowMiniHelpButtonfFromMenuPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowMiniHelpButtonfFromMenuPanel);
            }
        }

        public bool UserSeeAdditionalMenuInBinder
        {
            get
            {
                return GetUserPermission(UserPermission.UserSeeAdditionalMenuInBinder);
            }
        }
        #endregion

        #region Project

        public bool UserSeeAdditionalMenuInProject
        {
            get
            {
                return GetUserPermission(UserPermission.UserSeeAdditionalMenuInProject);
            }
        }
        #endregion

        #region NavaigationPanel

        /// <summary>
        /// Each module flag below is read on its own, so a role may see any combination of modules,
        /// including none at all.
        /// </summary>
        public bool ShowMainModuleInNavaigationPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowMainModuleInNavaigationPanel);
            }
        }

        public bool ShowBinderModuleInNavaigationPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowBinderModuleInNavaigationPanel);
            }
        }

        public bool ShowProjectModuleInNavaigationPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowProjectModuleInNavaigationPanel);
            }
        }

        public bool ShowEmailModuleInNavaigationPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowEmailModuleInNavaigationPanel);
            }
        }

        public bool ShowCalendarModuleInNavaigationPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowCalendarModuleInNavaigationPanel);
            }
        }

        public bool ShowApplicationModuleInNavaigationPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowApplicationModuleInNavaigationPanel);
            }
        }

        public bool ShowWebBrowserModuleInNavaigationPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowWebBrowserModuleInNavaigationPanel);
            }
        }

        public bool ShowChatModuleInNavaigationPanel
        {
            get
            {
                return GetUserPermission(UserPermission.ShowChatModuleInNavaigationPanel);
            }
        }

        #endregion

        /// <summary>
        /// The current role's own entry of the table: the roles that the permissions screen edits
        /// and Service read their row; None and any other role are denied, whatever the table
        /// holds.
        /// </summary>
        private bool GetUserPermission(UserPermission userPermission)
        {
            // The role is read from the agent at this point, so the answer follows a log-in or
            // role switch made after construction.
            UserRole currentUserRole = GetCurrentRole();

            switch (currentUserRole)
            {
                case UserRole.Simple:
                case UserRole.Advanced:
                case UserRole.Proffesional:
                case UserRole.Administrator:
                case UserRole.Service:
                    // Example: with the agent reporting Advanced and the table holding Advanced,
                    // UserCanAddNewBinders, true, the property UserCanAddNewBinders returns true.
                    // The same request under None never reaches this line.
                    return _permissionSettings[currentUserRole][userPermission];
                default:
                    // None and any unlisted role are answered false without touching the table, so
                    // they never throw, even when the table is null.
                    return false;
            }
        }

        private UserRole GetCurrentRole()
        {
            // The comparison only skips a redundant assignment. The agent property is read on
            // every call either way, so the returned role is always the agent's latest value.
            if (_currentRole != _applicationAgent.CurrentUserRole)
            {
                _currentRole = _applicationAgent.CurrentUserRole;
            }

            return _currentRole;
        }
    }
}
