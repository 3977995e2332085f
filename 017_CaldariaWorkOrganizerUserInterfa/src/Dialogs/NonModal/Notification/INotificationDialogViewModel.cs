/*
 * Exposes read-only information text, header text and image type for a non-modal notification
 * dialog.
 */
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Notification
{
    public interface INotificationDialogViewModel
    {
        string InformationText { get; }
        string HeaderText { get; }
        DialogImageType DialogImageType { get; }
    }
}
