/*
 * Keeps a ListView from ending up with no selection. Every non-negative SelectedIndex is
 * remembered, and when the selection becomes empty the item at the remembered index is selected
 * again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Behaviors.ListViews {
    public class ListViewSelectedIndexChangedBehavior : System.Windows.Interactivity.Behavior<UIElement> {
        
        private ListView _listView;
        /// <summary>
        /// Per instance, so each list this behaviour is attached to remembers its own index.
        /// </summary>
        private int _lastSelectedIndex;

        protected override void OnAttached() {
            base.OnAttached();
            _listView = AssociatedObject as ListView;
            if (_listView == null) return;
            _listView.SelectionChanged += ListView_SelectionChanged;
        }

        protected override void OnDetaching() {
            if (_listView == null) return;
            _listView.SelectionChanged -= ListView_SelectionChanged;
            base.OnDetaching();
        }

        private void ListView_SelectionChanged(object sender, RoutedEventArgs routedEventArgs) {
            // This reassigns the field from the event sender, which is the same ListView that was
            // hooked in OnAttached.
            _listView = (ListView)sender;
            if (_listView.SelectedIndex >= 0) {
                _lastSelectedIndex = _listView.SelectedIndex;
            } else {
                // For example, if item 2 was selected and the selection is then cleared, item 2 is
                // re-selected, which raises SelectionChanged again with index 2. The field starts
                // at 0, so a clear before any selection picks item 0. A null container, caused by
                // an index out of range or an item that has not been generated, leaves the list
                // with no selection.
                ListViewItem item = (ListViewItem)_listView.ItemContainerGenerator.ContainerFromIndex(_lastSelectedIndex);
                if (item != null) {
                    item.IsSelected = true;
                }
            }
        }
    }
}
