/*
 * Exposes one advertisement item and a header text for a non-modal advertisement dialog.
 */
using Caldaria.WorkOrganizer.CommonLayout.Models;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Advertisement
{
    public interface IAdvertisementDialogViewModel
    {
        AdvertisementItem AdvertisementItem { get; }
        string HeaderText { get; }
    }
}
