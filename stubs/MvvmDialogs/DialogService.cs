// Stand-in for MvvmDialogs.DialogService of the MvvmDialogs package: creates the custom dialog,
// sets its data context and owner window, shows it, and closes a modal dialog when the view
// model sets its DialogResult.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace MvvmDialogs
{
    public class DialogService : IDialogService
    {
        public void ShowCustom<T>(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel) where T : IWindow
        {
            CreateDialog<T>(ownerViewModel, viewModel).Show();
        }

        public bool? ShowCustomDialog<T>(INotifyPropertyChanged ownerViewModel, IModalDialogViewModel viewModel) where T : IWindow
        {
            IWindow dialog = CreateDialog<T>(ownerViewModel, viewModel);

            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == nameof(IModalDialogViewModel.DialogResult) && dialog.DialogResult != viewModel.DialogResult)
                {
                    dialog.DialogResult = viewModel.DialogResult;
                }
            };

            viewModel.PropertyChanged += handler;
            try
            {
                return dialog.ShowDialog();
            }
            finally
            {
                viewModel.PropertyChanged -= handler;
            }
        }

        private static IWindow CreateDialog<T>(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel) where T : IWindow
        {
            IWindow dialog = Activator.CreateInstance<T>();
            dialog.Owner = FindOwnerWindow(ownerViewModel);
            dialog.DataContext = viewModel;
            return dialog;
        }

        /// <summary>
        /// The owner is the open window showing the owner view model (as its data context or the
        /// data context of an element inside it), else the active window, else the main window.
        /// </summary>
        private static Window FindOwnerWindow(INotifyPropertyChanged ownerViewModel)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return null;
            }

            var windows = application.Windows.OfType<Window>().ToList();
            return windows.FirstOrDefault(window => window.DataContext == ownerViewModel)
                ?? windows.FirstOrDefault(window => ShowsViewModel(window, ownerViewModel))
                ?? windows.FirstOrDefault(window => window.IsActive)
                ?? application.MainWindow;
        }

        private static bool ShowsViewModel(DependencyObject element, object viewModel)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(element))
            {
                if (child is FrameworkElement frameworkElement && frameworkElement.DataContext == viewModel)
                {
                    return true;
                }

                if (child is DependencyObject dependencyObject && ShowsViewModel(dependencyObject, viewModel))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
