// Stand-in for MvvmDialogs.IDialogService of the MvvmDialogs package: only the members the
// project calls.
using System.ComponentModel;

namespace MvvmDialogs
{
    public interface IDialogService
    {
        /// <summary>Shows a non-modal custom dialog of type T with viewModel as its data context.</summary>
        void ShowCustom<T>(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel) where T : IWindow;

        /// <summary>Shows a modal custom dialog of type T and returns its dialog result.</summary>
        bool? ShowCustomDialog<T>(INotifyPropertyChanged ownerViewModel, IModalDialogViewModel viewModel) where T : IWindow;
    }
}
