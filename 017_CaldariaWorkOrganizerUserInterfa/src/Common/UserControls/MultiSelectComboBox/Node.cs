/*
 * Holds a titled item's selection state and reports each change to either property through
 * INotifyPropertyChanged, so bound UI elements refresh.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.MultiSelectComboBox
{
    public class Node : INotifyPropertyChanged
    {
        public Node(string title)
        {
            Title = title;
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            // The null check covers the constructor's Title assignment, which runs before anyone
            // can subscribe.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
