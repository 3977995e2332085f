using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;

namespace Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces
{
    /// <summary>
    /// IObserver
    /// </summary>
    public interface IObserver
    {
        /// <summary>
        /// Refresh
        /// </summary>
        void Refresh(RefreshType? refreshType = null);
    }
}
