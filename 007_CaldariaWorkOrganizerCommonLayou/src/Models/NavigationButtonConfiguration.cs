/*
 * Holds the settings for one navigation button: a name and button name, an index and button order,
 * a Guid, a WPF UserControl in Plugger and a type name string, all as plain auto-properties.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class NavigationButtonConfiguration : INavigationButtonConfiguration
    {
        public NavigationButtonConfiguration()
        {
        }

        public string Name { get; set; }
        public int Index { get; set; }
        public Guid Guid { get; set; }
        public UserControl Plugger { get; set; }
        public int ButtonOrder { get; set; }
        public string ButtonName { get; set; }
        public string PluggerTypeFullName { get; set; }
    }
}
