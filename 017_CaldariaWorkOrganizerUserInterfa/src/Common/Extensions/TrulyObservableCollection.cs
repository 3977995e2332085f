/*
 * Keeps a PropertyChanged subscription on each item it holds. It subscribes on insert and set and
 * unsubscribes on set, remove and clear. As a result, a held item's change reaches
 * CollectionChanged listeners, while a removed item's change does not.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Extensions
{
    /// <summary>
    /// ObservableCollection that also raises CollectionChanged (as Replace of the item by itself)
    /// when a property of one of its items changes.
    /// </summary>
    public class TrulyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public TrulyObservableCollection()
        {
        }

        public TrulyObservableCollection(IEnumerable<T> items) : base(items)
        {
            // The base constructor copies the items without calling InsertItem, so they are
            // subscribed here.
            foreach (T item in this)
            {
                item.PropertyChanged += ItemPropertyChanged;
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += ItemPropertyChanged;
        }

        protected override void SetItem(int index, T item)
        {
            // The old item is unsubscribed first, so it stops raising events once replaced.
            this[index].PropertyChanged -= ItemPropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += ItemPropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= ItemPropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Items are unsubscribed before the base call empties the list.
            foreach (T item in this)
            {
                item.PropertyChanged -= ItemPropertyChanged;
            }

            base.ClearItems();
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IndexOf finds the first equal item, so duplicates report the first position.
            int index = IndexOf((T)sender);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, index));
        }
    }
}
