/*
 * Declares a subject that keeps observer subscriptions, reports their count and notifies them with
 * an optional RefreshType.
 */
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;

namespace Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces
{
    public interface IManageObservableObject
    {
        int ObserversCount { get;}
        void Subscribe(IObserver observer);
        void Unsubscribe(IObserver observer);
        void Notify(RefreshType? refreshType = null);
    }
}
