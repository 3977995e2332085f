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
        BelongsToMenuPanel = 4
    }
}
