/*
 * Applies a CornerRadius to a Border found in the visual tree of the attached control, since a
 * Style setter cannot reach a Border inside the template. OnAttached subscribes to Loaded, and the
 * handler does the search through HelperForObjects and copies the value.
 */
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Behaviors.Borders {
    /// <summary>
    /// Binden von Border.CornerRadius an ein Style-Setter verbessern.
    /// </summary>
    public class ModifyBorderBehavior : System.Windows.Interactivity.Behavior<Control> {
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ModifyBorderBehavior));
        public CornerRadius CornerRadius {
            get {
                return (CornerRadius)base.GetValue(CornerRadiusProperty);
            }

            set {
                base.SetValue(CornerRadiusProperty, value);
            }
        }

        /// <summary>
        /// The work is deferred to Loaded, because the control's template children are not yet
        /// present when the behavior is attached.
        /// </summary>
        protected override void OnAttached() {
            base.OnAttached();

            base.AssociatedObject.Loaded += _OnLoaded;
        }

        private void _OnLoaded(object sender, RoutedEventArgs e) {
            Control control = sender as Control;
            if (control != null) {
                Border border = HelperForObjects.FindVisualChildOfType<Border>(control);
                if (border != null) {
                    // Checking for a local value rather than comparing with the default means an
                    // explicitly set zero radius is still applied. Leaving the property unset
                    // keeps whatever radius the template gives the Border.
                    if (ReadLocalValue(CornerRadiusProperty) != DependencyProperty.UnsetValue) {
                        border.CornerRadius = this.CornerRadius;
                    }
                }
            }
        }
    }
}
