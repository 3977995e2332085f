/*
 * Lists single user rights and panel-visibility switches, numbered implicitly from CanManageUsers
 * at 0 to Password_Manager at 28. The values are plain sequence numbers, not bit flags, and 0 is
 * itself a permission, so a set of rights cannot be packed into one value with OR:
 * CanChangePermissions | UserCanManageSkins is 1 | 4 = 5, which is UserCanManageSystem.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum UserPermission
    {
        /// <summary>
        /// Each Description key ends in a suffix one higher than the member's value: CanManageUsers
        /// is 0 with suffix _1, and UserSeeAdditionalMenuInProject is 26 with suffix _27.
        /// </summary>
        [Description("Settings.Permissions.CanManageUsers_1")]
        CanManageUsers = 0,
        [Description("Settings.Permissions.CanChangePermissions_2")]
        CanChangePermissions,
        [Description("Settings.Permissions.CanManageApplicationMainWindowControlButtons_3")]
        CanManageApplicationMainWindowControlButtons,
        [Description("Settings.Permissions.DelayAutoLogoffEnabled_4")]
        DelayAutoLogoffEnabled,
        [Description("Settings.Permissions.UserCanManageSkins_5")]
        UserCanManageSkins,
        [Description("Settings.Permissions.UserCanManageSystem_6")]
        UserCanManageSystem,
        [Description("Settings.Permissions.UserCanManageMaintain_7")]
        UserCanManageMaintain,
        [Description("Settings.Permissions.UserCanManageOrganisation_8")]
        UserCanManageOrganisation,
        [Description("Settings.Permissions.UserCanManageCosttragers_9")]
        UserCanManageCosttragers,
        [Description("Settings.Permissions.UserCanAddNewBinders_10")]
        UserCanAddNewBinders,

        [Description("Settings.Permissions.UserCanOpenAndEditDocumentDirectInBinder_11")]
        UserCanOpenAndEditDocumentDirectInBinder,

        [Description("Settings.Permissions.UserCanAddNewProjects_12")]
        UserCanAddNewProjects,
        [Description("Settings.Permissions.ShowMiniHelpButtonfFromMenuPanel_13")]
        ShowMiniHelpButtonfFromMenuPanel,
        [Description("Settings.Permissions.ShowMainModuleInNavaigationPanel_14")]
        ShowMainModuleInNavaigationPanel,
        [Description("Settings.Permissions.ShowBinderModuleInNavaigationPanel_15")]
        ShowBinderModuleInNavaigationPanel,
        [Description("Settings.Permissions.ShowProjectModuleInNavaigationPanel_16")]
        ShowProjectModuleInNavaigationPanel,
        [Description("Settings.Permissions.ShowEmailModuleInNavaigationPanel_17")]
        ShowEmailModuleInNavaigationPanel,
        [Description("Settings.Permissions.ShowCalendarModuleInNavaigationPanel_18")]
        ShowCalendarModuleInNavaigationPanel,
        [Description("Settings.Permissions.ShowApplicationModuleInNavaigationPanel_19")]
        ShowApplicationModuleInNavaigationPanel,
        [Description("Settings.Permissions.ShowWebBrowserModuleInNavaigationPanel_20")]
        ShowWebBrowserModuleInNavaigationPanel,
        [Description("Settings.Permissions.ShowChatModuleInNavaigationPanel_21")]
        ShowChatModuleInNavaigationPanel,
        [Description("Settings.Permissions.CollectPresenceTimeBookingDataOfTheUser_22")]
        CollectPresenceTimeBookingDataOfTheUser,

        /// <summary>
        /// The key spells InContainer while the member spells INContainer, so key text and member
        /// name differ in case; the value is 22.
        /// </summary>
        [Description("Settings.Permissions.UserCanStartProgramDirectlyInContainer_23")]
        UserCanStartProgramDirectlyINContainer,

        [Description("Settings.Permissions.UserCanSavePassword_24")]
        UserCanSavePassword,
        /// <summary>
        /// The key carries a User prefix that the member name lacks; the value is 24, matching the
        /// suffix _25.
        /// </summary>
        [Description("Settings.Permissions.UserUpsenceTypeIsVisible_25")]
        UpsenceTypeIsVisible,

        [Description("Settings.Permissions.UserSeeAdditionalMenuInBinder_26")]
        UserSeeAdditionalMenuInBinder,

        [Description("Settings.Permissions.UserSeeAdditionalMenuInProject_27")]
        UserSeeAdditionalMenuInProject,
        /// <summary>
        /// CanReadData (27) and Password_Manager (28) have no Description attribute, so reading
        /// that attribute for them finds none.
        /// </summary>
        CanReadData,
        Password_Manager,
    }
}
