using System.ComponentModel;

namespace Caldaria.WorkOrganizer.Common.Enums
{
    /// <summary>
    /// Types of the panel a view belongs to.
    /// </summary>
    public enum PanelType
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
        ProjectsProject = 512
    }
}
