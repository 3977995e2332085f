// Stand-in for MvvmDialogs.IWindow of the MvvmDialogs package: the window contract that
// custom dialog adapters implement.
using System.Windows.Controls;

namespace MvvmDialogs
{
    public interface IWindow
    {
        object DataContext { get; set; }

        bool? DialogResult { get; set; }

        ContentControl Owner { get; set; }

        bool? ShowDialog();

        void Show();
    }
}
