using System;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    /// <summary>
    /// This describes one button in the navigation panel and the plugin control behind it.
    /// </summary>
    public interface INavigationButtonConfiguration
    {
        string Name { get; }

        int Index { get; set; }

        Guid Guid { get; set; }

        UserControl Plugger { get; set; }

        /// <summary>
        /// Reihenfolge wie die Buttons angeordnet werden
        /// </summary>
        int ButtonOrder { get; set; }

        /// <summary>
        /// Name der im Button angezeigt wird
        /// </summary>
        string ButtonName { get; set; }
    }
}
