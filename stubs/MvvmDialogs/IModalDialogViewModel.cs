// Stand-in for MvvmDialogs.IModalDialogViewModel of the MvvmDialogs package: a view model whose
// DialogResult closes the modal dialog showing it.
using System.ComponentModel;

namespace MvvmDialogs
{
    public interface IModalDialogViewModel : INotifyPropertyChanged
    {
        bool? DialogResult { get; }
    }
}
