using System.ComponentModel;

namespace Caldaria.WorkOrganizer.Common.Enums
{
    /// <summary>
    /// Types of the panel a view belongs to.
    /// </summary>
    public enum PanelType : long
    {
        /// <summary>
        /// Belongs to the command panel.
        /// </summary>
        [Description("Common.Enums.CommandPanel")]
        BelongsToCommandPanel = 1,

        /// <summary>
        /// Belongs to the navigation panel.
        /// </summary>
        [Description("Common.Enums.NavigationPanel")]
        BelongsToNavigationPanel = 2,

        /// <summary>
        /// Belongs to the menu panel.
        /// </summary>
        [Description("Common.Enums.MenuPanel")]
        BelongsToMenuPanel = 4,

        /// <summary>
        /// A command panel whose last opened view is remembered by the navigation.
        /// </summary>
        MasterDetail = 8,

        /// <summary>
        /// A view shown in the information panel.
        /// </summary>
        InformationPanel = 16,

        /// <summary>
        /// The view of the user's own binders.
        /// </summary>
        NavigationPanelBindersMyBinders = 32,

        /// <summary>
        /// A view that edits binders or binder requests.
        /// </summary>
        BINDER_EDIT = 64,

        /// <summary>
        /// The view of the user's own projects.
        /// </summary>
        ProjectsMyProjects = 128,

        /// <summary>
        /// A view laid out on the common pattern.
        /// </summary>
        Pattern = 256,

        /// <summary>
        /// The view of the projects list.
        /// </summary>
        ProjectsProject = 512,

        /// <summary>
        /// A view that edits settings.
        /// </summary>
        Edit = 1024,

        /// <summary>
        /// A view opened from the menu bar.
        /// </summary>
        MenuBar = 2048,

        /// <summary>
        /// The change-password view of the settings menu.
        /// </summary>
        MenuSettingsChangePassword = 4096,

        /// <summary>
        /// The database export view of the system panel.
        /// </summary>
        NaviagtionPanelSystemDatabseExport = 8192,

        /// <summary>
        /// A view of the maintain panel.
        /// </summary>
        NavigationMaintain = 16384,

        /// <summary>
        /// A view opened from the navigation panel.
        /// </summary>
        NavigationPanel = 32768,

        /// <summary>
        /// The licence view of the system panel.
        /// </summary>
        NavigationPanelSystemLicence = 65536,

        /// <summary>
        /// A view of a single panel.
        /// </summary>
        One = 131072,

        /// <summary>
        /// A view of a plain panel.
        /// </summary>
        Panel = 262144,

        /// <summary>
        /// A view laid out on the second common pattern.
        /// </summary>
        PatternB = 524288,

        /// <summary>
        /// A view laid out on the common pattern with a header text.
        /// </summary>
        PatternWithHeaderText_S_M = 1048576,

        /// <summary>
        /// A view of the system information panel.
        /// </summary>
        InformationSystem = 2097152,
        InformationPanel_AbsenceAbsence = 4194304,
        PatternPanelObservable = 8388608,
        Worktime = 16777216,

        /// <summary>
        /// A view of the first plain panel.
        /// </summary>
        Panel01 = 33554432,

        /// <summary>
        /// A view shown in the content control of the information panel.
        /// </summary>
        ContentControlInformationPanel = 67108864,

        /// <summary>
        /// Views of the chat, browser and application areas. The flags go past 32 bits, so the
        /// enum is a long.
        /// </summary>
        NavigationAndControl = 134217728,
        Side = 268435456,
        BaseUserControl = 536870912,
        PartialView = 1073741824,
        MainPanel = 2147483648,
        LinksDropDownPanel = 4294967296,
        GeneralSettings = 8589934592,
        Calendar = 17179869184,
    }
}
