using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.BusinessLayout.ObservableObject
{
    /// <summary>
    /// Keeps the subscribed view models and asks each of them to refresh on Notify.
    /// </summary>
    internal class ManageObservableObject : BaseClass, IManageObservableObject
    {
        private readonly List<IObserver> _observers = new List<IObserver>();

        public int ObserversCount => _observers.Count;

        /// <summary>
        /// An observer is kept once, however often it subscribes.
        /// </summary>
        public void Subscribe(IObserver observer)
        {
            if (!_observers.Contains(observer))
            {
                _observers.Add(observer);
            }
        }

        public void Unsubscribe(IObserver observer)
        {
            _observers.Remove(observer);
        }

        /// <summary>
        /// Works on a copy, so an observer may unsubscribe while it refreshes.
        /// </summary>
        public void Notify(RefreshType? refreshType = null)
        {
            foreach (var observer in _observers.ToList())
            {
                observer.Refresh(refreshType);
            }
        }
    }
}
