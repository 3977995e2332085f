/*
 * Lets the user drag the application's main window by pressing the left button and moving the
 * pointer over a Grid. OnAttached hooks MouseMove only when the associated element is a Grid. If
 * the window is maximized, the handler first restores it to Normal. It then updates the
 * TitlePanelVM taken from the DataContext of the Grid's parent TitlePanelUC, moves the window to
 * Top 3, and starts DragMove.
 */
using Caldaria.WorkOrganizer.UserInterface.UserControls;
using Caldaria.WorkOrganizer.UserInterface.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Behaviors.DragMove {
    public class DragMoveBehavior : System.Windows.Interactivity.Behavior<UIElement> {
        
        private Grid _gridTitlePanelUC;
        /// <summary>
        /// This field is static, so it is shared by every instance of the behavior, and it is
        /// overwritten on each restore-from-maximized.
        /// </summary>
        private static TitlePanelVM _titlePanelVM;

        protected override void OnAttached() {
            base.OnAttached();
            _gridTitlePanelUC = AssociatedObject as Grid;
            // A non-Grid element gets no handler, and OnDetaching returns early for the same
            // reason.
            if (_gridTitlePanelUC == null) return;
            _gridTitlePanelUC.MouseMove += AssociatedObject_MouseMove;
        }

        private TitlePanelVM GetTitlePanelVM() {
            TitlePanelVM titlePanelVM = null;
            // Only the Grid's direct Parent is examined, so the view model is found only when the
            // Grid is the immediate child of a TitlePanelUC. Otherwise the method returns null.
            TitlePanelUC titlePanelUC = _gridTitlePanelUC.Parent as TitlePanelUC;
            if (titlePanelUC != null) {
                titlePanelVM = titlePanelUC.DataContext as TitlePanelVM;
            }

            return titlePanelVM;
        }

        protected override void OnDetaching() {
            if (_gridTitlePanelUC == null) return;
            _gridTitlePanelUC.MouseMove -= AssociatedObject_MouseMove;
            base.OnDetaching();
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs mouseEventArgs) {
            
            Grid grid = sender as Grid;

            if (grid != null) {
                // DragMove needs the left button held down, so moves made without it are ignored.
                if (mouseEventArgs.LeftButton == MouseButtonState.Pressed) {
                    Window window = Application.Current.MainWindow;
                    if (window != null) {
                        if (window.WindowState == WindowState.Maximized) {
                            window.WindowState = WindowState.Normal;
                            _titlePanelVM = GetTitlePanelVM();
                            if (_titlePanelVM != null) {
                                _titlePanelVM.IsRestoreDownEnabled = true;
                                _titlePanelVM.IsWindowsTaskBarHidden = true;
                            }

                            // Top is set after the state changes to Normal, so it positions the
                            // restored window rather than the maximized one.
                            Application.Current.MainWindow.Top = 3d;
                        }
                        // DragMove runs until the mouse button is released.
                        window.DragMove();
                    }

                }
            }
        }
    }
}
