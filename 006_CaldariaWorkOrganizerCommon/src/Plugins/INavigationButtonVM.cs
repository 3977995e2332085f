using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// This interface provides plugins with the ability to manipulate
    /// the navigation buttons.
    /// </summary>
    public interface INavigationButtonVM
    {
        /// <summary>
        /// Gets or sets the content for the navigation button.
        /// </summary>
        string Content { get; set; }

        /// <summary>
        /// Gets or sets the command for the navigation button.
        /// </summary>
        ICommand Command { get; set; }

        /// <summary>
        /// Gets or sets the bool value whether the focus to the navigation button is set.
        /// </summary>
        bool IsFocused { get; set; }

        /// <summary>
        /// Gets or sets the index of the navigation button.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Spefies the full type name of the plugin to locate it in the PluginControlCollection.
        /// </summary>
        string PluginTypeFullName { get; set; }

        /// <summary>
        /// Specifies the visibility of the plugin.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Points to a path of the icon as resource path.
        /// </summary>
        Path ButtonIconPath { get; set; }

        /// <summary>
        /// Is true if the plugin view should be shown (The plugin becomes the focus).
        /// </summary>
        bool IsButtonActive { get; set; }

        /// <summary>
        /// Gets or sets the bool value whether the red alarm is on.
        /// </summary>
        bool IsRedAlarmOn { get; set; }

        /// <summary>
        /// Gets or sets the bool value whether the orange alarm is on.
        /// </summary>
        bool IsOrangeAlarmOn { get; set; }

        /// <summary>
        /// Gets or sets the bool value whether the green alarm is on.
        /// </summary>

        bool IsGreenAlarmOn { get; set; }
    }
}
