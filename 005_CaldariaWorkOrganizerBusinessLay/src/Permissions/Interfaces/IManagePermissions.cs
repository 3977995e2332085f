/*
 * Declares the permission flags for the current user: a UserRole, basic read, write and visibility
 * switches, and many booleans that gate management features, module actions and which modules
 * appear in the navigation panel. Every member is get-only, so callers can read permissions
 * through this contract but cannot change them.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces
{
    public interface IManagePermissions
    {
        UserRole CurrentRole { get; }
        bool Read { get; }
        bool Write { get; }
        /// <summary>
        /// Visible is the only nullable flag, so callers must handle an unset value as well as true
        /// and false.
        /// </summary>
        bool? Visible { get; }
        bool UserCanManageUsers { get; }
        bool UserCanChangePermissions { get; }
        bool CollectPresenceTimeBookingDataOfTheUser { get; }
        bool UserCanManageOrganisation { get; }
        bool CanManageApplicationMainWindowControlButtons { get; }
        bool DelayAutoLogoffEnabled { get; }
        bool UserCanManageSkins { get; }
        bool UserCanStartProgramDirectlyINContainer { get; }
        bool UserCanManageSystem { get; }
        bool UserCanManageMaintain { get; }
        bool UserCanManageCosttragers { get; }
        bool UserCanAddNewBinders { get; }
        bool UserCanOpenAndEditDocumentDirectInBinder { get; }
        bool UserCanAddNewProjects { get; }
        bool ShowMiniHelpButtonfFromMenuPanel { get; }
        bool UserCanSavePassword { get; }
        bool UserUpsenceTypeIsVisible { get; }
        bool UserSeeAdditionalMenuInBinder { get; }
        bool UserSeeAdditionalMenuInProject { get; }
        /// <summary>
        /// Eight navigation-panel flags follow, one for each module entry shown there.
        /// </summary>
        bool ShowMainModuleInNavaigationPanel { get; }
        bool ShowBinderModuleInNavaigationPanel { get; }
        bool ShowProjectModuleInNavaigationPanel { get; }
        bool ShowEmailModuleInNavaigationPanel { get; }
        bool ShowCalendarModuleInNavaigationPanel { get; }
        bool ShowApplicationModuleInNavaigationPanel { get; }
        bool ShowWebBrowserModuleInNavaigationPanel { get; }
        bool ShowChatModuleInNavaigationPanel { get; }
    }
}
