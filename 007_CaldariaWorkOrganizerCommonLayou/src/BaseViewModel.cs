using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Caldaria.WorkOrganizer.CommonLayout
{
    /// <summary>
    /// Base of the user interface's view models and models: raises PropertyChanged for the given
    /// property, or for the calling member when no name is given.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
