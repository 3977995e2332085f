using System.Windows.Controls;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceWorkttimeBooking;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain {
    /// <summary>
    /// Represents the view model for handling worktime entries.
    /// </summary>
    internal partial class WorktimeVM : BaseMvvmViewModel, IWorktimeVM, IDataSynchronizationObserver
    {
        private static readonly object _locker = new object();

        /// <summary>
        /// Sets the focus on the specified current user list view item by scrolling it into view,
        /// setting its <see cref="ListViewItem.AllowDrop"/> to true and that of all other items to false.
        /// </summary>
        /// <param name="userListView">The worktime list view.</param>
        private void SetFocusOnCurrentUserListViewItem(object userListView)
        {
            // Any argument other than a ListView throws InvalidCastException.
            var workTimeListView = (ListView)userListView;

            if (this.SelectedPresenceWorktimeBookingModel == null)
            {
                // With nothing selected, every item's AllowDrop stays as it was.
                return;
            }

            foreach (var x in workTimeListView.Items)
            {
                // Items are matched by Index, not by reference.
                if (((PresenceWorktimeBookingModel)x).Index != this.SelectedPresenceWorktimeBookingModel.Index)
                {
                    // The model's Index is used as the container position, so it must match the
                    // item's place in Items. Items without a generated container, such as
                    // virtualized ones, return null and keep their previous AllowDrop.
                    var userListViewItem = (ListViewItem)workTimeListView.ItemContainerGenerator.ContainerFromIndex(((PresenceWorktimeBookingModel)x).Index);
                    if (userListViewItem != null)
                    {
                        userListViewItem.AllowDrop = false;
                    }
                }
            }

            var selectedItemContainer = (ListViewItem)workTimeListView.ItemContainerGenerator.ContainerFromIndex(this.SelectedPresenceWorktimeBookingModel.Index);
            if (selectedItemContainer != null)
            {
                selectedItemContainer.AllowDrop = true;
            }

            var selectedIndex = this.SelectedPresenceWorktimeBookingModel.Index;
            if (selectedIndex >= 0 && selectedIndex < workTimeListView.Items.Count)
            {
                workTimeListView.ScrollIntoView(workTimeListView.Items[selectedIndex]);
            }
        }
    }
}
