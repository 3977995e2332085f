/*
 * Provides two attached bool properties that change how a Selector reacts to mouse presses, and
 * both of them act on PreviewMouseDown. ShouldSelectItemOnMouseUp swallows every press and, for a
 * left press, selects the item under the pointer itself. ShouldSelectItemOnLeftMouseUp swallows
 * only right presses, so a right click leaves the selection unchanged. Each property's change
 * callback subscribes or unsubscribes the matching handler. Elements that are not a Selector are
 * ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Behaviors.ListBox {

    public static class SelectItemLisBoxBehavior {
        /*
         * In CS SelecetItem.xaml dann:
         * common:SelectItemLisBoxBehavior.ShouldSelectItemOnMouseUp="True"
         */

        public static void SetShouldSelectItemOnMouseUp(DependencyObject element, bool value) {
            element.SetValue(ShouldSelectItemOnMouseUpProperty, value);
        }
        public static bool GetShouldSelectItemOnMouseUp(DependencyObject element) {
            return (bool)element.GetValue(ShouldSelectItemOnMouseUpProperty);
        }

        /// <summary>
        /// The default is false, so no handler is attached until the property is set to true.
        /// </summary>
        public static readonly DependencyProperty ShouldSelectItemOnMouseUpProperty =
            DependencyProperty.RegisterAttached("ShouldSelectItemOnMouseUp", typeof(bool), typeof(SelectItemLisBoxBehavior), new PropertyMetadata(false, HandleShouldSelectItemOnMouseUpChange));

        private static void HandleShouldSelectItemOnMouseUpChange(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (!(d is Selector selector)) return;

            // The handler is removed before it is re-added, so setting true twice does not
            // subscribe twice. Setting false leaves it unsubscribed.
            selector.PreviewMouseDown -= HandleSelectPreviewMouseDown;
            if (object.Equals(e.NewValue, true)) {
                selector.PreviewMouseDown += HandleSelectPreviewMouseDown;
            }
        }

        /// <summary>
        /// OriginalSource is the innermost element that was hit, for example a TextBlock inside an
        /// item. ContainerFromElement walks up from it to the item container and returns null for
        /// clicks that are not inside an item.
        /// </summary>
        private static void SelectItemUnderPointer(object sender, MouseButtonEventArgs e) {
            Selector selector = (Selector)sender;
            Visual visual = null;
            if (e.ChangedButton == MouseButton.Left &&
                (visual = e.OriginalSource as Visual) != null) {
                DependencyObject container = selector.ContainerFromElement(visual);
                if (container == null) return;
                // IndexFromContainer yields -1 for a container this generator did not produce, and
                // in that case the selection is left as it is.
                int index = selector.ItemContainerGenerator.IndexFromContainer(container);
                if (index >= 0) {
                    selector.SelectedIndex = index;
                }
            }
        }

        private static void HandleSelectPreviewMouseDown(object sender, MouseButtonEventArgs e) {

            if (e.ChangedButton == MouseButton.Left) {
                // The press is marked handled before the manual selection, so the Selector's own
                // mouse handling and the item's content do not also process it.
                e.Handled = true;
                SelectItemUnderPointer(sender, e);
            } else {
                // Right, middle and other buttons are swallowed as well, so they neither select an
                // item nor reach it.
                e.Handled = true;
            }
        }

        /*
         * In ContextMenu.xaml:
         * <MenuItem Header="Löschen" Command="{Binding Path=DeleteCommand, Mode=OneWay}" common:SelectItemLisBoxBehavior.ShouldSelectItemOnLeftMouseUp="True"/>
         */

        public static void SetShouldSelectItemOnLeftMouseUp(DependencyObject element, bool value) {
            element.SetValue(ShouldSelectItemOnLeftMouseUpProperty, value);
        }
        public static bool GetShouldSelectItemOnLeftMouseUp(DependencyObject element) {
            return (bool)element.GetValue(ShouldSelectItemOnLeftMouseUpProperty);
        }

        public static readonly DependencyProperty ShouldSelectItemOnLeftMouseUpProperty =
            DependencyProperty.RegisterAttached("ShouldSelectItemOnLeftMouseUp", typeof(bool), typeof(SelectItemLisBoxBehavior), new PropertyMetadata(false, HandleShouldSelectItemOnLeftMouseUpChange));

        private static void HandleShouldSelectItemOnLeftMouseUpChange(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (!(d is Selector selector)) return;

            // The same remove-then-add pattern is used here to avoid a double subscription.
            selector.PreviewMouseDown -= SelectorMouse_PreviewMouseDown;
            if (object.Equals(e.NewValue, true)) {
                selector.PreviewMouseDown += SelectorMouse_PreviewMouseDown;
            }
        }

        private static void SelectorMouse_PreviewMouseDown(object sender, MouseButtonEventArgs e) {

            // Only right presses are blocked, so left clicks still select normally and reach the
            // item's content.
            if (e.ChangedButton == MouseButton.Right) {
                e.Handled = true;
            }
        }
    }
}
