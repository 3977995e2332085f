using System.Windows;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.CommonLayout.Helpers
{
    /// <summary>
    /// Helpers for WPF objects.
    /// </summary>
    public static class HelperForObjects
    {
        /// <summary>
        /// The first element of type T below the parent in the visual tree, searched depth first;
        /// null when there is none.
        /// </summary>
        public static T FindVisualChildOfType<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T found)
                {
                    return found;
                }

                T descendant = FindVisualChildOfType<T>(child);
                if (descendant != null)
                {
                    return descendant;
                }
            }

            return null;
        }
    }
}
